/*
 * Counts the terminal rows stored for one application identifier and returns that count in a new
 * object of the caller's type, marked as not new.
 */
using System.Data.SqlClient;
using symeNex.Helpers;

namespace symeNex.Models
{
    /// <summary>
    /// Chave de controlo da aplicação: os terminais registados para ela em [master].[dbo].[iz_terminais]
    /// </summary>
    public class ControlKeyBase : BaseClass
    {
        public int RegisteredPCs { get; set; }

        public static T Get<T>(SqlConnectionTransaction connection_, string appUi_) where T : ControlKeyBase, new()
        {
            using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM [master].[dbo].[iz_terminais] WHERE [appui] = @pappui", connection_.Connection, connection_.Transaction))
            {
                // toDBValue turns a null identifier into DBNull, which matches no row, so the
                // count is 0.
                cmd.Parameters.AddWithValue("@pappui", appUi_.toDBValue());
                return new T { RegisteredPCs = GlobalHelper.toInt(cmd.ExecuteScalar()), IsNew = false };
            }
        }
    }
}
