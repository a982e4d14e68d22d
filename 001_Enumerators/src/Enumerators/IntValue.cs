/// <summary>
/// Estrutura: 
/// outras propriedades, compatíveis com a v5.2.0, serão acrescentadas conforme necessidade
/// </summary>

namespace symeNex.Enumerators
{
    /// <summary>
    /// Normal is 0, so an unset IntValue means Normal.
    /// </summary>
    public enum IntValue
    {
        Normal = 0,
        Positivo = 1,
        Negativo = 2,
        Contrario = 3
    }
}
