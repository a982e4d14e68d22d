/// <summary>
/// Estrutura: 
/// outras propriedades, compatíveis com a v5.2.0, serão acrescentadas conforme necessidade
/// </summary>

namespace symeNex.Enumerators
{
    public enum Precos
    { 
        /// <summary>
        /// pv1 to pv4 share the numbers 1 to 4 with PrecosVenda.
        /// </summary>
        pc = 0,
        pv1 = 1,
        pv2 = 2,
        pv3 = 3,
        pv4 = 4,
        puc = 5,
        puv = 6,
        PMC = 7,
        PMV = 8
    }
}
