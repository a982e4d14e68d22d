/*
 * Reads and writes rows of the [master].[dbo].[iz_terminais] table and maps them onto TerminalBase
 * objects or subclasses of it. The read methods (Get, Exists, GetList, GetRegistredTerminals) each
 * open their own SqlConnection from connection_.ConnectionString and dispose it on exit. The write
 * methods (Save, Insert, Update, Delete) instead call connection_.Open() and run on the Connection
 * and Transaction that connection_ carries. Save chooses between Insert and Update by counting the
 * id inside that transaction. The New overloads wrap Get and fall back to a fresh instance when no
 * row matches.
 */
using symeNex.Models;
using symeNex.Helpers;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Save, Insert, Update and Delete are extension methods, so callers can write
    /// terminal.Save(conn) as well as TerminalService.Save(terminal, conn).
    /// </summary>
    public static class TerminalService
    {

        //--------------  GENERAL ------------------------------
        #region GENERAL 


        public static T New<T>(SqlConnectionTransaction connection_, int id_) where T : TerminalBase, new()
        {
            // Returns the stored terminal when the id matches a row; otherwise it returns a new T
            // whose flags and fields are whatever T's parameterless constructor sets.
            T objT = TerminalService.Get<T>(connection_, id_);
            if (objT == null)
            {
                objT = new T();
            }
            return objT;
        }


        public static T New<T>(SqlConnectionTransaction connection_, string appui_, string tui_) where T : TerminalBase, new()
        {
            // Same fallback as the id overload, but the lookup key is the appui and tui pair.
            T objT = TerminalService.Get<T>(connection_, appui_, tui_);
            if (objT == null)
            {
                objT = new T();
            }
            return objT;
        }


        #endregion GENERAL


        //--------------  SELECT ------------------------------
        #region SELECT 

        public static T Get<T>(SqlConnectionTransaction connection_, int id_) where T : TerminalBase, new()
        {
            // Returns null, without touching the database, when there is no connection or when
            // GlobalHelper.isEmpty treats the id as empty.
            if (connection_ == null || GlobalHelper.isEmpty(id_)) { return null; }
            T objT = null;
            // Runs on a separate connection, so this read does not take part in the transaction
            // held by connection_.
            using (SqlConnection cn = new SqlConnection(connection_.ConnectionString))
            {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT [id], [data], [appui], [tui], [nome] FROM [master].[dbo].[iz_terminais] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            // The object is created only when the reader has rows, so an id with
                            // no match returns null rather than an empty T.
                            objT = new T();
                            // Each row read overwrites the same object, so if several rows
                            // matched, the values from the last row are returned.
                            while (dr.Read())
                            {
                                objT.Id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                objT.Data = dr.IsDBNull(dr.GetOrdinal("data")) ? DateTime.MinValue : dr.GetDateTime(dr.GetOrdinal("data"));
                                objT.AppUi = dr.IsDBNull(dr.GetOrdinal("appui")) ? "" : dr.GetString(dr.GetOrdinal("appui"));
                                // Unlike the columns above, tui and nome are converted through
                                // GlobalHelper.toString instead of explicit IsDBNull checks.
                                objT.Ui = GlobalHelper.toString(dr["tui"]);
                                objT.Nome = GlobalHelper.toString(dr["nome"]);
                                // These flags mark the object as loaded from the database and not
                                // yet modified.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                            }
                        }
                    }
                }
            }
            return objT;
        }


        public static T Get<T>(SqlConnectionTransaction connection_, string appui_, string tui_) where T : TerminalBase, new()
        {
            // Both keys must contain non-whitespace text. Otherwise the method returns null
            // without running a query.
            if (connection_ == null || string.IsNullOrWhiteSpace(appui_) || string.IsNullOrWhiteSpace(tui_)) { return null; }
            T objT = null;
            using (SqlConnection cn = new SqlConnection(connection_.ConnectionString))
            {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT [id], [data], [appui], [tui], [nome] FROM [master].[dbo].[iz_terminais] WHERE [appui] = @pappui AND [tui] = @ptui";
                    cmd.Parameters.AddWithValue("@pappui", appui_);
                    cmd.Parameters.AddWithValue("@ptui", tui_);
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            // As in the id overload, if several rows share this appui and tui
                            // pair, the last row read is the one returned.
                            objT = new T();
                            while (dr.Read())
                            {
                                objT.Id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                // The date goes through GlobalHelper.toDateTime here, while the id
                                // overload maps NULL to DateTime.MinValue itself.
                                objT.Data = GlobalHelper.toDateTime(dr["data"]);
                                objT.AppUi = dr.IsDBNull(dr.GetOrdinal("appui")) ? "" : dr.GetString(dr.GetOrdinal("appui"));
                                objT.Ui = dr.IsDBNull(dr.GetOrdinal("tui")) ? "" : dr.GetString(dr.GetOrdinal("tui"));
                                objT.Nome = dr.IsDBNull(dr.GetOrdinal("nome")) ? "" : dr.GetString(dr.GetOrdinal("nome"));
                                // Unlike the id overload, IsEditMode is not set here, so it keeps
                                // the value given by new T().
                                objT.IsNew = false;
                                objT.HasChanges = false;
                            }
                        }
                    }
                }
            }
            return objT;
        }


        /// <summary>
        /// Unlike the other Exists overload, this one has no guard clause, and connection_ is used
        /// directly.
        /// </summary>
        public static bool Exists(SqlConnectionTransaction connection_, int id_)
        {
            int count = 0;
            using (SqlConnection cn = new SqlConnection(connection_.ConnectionString))
            {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT COUNT(*) FROM [master].[dbo].[iz_terminais] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);
                    // ExecuteScalar returns the COUNT(*) value as an object, which toInt converts.
                    // For example, one matching row gives 1, and the method returns true.
                    count = GlobalHelper.toInt(cmd.ExecuteScalar());
                }
            }
            return count > 0;
        }


        public static bool Exists(SqlConnectionTransaction connection_, string appui_, string tui_)
        {
            // Blank or whitespace keys and a null connection give false without querying.
            if (connection_ == null || string.IsNullOrWhiteSpace(appui_) || string.IsNullOrWhiteSpace(tui_)) { return false; }
            int count = 0;
            using (SqlConnection cn = new SqlConnection(connection_.ConnectionString))
            {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT COUNT(*) FROM [master].[dbo].[iz_terminais] WHERE [appui] = @pappui AND [tui] = @ptui";
                    cmd.Parameters.AddWithValue("@pappui", appui_);
                    cmd.Parameters.AddWithValue("@ptui", tui_);
                    count = GlobalHelper.toInt(cmd.ExecuteScalar());
                }
            }
            return count > 0;
        }

        #endregion SELECT


        //--------------  SAVE ------------------------------
        #region SAVE 

        public static void Save(this TerminalBase objT, SqlConnectionTransaction connection_)
        {
            // Validation happens before any database work, so an object with errors never issues a
            // statement on the transaction.
            if (objT.HasErrors) { throw new Exception("Existem campos com valores nulos ou inválidos!"); }
            // The existence check runs inside connection_'s transaction, so a row inserted earlier
            // in the same uncommitted transaction counts. For example, a new object with Id 0 and
            // no row with id 0 gives IsNew = true and goes to Insert.
            objT.IsNew = !TerminalService.ExistsInTransaction(connection_, objT.Id);
            if (objT.IsNew)
            {
                TerminalService.Insert(objT, connection_);
            }
            else
            {
                TerminalService.Update(objT, connection_);
            }
        }


        /// <summary>
        /// This differs from the public Exists(int) in that it uses the shared connection and
        /// transaction instead of opening its own connection.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, int id_)
        {
            // Open is called on the wrapper before its Connection and Transaction are assigned to
            // the command.
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) FROM [master].[dbo].[iz_terminais] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", id_);
                return GlobalHelper.toInt(cmd.ExecuteScalar()) > 0;
            }
        }


        public static void Insert(this TerminalBase objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) { throw new Exception("Existem campos com valores nulos ou inválidos!"); }
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The INSERT and SELECT @@IDENTITY run as one batch on the same connection, so
                // ExecuteScalar returns the identity value produced by this session.
                cmd.CommandText = "INSERT INTO [master].[dbo].[iz_terminais] ([data], [appui], [tui], [nome]) VALUES (@pdata, @pappui, @ptui, @pnome) SELECT @@IDENTITY";
                cmd.Parameters.AddWithValue("@pid", GlobalHelper.toDBValue(objT.Id));
                cmd.Parameters.AddWithValue("@pdata", GlobalHelper.toDBDateTime(objT.Data));
                cmd.Parameters.AddWithValue("@pappui", GlobalHelper.toDBValue(objT.AppUi));
                cmd.Parameters.AddWithValue("@ptui", GlobalHelper.toDBValue(objT.Ui));
                cmd.Parameters.AddWithValue("@pnome", GlobalHelper.toDBValue(objT.Nome));
                // The object's Id is replaced with the generated identity, so later Update or
                // Delete calls on it target the new row.
                objT.Id = GlobalHelper.toInt(cmd.ExecuteScalar());
                // After a successful insert, the object is treated as persisted and unchanged.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }


        public static void Update(this TerminalBase objT, SqlConnectionTransaction connection_)
        {
            // The same validation as in Insert applies, because Update can also be called directly
            // rather than through Save.
            if (objT.HasErrors) { throw new Exception("Existem campos com valores nulos ou inválidos!"); }
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // Every column except id is rewritten from the object's current values, not only
                // the ones that changed.
                cmd.CommandText = "UPDATE [master].[dbo].[iz_terminais] SET [data] = @pdata, [appui] = @pappui, [tui] = @ptui, [nome] = @pnome WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", GlobalHelper.toDBValue(objT.Id));
                cmd.Parameters.AddWithValue("@pdata", GlobalHelper.toDBDateTime(objT.Data));
                cmd.Parameters.AddWithValue("@pappui", GlobalHelper.toDBValue(objT.AppUi));
                cmd.Parameters.AddWithValue("@ptui", GlobalHelper.toDBValue(objT.Ui));
                cmd.Parameters.AddWithValue("@pnome", GlobalHelper.toDBValue(objT.Nome));
                // The affected-row count is not read, so an Update whose id matches no row
                // completes without an error.
                cmd.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        #endregion SAVE


        //--------------  DELETE -------------------------------
        #region DELETE 

        public static void Delete(this TerminalBase objT, SqlConnectionTransaction connection_)
        {
            // Delete performs no HasErrors check. It needs only objT.Id.
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [master].[dbo].[iz_terminais] WHERE [id] = @pid";
                // The raw Id is passed here, while Insert and Update pass it through
                // GlobalHelper.toDBValue.
                cmd.Parameters.AddWithValue("@pid", objT.Id);
                cmd.ExecuteNonQuery();
                // IsEditMode is cleared after the delete. IsNew is left unchanged.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        #endregion DELETE


        //--------------  QUERY -------------------------------
        #region QUERY 


        public static List<TerminalBase> GetList(SqlConnectionTransaction connection_, string where_ = null, string order_ = null)
        {
            // The list is created only when rows exist, so an empty result returns null rather
            // than an empty list.
            List<TerminalBase> Lt = null;
            using (SqlConnection cn = new SqlConnection(connection_.ConnectionString))
            {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT [id], [data], [appui], [tui], [nome] FROM [master].[dbo].[iz_terminais]";
                    // where_ and order_ are appended verbatim after a space, so the caller passes
                    // the full clause text including its keyword, for example "WHERE [appui] =
                    // ..." and then "ORDER BY [nome]".
                    if (!string.IsNullOrEmpty(where_)) { cmd.CommandText += " " + where_; }
                    if (!string.IsNullOrEmpty(order_)) { cmd.CommandText += " " + order_; }
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            Lt = new List<TerminalBase>();
                            while (dr.Read())
                            {
                                // Each item is a plain TerminalBase, because this method has no
                                // type parameter.
                                TerminalBase objT = new TerminalBase();
                                objT.Id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                objT.Data = dr.IsDBNull(dr.GetOrdinal("data")) ? DateTime.MinValue : dr.GetDateTime(dr.GetOrdinal("data"));
                                objT.AppUi = dr.IsDBNull(dr.GetOrdinal("appui")) ? "" : dr.GetString(dr.GetOrdinal("appui"));
                                objT.Ui = dr.IsDBNull(dr.GetOrdinal("tui")) ? "" : dr.GetString(dr.GetOrdinal("tui"));
                                objT.Nome = dr.IsDBNull(dr.GetOrdinal("nome")) ? "" : dr.GetString(dr.GetOrdinal("nome"));
                                objT.IsNew = false;
                                // List items get the same loaded-and-unchanged flags as the
                                // results of Get by id.
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                                Lt.Add(objT);
                            }
                        }
                    }
                }
            }
            return Lt;
        }


        /// <summary>
        /// Counts the rows sharing one appui value on a separate connection, for example 3 when
        /// three tui values are registered under it.
        /// </summary>
        public static int GetRegistredTerminals(SqlConnectionTransaction connection_, string appui_)
        {
            int terminalsCount = 0;
            using (SqlConnection cn = new SqlConnection(connection_.ConnectionString))
            {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT COUNT(*) FROM [master].[dbo].[iz_terminais] WHERE [appui] = @pappui";
                    // appui_ goes through GlobalHelper.toDBValue before binding, as the write
                    // methods do, unlike the key parameters in Get and Exists.
                    cmd.Parameters.AddWithValue("@pappui", GlobalHelper.toDBValue(appui_));
                    terminalsCount = GlobalHelper.toInt(cmd.ExecuteScalar());
                }
            }
            return terminalsCount;
        }

        #endregion QUERY


    }
}
