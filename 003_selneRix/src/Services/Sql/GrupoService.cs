/*
 * Maps rows of the grupos table to Grupo objects and back using SqlClient commands. Reads (Get,
 * New, Exists, GetList) open and dispose their own connection built from a connection string.
 * Writes (Save, Insert, Update, Delete) run on a caller-supplied SqlConnectionTransaction, binding
 * each command to its Connection and Transaction so several writes can commit or roll back
 * together. After a load or write, the IsNew, IsEditMode and HasChanges flags are set to match
 * what the database now holds.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using symeNex.Helpers;
using selneRix.Models;

namespace selneRix.Services.Sql
{
    public static class GrupoService
    {
        /// <summary>
        /// Never returns null: if Get finds a row, that loaded object is returned; otherwise a new
        /// default T is returned, with whatever flag values T's constructor gives it.
        /// </summary>
        public static T New<T>(string connectionString_, int id_) where T : Grupo, new()
        {
            T objT = Get<T>(connectionString_, id_);
            if (objT == null) objT = new T();
            return objT;
        }

        public static T Get<T>(string connectionString_, int id_) where T : Grupo, new()
        {
            T objT = null;
            // A blank connection string or an id of zero or less skips the database entirely, so
            // Get returns null; for example, id_ = 0 yields null.
            if (!(string.IsNullOrWhiteSpace(connectionString_) || (id_ <= 0)))
            {
                using (SqlConnection conn = new SqlConnection(connectionString_))
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        cmd.Connection = conn;
                        cmd.CommandText = "SELECT [id], [ano], [tabela], [alias], [codigo], [designacao], [plural], [ativo], [oculto], [apptipo], [ordem], [alertasom], [vset], [observ] FROM [grupos] WHERE [id] = @pid";
                        cmd.Parameters.AddWithValue("@pid", id_);
                        using (System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
                        {
                            // T is created only when the query returned rows, so an unknown id
                            // gives null rather than an empty object.
                            if ((reader != null) && reader.HasRows)
                            {
                                objT = new T();
                                // If several rows share the id, each pass overwrites the same
                                // object, so the last row read wins.
                                while (reader.Read())
                                {
                                    objT.id =         reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id"));
                                    // String columns are read from the raw value through
                                    // GlobalHelper.toString, while GetList reads the same columns
                                    // with IsDBNull and GetString.
                                    objT.ano =        symeNex.Helpers.GlobalHelper.toString(reader["ano"]);
                                    objT.tabela =     symeNex.Helpers.GlobalHelper.toString(reader["tabela"]);
                                    objT.alias =      symeNex.Helpers.GlobalHelper.toString(reader["alias"]);
                                    objT.codigo =     symeNex.Helpers.GlobalHelper.toString(reader["codigo"]);
                                    objT.designacao = symeNex.Helpers.GlobalHelper.toString(reader["designacao"]);
                                    objT.plural =     symeNex.Helpers.GlobalHelper.toString(reader["plural"]);
                                    // A NULL bit column becomes false; the && short-circuits, so
                                    // GetBoolean is never called on a DBNull, which would throw.
                                    objT.ativo =      !(reader.IsDBNull(reader.GetOrdinal("ativo"))) && reader.GetBoolean(reader.GetOrdinal("ativo"));
                                    objT.oculto =     !(reader.IsDBNull(reader.GetOrdinal("oculto"))) && reader.GetBoolean(reader.GetOrdinal("oculto"));
                                    objT.apptipo =    !(reader.IsDBNull(reader.GetOrdinal("apptipo"))) && reader.GetBoolean(reader.GetOrdinal("apptipo"));
                                    objT.ordem =      !(reader.IsDBNull(reader.GetOrdinal("ordem"))) && reader.GetBoolean(reader.GetOrdinal("ordem"));
                                    objT.alertasom =  symeNex.Helpers.GlobalHelper.toString(reader["alertasom"]);
                                    objT.vset =       symeNex.Helpers.GlobalHelper.toString(reader["vset"]);
                                    objT.observ =     symeNex.Helpers.GlobalHelper.toString(reader["observ"]);
                                    objT.IsNew = false;
                                    objT.IsEditMode = true;
                                    objT.HasChanges = false;
                                }
                            }
                        }
                    }
                }
            }
            return objT;
        }

        /// <summary>
        /// Unlike Get, this does not validate its arguments and always opens a connection; it is
        /// true when at least one row has the id.
        /// </summary>
        public static bool Exists(string connectionString_, int id_)
        {
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT COUNT(*) FROM [grupos] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);
                    return (GlobalHelper.toInt(cmd.ExecuteScalar()) > 0);
                }
            }
        }

        /// <summary>
        /// Same count as Exists, but run on the caller's connection and transaction, so a row
        /// inserted earlier in that same transaction is already counted.
        /// </summary>
        private static bool ExistsInTransaction(symeNex.Models.SqlConnectionTransaction connection_, int id_)
        {
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                // SqlCommand requires Transaction to be set when its connection has a pending
                // local transaction; without it ExecuteScalar throws InvalidOperationException.
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) FROM [grupos] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", id_);
                return (GlobalHelper.toInt(cmd.ExecuteScalar()) > 0);
            }
        }

        /// <summary>
        /// Chooses between Insert and Update by checking whether the id exists in the database, not
        /// by the IsNew flag, which it overwrites with the result. For example, a Grupo whose id
        /// matches no row is inserted and receives a new identity id.
        /// </summary>
        public static void Save(this Grupo objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");

            objT.IsNew = !ExistsInTransaction(connection_, objT.id);
            if (objT.IsNew)
                Insert(objT, connection_);
            else
                Update(objT, connection_);
        }

        /// <summary>
        /// The id column is left out of the INSERT, so the database assigns it and any id already
        /// on the object is replaced.
        /// </summary>
        public static void Insert(this Grupo objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The trailing SELECT @@IDENTITY makes the identity value generated on this
                // connection the first column of the first result set, which is what ExecuteScalar
                // returns.
                cmd.CommandText = "INSERT INTO [grupos] ([ano], [tabela], [alias], [codigo], [designacao], [plural], [ativo], [oculto], [apptipo], [ordem], [alertasom], [vset], [observ]) VALUES (@pano, @ptabela, @palias, @pcodigo, @pdesignacao, @pplural, @pativo, @poculto, @papptipo, @pordem, @palertasom, @pvset, @pobserv) SELECT @@IDENTITY";
                cmd.Parameters.AddWithValue("@pano",        symeNex.Helpers.GlobalHelper.toDBValue(objT.ano));
                cmd.Parameters.AddWithValue("@ptabela",     symeNex.Helpers.GlobalHelper.toDBValue(objT.tabela));
                cmd.Parameters.AddWithValue("@palias",      symeNex.Helpers.GlobalHelper.toDBValue(objT.alias));
                cmd.Parameters.AddWithValue("@pcodigo",     symeNex.Helpers.GlobalHelper.toDBValue(objT.codigo));
                cmd.Parameters.AddWithValue("@pdesignacao", symeNex.Helpers.GlobalHelper.toDBValue(objT.designacao));
                cmd.Parameters.AddWithValue("@pplural",     symeNex.Helpers.GlobalHelper.toDBValue(objT.plural));
                cmd.Parameters.AddWithValue("@pativo",      symeNex.Helpers.GlobalHelper.toDBValue(objT.ativo));
                cmd.Parameters.AddWithValue("@poculto",     symeNex.Helpers.GlobalHelper.toDBValue(objT.oculto));
                cmd.Parameters.AddWithValue("@papptipo",    symeNex.Helpers.GlobalHelper.toDBValue(objT.apptipo));
                cmd.Parameters.AddWithValue("@pordem",      symeNex.Helpers.GlobalHelper.toDBValue(objT.ordem));
                cmd.Parameters.AddWithValue("@palertasom",  symeNex.Helpers.GlobalHelper.toDBValue(objT.alertasom));
                cmd.Parameters.AddWithValue("@pvset",       symeNex.Helpers.GlobalHelper.toDBValue(objT.vset));
                cmd.Parameters.AddWithValue("@pobserv",     symeNex.Helpers.GlobalHelper.toDBValue(objT.observ));
                // Writing the new id back means a later Update or Delete on this object targets
                // the inserted row.
                objT.id = GlobalHelper.toInt(cmd.ExecuteScalar());
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Matches the row by id only; if no row has that id, the statement changes nothing and
        /// this method raises no error. IsNew is left as it was.
        /// </summary>
        public static void Update(this Grupo objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "UPDATE [grupos] SET [ano] = @pano, [tabela] = @ptabela, [alias] = @palias, [codigo] = @pcodigo, [designacao] = @pdesignacao, [plural] = @pplural, [ativo] = @pativo, [oculto] = @poculto, [apptipo] = @papptipo, [ordem] = @pordem, [alertasom] = @palertasom, [vset] = @pvset, [observ] = @pobserv WHERE [id] = @pid";
                // The id goes through toDBValue here, whereas Delete passes objT.id directly.
                cmd.Parameters.AddWithValue("@pid",          symeNex.Helpers.GlobalHelper.toDBValue(objT.id));
                cmd.Parameters.AddWithValue("@pano",         symeNex.Helpers.GlobalHelper.toDBValue(objT.ano));
                cmd.Parameters.AddWithValue("@ptabela",      symeNex.Helpers.GlobalHelper.toDBValue(objT.tabela));
                cmd.Parameters.AddWithValue("@palias",       symeNex.Helpers.GlobalHelper.toDBValue(objT.alias));
                cmd.Parameters.AddWithValue("@pcodigo",      symeNex.Helpers.GlobalHelper.toDBValue(objT.codigo));
                cmd.Parameters.AddWithValue("@pdesignacao",  symeNex.Helpers.GlobalHelper.toDBValue(objT.designacao));
                cmd.Parameters.AddWithValue("@pplural",      symeNex.Helpers.GlobalHelper.toDBValue(objT.plural));
                cmd.Parameters.AddWithValue("@pativo",       symeNex.Helpers.GlobalHelper.toDBValue(objT.ativo));
                cmd.Parameters.AddWithValue("@poculto",      symeNex.Helpers.GlobalHelper.toDBValue(objT.oculto));
                cmd.Parameters.AddWithValue("@papptipo",     symeNex.Helpers.GlobalHelper.toDBValue(objT.apptipo));
                cmd.Parameters.AddWithValue("@pordem",       symeNex.Helpers.GlobalHelper.toDBValue(objT.ordem));
                cmd.Parameters.AddWithValue("@palertasom",   symeNex.Helpers.GlobalHelper.toDBValue(objT.alertasom));
                cmd.Parameters.AddWithValue("@pvset",        symeNex.Helpers.GlobalHelper.toDBValue(objT.vset));
                cmd.Parameters.AddWithValue("@pobserv",      symeNex.Helpers.GlobalHelper.toDBValue(objT.observ));
                cmd.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Runs without the HasErrors check used by the other writes. The object keeps its id and
        /// field values; only IsEditMode and HasChanges are cleared.
        /// </summary>
        public static void Delete(this Grupo objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [grupos] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id);
                cmd.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Loads every grupos row for one tabela value into plain Grupo objects, optionally
        /// narrowed by where_ and sorted by order_. It returns null, not an empty list, when
        /// nothing matches.
        /// </summary>
        public static List<Grupo> GetList(string connectionString_, string tabela_,  string where_ = null, string order_ = null, bool addglobalitem_ = false)
        {
            bool existeglobal = false;
            List<Grupo> list = null;

            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT [id], [ano], [tabela], [alias], [codigo], [designacao], [plural], [ativo], [oculto], [apptipo], [ordem], [alertasom], [vset], [observ] FROM [grupos] WHERE [tabela]=@ptabela";
                    // A null tabela_ is sent as DBNull, and under SQL Server's default ANSI_NULLS
                    // setting [tabela] = NULL matches no rows, so the result is null.
                    cmd.Parameters.AddWithValue("@ptabela", (object)tabela_ ?? DBNull.Value);
                    // where_ is appended as SQL text, not as a parameter, after " AND ". Because
                    // AND binds tighter than OR, a fragment such as "a = 1 OR b = 2" without
                    // parentheses also returns rows from other tabela values.
                    if (!string.IsNullOrEmpty(where_))
                        cmd.CommandText += " AND " + symeNex.Helpers.GlobalHelper.cantWhenStartstWith(where_, "WHERE");
                    // order_ is appended as SQL text after a single space, so it must be the last
                    // clause of the query.
                    if (!string.IsNullOrEmpty(order_))
                        cmd.CommandText += " " + symeNex.Helpers.GlobalHelper.mustStartstWith(order_, "ORDER BY");
                    using (System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader()
)
                    {
                        if ((reader != null) && reader.HasRows)
                        {
                            list = new List<Grupo>();
                            while (reader.Read())
                            {
                                // Only the first row whose codigo is "*" counts as the global
                                // item. It is skipped unless addglobalitem_ is true, and later "*"
                                // rows are always kept. For example, with rows "*", "A", "*" and
                                // addglobalitem_ false, the list holds "A" and the second "*".
                                if (!existeglobal && symeNex.Helpers.GlobalHelper.toString(reader["codigo"]) == "*")
                                {
                                    existeglobal = true;
                                    if (!addglobalitem_) continue;
                                }
                                // Always builds the base Grupo type; unlike Get, there is no
                                // generic form for loading subclasses.
                                Grupo objT = new Grupo();
                                objT.id = reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id"));
                                // NULL strings become ""; GetString throws InvalidCastException if
                                // a column does not hold a string type.
                                objT.ano = reader.IsDBNull(reader.GetOrdinal("ano")) ? "" : reader.GetString(reader.GetOrdinal("ano"));
                                objT.tabela = reader.IsDBNull(reader.GetOrdinal("tabela")) ? "" : reader.GetString(reader.GetOrdinal("tabela"));
                                objT.alias = reader.IsDBNull(reader.GetOrdinal("alias")) ? "" : reader.GetString(reader.GetOrdinal("alias"));
                                objT.codigo = reader.IsDBNull(reader.GetOrdinal("codigo")) ? "" : reader.GetString(reader.GetOrdinal("codigo"));
                                objT.designacao = reader.IsDBNull(reader.GetOrdinal("designacao")) ? "" : reader.GetString(reader.GetOrdinal("designacao"));
                                objT.plural = reader.IsDBNull(reader.GetOrdinal("plural")) ? "" : reader.GetString(reader.GetOrdinal("plural"));
                                objT.ativo = !(reader.IsDBNull(reader.GetOrdinal("ativo"))) && reader.GetBoolean(reader.GetOrdinal("ativo"));
                                objT.oculto = !(reader.IsDBNull(reader.GetOrdinal("oculto"))) && reader.GetBoolean(reader.GetOrdinal("oculto"));
                                objT.apptipo = !(reader.IsDBNull(reader.GetOrdinal("apptipo"))) && reader.GetBoolean(reader.GetOrdinal("apptipo"));
                                objT.ordem = !(reader.IsDBNull(reader.GetOrdinal("ordem"))) && reader.GetBoolean(reader.GetOrdinal("ordem"));
                                objT.alertasom = reader.IsDBNull(reader.GetOrdinal("alertasom")) ? "" : reader.GetString(reader.GetOrdinal("alertasom"));
                                objT.vset = reader.IsDBNull(reader.GetOrdinal("vset")) ? "" : reader.GetString(reader.GetOrdinal("vset"));
                                objT.observ = reader.IsDBNull(reader.GetOrdinal("observ")) ? "" : reader.GetString(reader.GetOrdinal("observ"));
                                // These flags mark each item as a loaded, unmodified record, the
                                // same state Get leaves.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                                list.Add(objT);
                            }
                        }
                    }
                }
            }
            return list;
        }
    }
}
