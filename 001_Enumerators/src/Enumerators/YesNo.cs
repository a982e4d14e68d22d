/// <summary>
/// Estrutura: 
/// outras propriedades, compatíveis com a v5.2.0, serão acrescentadas conforme necessidade
/// </summary>

namespace symeNex.Enumerators
{
    /// <summary>
    /// Sim_Não is 0, so an unset YesNo value means Sim_Não.
    /// </summary>
    public enum YesNo
    {
        Sim_Não = 0,
        Yes_No = 1,
        Y_N = 2,
        True_False = 3,
        T_F = 4,
        One_Zero = 5,
    }

}
