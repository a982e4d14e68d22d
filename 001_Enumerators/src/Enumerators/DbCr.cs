/*
 * Debit/credit flag starting at 1, so the default zero matches no named member.
 */
namespace symeNex.Enumerators
{
    public enum DbCr
    { 
        Debito = 1,
        Credito = 2
    }
}
