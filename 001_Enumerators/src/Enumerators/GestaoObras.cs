/// <summary>
/// Estrutura: 
/// outras propriedades, compatíveis com a v5.2.0, serão acrescentadas conforme necessidade
/// </summary>

namespace symeNex.Enumerators
{
    /// <summary>
    /// tipo de gestão de obras 
    /// <para>inactiva</para>
    /// <para>Oficinas de Automóveis</para>
    /// <para>Construção Civil</para>
    /// <para>Protese Dentária</para>
    /// <para>Comerciantes de Automóveis</para>
    /// </summary>
    public enum GestaoObras
    {
        /// <summary>
        /// Inactivo
        /// </summary>
        Inativo,
        /// <summary>
        /// Oficinas de automóveis
        /// </summary>
        OficinasAuto,
        /// <summary>
        /// Construção Civil
        /// </summary>
        ContrucaoCivil,
        /// <summary>
        /// Protese Dentária
        /// </summary>
        PrpotesesDentarias,
        /// <summary>
        /// Comerciantes de Automóveis
        /// </summary>
        StandsAuto
    }
}
