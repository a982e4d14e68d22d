namespace symeNex.Models
{
    /// <summary>
    /// Configuração da ligação guardada pelo diálogo de login SQL
    /// </summary>
    public class ConnectionConfigBase : BaseClass
    {
    }
}
