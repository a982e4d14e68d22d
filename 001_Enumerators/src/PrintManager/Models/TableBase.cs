using System.Data.SqlClient;

namespace symeNex.Models
{
    /// <summary>
    /// Connection is null until assigned, and the caller decides whether it carries a transaction.
    /// </summary>
    public class TableBase : BaseClass
    {
        /// <summary>
        /// Conection to Sql Server with transaction on/off
        /// </summary>
        public SqlConnectionTransaction Connection { get; set; }
        public TableBase()
        {
        }
    }
}
