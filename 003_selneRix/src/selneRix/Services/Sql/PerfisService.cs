/*
 * Reads and writes rows of the perfis table (id, nome, apptipo) as Models.Perfil objects and keeps
 * their IsNew, IsEditMode and HasChanges flags in step. Get, New, Exists and GetList each open and
 * dispose their own SqlConnection. Save, Insert, Update and Delete are extension methods that run
 * on the caller's SqlConnectionTransaction, so the caller decides when the work is committed. Save
 * chooses between Insert and Update by looking for the id inside that same transaction.
 */
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace selneRix.Services.Sql
{
    public static class PerfilService
    {
        /// <summary>
        /// Returns the stored profile when Get finds one and otherwise a freshly constructed T, so
        /// the result is never null. Because Get exits early on an id of zero or below, New(cs, 0)
        /// builds a new object without querying.
        /// </summary>
        public static T New<T>(string connectionString_, int id_) where T : Models.Perfil, new()
        {
            var obj = Get<T>(connectionString_, id_);
            if (obj == null) obj = new T();
            return obj;
        }
        public static T Get<T>(string connectionString_, int id_) where T : Models.Perfil, new()
        {
            // A blank connection string or an id of zero or below returns null before any
            // connection is opened.
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0) return null;
            T result_ = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [nome], [apptipo] FROM [perfis] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader != null && reader.HasRows)
                        {
                            // The object is created only when the reader has rows, so a missing id
                            // leaves result_ null. If several rows matched, each pass overwrites
                            // the same instance and the last row read wins.
                            result_ = new T();
                            while (reader.Read())
                            {
                                result_.id = reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id"));
                                // Unlike GetList, nome goes through the toString helper on the raw
                                // value instead of an IsDBNull check with an empty-string
                                // fallback.
                                result_.nome = reader["nome"].toString();
                                result_.apptipo = reader.IsDBNull(reader.GetOrdinal("apptipo")) ? false : reader.GetBoolean(reader.GetOrdinal("apptipo"));
                                result_.IsNew = false;
                                result_.IsEditMode = true;
                                result_.HasChanges = false;
                            }
                        }
                    }
                }
            }
            return result_;
        }
        /// <summary>
        /// Runs on its own connection, outside the caller's transaction. Save uses
        /// ExistsInTransaction instead, so the check runs on the same connection and transaction as
        /// the write that follows it.
        /// </summary>
        public static bool Exists(string connectionString_, int id_)
        {
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT COUNT(*) FROM [perfis] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);
                    return (command.ExecuteScalar().toInt() > 0);
                }
            }
        }
        /// <summary>
        /// The command is bound to both the wrapper's Connection and its Transaction, which
        /// SqlClient requires while the connection has an open transaction. Any COUNT above zero
        /// means the id exists.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, int id_)
        {
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "SELECT COUNT(*) FROM [perfis] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", id_);
                return (command.ExecuteScalar().toInt() > 0);
            }
        }
        public static void Save(this Models.Perfil objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            // IsNew comes from the database rather than from the object's own flag. Example: a
            // profile built with id 0 finds no row, so IsNew becomes true and Insert runs. A
            // profile loaded with id 5 finds its row and goes to Update.
            objT.IsNew = !ExistsInTransaction(connection_, objT.id);
            if (objT.IsNew) { Insert(objT, connection_); return; }
            Update(objT, connection_);
        }
        public static void Insert(this Models.Perfil objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                // The INSERT and the trailing SELECT @@IDENTITY run as one batch, so ExecuteScalar
                // returns the generated key rather than a row count. id is not in the column list.
                command.CommandText = "INSERT INTO [perfis] " +
                "([nome], [apptipo]) VALUES " +
                "(@pnome, @papptipo) SELECT @@IDENTITY";
                command.Parameters.AddWithValue("@pnome", objT.nome.toDBValue());
                command.Parameters.AddWithValue("@papptipo", objT.apptipo.toDBValue());
                // The new key is written back to the object, so a second Save on the same object
                // finds the row and updates it instead of inserting again.
                objT.id = command.ExecuteScalar().toInt();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// The row with objT.id is overwritten and IsNew is left unchanged. If no row has that id,
        /// nothing changes and no error is raised, because the affected count is ignored.
        /// </summary>
        public static void Update(this Models.Perfil objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "UPDATE [perfis] SET " +
                "[nome] = @pnome, " +
                "[apptipo] = @papptipo " +
                "WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                command.Parameters.AddWithValue("@pnome", objT.nome.toDBValue());
                command.Parameters.AddWithValue("@papptipo", objT.apptipo.toDBValue());
                command.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Deletes by id without checking HasErrors. Afterwards the object keeps its id and IsNew
        /// but leaves edit mode.
        /// </summary>
        public static void Delete(this Models.Perfil objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "DELETE FROM [perfis] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.id);
                command.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Returns new Models.Perfil instances rather than a generic T, and returns null rather
        /// than an empty list when nothing matches.
        /// </summary>
        public static List<Models.Perfil> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<Models.Perfil> result_ = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [nome], [apptipo] FROM [perfis]";
                    // where_ and order_ are appended verbatim after a space, so each must carry
                    // its own keyword, e.g. "WHERE [apptipo] = 1" and "ORDER BY [nome]".
                    if (!string.IsNullOrEmpty(where_)) command.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_)) command.CommandText += " " + order_;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader != null && reader.HasRows)
                        {
                            result_ = new List<Models.Perfil>();
                            while (reader.Read())
                            {
                                var item_ = new Models.Perfil();
                                item_.id = reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id"));
                                item_.nome = reader.IsDBNull(reader.GetOrdinal("nome")) ? "" : reader.GetString(reader.GetOrdinal("nome"));
                                item_.apptipo = reader.IsDBNull(reader.GetOrdinal("apptipo")) ? false : reader.GetBoolean(reader.GetOrdinal("apptipo"));
                                item_.IsNew = false;
                                item_.IsEditMode = true;
                                item_.HasChanges = false;
                                result_.Add(item_);
                            }
                        }
                    }
                }
            }
            return result_;
        }
    }
}
