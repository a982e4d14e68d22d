/// <summary>
/// Estrutura: 
/// outras propriedades, compatíveis com a v5.2.0, serão acrescentadas conforme necessidade
/// </summary>

namespace symeNex.Enumerators
{
    public enum DateValue
    {
        Normal = 0,
        DiaInicio,  
        DiaFim,
        MesInicio,
        MesFim,
        AnoInicio,
        AnoFim
    }
}
