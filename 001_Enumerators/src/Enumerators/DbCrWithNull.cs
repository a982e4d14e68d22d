/// <summary>
/// Estrutura: 
/// outras propriedades, compatíveis com a v5.2.0, serão acrescentadas conforme necessidade
/// </summary>

namespace symeNex.Enumerators
{
    public enum DbCrWithNull
    { 
        /// <summary>
        /// Debito and Credito keep the same numbers as in DbCr.
        /// </summary>
        Nulo = 0,
        Debito = 1,
        Credito = 2
    }
}
