/*
 * Loads and stores rows of the [tipos] table as Tipo objects through ADO.NET SqlClient. The read
 * methods (Get, Exists, GetList and the two entidade lists) each open and dispose their own
 * SqlConnection built from a connection string. The write methods (Save, Insert, Update, Delete)
 * are extension methods that run on a caller-supplied SqlConnectionTransaction, so several writes
 * can share one connection and transaction. Save counts rows with the object's id and then hands
 * off to Insert or Update. Reads and writes also set the model's IsNew, IsEditMode and HasChanges
 * flags, and the two entidade lists filter by [tabela] and consult [entidades_tipos] for one
 * entity.
 */
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Holds no fields, so calls share nothing but the database; each read method opens its own
    /// connection, and the write methods work on whichever connection wrapper they are given.
    /// </summary>
    public static class TipoService
    {
        /// <summary>
        /// Never returns null: a stored row is returned when Get finds one, otherwise a fresh T
        /// with its default values. For example, id_ 0 fails Get's guard, so the caller gets new
        /// T() without any query being run.
        /// </summary>
        public static T New<T>(string connectionString_, int id_) where T : Tipo, new()
        {
            T obj = Get<T>(connectionString_, id_);
            if (obj == null)
                obj = new T();

            return obj;
        }

        /// <summary>
        /// Returns null without touching the database when the connection string is blank or id_ is
        /// zero or negative, and also returns null when no row matches. The generic parameter lets
        /// any Tipo subtype with a parameterless constructor be filled from the same query.
        /// </summary>
        public static T Get<T>(string connectionString_, int id_) where T : Tipo, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0) return null;
            T objT = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [ano], [tabela], [alias], [codigo], [designacao], [plural], [ativo], [oculto], [apptipo], [ordem], [alertasom], [vset], [observ] FROM [tipos] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        // The object is created only once the reader reports rows, so a miss
                        // leaves objT null rather than an empty instance.
                        if (dr != null && dr.HasRows)
                        {
                            objT = new T();
                            // Every row read writes into the same object, so if the filter matched
                            // more than one row, the values from the last row would be the ones
                            // returned.
                            while (dr.Read())
                            {
                                // A NULL id or ordem becomes 0, and a NULL bit column becomes
                                // false; the && short-circuits so GetBoolean is never called on a
                                // DBNull value, where it would throw. String columns go through
                                // GlobalHelper.toString here, whereas the list methods map DBNull
                                // to "" themselves.
                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                objT.ano = GlobalHelper.toString(dr["ano"]);
                                objT.tabela = GlobalHelper.toString(dr["tabela"]);
                                objT.alias = GlobalHelper.toString(dr["alias"]);
                                objT.codigo = GlobalHelper.toString(dr["codigo"]);
                                objT.designacao = GlobalHelper.toString(dr["designacao"]);
                                objT.plural = GlobalHelper.toString(dr["plural"]);
                                objT.ativo = !dr.IsDBNull(dr.GetOrdinal("ativo")) && dr.GetBoolean(dr.GetOrdinal("ativo"));
                                objT.oculto = !dr.IsDBNull(dr.GetOrdinal("oculto")) && dr.GetBoolean(dr.GetOrdinal("oculto"));
                                objT.apptipo = !dr.IsDBNull(dr.GetOrdinal("apptipo")) && dr.GetBoolean(dr.GetOrdinal("apptipo"));
                                objT.ordem = dr.IsDBNull(dr.GetOrdinal("ordem")) ? 0 : dr.GetInt32(dr.GetOrdinal("ordem"));
                                objT.alertasom = GlobalHelper.toString(dr["alertasom"]);
                                objT.vset = GlobalHelper.toString(dr["vset"]);
                                objT.observ = GlobalHelper.toString(dr["observ"]);

                                // Marks the object as matching a stored row with no pending edits,
                                // the same state GetList and Insert leave behind.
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
        /// Unlike Get, this method does not check its arguments, so an id of 0 or less is still
        /// sent to the database and simply counts whatever rows carry it.
        /// </summary>
        public static bool Exists(string connectionString_, int id_)
        {
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;

                    command.CommandText = "SELECT COUNT(*) FROM [tipos] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);

                    // The COUNT(*) scalar is converted with GlobalHelper.toInt, and any count
                    // above zero reads as true.
                    return GlobalHelper.toInt(command.ExecuteScalar()) > 0;
                }
            }
        }

        /// <summary>
        /// HasErrors is checked before anything is opened, so an invalid object throws and leaves
        /// the connection untouched. The existence check runs on the caller's connection and
        /// transaction, so it sees the same uncommitted rows as the write that follows. For
        /// example, a fresh object whose id has no row gets a count of 0, IsNew becomes true, and
        /// Insert then assigns the id.
        /// </summary>
        public static void Save(this Tipo objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            // Each write method calls Open on the wrapper before reading its Connection and
            // Transaction, so any of them can be called on its own as well as through Save.
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                // SqlClient rejects a command whose connection has a pending local transaction
                // unless the command carries that transaction, so both properties are set before
                // executing.
                command.Transaction = connection_.Transaction;

                command.CommandText = "SELECT COUNT(*) FROM [tipos] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.id);

                // Whatever IsNew the caller had set is overwritten here; only the row count
                // decides between Insert and Update.
                objT.IsNew = GlobalHelper.toInt(command.ExecuteScalar()) <= 0;
            }
            // The counting command has already been disposed, and Insert or Update builds its own
            // command on the same wrapper.
            if (objT.IsNew) Insert(objT, connection_);
            else Update(objT, connection_);
        }

        public static void Insert(this Tipo objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                command.CommandText = "INSERT INTO [tipos] ([ano], [tabela], [alias], [codigo], [designacao], [plural], [ativo], [oculto], [apptipo], [ordem], [alertasom], [vset], [observ])" +
                                      " VALUES (@pano, @ptabela, @palias, @pcodigo, @pdesignacao, @pplural, @pativo, @poculto, @papptipo, @pordem, @palertasom, @pvset, @pobserv) SELECT @@IDENTITY";

                // Parameters are bound by name, so their order here does not need to follow the
                // column order in the INSERT text; each value goes through GlobalHelper.toDBValue
                // first.
                command.Parameters.AddWithValue("@pano", GlobalHelper.toDBValue(objT.ano));
                command.Parameters.AddWithValue("@ptabela", GlobalHelper.toDBValue(objT.tabela));
                command.Parameters.AddWithValue("@palias", GlobalHelper.toDBValue(objT.alias));
                command.Parameters.AddWithValue("@pcodigo", GlobalHelper.toDBValue(objT.codigo));
                command.Parameters.AddWithValue("@pdesignacao", GlobalHelper.toDBValue(objT.designacao));
                command.Parameters.AddWithValue("@pplural", GlobalHelper.toDBValue(objT.plural));
                command.Parameters.AddWithValue("@pativo", GlobalHelper.toDBValue(objT.ativo));
                command.Parameters.AddWithValue("@poculto", GlobalHelper.toDBValue(objT.oculto));
                command.Parameters.AddWithValue("@papptipo", GlobalHelper.toDBValue(objT.apptipo));
                command.Parameters.AddWithValue("@pordem", GlobalHelper.toDBValue(objT.ordem));
                command.Parameters.AddWithValue("@palertasom", GlobalHelper.toDBValue(objT.alertasom));
                command.Parameters.AddWithValue("@pvset", GlobalHelper.toDBValue(objT.vset));
                command.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT.observ));

                // The new id is written back into the object, so after Insert the same instance
                // can be passed to Update or Delete without being reloaded.
                objT.id = GlobalHelper.toInt(command.ExecuteScalar());

                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Rewrites the same thirteen columns that Insert sets, locating the row by objT.id. IsNew
        /// is left as it was; when this method is reached through Save, Save has already set IsNew
        /// to false. The affected-row count from ExecuteNonQuery is not read, so the flags below
        /// are set whether or not a row carried that id.
        /// </summary>
        public static void Update(this Tipo objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                command.CommandText = "UPDATE [tipos] SET [ano] = @pano, [tabela] = @ptabela, [alias] = @palias, [codigo] = @pcodigo, [designacao] = @pdesignacao, [plural] = @pplural, [ativo] = @pativo, [oculto] = @poculto, [apptipo] = @papptipo, [ordem] = @pordem, [alertasom] = @palertasom, [vset] = @pvset, [observ] = @pobserv WHERE [id] = @pid";

                // Here the id goes through GlobalHelper.toDBValue, while Save, Exists and Delete
                // bind the raw int.
                command.Parameters.AddWithValue("@pid", GlobalHelper.toDBValue(objT.id));
                command.Parameters.AddWithValue("@pano", GlobalHelper.toDBValue(objT.ano));
                command.Parameters.AddWithValue("@ptabela", GlobalHelper.toDBValue(objT.tabela));
                command.Parameters.AddWithValue("@palias", GlobalHelper.toDBValue(objT.alias));
                command.Parameters.AddWithValue("@pcodigo", GlobalHelper.toDBValue(objT.codigo));
                command.Parameters.AddWithValue("@pdesignacao", GlobalHelper.toDBValue(objT.designacao));
                command.Parameters.AddWithValue("@pplural", GlobalHelper.toDBValue(objT.plural));
                command.Parameters.AddWithValue("@pativo", GlobalHelper.toDBValue(objT.ativo));
                command.Parameters.AddWithValue("@poculto", GlobalHelper.toDBValue(objT.oculto));
                command.Parameters.AddWithValue("@papptipo", GlobalHelper.toDBValue(objT.apptipo));
                command.Parameters.AddWithValue("@pordem", GlobalHelper.toDBValue(objT.ordem));
                command.Parameters.AddWithValue("@palertasom", GlobalHelper.toDBValue(objT.alertasom));
                command.Parameters.AddWithValue("@pvset", GlobalHelper.toDBValue(objT.vset));
                command.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT.observ));

                command.ExecuteNonQuery();

                // IsEditMode and HasChanges end up in the same state Insert leaves, marking the
                // object as in step with the stored row.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Skips the HasErrors check the other write methods make and removes the row by id alone.
        /// Afterwards IsEditMode is cleared along with HasChanges, while IsNew and id keep their
        /// values, so the instance still holds the deleted row's id.
        /// </summary>
        public static void Delete(this Tipo objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                command.CommandText = "DELETE FROM [tipos] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.id);

                command.ExecuteNonQuery();

                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when the query yields no rows; callers must check for
        /// null before iterating. The where_ and order_ strings are appended after a single space
        /// exactly as given, so they must carry their own keywords, for example "WHERE [ativo] = 1"
        /// and "ORDER BY [ordem]".
        /// </summary>
        public static List<Tipo> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<Tipo> list = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;

                    command.CommandText = "SELECT [id], [ano], [tabela], [alias], [codigo], [designacao], [plural], [ativo], [oculto], [apptipo], [ordem], [alertasom], [vset], [observ] FROM [tipos]";
                    if (!string.IsNullOrEmpty(where_)) command.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_)) command.CommandText += " " + order_;

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            list = new List<Tipo>();
                            while (dr.Read())
                            {
                                // Always builds a base Tipo, never a subtype. Strings are read
                                // with GetString, which throws on columns that are not
                                // string-typed, and DBNull is turned into "" instead of being
                                // passed through GlobalHelper.toString as Get does.
                                var obj = new Tipo();
                                obj.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                obj.ano = dr.IsDBNull(dr.GetOrdinal("ano")) ? "" : dr.GetString(dr.GetOrdinal("ano"));
                                obj.tabela = dr.IsDBNull(dr.GetOrdinal("tabela")) ? "" : dr.GetString(dr.GetOrdinal("tabela"));
                                obj.alias = dr.IsDBNull(dr.GetOrdinal("alias")) ? "" : dr.GetString(dr.GetOrdinal("alias"));
                                obj.codigo = dr.IsDBNull(dr.GetOrdinal("codigo")) ? "" : dr.GetString(dr.GetOrdinal("codigo"));
                                obj.designacao = dr.IsDBNull(dr.GetOrdinal("designacao")) ? "" : dr.GetString(dr.GetOrdinal("designacao"));
                                obj.plural = dr.IsDBNull(dr.GetOrdinal("plural")) ? "" : dr.GetString(dr.GetOrdinal("plural"));
                                obj.ativo = !dr.IsDBNull(dr.GetOrdinal("ativo")) && dr.GetBoolean(dr.GetOrdinal("ativo"));
                                obj.oculto = !dr.IsDBNull(dr.GetOrdinal("oculto")) && dr.GetBoolean(dr.GetOrdinal("oculto"));
                                obj.apptipo = !dr.IsDBNull(dr.GetOrdinal("apptipo")) && dr.GetBoolean(dr.GetOrdinal("apptipo"));
                                obj.ordem = dr.IsDBNull(dr.GetOrdinal("ordem")) ? 0 : dr.GetInt32(dr.GetOrdinal("ordem"));
                                obj.alertasom = dr.IsDBNull(dr.GetOrdinal("alertasom")) ? "" : dr.GetString(dr.GetOrdinal("alertasom"));
                                obj.vset = dr.IsDBNull(dr.GetOrdinal("vset")) ? "" : dr.GetString(dr.GetOrdinal("vset"));
                                obj.observ = dr.IsDBNull(dr.GetOrdinal("observ")) ? "" : dr.GetString(dr.GetOrdinal("observ"));

                                obj.IsNew = false;
                                obj.IsEditMode = true;
                                obj.HasChanges = false;

                                list.Add(obj);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns every tipo with the given tabela, each flagged IsChecked when [entidades_tipos]
        /// holds a link from entidade_id_ to that tipo. Unlike GetList, it returns an empty list
        /// rather than null when nothing matches.
        /// </summary>
        public static List<Tipo> GetListWithEntidade(string connectionString_, string tabela_, int entidade_id_, string where_ = null, string order_ = null, bool addglobalitem_ = false)
        {
            bool newItem = false;
            List<Tipo> list = new List<Tipo>();
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;

                    // The correlated subquery yields 1 for a linked tipo and NULL otherwise;
                    // ISNULL turns the NULL into 0, so every row gets an ischecked value.
                    command.CommandText = "SELECT [id], [ano], [tabela], [alias], [codigo], [designacao], [plural], [ativo], [oculto], [apptipo], [ordem], [alertasom], [vset], [observ], ISNULL((SELECT 1 FROM [entidades_tipos] WHERE [entidade_id]=@pentidade_id AND [tipo_id]=T1.[id]), 0) As ischecked FROM [tipos] T1 WHERE [tabela]=@ptabela";
                    command.Parameters.AddWithValue("@pentidade_id", entidade_id_);
                    // A null tabela_ is bound as "", so it matches only rows whose [tabela] is the
                    // empty string, not all rows.
                    command.Parameters.AddWithValue("@ptabela", tabela_ ?? "");
                    // Extra conditions are joined with AND after the tabela filter, so they narrow
                    // the result rather than replace the filter. order_ is appended after being
                    // passed through GlobalHelper.mustStartstWith with "ORDER BY".
                    if (!string.IsNullOrEmpty(where_)) command.CommandText += " AND " + GlobalHelper.cantWhenStartstWith(where_, "WHERE");
                    if (!string.IsNullOrEmpty(order_)) command.CommandText += " " + GlobalHelper.mustStartstWith(order_, "ORDER BY");

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                // Only the first row whose codigo is "*" is treated specially: it
                                // sets newItem, and unless addglobalitem_ is true it is skipped.
                                // Later "*" rows are added like any other row. For example, rows
                                // with codigo "*", "A", "*" and addglobalitem_ false produce a
                                // list holding "A" and the second "*".
                                if (!newItem && GlobalHelper.toString(dr["codigo"]) == "*")
                                {
                                    newItem = true;
                                    if (!addglobalitem_) continue;
                                }
                                var obj = new Tipo();
                                obj.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                obj.ano = dr.IsDBNull(dr.GetOrdinal("ano")) ? "" : dr.GetString(dr.GetOrdinal("ano"));
                                obj.tabela = dr.IsDBNull(dr.GetOrdinal("tabela")) ? "" : dr.GetString(dr.GetOrdinal("tabela"));
                                obj.alias = dr.IsDBNull(dr.GetOrdinal("alias")) ? "" : dr.GetString(dr.GetOrdinal("alias"));
                                obj.codigo = dr.IsDBNull(dr.GetOrdinal("codigo")) ? "" : dr.GetString(dr.GetOrdinal("codigo"));
                                obj.designacao = dr.IsDBNull(dr.GetOrdinal("designacao")) ? "" : dr.GetString(dr.GetOrdinal("designacao"));
                                obj.plural = dr.IsDBNull(dr.GetOrdinal("plural")) ? "" : dr.GetString(dr.GetOrdinal("plural"));
                                obj.ativo = !dr.IsDBNull(dr.GetOrdinal("ativo")) && dr.GetBoolean(dr.GetOrdinal("ativo"));
                                obj.oculto = !dr.IsDBNull(dr.GetOrdinal("oculto")) && dr.GetBoolean(dr.GetOrdinal("oculto"));
                                obj.apptipo = !dr.IsDBNull(dr.GetOrdinal("apptipo")) && dr.GetBoolean(dr.GetOrdinal("apptipo"));
                                obj.ordem = dr.IsDBNull(dr.GetOrdinal("ordem")) ? 0 : dr.GetInt32(dr.GetOrdinal("ordem"));
                                obj.alertasom = dr.IsDBNull(dr.GetOrdinal("alertasom")) ? "" : dr.GetString(dr.GetOrdinal("alertasom"));
                                obj.vset = dr.IsDBNull(dr.GetOrdinal("vset")) ? "" : dr.GetString(dr.GetOrdinal("vset"));
                                obj.observ = dr.IsDBNull(dr.GetOrdinal("observ")) ? "" : dr.GetString(dr.GetOrdinal("observ"));
                                // The ischecked column computed by the subquery is converted with
                                // GlobalHelper.toBool, so a linked tipo gets true and an unlinked
                                // one gets false.
                                obj.IsChecked = GlobalHelper.toBool(dr["ischecked"]);

                                // Items built here get the same IsNew, IsEditMode and HasChanges
                                // state as items loaded by GetList.
                                obj.IsNew = false;
                                obj.IsEditMode = true;
                                obj.HasChanges = false;

                                list.Add(obj);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns only the tipos of the given tabela that are linked to entidade_id_ through
        /// [entidades_tipos], as an empty list when none are. Filtering, ordering and the "*"
        /// handling work as in GetListWithEntidade.
        /// </summary>
        public static List<Tipo> GetListFromEntidade(string connectionString_, string tabela_, int entidade_id_, string where_ = null, string order_ = null, bool addglobalitem_ = false)
        {
            bool newItem = false;
            List<Tipo> list = new List<Tipo>();
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;

                    // The IN subquery returns each [tipos] row at most once, even if
                    // [entidades_tipos] holds several link rows for the same pair.
                    command.CommandText = "SELECT [id], [ano], [tabela], [alias], [codigo], [designacao], [plural], [ativo], [oculto], [apptipo], [ordem], [alertasom], [vset], [observ]" +
                                          " FROM [tipos]" +
                                          " WHERE [tabela]=@ptabela AND [id] IN (SELECT [tipo_id] FROM [entidades_tipos] WHERE [entidade_id]=@pentidade_id)";
                    command.Parameters.AddWithValue("@ptabela", tabela_ ?? "");
                    command.Parameters.AddWithValue("@pentidade_id", entidade_id_);
                    if (!string.IsNullOrEmpty(where_)) command.CommandText += " AND " + GlobalHelper.cantWhenStartstWith(where_, "WHERE");
                    if (!string.IsNullOrEmpty(order_)) command.CommandText += " " + GlobalHelper.mustStartstWith(order_, "ORDER BY");

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                // As in GetListWithEntidade, only the first "*" row is subject to
                                // addglobalitem_; any later one is kept.
                                if (!newItem && GlobalHelper.toString(dr["codigo"]) == "*")
                                {
                                    newItem = true;
                                    if (!addglobalitem_) continue;
                                }
                                var obj = new Tipo();
                                obj.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                obj.ano = dr.IsDBNull(dr.GetOrdinal("ano")) ? "" : dr.GetString(dr.GetOrdinal("ano"));
                                obj.tabela = dr.IsDBNull(dr.GetOrdinal("tabela")) ? "" : dr.GetString(dr.GetOrdinal("tabela"));
                                obj.alias = dr.IsDBNull(dr.GetOrdinal("alias")) ? "" : dr.GetString(dr.GetOrdinal("alias"));
                                obj.codigo = dr.IsDBNull(dr.GetOrdinal("codigo")) ? "" : dr.GetString(dr.GetOrdinal("codigo"));
                                obj.designacao = dr.IsDBNull(dr.GetOrdinal("designacao")) ? "" : dr.GetString(dr.GetOrdinal("designacao"));
                                obj.plural = dr.IsDBNull(dr.GetOrdinal("plural")) ? "" : dr.GetString(dr.GetOrdinal("plural"));
                                obj.ativo = !dr.IsDBNull(dr.GetOrdinal("ativo")) && dr.GetBoolean(dr.GetOrdinal("ativo"));
                                obj.oculto = !dr.IsDBNull(dr.GetOrdinal("oculto")) && dr.GetBoolean(dr.GetOrdinal("oculto"));
                                obj.apptipo = !dr.IsDBNull(dr.GetOrdinal("apptipo")) && dr.GetBoolean(dr.GetOrdinal("apptipo"));
                                obj.ordem = dr.IsDBNull(dr.GetOrdinal("ordem")) ? 0 : dr.GetInt32(dr.GetOrdinal("ordem"));
                                obj.alertasom = dr.IsDBNull(dr.GetOrdinal("alertasom")) ? "" : dr.GetString(dr.GetOrdinal("alertasom"));
                                obj.vset = dr.IsDBNull(dr.GetOrdinal("vset")) ? "" : dr.GetString(dr.GetOrdinal("vset"));
                                obj.observ = dr.IsDBNull(dr.GetOrdinal("observ")) ? "" : dr.GetString(dr.GetOrdinal("observ"));
                                // Every row returned here passed the link filter, so IsChecked is
                                // set to true directly; this query selects no ischecked column to
                                // read.
                                obj.IsChecked = true;

                                obj.IsNew = false;
                                obj.IsEditMode = true;
                                obj.HasChanges = false;

                                list.Add(obj);
                            }
                        }
                    }
                }
            }
            return list;
        }
    }
}
