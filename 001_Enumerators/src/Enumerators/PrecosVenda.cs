/// <summary>
/// Estrutura: 
/// outras propriedades, compatíveis com a v5.2.0, serão acrescentadas conforme necessidade
/// </summary>
namespace symeNex.Enumerators
{
    public enum PrecosVenda
    { 
        /// <summary>
        /// Nenhum is 0 and the default; PV1 to PV4 are 1 to 4.
        /// </summary>
        Nenhum = 0,
        PV1 = 1,
        PV2 = 2,
        PV3 = 3,
        PV4 = 4
    }
}
