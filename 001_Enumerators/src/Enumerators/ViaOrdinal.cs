/*
 * Each member's value equals its copy number, from Original 1 to Sextuplicado 6; Copia_0 is zero.
 */
namespace symeNex.Enumerators
{
    public enum ViaOrdinal
    { 
        Copia_0 = 0,
        Original = 1,
        Duplicado = 2,
        Triplicado = 3,
        Quadruplicado = 4,
        Quintoplicado = 5,
        Sextuplicado = 6
        
    }
}
