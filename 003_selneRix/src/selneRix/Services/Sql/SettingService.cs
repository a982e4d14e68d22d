/*
 * Reads and writes rows of the [settings] table as Setting objects, following the same pattern as
 * the section service. Static reads open their own SqlConnection, while Save, Insert, Update and
 * Delete run on a caller-supplied SqlConnectionTransaction. Unlike sections, the id is assigned by
 * the database: Insert omits [id] and reads the new value back with SELECT @@IDENTITY. There is no
 * lookup by codigo.
 */
using System;
using System.Data.SqlClient;
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;

namespace selneRix.Services.Sql
{
    public static class SettingService
    {
        /// <summary>
        /// Returns the stored setting or, when Get yields null, a fresh T, so the result is never
        /// null.
        /// </summary>
        public static T New<T>(string connectionString_, int id_) where T : Setting, new()
        {
            var objT = Get<T>(connectionString_, id_);
            if (objT == null) objT = new T();
            return objT;
        }

        /// <summary>
        /// Loads one setting by id into a new T. Returns null for a blank connection string, an id_
        /// of 0 or less, or no matching row.
        /// </summary>
        public static T Get<T>(string connectionString_, int id_) where T : Setting, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0) { return null; }

            T objT = null;

            using (var cnn = new SqlConnection(connectionString_))
            {
                cnn.Open();

                using (var cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = "SELECT [id], [user_id], [codigo], [designacao], [value] FROM [settings] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);

                    using (var dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            // T is created only when rows exist, so a miss stays null; if several
                            // rows were read, the last one would win.
                            objT = new T();

                            while (dr.Read())
                            {
                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                // user_id falls back to 0 when the column is NULL.
                                objT.user_id = dr.IsDBNull(dr.GetOrdinal("user_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("user_id"));
                                objT.codigo = dr["codigo"].toString();
                                objT.designacao = dr["designacao"].toString();
                                objT.value = dr["value"].toString();

                                // Marks the object as loaded: not new, in edit mode and unchanged.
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

        /// <summary>
        /// Counts matches on a fresh connection outside any transaction, with no guard on its
        /// arguments.
        /// </summary>
        public static bool Exists(string connectionString_, int id_)
        {
            using (var cnn = new SqlConnection(connectionString_))
            {
                cnn.Open();

                using (var cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = "SELECT COUNT(*) FROM [settings] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);

                    var result = cmd.ExecuteScalar();

                    return result.toInt() > 0;
                }
            }
        }

        /// <summary>
        /// Transaction-bound count used by Save, so the check sees uncommitted rows of the same
        /// transaction.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, int id_)
        {
            connection_.Open();

            using (var cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) FROM [settings] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", id_);

                return cmd.ExecuteScalar().toInt() > 0;
            }
        }

        /// <summary>
        /// Validates first, then inserts when the id has no row in the transaction and updates
        /// otherwise. A Setting with id 0 is inserted unless a row with id 0 exists, and it then
        /// receives its id from the database.
        /// </summary>
        public static void Save(this Setting objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");

            objT.IsNew = !ExistsInTransaction(connection_, objT.id);
            if (objT.IsNew) { objT.Insert(connection_); }
            else { objT.Update(connection_); }
        }

        public static void Insert(this Setting objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();

            using (var cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "INSERT INTO [settings] ([user_id], [codigo], [designacao], [value]) " +
                                  "VALUES (@puser_id, @pcodigo, @pdesignacao, @pvalue) " +
                                  "SELECT @@IDENTITY";
                cmd.Parameters.AddWithValue("@puser_id", objT.user_id.toDBValue());
                cmd.Parameters.AddWithValue("@pcodigo", objT.codigo.toDBValue());
                cmd.Parameters.AddWithValue("@pdesignacao", objT.designacao.toDBValue());
                cmd.Parameters.AddWithValue("@pvalue", objT.value.toDBValue());

                // Stores the generated id and marks the object as persisted with no pending
                // changes.
                objT.id = cmd.ExecuteScalar().toInt();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Rewrites user_id, codigo, designacao and value for the row with the object's id, in the
        /// caller's transaction. IsNew is left unchanged.
        /// </summary>
        public static void Update(this Setting objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();

            using (var cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "UPDATE [settings] SET [user_id] = @puser_id, [codigo] = @pcodigo, [designacao] = @pdesignacao, [value] = @pvalue WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cmd.Parameters.AddWithValue("@puser_id", objT.user_id.toDBValue());
                cmd.Parameters.AddWithValue("@pcodigo", objT.codigo.toDBValue());
                cmd.Parameters.AddWithValue("@pdesignacao", objT.designacao.toDBValue());
                cmd.Parameters.AddWithValue("@pvalue", objT.value.toDBValue());

                cmd.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Deletes by id without the HasErrors check used by the writes, then clears IsEditMode and
        /// HasChanges.
        /// </summary>
        public static void Delete(this Setting objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (var cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [settings] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id);
                cmd.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Follows the same contract as the section list. where_ and order_ are appended verbatim
        /// with a leading space, so they carry their own WHERE and ORDER BY keywords, and null is
        /// returned when no row matches.
        /// </summary>
        public static System.Collections.Generic.List<Setting> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            System.Collections.Generic.List<Setting> objTs = null;

            using (var cnn = new SqlConnection(connectionString_))
            {
                cnn.Open();

                using (var cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = "SELECT [id], [user_id], [codigo], [designacao], [value] FROM [settings]";

                    if (!string.IsNullOrEmpty(where_)) cmd.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_)) cmd.CommandText += " " + order_;

                    using (var dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            objTs = new System.Collections.Generic.List<Setting>();

                            while (dr.Read())
                            {
                                // Builds plain Setting objects; text columns that are NULL become
                                // empty strings, and a NULL user_id becomes 0.
                                var objT = new Setting();

                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                objT.user_id = dr.IsDBNull(dr.GetOrdinal("user_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("user_id"));
                                objT.codigo = dr.IsDBNull(dr.GetOrdinal("codigo")) ? "" : dr.GetString(dr.GetOrdinal("codigo"));
                                objT.designacao = dr.IsDBNull(dr.GetOrdinal("designacao")) ? "" : dr.GetString(dr.GetOrdinal("designacao"));
                                objT.value = dr.IsDBNull(dr.GetOrdinal("value")) ? "" : dr.GetString(dr.GetOrdinal("value"));

                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;

                                objTs.Add(objT);
                            }
                        }
                    }
                }
            }

            return objTs;
        }

    }
}
