/*
 * Reads and writes rows of the cx table as Caixa objects through ADO.NET SqlClient. Reads (Get,
 * GetList, GetNome) open their own connection from a connection string. Writes (Exists, Save,
 * Insert, Update, Delete, AddInitialValues) run on a caller-supplied SqlConnectionTransaction, so
 * several changes can share one transaction. Save checks Exists first and then calls Insert or
 * Update. Each of those writes then resets the object's IsNew, IsEditMode and HasChanges flags to
 * match the stored row. New wraps Get so callers receive a non-null object, either loaded from the
 * table or freshly constructed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using selneRix.Models;
using symeNex.Helpers;
using symeNex.Models;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// The class holds no state, so every call carries its own connection or connection string. The
    /// write methods are extension methods, so a call can read as caixa.Save(tx).
    /// </summary>
    public static class CaixaService
    {
        /// <summary>
        /// Returns the stored row for id_ when Get finds one and a default T otherwise. For
        /// example, id_ = 0 makes Get return null without querying, so a blank new T comes back
        /// with whatever flags its constructor sets.
        /// </summary>
        public static T New<T>(string connectionString_, int id_) where T : Caixa, new()
        {
            T caixa = Get<T>(connectionString_, id_);
            if (caixa == null)
                caixa = new T();
            return caixa;
        }

        public static T Get<T>(string connectionString_, int id_) where T : Caixa, new()
        {
            // A null, empty or whitespace connection string, or an id of zero or less, skips the
            // database and yields null.
            if ((!string.IsNullOrWhiteSpace(connectionString_)) && (id_ > 0))
            {
                T caixa = null;

                using (SqlConnection connection = new SqlConnection(connectionString_))
                {
                    connection.Open();

                    using (SqlCommand command = new SqlCommand())
                    {
                        command.Connection = connection;

                        command.CommandText = "SELECT [id], [designacao], [adddt], [adduser], [status], [statusdt], [statususer] " +
                                              "FROM [Cx] " +
                                              "WHERE [id] = @pid";

                        command.Parameters.AddWithValue("@pid", id_);

                        using (SqlDataReader dataReader = command.ExecuteReader())
                        {
                            // caixa stays null when no row matches, so callers get null rather
                            // than an empty object.
                            if ((dataReader != null) && (dataReader.HasRows))
                            {
                                caixa = new T();

                                // Every row read is copied into the same instance, so if more than
                                // one row ever matched the id, the last one read wins.
                                while (dataReader.Read())
                                {
                                    // A NULL id maps to 0. Text columns go through
                                    // GlobalHelper.toString, and each date becomes null when its
                                    // column is NULL.
                                    caixa.Id = (dataReader.IsDBNull(dataReader.GetOrdinal("id"))) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("id"));
                                    caixa.Designacao = GlobalHelper.toString(dataReader["designacao"]);
                                    caixa.AddData = (!dataReader.IsDBNull(dataReader.GetOrdinal("adddt"))) ? dataReader.GetDateTime(dataReader.GetOrdinal("adddt")) : (DateTime?)null;
                                    caixa.AddUser = GlobalHelper.toString(dataReader["adduser"]);
                                    caixa.Status = GlobalHelper.toString(dataReader["status"]);
                                    caixa.StatusData = (!dataReader.IsDBNull(dataReader.GetOrdinal("statusdt"))) ? dataReader.GetDateTime(dataReader.GetOrdinal("statusdt")) : (DateTime?)null;
                                    caixa.StatusUser = GlobalHelper.toString(dataReader["statususer"]);

                                    // Loaded objects are marked as existing, editable and
                                    // unchanged, so a later Save starts from a clean state.
                                    caixa.IsNew = false;
                                    caixa.IsEditMode = true;
                                    caixa.HasChanges = false;
                                }
                            }
                        }
                    }
                }

                return caixa;
            }

            return null;
        }

        /// <summary>
        /// Counts rows with the given id inside the caller's transaction, so rows written earlier
        /// in that same transaction are counted. The command is given both the connection and the
        /// transaction, because SqlClient rejects a command on a connection with an active local
        /// transaction unless the command is enlisted in it.
        /// </summary>
        public static bool Exists(SqlConnectionTransaction connection_, int id_)
        {
            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                command.CommandText = "SELECT COUNT(*) " +
                                      "FROM [cx] " +
                                      "WHERE [id] = @pid";

                command.Parameters.AddWithValue("@pid", id_);

                return (GlobalHelper.toInt(command.ExecuteScalar()) > 0);
            }
        }

        /// <summary>
        /// Validation runs first, so an object with HasErrors never reaches the database. IsNew is
        /// recomputed from the table rather than taken from the object. An object built in memory
        /// whose Id already exists is therefore updated, and one whose Id is not found (for example
        /// 0) is inserted.
        /// </summary>
        public static void Save(this Caixa objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            objT.IsNew = !Exists(connection_, objT.Id);

            if (objT.IsNew)
            {
                Insert(objT, connection_);
            }
            else
            {
                Update(objT, connection_);
            }
        }

        public static void Insert(this Caixa objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            
            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                command.CommandText = "INSERT INTO [cx] " +
                                      "([designacao], [adddt], [adduser], [status], [statusdt], [statususer]) " +
                                      "VALUES (@pdesignacao, @padddt, @padduser, @pstatus, @pstatusdt, @pstatususer) " +
                                      "SELECT @@IDENTITY";

                command.Parameters.AddWithValue("@pdesignacao", GlobalHelper.toDBValue(objT.Designacao));
                command.Parameters.AddWithValue("@padddt", GlobalHelper.toDBDateTime(objT.AddData));
                command.Parameters.AddWithValue("@padduser", GlobalHelper.toDBValue(objT.AddUser));
                command.Parameters.AddWithValue("@pstatus", GlobalHelper.toDBValue(objT.Status));
                command.Parameters.AddWithValue("@pstatusdt", GlobalHelper.toDBDateTime(objT.StatusData));
                command.Parameters.AddWithValue("@pstatususer", GlobalHelper.toDBValue(objT.StatusUser));

                // From here the object matches the stored row, so a second Save finds it by Id and
                // takes the Update path.
                objT.Id = GlobalHelper.toInt(command.ExecuteScalar());
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Overwrites every column except id with the object's current values, including the add
        /// date and add user. If no row has that Id, nothing changes and no error is raised, since
        /// the affected-row count from ExecuteNonQuery is not checked.
        /// </summary>
        public static void Update(this Caixa objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            
            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                command.CommandText = "UPDATE [cx] SET " +
                                      "[designacao] = @pdesignacao, [adddt] = @padddt, [adduser] = @padduser, [status] = @pstatus, [statusdt] = @pstatusdt, [statususer] = @pstatususer " +
                                      "WHERE [id] = @pid";

                command.Parameters.AddWithValue("@pid", GlobalHelper.toDBValue(objT.Id));
                command.Parameters.AddWithValue("@pdesignacao", GlobalHelper.toDBValue(objT.Designacao));
                command.Parameters.AddWithValue("@padddt", GlobalHelper.toDBDateTime(objT.AddData));
                command.Parameters.AddWithValue("@padduser", GlobalHelper.toDBValue(objT.AddUser));
                command.Parameters.AddWithValue("@pstatus", GlobalHelper.toDBValue(objT.Status));
                command.Parameters.AddWithValue("@pstatusdt", GlobalHelper.toDBDateTime(objT.StatusData));
                command.Parameters.AddWithValue("@pstatususer", GlobalHelper.toDBValue(objT.StatusUser));
                
                command.ExecuteNonQuery();
                
                // IsNew is left as the caller or Save set it.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Deletes by Id without checking HasErrors. Afterwards IsEditMode is false, while IsNew
        /// keeps its previous value.
        /// </summary>
        public static void Delete(this Caixa objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                command.CommandText = "DELETE FROM [cx] " +
                                      "WHERE [id] = @pid";

                command.Parameters.AddWithValue("@pid", objT.Id);
                
                command.ExecuteNonQuery();

                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Seeds a base record when no row with id 1 exists. The new object's Id is 0, so Save
        /// routes it to Insert and the database assigns the id. Whether that id is 1 depends on the
        /// table's identity state.
        /// </summary>
        public static void AddInitialValues(SqlConnectionTransaction connection_)
        {
            if (!Exists(connection_, 1))
                Save(new Caixa { Designacao = "Caixa Base", AddData = DateTime.Now, AddUser = "Master" }, connection_);
        }

        /// <summary>
        /// where_ and order_ are appended verbatim after the FROM clause, each preceded by a space,
        /// so they must carry their own keywords. For example, where_ = "WHERE [id] &gt; 1" and
        /// order_ = "ORDER BY [designacao]" give "... FROM [cx] WHERE [id] &gt; 1 ORDER BY
        /// [designacao]". Returns null, not an empty list, when no rows come back.
        /// </summary>
        public static List<Caixa> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<Caixa> caixas = null;

            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;

                    command.CommandText = "SELECT [id], [designacao], [adddt], [adduser], [status], [statusdt], [statususer] " +
                                          "FROM [cx]";

                    if (!string.IsNullOrEmpty(where_))
                        command.CommandText = command.CommandText + " " + where_;

                    if (!string.IsNullOrEmpty(order_))
                        command.CommandText = command.CommandText + " " + order_;

                    using (SqlDataReader dataReader = command.ExecuteReader())
                    {
                        if ((dataReader != null) && (dataReader.HasRows))
                        {
                            caixas = new List<Caixa>();

                            while (dataReader.Read())
                            {
                                Caixa caixa = new Caixa();

                                caixa.Id = (dataReader.IsDBNull(dataReader.GetOrdinal("id"))) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("id"));
                                // Unlike Get, text columns are read with GetString and NULL
                                // becomes an empty string. GetString requires each column to hold
                                // string data.
                                caixa.Designacao = (dataReader.IsDBNull(dataReader.GetOrdinal("designacao"))) ? "" : dataReader.GetString(dataReader.GetOrdinal("designacao"));
                                caixa.AddData = (!dataReader.IsDBNull(dataReader.GetOrdinal("adddt"))) ? dataReader.GetDateTime(dataReader.GetOrdinal("adddt")) : (DateTime?)null;
                                caixa.AddUser = (dataReader.IsDBNull(dataReader.GetOrdinal("adduser"))) ? "" : dataReader.GetString(dataReader.GetOrdinal("adduser"));
                                caixa.Status = (dataReader.IsDBNull(dataReader.GetOrdinal("status"))) ? "" : dataReader.GetString(dataReader.GetOrdinal("status"));
                                caixa.StatusData = (!dataReader.IsDBNull(dataReader.GetOrdinal("statusdt"))) ? dataReader.GetDateTime(dataReader.GetOrdinal("statusdt")) : (DateTime?)null;
                                caixa.StatusUser = (dataReader.IsDBNull(dataReader.GetOrdinal("statususer"))) ? "" : dataReader.GetString(dataReader.GetOrdinal("statususer"));

                                caixa.IsNew = false;
                                caixa.IsEditMode = true;
                                caixa.HasChanges = false;

                                caixas.Add(caixa);
                            }
                        }
                    }
                }
            }

            return caixas;
        }

        /// <summary>
        /// Returns only the designation for one id. When no row matches, ExecuteScalar yields null,
        /// and GlobalHelper.toString decides what that becomes.
        /// </summary>
        public static string GetNome(string connectionString_, int cx_id_)
        {
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;

                    command.CommandText = "SELECT [designacao] " +
                                          "FROM [cx] " +
                                          "WHERE [id] = @pid";

                    command.Parameters.AddWithValue("@pid", GlobalHelper.toDBValue(cx_id_));

                    return GlobalHelper.toString(command.ExecuteScalar());
                }
            }
        }

        public static decimal TotalCaixa(this Caixa objT)
        {
            return 0;
        }
    }
}
