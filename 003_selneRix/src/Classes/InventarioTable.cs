/*
 * Names, creates and lists per-year inventory tables in SQL Server. Each table name is the
 * two-character year code from ano(date, 2), followed by "ivt_" and the inventory name.
 * CheckInventarioTableExist reports whether such a table exists and, as a side effect, creates it
 * or adds whichever known columns it lacks. GetList reads sysobjects back into InventarioTable
 * instances. The existence query and the listing each open their own short-lived SqlConnection
 * from the connection string, while ALTER and CREATE run on the caller's SqlConnectionTransaction
 * connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Xml.Serialization;
using symeNex.Helpers;
using symeNex.Models;

using selneRix.Helpers;

namespace selneRix.Classes
{
    public class InventarioTable
    {
        public InventarioTable() { }

        public InventarioTable(string _name, string _fullname, DateTime _date)
        {
            this.Name = _name;
            this.TableName = _fullname;
            this.Date = _date;
        }

        /// <summary>
        /// When filled by GetList, this is the table name from its seventh character onward, up to
        /// 25 characters. For example, "XXivt_Loja1" gives "Loja1", because the two-character year
        /// code plus "ivt_" takes six characters.
        /// </summary>
        public string Name { get; set; }

        public string TableName { get; set; }

        /// <summary>
        /// When filled by GetList, this is the crdate column of sysobjects, the table's creation
        /// date.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Retorna o nome da tabela de inventário para o ano da data indicada
        /// </summary>
        /// <param name="_datatrabalho"></param>
        /// <param name="_ivtname">Nome do Inventario</param>
        /// <returns></returns>
        public static string GetInventarioTableName(DateTime _datatrabalho, string _ivtname)
        {
            // _ivtname is trimmed, so " Loja1 " and "Loja1" give the same table name; a null
            // _ivtname throws NullReferenceException.
            return symeNex.Helpers.GlobalHelper.ano(_datatrabalho, 2) + "ivt_" + _ivtname.Trim();
        }

        /// <summary>
        /// Verifica se existe uma tabela de inventario na conection name
        /// </summary>
        /// <param name="_connection">Connection</param>
        /// <param name="tableName">Nome da tabela a verificar</param>
        /// <returns>Se devolve a tabela de inventário</returns>
        public static bool CheckInventarioTableExist(SqlConnectionTransaction _connection, string tableName)
        {
            // Holds whether the table existed before this call. A false return therefore means the
            // table has just been created, not that it is still missing.
            bool _res = false;
            try
            {
                // Each ']' is doubled so the name can sit inside [...] in the ALTER and CREATE
                // text; for example, "a]b" becomes "[a]]b]". The existence query instead takes the
                // raw name as a parameter.
                string safeTableName = (tableName ?? string.Empty).Replace("]", "]]");

                // tabela destino
                using (SqlConnection SqlConnection = new SqlConnection(_connection.ConnectionString))
                {
                    SqlConnection.Open();
                    using (SqlCommand command = new SqlCommand())
                    {
                        command.Connection = SqlConnection;
                        command.CommandText = "SELECT COUNT(*) AS Exist FROM sysobjects WHERE XTYPE='U' AND NAME=@tableName";
                        // A null name is sent as DBNull, and NAME = NULL matches no row, so the
                        // count is 0.
                        command.Parameters.AddWithValue("@tableName", (object)tableName ?? DBNull.Value);
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            if (reader != null)
                            {
                                // COUNT(*) always returns exactly one row, so a single Read
                                // positions the reader on the count.
                                reader.Read();
                                _res = (reader.IsDBNull(0) ? 0 : reader.GetInt32(0)) > 0;
                            }
                        }
                    }
                }

                if (_res)
                {
                    // outras alterações na tabela destino
                    // esta alterações são feitas para adequar as tabelas de inventário feitas a partir de versões anteriores
                    if (SqlDbHelper.TableFieldExist(_connection, tableName, "artigodesignacao") == false)
                    {
                        // Each ALTER is enlisted in _connection.Transaction, so whether the added
                        // columns persist depends on what the caller does with that transaction.
                        _connection.Open();
                        using (SqlCommand command = new SqlCommand())
                        {
                            command.Connection = _connection.Connection;
                            command.Transaction = _connection.Transaction;
                            command.CommandText = "ALTER TABLE [" + safeTableName + "] ADD [artigodesignacao] [nvarchar](MAX) NULL";
                            command.ExecuteNonQuery();
                        }
                    }

                    if (SqlDbHelper.TableFieldExist(_connection, tableName, "unimed") == false)
                    {
                        _connection.Open();
                        using (SqlCommand command = new SqlCommand())
                        {
                            command.Connection = _connection.Connection;
                            command.Transaction = _connection.Transaction;
                            command.CommandText = "ALTER TABLE [" + safeTableName + "] ADD [unimed] [nvarchar](15) NULL";
                            command.ExecuteNonQuery();
                        }
                    }

                    if (SqlDbHelper.TableFieldExist(_connection, tableName, "productcategory") == false)
                    {
                        _connection.Open();
                        using (SqlCommand command = new SqlCommand())
                        {
                            command.Connection = _connection.Connection;
                            command.Transaction = _connection.Transaction;
                            command.CommandText = "ALTER TABLE [" + safeTableName + "] ADD [productcategory] [nvarchar](1) NULL";
                            command.ExecuteNonQuery();
                        }
                    }

                    if (SqlDbHelper.TableFieldExist(_connection, tableName, "puc") == false)
                    {
                        _connection.Open();
                        using (SqlCommand command = new SqlCommand())
                        {
                            command.Connection = _connection.Connection;
                            command.Transaction = _connection.Transaction;
                            // Because the column is NOT NULL with DEFAULT (0), SQL Server fills
                            // existing rows with 0 when it is added.
                            command.CommandText = "ALTER TABLE [" + safeTableName + "] ADD [puc] [numeric](14, 3) NOT NULL DEFAULT (0)";
                            command.ExecuteNonQuery();
                        }
                    }
                    if (SqlDbHelper.TableFieldExist(_connection, tableName, "observ") == false)
                    {
                        _connection.Open();
                        using (SqlCommand command = new SqlCommand())
                        {
                            command.Connection = _connection.Connection;
                            command.Transaction = _connection.Transaction;
                            command.CommandText = "ALTER TABLE [" + safeTableName + "] ADD [observ] [nvarchar](MAX) NULL";
                            command.ExecuteNonQuery();
                        }
                    }
                }
                else
                {
                    // The new table already contains every column that the upgrade branch can add,
                    // plus origfictxt, which that branch never adds to older tables.
                    _connection.Open();
                    using (SqlCommand command = new SqlCommand())
                    {
                        command.Connection = _connection.Connection;
                        command.Transaction = _connection.Transaction;
                        // id is an identity clustered primary key, and util defaults to
                        // suser_sname(), the login name of the session that inserts the row.
                        command.CommandText =
                            "CREATE TABLE [dbo].[" + safeTableName + "] ( " +
                                "[id] [int] IDENTITY(1,1) NOT NULL," +
                                "[data] [datetime] NULL," +
                                "[barras] [nvarchar] (20) NULL," +
                                "[artigo] [nvarchar] (20) NOT NULL DEFAULT ''," +
                                "[edicao] [nvarchar] (20) NULL," +
                                "[armazem] [nvarchar] (2) NULL," +
                                "[quant] [numeric](14, 3) NOT NULL DEFAULT (0)," +
                                "[puc] [numeric](14, 3) NOT NULL DEFAULT (0)," +
                                "[artigodesignacao] [nvarchar](MAX) NULL," +
                                "[unimed] [nvarchar](15) NULL," +
                                "[productcategory] [nvarchar](1) NULL," +
                                "[util] [nvarchar](128) NOT NULL DEFAULT (suser_sname())," +
                                "[origfictxt] [nvarchar](MAX) NULL," +
                                "[observ] [nvarchar](MAX) NULL " +
                                "PRIMARY KEY CLUSTERED ([id] ASC) WITH (PAD_INDEX  = OFF, IGNORE_DUP_KEY = OFF) ON [PRIMARY]" +
                            ") ON [PRIMARY]";
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception) { throw; }

            return _res;
        }

        /// <summary>
        /// Obter lista de inventários existentes na _connection e que estão no ano da data indicada
        /// </summary>
        /// <param name="_connection">Connection onde pretendemos saber os inventarios</param>
        /// <param name="_datatrabalho">DateTtime sobre a qual pretendemos apenas inventários do ano da mesma</param>
        /// <returns>Retorna um Lista de inventarios</returns>
        public static List<InventarioTable> GetList(SqlConnectionTransaction _connection, DateTime? _datatrabalho = null)
        {
            // With no date the code is "__". Each '_' in LIKE matches any single character, so
            // tables of every year are listed.
            string _anoCod = _datatrabalho == null ? "__" : _datatrabalho.ano(2);
            List<InventarioTable> _ret = null;
            using (SqlConnection SqlConnection = new SqlConnection(_connection.ConnectionString))
            {
                SqlConnection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = SqlConnection;
                    // SUBSTRING from position 7 removes the year code and "ivt_", and results are
                    // sorted by full table name, descending.
                    command.CommandText = "SELECT SUBSTRING([name],7,25) AS Nome," +
                                            "[name] AS TableName," +
                                            "[crdate] AS Data " +
                                            "FROM sysobjects WHERE XTYPE='U' AND NAME LIKE " + ((_anoCod + "ivt_%").plicas()) + " ORDER BY [name] DESC";

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // When no table matches, _ret stays null instead of becoming an empty
                        // list, so callers must check for null.
                        if (reader.HasRows)
                        {
                            _ret = new List<InventarioTable>();
                            while (reader.Read())
                            {
                                _ret.Add(new InventarioTable(reader["Nome"].toString(), reader["TableName"].toString(), reader["Data"].toDateTime()));
                            }
                        }
                    }
                }
            }
            return _ret;
        }
    }
}
