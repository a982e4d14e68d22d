/*
 * Reads and writes rows of the [situacoes] table as Situacao objects through ADO.NET SqlClient.
 * The lookups by id or by tabela and codigo open and dispose their own SqlConnection on each call.
 * The save, insert, update, delete and transactional list methods instead run on a caller-supplied
 * SqlConnectionTransaction, so several writes can share one transaction. Every object loaded here
 * leaves with IsNew false, IsEditMode true and HasChanges false, and each write resets those flags
 * after its command runs. Save picks between Insert and Update by checking the id inside the
 * transaction, and the vset column passes through VisualSettingsHelper as XML text in both
 * directions.
 */
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace selneRix.Services.Sql
{
    //===================
    //Services for Table
    //===================
    #region Table Services
    public static class SituacaoService
    {
        #region Direct Services
        //class select
        public static T New<T>(string connectionString_, int id_) where T : Situacao, new()
        {
            // Delegates to Get, which returns null on blank input, id of zero or less, or no
            // matching row; every such case falls through to the fresh instance below.
            var resSit = Get<T>(connectionString_, id_);

            // Falling back to new T() means callers of New never receive null, but they cannot
            // tell a loaded row from a blank one except by the IsNew and id values left on the
            // object.
            if (resSit == null)
                resSit = new T();

            return resSit;
        }

        //class select
        public static T New<T>(string connectionString_, string tabela_, string codigo_) where T : Situacao, new()
        {
            // Same fallback pattern as the id overload, keyed on the tabela and codigo pair
            // instead; a blank argument or a missing row both end in a default-constructed T.
            var resSit = Get<T>(connectionString_, tabela_, codigo_);

            if (resSit == null)
                resSit = new T();

            return resSit;
        }

        //Get Class
        public static T Get<T>(string connectionString_, int id_) where T : Situacao, new()
        {
            // Guard clause: an id of 0 or below can never match a row here, so the method returns
            // null without opening a connection.
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0)
                return null;

            // Stays null unless the reader reports rows, which is how callers such as New detect a
            // miss.
            T resSit = null;
            // The connection is opened and disposed within this call, so nothing from it outlives
            // the method.
            using (SqlConnection Connection = new SqlConnection(connectionString_))
            {
                Connection.Open();
                using (SqlCommand Command = new SqlCommand())
                {
                    Command.Connection = Connection;
                    Command.CommandText = string.Format(@"SELECT [id], [ano], [tabela], [alias], [codigo], [designacao], [plural], [ativo], [oculto], [apptipo], [ordem], [alertasom], [vset], [observ] FROM [situacoes] WHERE [id] = @pid");
                    // The id goes in as a parameter instead of being formatted into the SQL text,
                    // so the query text itself never changes.
                    Command.Parameters.AddWithValue("@pid", id_);
                    using (SqlDataReader dataReader = Command.ExecuteReader())
                    {
                        // The instance is created only when at least one row came back, keeping
                        // the null result for the no-row case.
                        if (dataReader != null && dataReader.HasRows)
                        {
                            resSit = new T();
                            // Each row read overwrites the same object, so if more than one row
                            // matched, the values of the last row read are the ones returned.
                            while (dataReader.Read())
                            {
                                // Nullable numeric and bit columns are tested with IsDBNull first,
                                // mapping NULL to 0 or false, because GetInt32 and GetBoolean
                                // cannot read a NULL.
                                resSit.id = dataReader.IsDBNull(dataReader.GetOrdinal("id")) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("id"));
                                // Text columns go through the toString helper extension instead of
                                // GetString, which is how they are read without an explicit
                                // IsDBNull test.
                                resSit.ano = dataReader["ano"].toString();
                                resSit.tabela = dataReader["tabela"].toString();
                                resSit.alias = dataReader["alias"].toString();
                                resSit.codigo = dataReader["codigo"].toString();
                                resSit.designacao = dataReader["designacao"].toString();
                                resSit.plural = dataReader["plural"].toString();
                                resSit.ativo = dataReader.IsDBNull(dataReader.GetOrdinal("ativo")) ? false : dataReader.GetBoolean(dataReader.GetOrdinal("ativo"));
                                resSit.oculto = dataReader.IsDBNull(dataReader.GetOrdinal("oculto")) ? false : dataReader.GetBoolean(dataReader.GetOrdinal("oculto"));
                                resSit.apptipo = dataReader.IsDBNull(dataReader.GetOrdinal("apptipo")) ? false : dataReader.GetBoolean(dataReader.GetOrdinal("apptipo"));
                                resSit.ordem = dataReader.IsDBNull(dataReader.GetOrdinal("ordem")) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("ordem"));
                                resSit.alertasom = dataReader["alertasom"].toString();
                                // vset is kept as XML text in the table and turned back into a
                                // settings object by VisualSettingsHelper, the inverse of the
                                // ToXmlString call used by Insert and Update.
                                resSit.vset = VisualSettingsHelper.FromXmlString(dataReader["vset"].toString());
                                resSit.observ = dataReader["observ"].toString(); 
                                // These flags mark the object as an existing, unchanged record, so
                                // a later Save treats it as loaded data rather than new input.
                                resSit.IsNew = false;
                                resSit.IsEditMode = true;
                                resSit.HasChanges = false;
                            }
                        }
                    }
                }
            }

            return resSit;
        }

        //Get Class
        public static T Get<T>(string connectionString_, string tabela_, string codigo_) where T : Situacao, new()
        {
            // All three arguments must be non-blank; otherwise null is returned and no query runs.
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(tabela_) || string.IsNullOrWhiteSpace(codigo_))
                return null;

            T resSit = null;
            using (SqlConnection Connection = new SqlConnection(connectionString_))
            {
                Connection.Open();
                using (SqlCommand Command = new SqlCommand())
                {
                    Command.Connection = Connection;
                    Command.CommandText = string.Format(@"SELECT [id], [ano], [tabela], [alias], [codigo], [designacao], [plural], [ativo], [oculto], [apptipo], [ordem], [alertasom], [vset], [observ] FROM [situacoes] WHERE [tabela] = @ptabela AND [codigo] = @pcodigo");
                    // tabela and codigo together select the row; if several rows share that pair,
                    // the loop below leaves the last one read in the result.
                    Command.Parameters.AddWithValue("@ptabela", tabela_);
                    Command.Parameters.AddWithValue("@pcodigo", codigo_);
                    using (SqlDataReader dataReader = Command.ExecuteReader())
                    {
                        if (dataReader != null && dataReader.HasRows)
                        {
                            resSit = new T();
                            // Same per-row mapping as the id overload, overwriting one object per
                            // row read.
                            while (dataReader.Read())
                            {
                                resSit.id = dataReader.IsDBNull(dataReader.GetOrdinal("id")) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("id"));
                                resSit.ano = dataReader["ano"].toString();
                                resSit.tabela = dataReader["tabela"].toString();
                                resSit.alias = dataReader["alias"].toString();
                                resSit.codigo = dataReader["codigo"].toString();
                                resSit.designacao = dataReader["designacao"].toString();
                                resSit.plural = dataReader["plural"].toString();
                                resSit.ativo = dataReader.IsDBNull(dataReader.GetOrdinal("ativo")) ? false : dataReader.GetBoolean(dataReader.GetOrdinal("ativo"));
                                resSit.oculto = dataReader.IsDBNull(dataReader.GetOrdinal("oculto")) ? false : dataReader.GetBoolean(dataReader.GetOrdinal("oculto"));
                                resSit.apptipo = dataReader.IsDBNull(dataReader.GetOrdinal("apptipo")) ? false : dataReader.GetBoolean(dataReader.GetOrdinal("apptipo"));
                                resSit.ordem = dataReader.IsDBNull(dataReader.GetOrdinal("ordem")) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("ordem"));
                                resSit.alertasom = dataReader["alertasom"].toString();
                                resSit.vset = VisualSettingsHelper.FromXmlString(dataReader["vset"].toString());
                                resSit.observ = dataReader["observ"].toString();
                                resSit.IsNew = false;
                                resSit.IsEditMode = true;
                                resSit.HasChanges = false;
                            }
                        }
                    }
                }
            }

            return resSit;
        }

        //get desginacao
        public static string GetDesignacao(string connectionString_, string tabela_, string situacao_, bool plural_ = false)
        {
            // Blank input yields an empty string, which is also the result when no usable row
            // exists, so callers cannot tell the two cases apart.
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(tabela_) || string.IsNullOrWhiteSpace(situacao_))
                return string.Empty;

            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand Command = new SqlCommand())
                {
                    Command.Connection = connection;
                    // Only the columns needed to choose and return the label are selected, plus
                    // the two flags that decide whether a row counts.
                    Command.CommandText = string.Format(@"SELECT [designacao], [plural], [ativo], [oculto] FROM [situacoes] WHERE [tabela] = @ptabela AND [codigo] = @pcodigo");
                    Command.Parameters.AddWithValue("@ptabela", tabela_);
                    Command.Parameters.AddWithValue("@pcodigo", situacao_);
                    using (SqlDataReader dataReader = Command.ExecuteReader())
                    {
                        // Rows are scanned in reader order and the first one that passes the flag
                        // test wins. With two matching rows where the first has ativo false and
                        // the second has ativo true and oculto false, the second row's text is
                        // returned.
                        while (dataReader.Read())
                        {
                            if (dataReader["ativo"].toBool() && !dataReader["oculto"].toBool())
                            {
                                // Returning from inside the using blocks still disposes the
                                // reader, command and connection; plural_ picks the plural column
                                // over designacao.
                                return plural_ ? dataReader["plural"].toString() : dataReader["designacao"].toString();
                            }
                        }
                    }
                }
            }

            // Reached when no row was both active and not hidden, including when no row matched at
            // all.
            return string.Empty;
        }

        //ExistsKey Table
        public static bool Exists(string connectionString_, int id_)
        {
            // Unlike Get, there is no blank-string guard here, so the connection string goes
            // straight to SqlConnection.
            using (SqlConnection Connection = new SqlConnection(connectionString_))
            {
                Connection.Open();
                using (SqlCommand Command = new SqlCommand())
                {
                    Command.Connection = Connection;
                    Command.CommandText = "SELECT COUNT(*) FROM [situacoes] WHERE [id] = @pid";
                    Command.Parameters.AddWithValue("@pid", id_);
                    // COUNT(*) always yields one scalar; the toInt helper converts it and any
                    // count above zero means the id is present.
                    return Command.ExecuteScalar().toInt() > 0;
                }
            }
        }

        //ExistsKey Table within the given transaction
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, int id_)
        {
            // Open is called on the wrapper before its Connection is used, so a command never runs
            // against a wrapper that was not opened first.
            connection_.Open();
            using (SqlCommand Command = new SqlCommand())
            {
                Command.Connection = connection_.Connection;
                // Enlisting the command in the caller's transaction lets the count see rows
                // inserted or deleted earlier in that same transaction.
                Command.Transaction = connection_.Transaction;
                Command.CommandText = "SELECT COUNT(*) FROM [situacoes] WHERE [id] = @pid";
                Command.Parameters.AddWithValue("@pid", id_);
                return Command.ExecuteScalar().toInt() > 0;
            }
        }

        //SalveAll Table
        public static void Save(this Situacao objT, SqlConnectionTransaction connection_)
        {
            // An object flagged with errors is rejected before any database work, so nothing is
            // written for it.
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            // IsNew is recomputed from the database rather than trusted from the object; an id of
            // 0, as on a freshly constructed Situacao with no matching row, routes to Insert.
            objT.IsNew = !ExistsInTransaction(connection_, objT.id);
            // Insert assigns a new id from the database, while Update writes to the row that
            // already carries objT.id.
            if (objT.IsNew)
                Insert(objT, connection_);
            else
                Update(objT, connection_);
        }

        //Save Table
        public static void Insert(this Situacao objT, SqlConnectionTransaction connection_)
        {
            // Insert repeats the error check so it is still enforced when called directly instead
            // of through Save.
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (SqlCommand Command = new SqlCommand())
            {
                Command.Connection = connection_.Connection;
                Command.Transaction = connection_.Transaction;
                // The id column is not in the insert list; the trailing SELECT @@IDENTITY returns
                // the identity value generated for the new row as the command's scalar result.
                Command.CommandText = @"INSERT INTO [situacoes] ([ano], [tabela], [alias], [codigo], [designacao], [plural], [ativo], [oculto], [apptipo], [ordem], [alertasom], [vset], [observ]) VALUES (@pano, @ptabela, @palias, @pcodigo, @pdesignacao, @pplural, @pativo, @poculto, @papptipo, @pordem, @palertasom, @pvset, @pobserv) SELECT @@IDENTITY";
                // toDBValue is applied to each field before it becomes a parameter, so every value
                // goes through the same helper conversion.
                Command.Parameters.AddWithValue("@pano", objT.ano.toDBValue());
                Command.Parameters.AddWithValue("@ptabela", objT.tabela.toDBValue());
                Command.Parameters.AddWithValue("@palias", objT.alias.toDBValue());
                Command.Parameters.AddWithValue("@pcodigo", objT.codigo.toDBValue());
                Command.Parameters.AddWithValue("@pdesignacao", objT.designacao.toDBValue());
                Command.Parameters.AddWithValue("@pplural", objT.plural.toDBValue());
                Command.Parameters.AddWithValue("@pativo", objT.ativo.toDBValue());
                Command.Parameters.AddWithValue("@poculto", objT.oculto.toDBValue());
                Command.Parameters.AddWithValue("@papptipo", objT.apptipo.toDBValue());
                Command.Parameters.AddWithValue("@pordem", objT.ordem.toDBValue());
                Command.Parameters.AddWithValue("@palertasom", objT.alertasom.toDBValue());
                // vset is serialized with VisualSettingsHelper.ToXmlString rather than toDBValue,
                // matching the FromXmlString call used when reading.
                Command.Parameters.AddWithValue("@pvset", VisualSettingsHelper.ToXmlString(objT.vset));
                Command.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());
                // The returned identity becomes the object's id, so later Save calls on the same
                // object find the row and take the Update path.
                objT.id = Command.ExecuteScalar().toInt();
                // After a successful insert the object is treated as a stored, unchanged record,
                // the same state a fresh Get leaves it in.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        //Update Table
        public static void Update(this Situacao objT, SqlConnectionTransaction connection_)
        {
            // Same validation as Insert, so invalid objects are never written by either path.
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (SqlCommand Command = new SqlCommand())
            {
                Command.Connection = connection_.Connection;
                Command.Transaction = connection_.Transaction;
                // Every data column is overwritten from the object, so any field left at its
                // default on the object replaces the stored value.
                Command.CommandText = @"UPDATE [situacoes] SET [ano] = @pano, [tabela] = @ptabela, [alias] = @palias, [codigo] = @pcodigo, [designacao] = @pdesignacao, [plural] = @pplural, [ativo] = @pativo, [oculto] = @poculto, [apptipo] = @papptipo, [ordem] = @pordem, [alertasom] = @palertasom, [vset] = @pvset, [observ] = @pobserv WHERE [id] = @pid";
                // The id parameter selects which row the SET applies to.
                Command.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                Command.Parameters.AddWithValue("@pano", objT.ano.toDBValue());
                Command.Parameters.AddWithValue("@ptabela", objT.tabela.toDBValue());
                Command.Parameters.AddWithValue("@palias", objT.alias.toDBValue());
                Command.Parameters.AddWithValue("@pcodigo", objT.codigo.toDBValue());
                Command.Parameters.AddWithValue("@pdesignacao", objT.designacao.toDBValue());
                Command.Parameters.AddWithValue("@pplural", objT.plural.toDBValue());
                Command.Parameters.AddWithValue("@pativo", objT.ativo.toDBValue());
                Command.Parameters.AddWithValue("@poculto", objT.oculto.toDBValue());
                Command.Parameters.AddWithValue("@papptipo", objT.apptipo.toDBValue());
                Command.Parameters.AddWithValue("@pordem", objT.ordem.toDBValue());
                Command.Parameters.AddWithValue("@palertasom", objT.alertasom.toDBValue());
                Command.Parameters.AddWithValue("@pvset", VisualSettingsHelper.ToXmlString(objT.vset));
                Command.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());
                // The affected-row count is not read, so the flags below are set even when no row
                // carried this id.
                Command.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        //Delete Table
        public static void Delete(this Situacao objT, SqlConnectionTransaction connection_)
        {
            // No HasErrors check is made, so an object can be deleted whatever its field values.
            connection_.Open();
            using (SqlCommand Command = new SqlCommand())
            {
                Command.Connection = connection_.Connection;
                Command.Transaction = connection_.Transaction;
                Command.CommandText = @"DELETE FROM [situacoes] WHERE [id] = @pid";
                // Unlike Update, the id is passed without toDBValue.
                Command.Parameters.AddWithValue("@pid", objT.id);
                Command.ExecuteNonQuery();
                // IsEditMode false marks the object as no longer tied to a stored row; its id and
                // other fields are left unchanged.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }
        #endregion End of Direct Services

        #region List Services
        //Get List from Class
        public static List<Situacao> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            // The result stays null when the query returns no rows, so callers must handle null
            // rather than an empty list.
            List<Situacao> result = null;
            using (SqlConnection Connection = new SqlConnection(connectionString_))
            {
                Connection.Open();
                using (SqlCommand Command = new SqlCommand())
                {
                    Command.Connection = Connection;
                    Command.CommandText = string.Format(@"SELECT [id], [ano], [tabela], [alias], [codigo], [designacao], [plural], [ativo], [oculto], [apptipo], [ordem], [alertasom], [vset], [observ] FROM [situacoes]");
                    // where_ and order_ are appended as raw SQL separated by one space, so the
                    // caller must supply the WHERE and ORDER BY keywords themselves.
                    if (!string.IsNullOrEmpty(where_))
                        Command.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_))
                        Command.CommandText += " " + order_;
                    using (SqlDataReader dataReader = Command.ExecuteReader())
                    {
                        // The list is created only when rows exist, which is what keeps the null
                        // result for an empty table or filter.
                        if (dataReader != null && dataReader.HasRows)
                        {
                            result = new List<Situacao>();
                            while (dataReader.Read())
                            {
                                // This overload builds plain Situacao objects, not a generic
                                // subtype, so every item is exactly that class.
                                Situacao rsitem = new Situacao();
                                rsitem.id = dataReader.IsDBNull(dataReader.GetOrdinal("id")) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("id"));
                                // Text columns here use IsDBNull with GetString and map NULL to an
                                // empty string, unlike the toString helper used in the other
                                // readers.
                                rsitem.ano = dataReader.IsDBNull(dataReader.GetOrdinal("ano")) ? "" : dataReader.GetString(dataReader.GetOrdinal("ano"));
                                rsitem.tabela = dataReader.IsDBNull(dataReader.GetOrdinal("tabela")) ? "" : dataReader.GetString(dataReader.GetOrdinal("tabela"));
                                rsitem.alias = dataReader.IsDBNull(dataReader.GetOrdinal("alias")) ? "" : dataReader.GetString(dataReader.GetOrdinal("alias"));
                                rsitem.codigo = dataReader.IsDBNull(dataReader.GetOrdinal("codigo")) ? "" : dataReader.GetString(dataReader.GetOrdinal("codigo"));
                                rsitem.designacao = dataReader.IsDBNull(dataReader.GetOrdinal("designacao")) ? "" : dataReader.GetString(dataReader.GetOrdinal("designacao"));
                                rsitem.plural = dataReader.IsDBNull(dataReader.GetOrdinal("plural")) ? "" : dataReader.GetString(dataReader.GetOrdinal("plural"));
                                rsitem.ativo = dataReader.IsDBNull(dataReader.GetOrdinal("ativo")) ? false : dataReader.GetBoolean(dataReader.GetOrdinal("ativo"));
                                rsitem.oculto = dataReader.IsDBNull(dataReader.GetOrdinal("oculto")) ? false : dataReader.GetBoolean(dataReader.GetOrdinal("oculto"));
                                rsitem.apptipo = dataReader.IsDBNull(dataReader.GetOrdinal("apptipo")) ? false : dataReader.GetBoolean(dataReader.GetOrdinal("apptipo"));
                                rsitem.ordem = dataReader.IsDBNull(dataReader.GetOrdinal("ordem")) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("ordem"));
                                rsitem.alertasom = dataReader.IsDBNull(dataReader.GetOrdinal("alertasom")) ? "" : dataReader.GetString(dataReader.GetOrdinal("alertasom"));
                                // vset alone still goes through toString before XML parsing, as in
                                // the single-row readers.
                                rsitem.vset = VisualSettingsHelper.FromXmlString(dataReader["vset"].toString());
                                rsitem.observ = dataReader.IsDBNull(dataReader.GetOrdinal("observ")) ? "" : dataReader.GetString(dataReader.GetOrdinal("observ"));
                                rsitem.IsNew = false;
                                rsitem.IsEditMode = true;
                                rsitem.HasChanges = false;
                                // Each row becomes its own object, so duplicates in the table
                                // appear as separate list entries.
                                result.Add(rsitem);
                            }
                        }
                    }
                }
            }
            // Returns null or a non-empty list, never an empty one.
            return result;
        }

        //Get List from Class
        public static List<Situacao> GetList(SqlConnectionTransaction connection_, string tabela_, string where_ = null, string order_ = null, bool addglobalitem_ = false)
        {
            // Tracks whether the first row with codigo "*" has been seen; only that first one is
            // subject to the addglobalitem_ rule below.
            bool gnAdded = false;
            // Created up front, so this overload always returns a list, empty when nothing
            // matches.
            var result = new List<Situacao>();
            // The connection belongs to connection_ and is not disposed here; only the command and
            // reader are.
            connection_.Open();
            {
                SqlConnection Connection = connection_.Connection;
                using (SqlCommand Command = new SqlCommand())
                {
                    Command.Connection = Connection;
                    // Joining the caller's transaction lets the list include rows written earlier
                    // in it that are not yet committed.
                    Command.Transaction = connection_.Transaction;
                    Command.CommandText = "SELECT [id], [ano], [tabela], [alias], [codigo], [designacao], [plural], [ativo], [oculto], [apptipo], [ordem], [alertasom], [vset], [observ] FROM [situacoes] WHERE [tabela]=@ptabela";
                    // A null tabela_ becomes DBNull; under default ANSI null handling, a
                    // comparison with NULL is never true, so no rows match and the list comes back
                    // empty.
                    Command.Parameters.AddWithValue("@ptabela", (object)tabela_ ?? DBNull.Value);
                    // where_ is passed through cantWhenStartstWith("WHERE") and joined with AND,
                    // so it narrows the fixed tabela filter rather than replacing it.
                    if (!string.IsNullOrEmpty(where_))
                        Command.CommandText += " AND " + where_.cantWhenStartstWith("WHERE");
                    // order_ is passed through mustStartstWith("ORDER BY") before being appended
                    // after the filters.
                    if (!string.IsNullOrEmpty(order_))
                        Command.CommandText += " " + order_.mustStartstWith("ORDER BY");
                    using (SqlDataReader dataReader = Command.ExecuteReader())
                    {
                        if (dataReader != null && dataReader.HasRows)
                        {
                            while (dataReader.Read())
                            {
                                //check if GlobalItem was already added
                                if (!gnAdded && dataReader["codigo"].toString() == "*")
                                {
                                    // Once set, later rows with codigo "*" bypass this check and
                                    // are always added. With addglobalitem_ false and two such
                                    // rows, the first is skipped and the second is kept.
                                    gnAdded = true;

                                    //check addglobalitem_
                                    if (!addglobalitem_)
                                        continue;
                                }

                                // Row mapping mirrors the single-row Get methods, with toString
                                // for text and IsDBNull checks for numeric and bit columns.
                                Situacao rsitem = new Situacao();
                                rsitem.id = dataReader.IsDBNull(dataReader.GetOrdinal("id")) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("id"));
                                rsitem.ano = dataReader["ano"].toString();
                                rsitem.tabela = dataReader["tabela"].toString();
                                rsitem.alias = dataReader["alias"].toString();
                                rsitem.codigo = dataReader["codigo"].toString();
                                rsitem.designacao = dataReader["designacao"].toString();
                                rsitem.plural = dataReader["plural"].toString();
                                rsitem.ativo = dataReader.IsDBNull(dataReader.GetOrdinal("ativo")) ? false : dataReader.GetBoolean(dataReader.GetOrdinal("ativo"));
                                rsitem.oculto = dataReader.IsDBNull(dataReader.GetOrdinal("oculto")) ? false : dataReader.GetBoolean(dataReader.GetOrdinal("oculto"));
                                rsitem.apptipo = dataReader.IsDBNull(dataReader.GetOrdinal("apptipo")) ? false : dataReader.GetBoolean(dataReader.GetOrdinal("apptipo"));
                                rsitem.ordem = dataReader.IsDBNull(dataReader.GetOrdinal("ordem")) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("ordem"));
                                rsitem.alertasom = dataReader["alertasom"].toString();
                                // vset is rebuilt from XML for each row, so items never share one
                                // settings object through this call.
                                rsitem.vset = VisualSettingsHelper.FromXmlString(dataReader["vset"].toString());
                                rsitem.observ = dataReader["observ"].toString();
                                rsitem.IsNew = false;
                                rsitem.IsEditMode = true;
                                rsitem.HasChanges = false;
                                result.Add(rsitem);
                            }
                        }
                    }
                }
            }
            // The list holds the rows in reader order, which follows order_ when one was given.
            return result;
        }
        #endregion End of List Services
    }
    #endregion End of Table Services
}
