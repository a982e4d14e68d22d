/*
 * Reads and writes rows of the [utilizadores] table as Utilizador objects over SQL Server, keyed
 * by [entidade_id]. The read methods (Get, New, Exists, GetList) each open and close their own
 * SqlConnection from a connection string. The write extensions (Save, Insert, Update, Delete) run
 * on a caller-supplied SqlConnectionTransaction, so several writes can share one transaction.
 * Every load or write sets the IsNew, IsEditMode and HasChanges flags so the object records
 * whether it matches a stored row.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using selneRix.Models;
using symeNex.Models;
using symeNex.Helpers;


namespace selneRix.Services.Sql
{
    public static class UtilizadorService
    {

        /// <summary>
        /// Returns the stored user for entidade_id_ if Get finds one, otherwise a freshly
        /// constructed T. Unlike Get it never returns null, because new T() covers a bad connection
        /// string, an id of 0 or less, and an id with no row.
        /// </summary>
        public static T New<T>(string connectionString_, int entidade_id_) where T : Utilizador, new()
        {
            T objT = Get<T>(connectionString_, entidade_id_);
            if (objT == null)
                objT = new T();
            return objT;
        }

        public static T Get<T>(string connectionString_, int entidade_id_) where T : Utilizador, new()
        {
            // Guard: a blank connection string or an id of 0 or below returns default(T), which is
            // null since T is a class, without touching the database.
            if (string.IsNullOrWhiteSpace(connectionString_) || (entidade_id_ <= 0))
                return default(T);

            T objT = default(T);
            using (var cDBConnection = new SqlConnection(connectionString_))
            {
                cDBConnection.Open();
                using (var cDBCommand = new SqlCommand())
                {
                    cDBCommand.Connection = cDBConnection;
                    cDBCommand.CommandText = "SELECT [entidade_id], [perfil_id], [login], [password] FROM [utilizadores] WHERE [entidade_id] = @pentidade_id";
                    cDBCommand.Parameters.AddWithValue("@pentidade_id", entidade_id_);
                    using (var cDBCommandReader = cDBCommand.ExecuteReader())
                    {
                        // With no matching row, objT stays null and the method returns null rather
                        // than an empty object.
                        if ((cDBCommandReader != null) && (cDBCommandReader.HasRows))
                        {
                            objT = new T();
                            // If several rows matched, each pass overwrites the same object, so
                            // the last row read is what gets returned.
                            while (cDBCommandReader.Read())
                            {
                                // A NULL integer column becomes 0, so entidade_id 0 on a loaded
                                // object means the column held NULL.
                                objT.entidade_id = (cDBCommandReader.IsDBNull(cDBCommandReader.GetOrdinal("entidade_id"))) ? 0 : cDBCommandReader.GetInt32(cDBCommandReader.GetOrdinal("entidade_id"));
                                objT.perfil_id = (cDBCommandReader.IsDBNull(cDBCommandReader.GetOrdinal("perfil_id"))) ? 0 : cDBCommandReader.GetInt32(cDBCommandReader.GetOrdinal("perfil_id"));
                                objT.login = GlobalHelper.toString(cDBCommandReader["login"]);
                                objT.password = GlobalHelper.toString(cDBCommandReader["password"]);
                                // These three flags mark the object as an existing, unmodified row
                                // in edit mode, the same state Insert leaves behind.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                            }
                        }
                    } // using CDBCommandReader
                } // using CDBCommand
            } // using cDBConnection
            return objT;
        } // Get

        /// <summary>
        /// Looks up a user by the exact pair of login and password. A wrong password gives the same
        /// result as an unknown login: null.
        /// </summary>
        public static T Get<T>(string connectionString_, string login_, string password_) where T : Utilizador, new()
        {
            // Only the login is checked for blank; an empty or null password is passed straight
            // through as a parameter.
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(login_))
                return default(T);

            T objT = default(T);
            using (var cDBConnection = new SqlConnection(connectionString_))
            {
                cDBConnection.Open();
                using (var cDBCommand = new SqlCommand())
                {
                    cDBCommand.Connection = cDBConnection;
                    cDBCommand.CommandText = "SELECT [entidade_id], [perfil_id], [login], [password] FROM [utilizadores] WHERE [login] = @plogin AND [password] = @ppassword";
                    cDBCommand.Parameters.AddWithValue("@plogin", login_);
                    cDBCommand.Parameters.AddWithValue("@ppassword", password_);
                    using (var cDBCommandReader = cDBCommand.ExecuteReader())
                    {
                        if ((cDBCommandReader != null) && (cDBCommandReader.HasRows))
                        {
                            objT = new T();
                            while (cDBCommandReader.Read())
                            {
                                objT.entidade_id = (cDBCommandReader.IsDBNull(cDBCommandReader.GetOrdinal("entidade_id"))) ? 0 : cDBCommandReader.GetInt32(cDBCommandReader.GetOrdinal("entidade_id"));
                                objT.perfil_id = (cDBCommandReader.IsDBNull(cDBCommandReader.GetOrdinal("perfil_id"))) ? 0 : cDBCommandReader.GetInt32(cDBCommandReader.GetOrdinal("perfil_id"));
                                objT.login = GlobalHelper.toString(cDBCommandReader["login"]);
                                objT.password = GlobalHelper.toString(cDBCommandReader["password"]);
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                            }
                        }
                    } // using CDBCommandReader
                } // using CDBCommand
            } // using cDBConnection
            return objT;
        } // Get

        /// <summary>
        /// Unlike Get, this has no input guard, so a blank connection string reaches SqlConnection
        /// and 0 is queried as an ordinary id. For example, COUNT(*) = 1 gives true and 0 gives
        /// false.
        /// </summary>
        public static bool Exists(string connectionString_, int entidade_id_)
        {
            using (var cDBConnection = new SqlConnection(connectionString_))
            {
                cDBConnection.Open();
                using (var cDBCommand = new SqlCommand())
                {
                    cDBCommand.Connection = cDBConnection;
                    cDBCommand.CommandText = "SELECT COUNT(*) FROM [utilizadores] WHERE [entidade_id] = @pentidade_id";
                    cDBCommand.Parameters.AddWithValue("@pentidade_id", entidade_id_);
                    return (GlobalHelper.toInt(cDBCommand.ExecuteScalar()) > 0);
                } // using CDBCommand
            } // using cDBConnection
        } // Exists

        /// <summary>
        /// Chooses between Insert and Update by counting rows with this entidade_id inside the
        /// caller's transaction, so the check and the write share that transaction. Example:
        /// entidade_id 7 with no row gives count 0, so IsNew becomes true and Insert runs; with one
        /// row, IsNew becomes false and Update runs.
        /// </summary>
        public static void Save(this Utilizador objT, SqlConnectionTransaction connection_)
        {
            // Validation comes first, so an invalid object throws before any connection is opened
            // or query is sent.
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (var cDBCommand = new SqlCommand())
            {
                cDBCommand.Connection = connection_.Connection;
                cDBCommand.Transaction = connection_.Transaction;
                cDBCommand.CommandText = "SELECT COUNT(*) FROM [utilizadores] WHERE [entidade_id] = @pentidade_id";
                cDBCommand.Parameters.AddWithValue("@pentidade_id", objT.entidade_id);
                // IsNew is overwritten from the database on every call, whatever value the caller
                // had set.
                objT.IsNew = (GlobalHelper.toInt(cDBCommand.ExecuteScalar()) <= 0);
            } // using CDBCommand
            if (objT.IsNew)
                Insert(objT, connection_);
            else
                Update(objT, connection_);
        } // Save

        /// <summary>
        /// Writes all four columns, including entidade_id. The key is supplied by the object rather
        /// than generated by the table. Insert repeats the HasErrors check because it can also be
        /// called directly, not only through Save.
        /// </summary>
        public static void Insert(this Utilizador objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (var cDBCommand = new SqlCommand())
            {
                cDBCommand.Connection = connection_.Connection;
                cDBCommand.Transaction = connection_.Transaction;
                cDBCommand.CommandText = "INSERT INTO [utilizadores] ([entidade_id], [perfil_id], [login], [password]) VALUES (@pentidade_id, @pperfil_id, @plogin, @ppassword)";
                // Each value passes through GlobalHelper.toDBValue before binding, unlike the read
                // and delete queries, which bind entidade_id directly.
                cDBCommand.Parameters.AddWithValue("@pentidade_id", GlobalHelper.toDBValue(objT.entidade_id));
                cDBCommand.Parameters.AddWithValue("@pperfil_id", GlobalHelper.toDBValue(objT.perfil_id));
                cDBCommand.Parameters.AddWithValue("@plogin", GlobalHelper.toDBValue(objT.login));
                cDBCommand.Parameters.AddWithValue("@ppassword", GlobalHelper.toDBValue(objT.password));
                cDBCommand.ExecuteNonQuery();
                // The flags change only after ExecuteNonQuery returns. If the insert throws, the
                // object keeps its earlier state.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            } // using CDBCommand
        } // Insert

        /// <summary>
        /// Finds the row by entidade_id and rewrites the other three columns. The key itself is
        /// never changed, so changing entidade_id on the object targets a different row.
        /// </summary>
        public static void Update(this Utilizador objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (var cDBCommand = new SqlCommand())
            {
                cDBCommand.Connection = connection_.Connection;
                cDBCommand.Transaction = connection_.Transaction;
                cDBCommand.CommandText = @"UPDATE [utilizadores] SET [perfil_id] = @pperfil_id, [login] = @plogin, [password] = @ppassword WHERE [entidade_id] = @pentidade_id";
                cDBCommand.Parameters.AddWithValue("@pentidade_id", GlobalHelper.toDBValue(objT.entidade_id));
                cDBCommand.Parameters.AddWithValue("@pperfil_id", GlobalHelper.toDBValue(objT.perfil_id));
                cDBCommand.Parameters.AddWithValue("@plogin", GlobalHelper.toDBValue(objT.login));
                cDBCommand.Parameters.AddWithValue("@ppassword", GlobalHelper.toDBValue(objT.password));
                cDBCommand.ExecuteNonQuery();
                // IsNew is not touched here. On the Save path it was already set to false by the
                // count.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            } // using CDBCommand
        } // Update

        /// <summary>
        /// Delete runs no HasErrors check, so even an invalid object can be removed by its
        /// entidade_id.
        /// </summary>
        public static void Delete(this Utilizador objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (var cDBCommand = new SqlCommand())
            {
                cDBCommand.Connection = connection_.Connection;
                cDBCommand.Transaction = connection_.Transaction;
                cDBCommand.CommandText = "DELETE FROM [utilizadores] WHERE [entidade_id] = @pentidade_id";
                cDBCommand.Parameters.AddWithValue("@pentidade_id", objT.entidade_id);
                cDBCommand.ExecuteNonQuery();
                // IsEditMode goes false after the delete. Calling Save afterwards would count 0
                // rows and insert the row again.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            } // using CDBCommand
        } // Delete

        /// <summary>
        /// where_ and order_ are appended verbatim after a space, so the caller must supply whole
        /// clauses with their keywords, for example "WHERE [perfil_id] = 2" and "ORDER BY [login]".
        /// A bare condition would produce invalid SQL.
        /// </summary>
        public static List<Utilizador> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<Utilizador> lista_Utilizador = null;
            using (var cDBConnection = new SqlConnection(connectionString_))
            {
                cDBConnection.Open();
                using (var cDBCommand = new SqlCommand())
                {
                    cDBCommand.Connection = cDBConnection;
                    cDBCommand.CommandText = "SELECT [entidade_id], [perfil_id], [login], [password] FROM [utilizadores]";
                    if (!String.IsNullOrEmpty(where_))
                        cDBCommand.CommandText += " " + where_;
                    if (!String.IsNullOrEmpty(order_))
                        cDBCommand.CommandText += " " + order_;
                    using (var cDBCommandReader = cDBCommand.ExecuteReader())
                    {
                        // With no rows the method returns null, not an empty list, so callers must
                        // check for null before iterating.
                        if ((cDBCommandReader != null) && (cDBCommandReader.HasRows))
                        {
                            lista_Utilizador = new List<Utilizador>();
                            while (cDBCommandReader.Read())
                            {
                                // This always builds the base Utilizador, not a subtype. NULL
                                // login and password become "" here directly, whereas Get converts
                                // them through GlobalHelper.toString.
                                Utilizador objT = new Utilizador();
                                objT.entidade_id = cDBCommandReader.IsDBNull(cDBCommandReader.GetOrdinal("entidade_id")) ? 0 : cDBCommandReader.GetInt32(cDBCommandReader.GetOrdinal("entidade_id"));
                                objT.perfil_id = cDBCommandReader.IsDBNull(cDBCommandReader.GetOrdinal("perfil_id")) ? 0 : cDBCommandReader.GetInt32(cDBCommandReader.GetOrdinal("perfil_id"));
                                objT.login = cDBCommandReader.IsDBNull(cDBCommandReader.GetOrdinal("login")) ? "" : cDBCommandReader.GetString(cDBCommandReader.GetOrdinal("login"));
                                objT.password = cDBCommandReader.IsDBNull(cDBCommandReader.GetOrdinal("password")) ? "" : cDBCommandReader.GetString(cDBCommandReader.GetOrdinal("password"));
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                                lista_Utilizador.Add(objT);
                            }
                        }
                    } // using cDBCommandReader
                } // using CDBCommand
            } // using cDBConnection
            return lista_Utilizador;
        } // GetList
    }
}
