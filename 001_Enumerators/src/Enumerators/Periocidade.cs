/*
 * Periodicity values 0 to 3 go from Diária to Anual; the default zero is Diária.
 */
namespace symeNex.Enumerators
{
    public enum Periocidade
    { 
        Diária = 0,
        Semanal = 1,
        Mensal = 2,
        Anual = 3
    }
}
