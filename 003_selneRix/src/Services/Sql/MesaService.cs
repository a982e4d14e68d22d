/*
 * Reads and writes rows of the mesas table for Mesa objects through ADO.NET commands with
 * parameters. Get, Exists and GetList open and dispose their own SqlConnection. Save, Insert,
 * Update, Delete and UpdateVSettings run on the caller's SqlConnectionTransaction. Save asks
 * ExistsInTransaction whether the id is already stored and then calls Insert or Update. The vset
 * column holds visual settings as a string: VisualSettingsHelper turns it into the object's vset
 * when reading and back into a string when writing. After a row is loaded or written, the IsNew,
 * IsEditMode and HasChanges flags are set to match the database.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using symeNex.Helpers;
using symeNex.Models;

using selneRix.Models;

namespace selneRix.Services.Sql
{
    public static class MesaService
    {
        #region [ Methods ]

        #region [ New ]

        /// <summary>
        /// Never returns null. When Get gives null, because of a blank connection string, a
        /// non-positive id or no matching row, a fresh T is returned.
        /// </summary>
        public static T New<T>(string connectionString_, int id_)
            where T : Mesa, new()
        {
            var objT = MesaService.Get<T>(connectionString_, id_);
            if (objT == null)
            {
                objT = new T();
            }

            return objT;
        }

        #endregion
        #region [ Get ]

        /// <summary>
        /// Returns null without a database call when the connection string is blank or id_ &lt;= 0.
        /// It also returns null when no row matches; otherwise it returns a T filled from the row.
        /// </summary>
        public static T Get<T>(string connectionString_, int id_)
            where T : Mesa, new()
        {
            // Validations
            if (string.IsNullOrWhiteSpace(connectionString_) || (id_ <= 0))
            {
                // For example, id_ = -1 returns here, and New then gives a new empty T.
                return default(T);
            }

            // Method result variable
            T mr;
            mr = default(T);

            // Opens connection
            using (var cn = new SqlConnection(connectionString_))
            {
                // A private connection outside any transaction, disposed when the using block
                // ends.
                cn.Open();

                // Creates command
                using (var cmd = new SqlCommand())
                {
                    // Setup command
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT [id], [sala_id], [nome], [lotacao], [situacao], [utilizada], [subtotal], [vset], [observ] " +
                        "FROM [mesas] " +
                        "WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);

                    // Executes command
                    using (var dr = cmd.ExecuteReader())
                    {
                        if ((dr != null) && (dr.HasRows))
                        {
                            // Created only once rows are known to exist, so a missing id returns
                            // null.
                            mr = new T();

                            while (dr.Read())
                            {
                                // Properties
                                mr.id = (dr.IsDBNull(dr.GetOrdinal("id")) ? (0) : (dr.GetInt32(dr.GetOrdinal("id"))));
                                // A null sala_id or lotacao becomes 0 rather than throwing.
                                mr.sala_id = (dr.IsDBNull(dr.GetOrdinal("sala_id")) ? (0) : (dr.GetInt32(dr.GetOrdinal("sala_id"))));
                                mr.nome = GlobalHelper.toString(dr["nome"]);
                                mr.lotacao = (dr.IsDBNull(dr.GetOrdinal("lotacao")) ? (0) : (dr.GetInt32(dr.GetOrdinal("lotacao"))));
                                mr.situacao = GlobalHelper.toString(dr["situacao"]);
                                // The && short-circuits, so GetBoolean is never called on a DBNull
                                // value, which would throw. A null column reads as false.
                                mr.utilizada = (!dr.IsDBNull(dr.GetOrdinal("utilizada")) && (dr.GetBoolean(dr.GetOrdinal("utilizada"))));
                                mr.subtotal = (!dr.IsDBNull(dr.GetOrdinal("subtotal")) && (dr.GetBoolean(dr.GetOrdinal("subtotal"))));
                                // The stored string is parsed into the settings object. Insert,
                                // Update and UpdateVSettings write it back with ToXmlString.
                                mr.vset = VisualSettingsHelper.FromXmlString(GlobalHelper.toString(dr["vset"]));
                                mr.observ = GlobalHelper.toString(dr["observ"]);

                                // Sets flags
                                mr.IsNew = false;
                                // Marks the loaded object as existing, in edit mode and without
                                // pending changes. If several rows matched, the last one's values
                                // and flags remain.
                                mr.IsEditMode = true;
                                mr.HasChanges = false;
                            }
                        }
                    }
                }
            }

            // Returns method result
            return mr;
        }

        /// <summary>
        /// No check of the arguments before connecting. It returns true when the count is at least
        /// one.
        /// </summary>
        public static bool Exists(string connectionString_, int id_)
        {
            // Opens connection
            using (var cn = new SqlConnection(connectionString_))
            {
                cn.Open();

                // Creates command
                using (var cmd = new SqlCommand())
                {
                    // Setup command
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT COUNT(*) " +
                        "FROM [mesas] " +
                        "WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);

                    // Executes command
                    var mr = GlobalHelper.toInt(cmd.ExecuteScalar());

                    // Returns method result
                    return (mr > 0);
                }
            }
        }

        /// <summary>
        /// Counts within the caller's transaction, so rows written earlier in it but not yet
        /// committed are included.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, int id_)
        {
            connection_.Open();
            using (var cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) FROM [mesas] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", id_);
                return (GlobalHelper.toInt(cmd.ExecuteScalar()) > 0);
            }
        }

        #endregion
        #region [ Save ]

        /// <summary>
        /// Throws before any database work when HasErrors is set. It then overwrites IsNew with the
        /// result of the in-transaction count, so the flag the caller had is ignored. For example,
        /// id 0 with no such row leads to Insert.
        /// </summary>
        public static void Save(this Mesa objT, SqlConnectionTransaction connection_)
        {
            // Validations
            if (objT.HasErrors)
            {
                // Insert and Update repeat this check.
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            // Prepares object
            objT.IsNew = !MesaService.ExistsInTransaction(connection_, objT.id);

            // Saves object
            if (objT.IsNew)
            {
                MesaService.Insert(objT, connection_);
            }
            else
            {
                MesaService.Update(objT, connection_);
            }
        }

        #endregion
        #region [ CRUD ]

        /// <summary>
        /// The id is not inserted. The database generates it, and the value read back replaces
        /// objT.id. The flags are then set to match a stored row.
        /// </summary>
        public static void Insert(this Mesa objT, SqlConnectionTransaction connection_)
        {
            // Validations
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            // Connection open
            connection_.Open();

            // Creates command
            using (var cmd = new SqlCommand())
            {
                // Setup command
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The batch ends with SELECT @@IDENTITY, whose single value is what ExecuteScalar
                // returns, because the INSERT itself yields no result set.
                cmd.CommandText = "INSERT INTO [mesas] " +
                    "([sala_id], [nome], [lotacao], [situacao], [utilizada], [subtotal], [vset], [observ]) " +
                    "VALUES " +
                    "(@psala_id, @pnome, @plotacao, @psituacao, @putilizada, @psubtotal, @pvset, @pobserv) " +
                    "SELECT @@IDENTITY";
                cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cmd.Parameters.AddWithValue("@psala_id", objT.sala_id.toDBValue());
                cmd.Parameters.AddWithValue("@pnome", objT.nome.toDBValue());
                cmd.Parameters.AddWithValue("@plotacao", objT.lotacao.toDBValue());
                cmd.Parameters.AddWithValue("@psituacao", objT.situacao.toDBValue());
                cmd.Parameters.AddWithValue("@putilizada", objT.utilizada.toDBValue());
                cmd.Parameters.AddWithValue("@psubtotal", objT.subtotal.toDBValue());
                // vset is serialized through VisualSettingsHelper instead of toDBValue, so it is
                // stored as a string.
                cmd.Parameters.AddWithValue("@pvset", VisualSettingsHelper.ToXmlString(objT.vset));
                cmd.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());

                // Executes command
                objT.id = GlobalHelper.toInt(cmd.ExecuteScalar());

                // Sets flags
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Rewrites every column except id for the row matching objT.id. A missing row simply
        /// affects nothing.
        /// </summary>
        public static void Update(this Mesa objT, SqlConnectionTransaction connection_)
        {
            // Validations
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            // Connection open
            connection_.Open();

            // Creates command
            using (var cmd = new SqlCommand())
            {
                // Setup command
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "UPDATE [mesas] " +
                    "SET " +
                    "[sala_id] = @psala_id, " +
                    "[nome] = @pnome, " +
                    "[lotacao] = @plotacao, " +
                    "[situacao] = @psituacao, " +
                    "[utilizada] = @putilizada, " +
                    "[subtotal] = @psubtotal, " +
                    "[vset] = @pvset, " +
                    "[observ] = @pobserv " +
                    "WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cmd.Parameters.AddWithValue("@psala_id", objT.sala_id.toDBValue());
                cmd.Parameters.AddWithValue("@pnome", objT.nome.toDBValue());
                cmd.Parameters.AddWithValue("@plotacao", objT.lotacao.toDBValue());
                cmd.Parameters.AddWithValue("@psituacao", objT.situacao.toDBValue());
                cmd.Parameters.AddWithValue("@putilizada", objT.utilizada.toDBValue());
                cmd.Parameters.AddWithValue("@psubtotal", objT.subtotal.toDBValue());
                // Same serialization as Insert, so a later Get can parse the value back.
                cmd.Parameters.AddWithValue("@pvset", VisualSettingsHelper.ToXmlString(objT.vset));
                cmd.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());

                // Executes command
                cmd.ExecuteNonQuery();

                // Sets flags
                objT.IsEditMode = true;
                // IsNew is left as it was. Save has already set it to false before this runs.
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// No HasErrors check; the row is removed by id alone.
        /// </summary>
        public static void Delete(this Mesa objT, SqlConnectionTransaction connection_)
        {
            // Connection open
            connection_.Open();

            // Creates command
            using (var cmd = new SqlCommand())
            {
                // Setup command
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [mesas] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id);

                // Executes command
                cmd.ExecuteNonQuery();

                // Sets flags
                objT.IsEditMode = false;
                // Clears the edit-mode and change flags, but the object keeps its values.
                objT.HasChanges = false;
            }
        }

        #endregion
        #region [ Other ]

        /// <summary>
        /// Writes only the vset column of the row with objT.id. It skips the HasErrors check and
        /// leaves every flag unchanged, so other pending edits on the object stay marked as
        /// changes.
        /// </summary>
        public static void UpdateVSettings(this Mesa objT, SqlConnectionTransaction connection)
        {
            connection.Open();
            // Creates command
            using (var cmd = new SqlCommand())
            {
                // Setup command
                cmd.Connection = connection.Connection;
                cmd.Transaction = connection.Transaction;
                // Every other column of the row keeps its stored value.
                cmd.CommandText = "UPDATE [mesas] " +
                    "SET [vset] = @pvset " +
                    "WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id);
                cmd.Parameters.AddWithValue("@pvset", VisualSettingsHelper.ToXmlString(objT.vset));

                // Executes command
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Unlike MarcaService.GetList, this returns null, not an empty list or a placeholder, when
        /// no rows match. Callers must check for null before using the result.
        /// </summary>
        public static List<Mesa> GetList(string connectionString_,
            string where_ = null, string order_ = null)
        {
            // Method result variable
            List<Mesa> mr = null;

            // Opens connection
            using (var cn = new SqlConnection(connectionString_))
            {
                cn.Open();

                // Creates command
                using (var cmd = new SqlCommand())
                {
                    // Setup command
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT [id], [sala_id], [nome], [lotacao], [situacao], [utilizada], [subtotal], [vset], [observ] " +
                        "FROM [mesas]";
                    // where_ and order_ are added verbatim, each after a space and in that order,
                    // so each must include its own WHERE or ORDER BY keyword.
                    if (!string.IsNullOrEmpty(where_))
                    {
                        cmd.CommandText += " " + where_;
                    }
                    if (!string.IsNullOrEmpty(order_))
                    {
                        cmd.CommandText += " " + order_;
                    }

                    // Executes command
                    using (var dr = cmd.ExecuteReader())
                    {
                        if ((dr != null) && (dr.HasRows))
                        {
                            // The list exists only when there are rows, which is why the empty
                            // case returns null.
                            mr = new List<Mesa>();

                            while (dr.Read())
                            {
                                // Entries are plain Mesa objects, whatever subtype callers use
                                // elsewhere.
                                var objT = new Mesa();

                                // Properties
                                objT.id = (dr.IsDBNull(dr.GetOrdinal("id")) ? (0) : (dr.GetInt32(dr.GetOrdinal("id"))));
                                objT.sala_id = (dr.IsDBNull(dr.GetOrdinal("sala_id")) ? (0) : (dr.GetInt32(dr.GetOrdinal("sala_id"))));
                                objT.nome = (dr.IsDBNull(dr.GetOrdinal("nome")) ? ("") : (dr.GetString(dr.GetOrdinal("nome"))));
                                objT.lotacao = (dr.IsDBNull(dr.GetOrdinal("lotacao")) ? (0) : (dr.GetInt32(dr.GetOrdinal("lotacao"))));
                                objT.situacao = (dr.IsDBNull(dr.GetOrdinal("situacao")) ? ("") : (dr.GetString(dr.GetOrdinal("situacao"))));
                                objT.utilizada = (!dr.IsDBNull(dr.GetOrdinal("utilizada")) && (dr.GetBoolean(dr.GetOrdinal("utilizada"))));
                                objT.subtotal = (!dr.IsDBNull(dr.GetOrdinal("subtotal")) && (dr.GetBoolean(dr.GetOrdinal("subtotal"))));
                                // vset is parsed the same way as in Get. Nullable text columns
                                // nearby become "" and nullable numbers become 0.
                                objT.vset = VisualSettingsHelper.FromXmlString(GlobalHelper.toString(dr["vset"]));
                                objT.observ = (dr.IsDBNull(dr.GetOrdinal("observ")) ? ("") : (dr.GetString(dr.GetOrdinal("observ"))));

                                // Sets flags
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;

                                // Entries keep the reader's order, which is set only by order_.
                                mr.Add(objT);
                            }
                        }
                    }
                }
            }

            // Returns method result
            return mr;
        }

        #endregion

        #endregion
    }
}
