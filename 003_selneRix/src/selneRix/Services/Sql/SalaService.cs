/*
 * Persists rooms in the salas table as Models.Sala: a name, the isbalcao flag, nullable opening
 * and closing dates, and two visual-settings values stored as XML text. It also counts the tables
 * in mesas by situacao, either for one room or overall. It follows the same pattern as
 * PerfilService: reads open their own SqlConnection per call, while Save, Insert, Update and
 * Delete run on the caller's SqlConnectionTransaction. Save chooses between Insert and Update by
 * looking up the id inside that transaction. MesasContagem reads only and never touches the salas
 * row itself.
 */
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace selneRix.Services.Sql
{
    public static class SalaService
    {
        /// <summary>
        /// Returns the stored room when Get finds one and otherwise a new T, so the result is never
        /// null. An id of zero or below always gives a new object because Get skips the query.
        /// </summary>
        public static T New<T>(string connectionString_, int id_) where T : Models.Sala, new()
        {
            var obj = Get<T>(connectionString_, id_);
            if (obj == null) obj = new T();
            return obj;
        }
        public static T Get<T>(string connectionString_, int id_) where T : Models.Sala, new()
        {
            // A blank connection string or an id of zero or below returns null with no database
            // call.
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0) return null;
            T result_ = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [sala], [isbalcao], [abertadt], [fechodt], [vset], [mesasvset] FROM [salas] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader != null && reader.HasRows)
                        {
                            // The object is created only when rows exist, so a missing id returns
                            // null. With several matching rows, the last one read overwrites the
                            // earlier ones.
                            result_ = new T();
                            while (reader.Read())
                            {
                                result_.id = reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id"));
                                result_.sala = reader["sala"].toString();
                                result_.isbalcao = reader.IsDBNull(reader.GetOrdinal("isbalcao")) ? false : reader.GetBoolean(reader.GetOrdinal("isbalcao"));
                                // abertadt and fechodt stay null when the column is NULL instead
                                // of falling back to a default date.
                                result_.abertadt = reader.IsDBNull(reader.GetOrdinal("abertadt")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("abertadt"));
                                result_.fechodt = reader.IsDBNull(reader.GetOrdinal("fechodt")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("fechodt"));
                                // vset and mesasvset are stored as XML text and rebuilt through
                                // VisualSettingsHelper.FromXmlString. Insert and Update write them
                                // with ToXmlString, so the two conversions must stay compatible.
                                result_.vset = VisualSettingsHelper.FromXmlString(reader["vset"].toString());
                                result_.mesasvset = VisualSettingsHelper.FromXmlString(reader["mesasvset"].toString());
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
        public static bool Exists(string connectionString_, int id_)
        {
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT COUNT(*) FROM [salas] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);
                    return (command.ExecuteScalar().toInt() > 0);
                }
            }
        }
        /// <summary>
        /// The command is bound to the wrapper's connection and transaction, so the lookup runs
        /// inside the same transaction as the write Save performs next. A count above zero means
        /// the room exists.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, int id_)
        {
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "SELECT COUNT(*) FROM [salas] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", id_);
                return (command.ExecuteScalar().toInt() > 0);
            }
        }
        public static void Save(this Models.Sala objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            // Example: a room created with New(cs, 0) has id 0, finds no row and is inserted. A
            // room loaded with id 3 finds its row and is updated.
            objT.IsNew = !ExistsInTransaction(connection_, objT.id);
            if (objT.IsNew) { Insert(objT, connection_); return; }
            Update(objT, connection_);
        }
        public static void Insert(this Models.Sala objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                // The trailing SELECT @@IDENTITY in the same batch makes ExecuteScalar return the
                // generated id instead of a row count.
                command.CommandText = "INSERT INTO [salas] " +
                "([sala], [isbalcao], [abertadt], [fechodt], [vset], [mesasvset]) VALUES " +
                "(@psala, @pisbalcao, @pabertadt, @pfechodt, @pvset, @pmesasvset) SELECT @@IDENTITY";
                command.Parameters.AddWithValue("@psala", objT.sala.toDBValue());
                command.Parameters.AddWithValue("@pisbalcao", objT.isbalcao.toDBValue());
                // Both dates go through toDBDateTime rather than toDBValue, which the other
                // columns use.
                command.Parameters.AddWithValue("@pabertadt", objT.abertadt.toDBDateTime());
                command.Parameters.AddWithValue("@pfechodt", objT.fechodt.toDBDateTime());
                command.Parameters.AddWithValue("@pvset", VisualSettingsHelper.ToXmlString(objT.vset).toDBValue());
                command.Parameters.AddWithValue("@pmesasvset", VisualSettingsHelper.ToXmlString(objT.mesasvset).toDBValue());
                // Storing the returned id means a later Save on this object updates the row
                // instead of inserting a duplicate.
                objT.id = command.ExecuteScalar().toInt();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        public static void Update(this Models.Sala objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "UPDATE [salas] SET " +
                "[sala] = @psala, " +
                "[isbalcao] = @pisbalcao, " +
                "[abertadt] = @pabertadt, " +
                "[fechodt] = @pfechodt, " +
                "[vset] = @pvset, " +
                "[mesasvset] = @pmesasvset " +
                "WHERE [id] = @pid";
                // Every column is rewritten from the object, including both XML settings. The
                // affected-row count is ignored, so an unknown id changes nothing without an
                // error. IsNew is not touched.
                command.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                command.Parameters.AddWithValue("@psala", objT.sala.toDBValue());
                command.Parameters.AddWithValue("@pisbalcao", objT.isbalcao.toDBValue());
                command.Parameters.AddWithValue("@pabertadt", objT.abertadt.toDBDateTime());
                command.Parameters.AddWithValue("@pfechodt", objT.fechodt.toDBDateTime());
                command.Parameters.AddWithValue("@pvset", VisualSettingsHelper.ToXmlString(objT.vset).toDBValue());
                command.Parameters.AddWithValue("@pmesasvset", VisualSettingsHelper.ToXmlString(objT.mesasvset).toDBValue());
                command.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Deletes by id without checking HasErrors. The object keeps its id but leaves edit mode.
        /// </summary>
        public static void Delete(this Models.Sala objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "DELETE FROM [salas] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.id);
                command.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Delegates with the room's id. An unsaved room with id 0 therefore receives the totals
        /// for all rooms rather than an empty count.
        /// </summary>
        public static MesasContagens MesasContagem(this Models.Sala objT, string connectionString_)
        {
            return MesasContagem(connectionString_, objT.id);
        }
        public static MesasContagens MesasContagem(string connectionString_, int id_)
        {
            // Only a blank connection string is rejected here. An id of zero or below is valid and
            // selects the all-rooms branch.
            if (string.IsNullOrWhiteSpace(connectionString_)) return null;
            MesasContagens result_ = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    // A positive id_ counts only that room's tables. Otherwise the subqueries
                    // count every table, but FROM [salas] still yields one identical row per room,
                    // and the loop below keeps the last. Example: with 3 rooms and 10 tables in
                    // situacao O, all three rows carry MesasOcupadas = 10, so ocupadas ends as 10.
                    // With no rooms there are no rows, and the method returns null even if mesas
                    // has rows.
                    if (id_ > 0)
                    {
                        // Each correlated subquery groups by sala_id. When a room has no tables in
                        // a given situacao there is no group, so the subquery yields NULL instead
                        // of 0. The reads below turn that NULL into 0.
                        command.CommandText = "SELECT " +
                        "(SELECT COUNT(*) FROM [mesas] WHERE [situacao] IN ('L','J') AND [sala_id]=T1.[id] GROUP BY [sala_id]) AS MesasLivres, " +
                        "(SELECT COUNT(*) FROM [mesas] WHERE [situacao] IN ('O') AND [sala_id]=T1.[id] GROUP BY [sala_id]) AS MesasOcupadas, " +
                        "(SELECT COUNT(*) FROM [mesas] WHERE [situacao] IN ('R') AND [sala_id]=T1.[id] GROUP BY [sala_id]) AS MesasReservadas, " +
                        "(SELECT COUNT(*) FROM [mesas] WHERE [situacao] IN ('I') AND [sala_id]=T1.[id] GROUP BY [sala_id]) AS MesasInativas " +
                        "FROM [salas] T1 WHERE [id] = @pid";
                        command.Parameters.AddWithValue("@pid", id_);
                    }
		    else
		            command.CommandText = "SELECT " +
                        "(SELECT COUNT(*) FROM [mesas] WHERE [situacao] IN ('L','J')) AS MesasLivres, " +
                        "(SELECT COUNT(*) FROM [mesas] WHERE [situacao] IN ('O')) AS MesasOcupadas, " +
                        "(SELECT COUNT(*) FROM [mesas] WHERE [situacao] IN ('R')) AS MesasReservadas, " +
                        "(SELECT COUNT(*) FROM [mesas] WHERE [situacao] IN ('I')) AS MesasInativas " +
                        "FROM [salas] T1";
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader != null && reader.HasRows)
                        {
                            // A room id that does not exist produces no rows and leaves result_
                            // null rather than a zeroed count.
                            result_ = new MesasContagens();
                            while (reader.Read())
                            {
                                // Each column is read with GetInt32, which matches the int that
                                // COUNT(*) returns. A NULL column becomes 0.
                                result_.livres = reader.IsDBNull(reader.GetOrdinal("MesasLivres")) ? 0 : reader.GetInt32(reader.GetOrdinal("MesasLivres"));
                                result_.ocupadas = reader.IsDBNull(reader.GetOrdinal("MesasOcupadas")) ? 0 : reader.GetInt32(reader.GetOrdinal("MesasOcupadas"));
                                result_.reservadas = reader.IsDBNull(reader.GetOrdinal("MesasReservadas")) ? 0 : reader.GetInt32(reader.GetOrdinal("MesasReservadas"));
                                result_.inativas = reader.IsDBNull(reader.GetOrdinal("MesasInativas")) ? 0 : reader.GetInt32(reader.GetOrdinal("MesasInativas"));
                            }
                        }
                    }
                }
            }
            return result_;
        }
        /// <summary>
        /// Returns new Models.Sala instances, or null rather than an empty list when nothing
        /// matches.
        /// </summary>
        public static List<Models.Sala> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<Models.Sala> result_ = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [sala], [isbalcao], [abertadt], [fechodt], [vset], [mesasvset] FROM [salas]";
                    // where_ and order_ are appended verbatim after a space, so they must include
                    // their own WHERE or ORDER BY keyword.
                    if (!string.IsNullOrEmpty(where_)) command.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_)) command.CommandText += " " + order_;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader != null && reader.HasRows)
                        {
                            result_ = new List<Models.Sala>();
                            while (reader.Read())
                            {
                                var item_ = new Models.Sala();
                                item_.id = reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id"));
                                // A NULL sala becomes an empty string here, whereas Get passes the
                                // raw value through toString.
                                item_.sala = reader.IsDBNull(reader.GetOrdinal("sala")) ? "" : reader.GetString(reader.GetOrdinal("sala"));
                                item_.isbalcao = reader.IsDBNull(reader.GetOrdinal("isbalcao")) ? false : reader.GetBoolean(reader.GetOrdinal("isbalcao"));
                                item_.abertadt = reader.IsDBNull(reader.GetOrdinal("abertadt")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("abertadt"));
                                item_.fechodt = reader.IsDBNull(reader.GetOrdinal("fechodt")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("fechodt"));
                                item_.vset = VisualSettingsHelper.FromXmlString(reader["vset"].toString());
                                item_.mesasvset = VisualSettingsHelper.FromXmlString(reader["mesasvset"].toString());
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
