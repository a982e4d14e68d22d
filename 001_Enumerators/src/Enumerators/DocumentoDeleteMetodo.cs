/*
 * Ways of deleting a document, numbered 0 to 3; the default zero is Desatualiza.
 */
namespace symeNex.Enumerators
{
    public enum DocumentoDeleteMetodo
    { 
        Desatualiza = 0,
        Anula = 1,
        Altera = 2,
        Elimina = 3,
    }
}
