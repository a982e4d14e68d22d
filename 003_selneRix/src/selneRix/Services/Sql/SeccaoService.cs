/*
 * Reads and writes rows of the [seccoes] table as Seccao objects through SqlClient. The static
 * lookups (Get, GetCodigo, GetId, Exists and GetList) each open their own short-lived
 * SqlConnection from a connection string. The extension methods Save, Insert, Update and Delete
 * instead run their commands on a caller-supplied SqlConnectionTransaction, so the commands join
 * that transaction. Save chooses between Insert and Update by checking for the id inside the same
 * transaction. Loaded and inserted objects come back with IsNew false, IsEditMode true and
 * HasChanges false; Update resets the last two, and Delete clears IsEditMode.
 */
using System;
using System.Data.SqlClient;
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;

namespace selneRix.Services.Sql
{
    public static class SeccaoService
    {
        /// <summary>
        /// Returns the stored section for id_ when Get finds one, otherwise a fresh T with default
        /// values, so the result is never null. Invalid input also yields a fresh T: with a blank
        /// connection string or an id_ of 0 or below, Get returns null before any query runs.
        /// </summary>
        public static T New<T>(string connectionString_, int id_) where T : Seccao, new()
        {
            var objT = Get<T>(connectionString_, id_);
            if (objT == null) objT = new T();
            return objT;
        }

        /// <summary>
        /// Same fallback as the id overload, but keyed on the [seccao] column; a blank codigo_
        /// gives a fresh T without touching the database.
        /// </summary>
        public static T New<T>(string connectionString_, string codigo_) where T : Seccao, new()
        {
            var objT = Get<T>(connectionString_, codigo_);
            if (objT == null) objT = new T();
            return objT;
        }

        /// <summary>
        /// Loads one section by primary key into a new T. Returns null when the connection string
        /// is blank, id_ is 0 or negative, or no row matches. The using blocks dispose the
        /// connection, command and reader before returning.
        /// </summary>
        public static T Get<T>(string connectionString_, int id_) where T : Seccao, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0) { return null; }

            T objT = null;

            using (var cnn = new SqlConnection(connectionString_))
            {
                cnn.Open();

                using (var cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = "SELECT [id], [seccao], [descricao], [artigo], [seccaotipo_id], [logo], [icon], [pasta], [email], [vset] FROM [seccoes] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);

                    using (var dr = cmd.ExecuteReader())
                    {
                        // T is only created when the reader has rows, which is what lets a miss
                        // come back as null instead of an empty object.
                        if (dr != null && dr.HasRows)
                        {
                            objT = new T();

                            while (dr.Read())
                            {
                                // Nullable integer columns fall back to 0 through IsDBNull, while
                                // text columns go through the toString helper.
                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                objT.codigo = dr["seccao"].toString();
                                objT.descricao = dr["descricao"].toString();
                                objT.artigo = dr["artigo"].toString();
                                objT.seccaotipo_id = dr.IsDBNull(dr.GetOrdinal("seccaotipo_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("seccaotipo_id"));
                                objT.logo = dr["logo"].toString();
                                objT.icon = dr["icon"].toString();
                                objT.pasta = dr["pasta"].toString();
                                objT.email = dr["email"].toString();
                                // vset is stored as XML text and rebuilt into a settings object
                                // here; Insert and Update write it back with the matching
                                // ToXmlString.
                                objT.vset = VisualSettingsHelper.FromXmlString(dr["vset"].toString());

                                // Marks the object as loaded from storage: not new, in edit mode
                                // and with no pending changes.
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
        /// Same load as the id overload, but matched on the [seccao] column, which maps to the
        /// codigo property. Returns null for a blank connection string or codigo_, or when nothing
        /// matches.
        /// </summary>
        public static T Get<T>(string connectionString_, string codigo_) where T : Seccao, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(codigo_)) { return null; }

            T objT = null;

            using (var cnn = new SqlConnection(connectionString_))
            {
                cnn.Open();

                using (var cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = "SELECT [id], [seccao], [descricao], [artigo], [seccaotipo_id], [logo], [icon], [pasta], [email], [vset] FROM [seccoes] WHERE [seccao] = @pcodigo";
                    cmd.Parameters.AddWithValue("@pcodigo", codigo_);

                    using (var dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            objT = new T();

                            // Each Read overwrites the same T, so if several rows share this
                            // codigo, the object holds the last one read.
                            while (dr.Read())
                            {
                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                objT.codigo = dr["seccao"].toString();
                                objT.descricao = dr["descricao"].toString();
                                objT.artigo = dr["artigo"].toString();
                                objT.seccaotipo_id = dr.IsDBNull(dr.GetOrdinal("seccaotipo_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("seccaotipo_id"));
                                objT.logo = dr["logo"].toString();
                                objT.icon = dr["icon"].toString();
                                objT.pasta = dr["pasta"].toString();
                                objT.email = dr["email"].toString();
                                objT.vset = VisualSettingsHelper.FromXmlString(dr["vset"].toString());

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
        /// Returns only the [seccao] value for an id. A blank connection string or an id_ of 0 or
        /// below returns an empty string without opening a connection.
        /// </summary>
        public static string GetCodigo(string connectionString_, int id_)
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0) { return ""; }

            string codigo = "";

            using (var cnn = new SqlConnection(connectionString_))
            {
                cnn.Open();

                using (var cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = "SELECT [seccao] FROM [seccoes] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);

                    // ExecuteScalar yields the first column of the first row, and the toString
                    // helper turns it into the returned code.
                    var result = cmd.ExecuteScalar();

                    codigo = result.toString();
                }
            }

            return codigo;
        }

        /// <summary>
        /// Reverse of GetCodigo: finds the id for a [seccao] value and returns 0 for blank input
        /// without querying.
        /// </summary>
        public static int GetId(string connectionString_, string codigo_)
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(codigo_)) { return 0; }

            int id = 0;

            using (var cnn = new SqlConnection(connectionString_))
            {
                cnn.Open();

                using (var cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = "SELECT [id] FROM [seccoes] WHERE [seccao] = @pcodigo";
                    cmd.Parameters.AddWithValue("@pcodigo", codigo_);

                    var result = cmd.ExecuteScalar();

                    id = result.toInt();
                }
            }

            return id;
        }

        /// <summary>
        /// Counts rows with this id on its own connection, outside any transaction. Unlike Get, it
        /// has no guard against a blank connection string or a non-positive id.
        /// </summary>
        public static bool Exists(string connectionString_, int id_)
        {
            using (var cnn = new SqlConnection(connectionString_))
            {
                cnn.Open();

                using (var cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = "SELECT COUNT(*) FROM [seccoes] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);

                    var result = cmd.ExecuteScalar();

                    return result.toInt() > 0;
                }
            }
        }

        /// <summary>
        /// Validates first, then checks for the id inside the caller's transaction, so a row
        /// inserted earlier in the same uncommitted transaction counts as existing. For example, an
        /// object with id 7 and no row 7 gets IsNew true and is inserted; if row 7 exists, it is
        /// updated instead.
        /// </summary>
        public static void Save(this Seccao objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");

            objT.IsNew = !ExistsInTransaction(connection_, objT.id);
            if (objT.IsNew) { objT.Insert(connection_); }
            else { objT.Update(connection_); }
        }

        /// <summary>
        /// Runs the same count query as Exists, but on the shared connection and enlisted in its
        /// transaction. connection_.Open is called before the command is built.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, int id_)
        {
            connection_.Open();

            using (var cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) FROM [seccoes] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", id_);

                return cmd.ExecuteScalar().toInt() > 0;
            }
        }

        /// <summary>
        /// Writes every column including [id], so the key comes from the object rather than from
        /// the database.
        /// </summary>
        public static void Insert(this Seccao objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();

            using (var cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The trailing SELECT @pid echoes the inserted id back as the batch's scalar
                // result.
                cmd.CommandText = "INSERT INTO [seccoes] ([id], [seccao], [descricao], [artigo], [seccaotipo_id], [logo], [icon], [pasta], [email], [vset]) " +
                                  "VALUES (@pid, @pseccao, @pdescricao, @partigo, @pseccaotipo_id, @plogo, @picon, @ppasta, @pemail, @pvset) " +
                                  "SELECT @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cmd.Parameters.AddWithValue("@pseccao", objT.codigo.toDBValue());
                cmd.Parameters.AddWithValue("@pdescricao", objT.descricao.toDBValue());
                cmd.Parameters.AddWithValue("@partigo", objT.artigo.toDBValue());
                cmd.Parameters.AddWithValue("@pseccaotipo_id", objT.seccaotipo_id.toDBValue());
                cmd.Parameters.AddWithValue("@plogo", objT.logo.toDBValue());
                cmd.Parameters.AddWithValue("@picon", objT.icon.toDBValue());
                cmd.Parameters.AddWithValue("@ppasta", objT.pasta.toDBValue());
                cmd.Parameters.AddWithValue("@pemail", objT.email.toDBValue());
                // vset is serialised to XML text before being passed as a parameter.
                cmd.Parameters.AddWithValue("@pvset", VisualSettingsHelper.ToXmlString(objT.vset).toDBValue());

                // Stores the echoed id and marks the object as persisted with no pending changes.
                objT.id = cmd.ExecuteScalar().toInt();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Rewrites every column except [id] for the row whose id matches. It does not check how
        /// many rows were affected, and it leaves IsNew as it was.
        /// </summary>
        public static void Update(this Seccao objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();

            using (var cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "UPDATE [seccoes] SET [seccao] = @pseccao, [descricao] = @pdescricao, [artigo] = @partigo, [seccaotipo_id] = @pseccaotipo_id, [logo] = @plogo, [icon] = @picon, [pasta] = @ppasta, [email] = @pemail, [vset] = @pvset WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cmd.Parameters.AddWithValue("@pseccao", objT.codigo.toDBValue());
                cmd.Parameters.AddWithValue("@pdescricao", objT.descricao.toDBValue());
                cmd.Parameters.AddWithValue("@partigo", objT.artigo.toDBValue());
                cmd.Parameters.AddWithValue("@pseccaotipo_id", objT.seccaotipo_id.toDBValue());
                cmd.Parameters.AddWithValue("@plogo", objT.logo.toDBValue());
                cmd.Parameters.AddWithValue("@picon", objT.icon.toDBValue());
                cmd.Parameters.AddWithValue("@ppasta", objT.pasta.toDBValue());
                cmd.Parameters.AddWithValue("@pemail", objT.email.toDBValue());
                cmd.Parameters.AddWithValue("@pvset", VisualSettingsHelper.ToXmlString(objT.vset).toDBValue());
                
                cmd.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes the row by id in the caller's transaction. Unlike the write methods, it runs no
        /// HasErrors check.
        /// </summary>
        public static void Delete(this Seccao objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (var cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [seccoes] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id);
                cmd.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Loads all sections, or only those picked by where_ and sorted by order_. Both strings
        /// are appended verbatim after the FROM clause with a leading space, so they must carry
        /// their own keywords, e.g. where_ "WHERE [seccaotipo_id] = 2" and order_ "ORDER BY
        /// [seccao]". Returns null, not an empty list, when no row matches.
        /// </summary>
        public static System.Collections.Generic.List<Seccao> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            System.Collections.Generic.List<Seccao> objTs = null;

            using (var cnn = new SqlConnection(connectionString_))
            {
                cnn.Open();

                using (var cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = "SELECT [id], [seccao], [descricao], [artigo], [seccaotipo_id], [logo], [icon], [pasta], [email], [vset] FROM [seccoes]";

                    if (!string.IsNullOrEmpty(where_)) cmd.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_)) cmd.CommandText += " " + order_;

                    using (var dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            objTs = new System.Collections.Generic.List<Seccao>();

                            while (dr.Read())
                            {
                                // Builds plain Seccao objects rather than a generic T, and reads
                                // text with GetString, turning NULL into an empty string.
                                var objT = new Seccao();

                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                objT.codigo = dr.IsDBNull(dr.GetOrdinal("seccao")) ? "" : dr.GetString(dr.GetOrdinal("seccao"));
                                objT.descricao = dr.IsDBNull(dr.GetOrdinal("descricao")) ? "" : dr.GetString(dr.GetOrdinal("descricao"));
                                objT.artigo = dr.IsDBNull(dr.GetOrdinal("artigo")) ? "" : dr.GetString(dr.GetOrdinal("artigo"));
                                objT.seccaotipo_id = dr.IsDBNull(dr.GetOrdinal("seccaotipo_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("seccaotipo_id"));
                                objT.logo = dr.IsDBNull(dr.GetOrdinal("logo")) ? "" : dr.GetString(dr.GetOrdinal("logo"));
                                objT.icon = dr.IsDBNull(dr.GetOrdinal("icon")) ? "" : dr.GetString(dr.GetOrdinal("icon"));
                                objT.pasta = dr.IsDBNull(dr.GetOrdinal("pasta")) ? "" : dr.GetString(dr.GetOrdinal("pasta"));
                                objT.email = dr.IsDBNull(dr.GetOrdinal("email")) ? "" : dr.GetString(dr.GetOrdinal("email"));
                                // A NULL vset reaches FromXmlString as an empty string.
                                objT.vset = VisualSettingsHelper.FromXmlString(dr.IsDBNull(dr.GetOrdinal("vset")) ? "" : dr.GetString(dr.GetOrdinal("vset")));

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
