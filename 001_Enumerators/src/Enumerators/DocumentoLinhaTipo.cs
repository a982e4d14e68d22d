/// <summary>
/// armazena os tipos de documentos da linha de documento
/// <para>Normal</para>
/// <para>Comentario</para>
/// <para>Desconsiderada</para>
/// </summary>
namespace symeNex.Enumerators
{
    public enum DocumentoLinhaTipo
    { 
        Artigo = 0,
        Comentario = 1,
        Desconsiderada = 2,
        MA87 = 3,
        /// <summary>
        /// Nulo is 4, not 0; the default value is Artigo.
        /// </summary>
        Nulo = 4
    }
}
