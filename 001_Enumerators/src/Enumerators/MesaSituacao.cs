using System.ComponentModel;
/// <summary>
/// Armazena as situações das cadeiras / mesas
/// <para>U ==> NaoDefinida</para>
/// <para>L ==> Livre</para>
/// <para>J ==> LivreJaUtilizada</para>
/// <para>O ==> Ocupada</para>
/// <para>R ==> Reservada</para>
/// <para>I ==> Inativa</para>
/// </summary>
/// 
namespace symeNex.Enumerators
{
    /// <summary>
    /// Member names are single status letters and the readable name sits in each Description
    /// attribute; the default, 0, is U.
    /// </summary>
    public enum MesaSituacao
    {
        [Description("NaoDefinida")]
        U = 0,
        [Description("Livre")]
        L = 1,
        [Description("LivreJaUtilizada")]
        J = 2,
        [Description("Ocupada")]
        O = 3,
        [Description("Reservada")]
        R = 4,
        [Description("Inativa")]
        I =5
    }
}
