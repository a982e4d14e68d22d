/// <summary>
/// Estrutura: 
/// outras propriedades, compatíveis com a v5.2.0, serão acrescentadas conforme necessidade
/// </summary>

namespace symeNex.Enumerators
{
    public enum DateValue
    {
        Normal = 0,
        DataZero,  
        DataFim,
        MesZero,
        MesFim,
        AnoInicio,
        AnoFim,
        FirstDayOfPreviousMonth,
        LastDayOfPreviousMonth,
        FirstDayOfDecade,
        LastDayOfDecade,
        /// <summary>
        /// FirstDayOfMonth and LastDayOfMonth are aliases that share the values of MesZero and
        /// MesFim.
        /// </summary>
        FirstDayOfMonth = MesZero,
        LastDayOfMonth = MesFim
    }
}
