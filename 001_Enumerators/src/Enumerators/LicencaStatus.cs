/*
 * License states numbered 0 to 3; an unset ILicenca.Situacao reads as Demonstracao.
 */
namespace symeNex.Enumerators
{
    public enum LicencaStatus
    { 
        Demonstracao =0,
        Ativa = 1,
        Suspensa = 2,
        Terminada = 3
    }
}
