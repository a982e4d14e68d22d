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
        Normal = 0,
        Comentario = 1,
        Desconsiderada = 2
    }
}
