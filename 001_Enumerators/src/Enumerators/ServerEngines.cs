/// <summary>
/// Estrutura: 
/// outras propriedades, compatíveis com a v5.2.0, serão acrescentadas conforme necessidade
/// </summary>

namespace symeNex.Enumerators
{
    /// <summary>
    /// No explicit numbers: None is 0 and the default, so an unset engine reads as None; keep the
    /// member order to preserve the numbers.
    /// </summary>
    public enum ServerEngines
    {
        /// <summary>
        /// Motor de base de dados não definido, aparece apenas na momento da execução da aplicação ZurikDesk, nas restantes é redireccionado para o ficheiro de configuração EvveDor.exe.config
        /// </summary>
        None,
        /// <summary>
        /// Microsoft SQL Server 2005
        /// </summary>
        SqlServer,
        /// <summary>
        /// MySQL Community Edition
        /// </summary>
        MySql,
        /// <summary>
        /// Firebird Sql Open Source RDBMS v 2.5
        /// </summary>
        Firebird
    }
}
