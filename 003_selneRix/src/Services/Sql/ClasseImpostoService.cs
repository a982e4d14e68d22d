/*
 * Reads and writes rows of the cliva table, keyed by ano, tipoimposto, artigo and forcli, and maps
 * them onto ClasseImposto objects. There are three ways to look up a row. The four-key Get queries
 * cliva directly. The combined-code overload splits one string into two two-character keys. The
 * article/entity overload first reads two-digit classes from the per-ano artigos table and from
 * clientes or fornecedores, then hands them to the four-key Get. Save checks for an existing row
 * inside the caller's transaction and then calls Insert or Update; those two, Delete and the check
 * itself enlist in the caller's SqlConnectionTransaction and update the object's
 * IsNew/IsEditMode/HasChanges flags. Every other method opens its own SqlConnection for one call.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;

namespace selneRix.Services.Sql
{
    public static class ClasseImpostoService
    {
        /// <summary>
        /// Returns whatever Get finds, or a new T built by its parameterless constructor when Get
        /// returns null (blank connection string or taxatipo_, or no matching row). A row found by
        /// Get has IsNew set to false; a fresh T keeps whatever defaults ClasseImposto gives it.
        /// </summary>
        public static T New<T>(string connectionString_, DateTime datatrabalho_, string artcl_, string entcl_, string taxatipo_ = "IVA") where T : ClasseImposto , new()
        {
            var result = Get<T>(connectionString_, datatrabalho_, artcl_, entcl_, taxatipo_);
            if (result == null)
            {
                result = new T();
            }
            return result;
        }

        /// <summary>
        /// Four-key lookup in cliva. Returns null when the connection string or taxatipo_ is blank,
        /// or when no row matches. When a row does match, it returns a T with IsNew set to false
        /// and every column copied into it.
        /// </summary>
        public static T Get<T>(string connectionString_, DateTime datatrabalho_, string artcl_, string entcl_, string taxatipo_ = "IVA") where T : ClasseImposto , new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(taxatipo_))
            {
                return null;
            }
            // Only null is replaced by these defaults; an empty string is kept and queried as an
            // empty artigo or forcli.
            artcl_ = artcl_ ?? "02";
            entcl_ = entcl_ ?? "00";
            T item = null;
            using(var connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT" +
                        "[ano], [tipoimposto], [artigo], [forcli], [entisenta], [designacao], [taxacode], [taxanome], [taxa], [taxapercent], [taxavalor], [taxaimotivo], [taxapais], [taxaregion], [vigenciadt]" +
                        " FROM [cliva]" +
                        " WHERE [ano]=@pano" +
                        " AND [tipoimposto]=@ptipoimposto" +
                        " AND [artigo]=@partigo" +
                        " AND [forcli]=@pforcli";
                    // The ano key is not a parameter of this method; it comes from
                    // GlobalHelper.ano applied to the working date. The other date-based queries
                    // in this class use the same expression, so they all select the same set of
                    // rows for a given date.
                    command.Parameters.AddWithValue("@pano", GlobalHelper.ano(datatrabalho_, 2));
                    command.Parameters.AddWithValue("@ptipoimposto", taxatipo_);
                    command.Parameters.AddWithValue("@partigo", artcl_);
                    command.Parameters.AddWithValue("@pforcli", entcl_);
                    using(var dataReader = command.ExecuteReader())
                    {
                        // The item is created only when rows exist, which is what makes a miss
                        // return null instead of an empty object.
                        if (dataReader != null && dataReader.HasRows)
                        {
                            item = new T();
                            // If more than one row matches, each row overwrites the same item, so
                            // the last row read wins.
                            while (dataReader.Read())
                            {
                                item.IsNew = false;
                                // Null text columns become empty strings, null decimals become 0
                                // and a null vigenciadt becomes DateTime.MinValue. GetList maps a
                                // null vigenciadt to null instead.
                                item.ano = GlobalHelper.toString(dataReader["ano"]);
                                item.tipoimposto = GlobalHelper.toString(dataReader["tipoimposto"]);
                                item.artcl = dataReader.IsDBNull(dataReader.GetOrdinal("artigo")) ? string.Empty : dataReader.GetString(dataReader.GetOrdinal("artigo"));
                                item.entcl = dataReader.IsDBNull(dataReader.GetOrdinal("forcli")) ? string.Empty : dataReader.GetString(dataReader.GetOrdinal("forcli"));
                                item.entisenta = dataReader.IsDBNull(dataReader.GetOrdinal("entisenta")) ? false : dataReader.GetBoolean(dataReader.GetOrdinal("entisenta"));
                                item.designacao = dataReader.IsDBNull(dataReader.GetOrdinal("designacao")) ? string.Empty : dataReader.GetString(dataReader.GetOrdinal("designacao"));
                                item.taxacode = dataReader.IsDBNull(dataReader.GetOrdinal("taxacode")) ? string.Empty : dataReader.GetString(dataReader.GetOrdinal("taxacode"));
                                item.taxanome = dataReader.IsDBNull(dataReader.GetOrdinal("taxanome")) ? string.Empty : dataReader.GetString(dataReader.GetOrdinal("taxanome"));
                                item.taxa = dataReader.IsDBNull(dataReader.GetOrdinal("taxa")) ? 0.0M : dataReader.GetDecimal(dataReader.GetOrdinal("taxa"));
                                item.taxapercent = dataReader.IsDBNull(dataReader.GetOrdinal("taxapercent")) ? 0.0M : dataReader.GetDecimal(dataReader.GetOrdinal("taxapercent"));
                                item.taxavalor = dataReader.IsDBNull(dataReader.GetOrdinal("taxavalor")) ? 0.0M : dataReader.GetDecimal(dataReader.GetOrdinal("taxavalor"));
                                item.taxaimotivo = dataReader.IsDBNull(dataReader.GetOrdinal("taxaimotivo")) ? string.Empty : dataReader.GetString(dataReader.GetOrdinal("taxaimotivo"));
                                item.taxapais = dataReader.IsDBNull(dataReader.GetOrdinal("taxapais")) ? string.Empty : dataReader.GetString(dataReader.GetOrdinal("taxapais"));
                                item.taxaregion = dataReader.IsDBNull(dataReader.GetOrdinal("taxaregion")) ? string.Empty : dataReader.GetString(dataReader.GetOrdinal("taxaregion"));
                                item.vigenciadt = dataReader.IsDBNull(dataReader.GetOrdinal("vigenciadt")) ? DateTime.MinValue : dataReader.GetDateTime(dataReader.GetOrdinal("vigenciadt"));
                            }
                        }
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Combined-code overload: the first two characters of classeImposto_ become the artigo key
        /// and the last two become the forcli key. Only a null connection string is rejected here;
        /// a whitespace one passes through and is then rejected by the four-key Get.
        /// </summary>
        public static T Get<T>(string connectionString_, DateTime datatrabalho_, string classeImposto_, string taxatipo_ = "IVA") 
            where T : ClasseImposto , new()
        {
            if (connectionString_ == null || string.IsNullOrWhiteSpace(taxatipo_))
            {
                return null;
            }
            // For example, "0300" splits into artcl "03" and entcl "00".
            var artcl = GlobalHelper.left(classeImposto_, 2);
            var entcl = GlobalHelper.right(classeImposto_, 2);

            return Get<T>(connectionString_, datatrabalho_, artcl, entcl, taxatipo_);
        }

        /// <summary>
        /// Resolves the tax class of an article for an entity, then loads the matching cliva row.
        /// Returns null when the connection string, artigocod_ or taxatipo_ is blank. entclasse_id_
        /// "C" reads the entity class from clientes, "F" reads it from fornecedores, and any other
        /// value uses "00".
        /// </summary>
        public static T Get<T>(string connectionString_, DateTime datatrabalho_, string artigocod_, string entidadecod_, string entclasse_id_, string taxatipo_)
            where T : ClasseImposto, new()
        {
            if(string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(artigocod_) || string.IsNullOrWhiteSpace(taxatipo_))
            {
                return null;
            }
            // Null codes become empty strings so the parameter values and the switch below never
            // receive null.
            entidadecod_ = entidadecod_ ?? "";
            entclasse_id_ = entclasse_id_ ?? "";
            string query_ = "";
            // The comparison is case-sensitive, so "c" or "f" take the default branch.
            switch (entclasse_id_)
            {
                case "C":
                    // RIGHT('00' + LTRIM(x), 2) left-pads the class to two characters: 3 becomes
                    // "03" and " 12" becomes "12". A NULL class, or an entity the subquery does
                    // not find, falls back to '00' through ISNULL. The table name is built by
                    // string concatenation because SQL Server cannot take a table name as a
                    // parameter.
                    query_ = "SELECT ISNULL( RIGHT('00' + LTRIM(T1.[cliva]),2), '00') AS IvaClArt," +
                                          "ISNULL( (SELECT RIGHT('00' + LTRIM([cliva]),2) FROM [clientes] WHERE [cliente]=@pentidade), '00') AS IvaClEnt " +
                            "FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigos] T1 " +
                            "WHERE T1.[artigo]=@partigo";
                    break;

                case "F":
                    query_ = "SELECT ISNULL( RIGHT('00' + LTRIM(T1.[cliva]),2), '00') AS IvaClArt," +
                                          "ISNULL( (SELECT RIGHT('00' + LTRIM([cliva]),2) FROM [fornecedores] WHERE [fornecedor]=@pentidade), '00') AS IvaClEnt " +
                            "FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigos] T1 " +
                            "WHERE T1.[artigo]=@partigo";
                    break;
                default:
                    // This branch never refers to @pentidade, even though the parameter is still
                    // added below.
                    query_ = "SELECT ISNULL( RIGHT('00' + LTRIM(T1.[cliva]),2), '00') AS IvaClArt," +
                                           "'00' AS IvaClEnt " +
                             "FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigos] T1 " +
                             "WHERE T1.[artigo]=@partigo";
                    break;
            }
            // If the article is not found, no row is read and both classes stay empty. The
            // four-key Get then queries with empty keys, because it replaces only null values with
            // defaults.
            string IvaClasseArtigo = "";
            string IvaClasseEntidade = "";
            using (var connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (var command = new SqlCommand(query_, connection))
                {
                    command.Parameters.AddWithValue("@partigo", artigocod_);
                    command.Parameters.AddWithValue("@pentidade", entidadecod_);
                    using (var dataType = command.ExecuteReader())
                    {
                        // With duplicate article codes the last row read determines both classes.
                        while (dataType.Read())
                        {
                            IvaClasseArtigo = GlobalHelper.toString(dataType["IvaClArt"]);
                            IvaClasseEntidade = GlobalHelper.toString(dataType["IvaClEnt"]);
                        }
                    }
                }
            }

            // The padded two-character classes become the artigo and forcli keys of the final
            // cliva lookup.
            return Get<T>(connectionString_, datatrabalho_, IvaClasseArtigo, IvaClasseEntidade, taxatipo_);
        }

        /// <summary>
        /// Opens its own connection and counts the cliva rows whose four keys match; the result is
        /// true when the count is greater than 0. ano_ is used exactly as passed, not derived from
        /// a date.
        /// </summary>
        public static bool Exists(string connectionString_, string ano_, string tipoimposto_, string artigo_, string forcli_, decimal taxa_)
        {
            using (var conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (var comm = new SqlCommand())
                {
                    comm.Connection = conn;
                    comm.CommandText = "SELECT COUNT(*) FROM [cliva] WHERE [ano] = @pano AND [tipoimposto] = @ptipoimposto AND [artigo] = @partigo " +
                                       "AND [forcli] = @pforcli";
                    comm.Parameters.AddWithValue("@pano", ano_);
                    comm.Parameters.AddWithValue("@ptipoimposto", tipoimposto_);
                    comm.Parameters.AddWithValue("@partigo", artigo_);
                    comm.Parameters.AddWithValue("@pforcli", forcli_);
                    comm.Parameters.AddWithValue("@ptaxa", taxa_);

                    return GlobalHelper.toInt(comm.ExecuteScalar()) > 0;
                }
            }
        }

        /// <summary>
        /// Insert-or-update entry point. HasErrors is checked before any database work, so an
        /// invalid object never opens the connection. The existence check runs in the caller's
        /// transaction, so a row inserted earlier in that same transaction is seen and updated
        /// rather than inserted again.
        /// </summary>
        public static void Save(this ClasseImposto objT_, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            if (objT_.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }
            // IsNew is recomputed from the database and replaces whatever value the object carried
            // before.
            objT_.IsNew = ExistsInTransaction(connection_, objT_.ano, objT_.tipoimposto, objT_.artcl, objT_.entcl) == false;
            if (objT_.IsNew)
            {
                objT_.Insert(connection_, datatrabalho_);
            }
            else
            {
                objT_.Update(connection_, datatrabalho_);
            }
        }

        /// <summary>
        /// Same count query as Exists, but sent on the caller's connection and transaction so that
        /// the check and the write that follows see the same data. connection_.Open() is called
        /// before Connection is read.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, string ano_, string tipoimposto_, string artigo_, string forcli_)
        {
            connection_.Open();
            using (var comm = new SqlCommand())
            {
                comm.Connection = connection_.Connection;
                // ADO.NET requires a command to carry the pending local transaction of its
                // connection; without this line ExecuteScalar throws an InvalidOperationException.
                comm.Transaction = connection_.Transaction;
                comm.CommandText = "SELECT COUNT(*) FROM [cliva] WHERE [ano] = @pano AND [tipoimposto] = @ptipoimposto AND [artigo] = @partigo " +
                                   "AND [forcli] = @pforcli";
                comm.Parameters.AddWithValue("@pano", ano_);
                comm.Parameters.AddWithValue("@ptipoimposto", tipoimposto_);
                comm.Parameters.AddWithValue("@partigo", artigo_);
                comm.Parameters.AddWithValue("@pforcli", forcli_);

                return GlobalHelper.toInt(comm.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Writes all fifteen columns in one INSERT inside the caller's transaction. Values are
        /// converted by toDBValue and toDBDateTime before being bound. If ExecuteNonQuery throws,
        /// the flags below stay unchanged.
        /// </summary>
        public static void Insert(this ClasseImposto objT_, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            if (objT_.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }
            connection_.Open();
            using (var command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                command.CommandText = "INSERT INTO cliva (" +
                                "[ano], [tipoimposto], [artigo], [forcli], [entisenta], [designacao], [taxacode], [taxanome], [taxa], [taxapercent], [taxavalor]," +  
                                "[taxaimotivo], [taxapais], [taxaregion], [vigenciadt])" +
                                " VALUES (" +
                                "@pano, @ptipoimposto, @partigo, @pforcli, @pentisenta, @pdesignacao, @ptaxacode, @ptaxanome, @ptaxa, @ptaxapercent, @ptaxavalor, " + 
                                "@ptaxaimotivo, @ptaxapais, @ptaxaregion, @pvigenciadt)";

                command.Parameters.AddWithValue("@pano"         , objT_.ano.toDBValue());
                command.Parameters.AddWithValue("@ptipoimposto" , objT_.tipoimposto.toDBValue());
                command.Parameters.AddWithValue("@partigo"      , objT_.artcl.toDBValue());
                command.Parameters.AddWithValue("@pforcli"      , objT_.entcl.toDBValue());
                command.Parameters.AddWithValue("@pentisenta"   , objT_.entisenta.toDBValue());
                command.Parameters.AddWithValue("@pdesignacao"  , objT_.designacao.toDBValue());
                command.Parameters.AddWithValue("@ptaxacode"    , objT_.taxacode.toDBValue());
                command.Parameters.AddWithValue("@ptaxanome"    , objT_.taxanome.toDBValue());
                command.Parameters.AddWithValue("@ptaxa"        , objT_.taxa.toDBValue());
                command.Parameters.AddWithValue("@ptaxapercent" , objT_.taxapercent.toDBValue());
                command.Parameters.AddWithValue("@ptaxavalor"   , objT_.taxavalor.toDBValue());
                command.Parameters.AddWithValue("@ptaxaimotivo" , objT_.taxaimotivo.toDBValue());
                command.Parameters.AddWithValue("@ptaxapais"    , objT_.taxapais.toDBValue());
                command.Parameters.AddWithValue("@ptaxaregion"  , objT_.taxaregion.toDBValue());
                command.Parameters.AddWithValue("@pvigenciadt"  , objT_.vigenciadt.toDBDateTime());
                
                command.ExecuteNonQuery();
                // These flags are set only after the statement succeeds, so the object then counts
                // as a saved, editable record with no pending changes.
                objT_.IsNew = false;
                objT_.IsEditMode = true;
                objT_.HasChanges = false;
            }
        }

        /// <summary>
        /// Updates every non-key column of the row that matches the object's four key fields.
        /// Changing ano, tipoimposto, artcl or entcl on the object therefore targets a different
        /// row. The key columns themselves are never rewritten, and IsNew is left untouched.
        /// </summary>
        public static void Update(this ClasseImposto objT_, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            if (objT_.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }
            connection_.Open();
            using (var command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                command.CommandText = "UPDATE [cliva] SET " +
                                      "[entisenta]=@pentisenta, [taxa]=@ptaxa, [designacao]=@pdesignacao, [taxacode]=@ptaxacode, [taxanome]=@ptaxanome, [taxapercent]=@ptaxapercent, " +
                                      "[taxavalor]=@ptaxavalor, [taxaimotivo]=@ptaxaimotivo, [taxapais]=@ptaxapais, [taxaregion]=@ptaxaregion, [vigenciadt]=@pvigenciadt " +
                                      "WHERE [ano] = @pano AND [tipoimposto] = @ptipoimposto AND [artigo] = @partigo AND [forcli] = @pforcli";

                command.Parameters.AddWithValue("@pano"         , objT_.ano.toDBValue());
                command.Parameters.AddWithValue("@ptipoimposto" , objT_.tipoimposto.toDBValue());
                command.Parameters.AddWithValue("@partigo"      , objT_.artcl.toDBValue());
                command.Parameters.AddWithValue("@pforcli"      , objT_.entcl.toDBValue());
                command.Parameters.AddWithValue("@pentisenta",    objT_.entisenta.toDBValue());
                command.Parameters.AddWithValue("@pdesignacao"  , objT_.designacao.toDBValue());
                command.Parameters.AddWithValue("@ptaxacode"    , objT_.taxacode.toDBValue());
                command.Parameters.AddWithValue("@ptaxanome"    , objT_.taxanome.toDBValue());
                command.Parameters.AddWithValue("@ptaxa"        , objT_.taxa.toDBValue());
                command.Parameters.AddWithValue("@ptaxapercent" , objT_.taxapercent.toDBValue());
                command.Parameters.AddWithValue("@ptaxavalor"   , objT_.taxavalor.toDBValue());
                command.Parameters.AddWithValue("@ptaxaimotivo" , objT_.taxaimotivo.toDBValue());
                command.Parameters.AddWithValue("@ptaxapais"    , objT_.taxapais.toDBValue());
                command.Parameters.AddWithValue("@ptaxaregion"  , objT_.taxaregion.toDBValue());
                command.Parameters.AddWithValue("@pvigenciadt"  , objT_.vigenciadt.toDBDateTime());

                command.ExecuteNonQuery();
                objT_.IsEditMode = true;
                objT_.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes the row that matches the object's four keys inside the caller's transaction.
        /// Unlike Insert and Update, there is no HasErrors check, and the keys are bound as raw
        /// values without toDBValue. Afterwards IsEditMode and HasChanges are cleared, while IsNew
        /// is left as it was.
        /// </summary>
        public static void Delete(this ClasseImposto objT_, SqlConnectionTransaction connection_, DateTime _datatrabalho)
        {
            connection_.Open();
            using (var command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                command.CommandText = "DELETE FROM [cliva] WHERE [ano] = @pano AND [tipoimposto] = @ptipoimposto AND [artigo] = @partigo AND [forcli] = @pforcli";

                command.Parameters.AddWithValue("@pano"         , objT_.ano);
                command.Parameters.AddWithValue("@ptipoimposto" , objT_.tipoimposto);
                command.Parameters.AddWithValue("@partigo"      , objT_.artcl);
                command.Parameters.AddWithValue("@pforcli"      , objT_.entcl);

                command.ExecuteNonQuery();
                objT_.IsEditMode = false;
                objT_.HasChanges = false;
            }
        }

        /// <summary>
        /// Asks the table-valued function izUDF_GetIva for the class, rate and motive that apply to
        /// a date, a document and a class code. The result is always a non-null IvaClasseTaxa; when
        /// several rows come back, the last one read fills it.
        /// </summary>
        public static IvaClasseTaxa GetIvaDados(string connectionString_, DateTime datatrabalho_, string documento_, string IvaClasse_)
        {
            IvaClasseTaxa item = new IvaClasseTaxa();
            using (var connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT * FROM [dbo].izUDF_GetIva(@pData, @pdocumento, @pIvaClasse)";
                    command.Parameters.AddWithValue("@pData",        datatrabalho_);
                    command.Parameters.AddWithValue("@pDocumento",   documento_);
                    command.Parameters.AddWithValue("@pIvaClasse", IvaClasse_);
                    using (var dataReader = command.ExecuteReader())
                    {
                        // An empty result throws an exception whose message names the class,
                        // instead of returning an empty item, so callers must handle the exception
                        // rather than check for null.
                        if (dataReader == null || dataReader.HasRows == false)
                        {
                            throw new Exception(string.Format("Não foi possivel localizar a Taxa de IVA para a classe «{0}». \n" +
                                                              "Verifique a Classe de IVA do artigo ou entidade.", IvaClasse_));
                        }
                        while(dataReader.Read())
                        {
                            item.Classe  = GlobalHelper.toString(dataReader["classe"]);
                            item.Taxa    = GlobalHelper.toDecimal(dataReader["taxa"]);
                            item.IMotivo = GlobalHelper.toString(dataReader["imotivo"]);
                        }
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Loads cliva rows as plain ClasseImposto objects, each marked as saved and editable with
        /// no changes. Returns null, not an empty list, when no row matches.
        /// </summary>
        public static List<ClasseImposto> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<ClasseImposto> items = null;
            using (var connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [ano], [tipoimposto], [artigo], [forcli], [entisenta], [designacao], [taxacode], [taxanome], [taxa], [taxapercent], [taxavalor], " +
                                          "[taxaimotivo], [taxapais], [taxaregion], [vigenciadt] FROM [cliva]";
                    // where_ and order_ are appended verbatim after a space, so the caller must
                    // include the WHERE and ORDER BY keywords themselves, for example "WHERE
                    // [tipoimposto]='IVA'".
                    if (!string.IsNullOrEmpty(where_)) { command.CommandText += " " + where_; }
                    if (!string.IsNullOrEmpty(order_)) { command.CommandText += " " + order_; }

                    using (var dataReader = command.ExecuteReader())
                    {
                        if (dataReader != null && dataReader.HasRows)
                        {
                            items = new List<ClasseImposto>();
                            while (dataReader.Read())
                            {
                                ClasseImposto item = new ClasseImposto();

                                item.ano            = dataReader.IsDBNull(dataReader.GetOrdinal("ano"))         ? String.Empty : dataReader.GetString(dataReader.GetOrdinal("ano"));
                                item.tipoimposto    = dataReader.IsDBNull(dataReader.GetOrdinal("tipoimposto")) ? String.Empty : dataReader.GetString(dataReader.GetOrdinal("tipoimposto"));
                                item.artcl          = dataReader.IsDBNull(dataReader.GetOrdinal("artigo"))      ? String.Empty : dataReader.GetString(dataReader.GetOrdinal("artigo"));
                                item.entcl          = dataReader.IsDBNull(dataReader.GetOrdinal("forcli"))      ? String.Empty : dataReader.GetString(dataReader.GetOrdinal("forcli"));
                                item.entisenta      = dataReader.IsDBNull(dataReader.GetOrdinal("entisenta"))   ?          false : dataReader.GetBoolean(dataReader.GetOrdinal("entisenta"));
                                item.designacao     = dataReader.IsDBNull(dataReader.GetOrdinal("designacao"))  ? String.Empty : dataReader.GetString(dataReader.GetOrdinal("designacao"));
                                item.taxacode       = dataReader.IsDBNull(dataReader.GetOrdinal("taxacode"))    ? String.Empty : dataReader.GetString(dataReader.GetOrdinal("taxacode"));
                                item.taxanome       = dataReader.IsDBNull(dataReader.GetOrdinal("taxanome"))    ? String.Empty : dataReader.GetString(dataReader.GetOrdinal("taxanome"));
                                item.taxa           = dataReader.IsDBNull(dataReader.GetOrdinal("taxa"))         ?  0.0M        : dataReader.GetDecimal(dataReader.GetOrdinal("taxa"));
                                item.taxapercent    = dataReader.IsDBNull(dataReader.GetOrdinal("taxapercent")) ?  0.0M        : dataReader.GetDecimal(dataReader.GetOrdinal("taxapercent"));
                                item.taxavalor      = dataReader.IsDBNull(dataReader.GetOrdinal("taxavalor"))   ?  0.0M        : dataReader.GetDecimal(dataReader.GetOrdinal("taxavalor"));
                                item.taxaimotivo    = dataReader.IsDBNull(dataReader.GetOrdinal("taxaimotivo")) ? String.Empty : dataReader.GetString(dataReader.GetOrdinal("taxaimotivo"));
                                item.taxapais       = dataReader.IsDBNull(dataReader.GetOrdinal("taxapais"))    ? String.Empty : dataReader.GetString(dataReader.GetOrdinal("taxapais"));
                                item.taxaregion     = dataReader.IsDBNull(dataReader.GetOrdinal("taxaregion"))  ? String.Empty : dataReader.GetString(dataReader.GetOrdinal("taxaregion"));
                                // This mapping keeps a null vigenciadt as null, unlike the
                                // four-key Get.
                                item.vigenciadt     = dataReader.IsDBNull(dataReader.GetOrdinal("vigenciadt"))  ? (DateTime?)null : dataReader.GetDateTime(dataReader.GetOrdinal("vigenciadt"));

                                item.IsNew       = false;
                                item.IsEditMode  = true;
                                item.HasChanges  = false;
                                items.Add(item);
                            }
                        }
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Lists one entry per forcli class for IVA rows of the ano derived from the working date.
        /// Only the connection string is taken from connection_, so the query runs on a new
        /// connection outside the caller's transaction. Returns an empty list, never null, when
        /// nothing matches.
        /// </summary>
        public static List<IvaClasseDesignacao> GetClassesEntidadesList(SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            List<IvaClasseDesignacao> items = new List<IvaClasseDesignacao>();
            using (var connection = new SqlConnection(connection_.ConnectionString))
            {
                connection.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    // GROUP BY yields one row per forcli, and MAX picks a single designacao when
                    // the rows of that class differ.
                    command.CommandText = "SELECT [forcli], MAX([designacao]) AS Designacao FROM [cliva] WHERE [ano]=@pano AND [tipoimposto]='IVA' GROUP BY [forcli]";
                    command.Parameters.AddWithValue("@pano", GlobalHelper.ano(datatrabalho_, 2));

                    using (var dataReader = command.ExecuteReader())
                    {
                        if (dataReader != null && dataReader.HasRows)
                        {
                            while (dataReader.Read())
                            {
                                IvaClasseDesignacao item = new IvaClasseDesignacao();
                                item.Classe = GlobalHelper.toString(dataReader["forcli"]);
                                // The reader's name lookup falls back to a case-insensitive match,
                                // so "designacao" finds the "Designacao" alias.
                                item.Designacao = GlobalHelper.toString(dataReader["designacao"]);
                                items.Add(item);
                            }
                        }
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Finds the combined class code for an IVA rate among rows whose forcli is '00', for the
        /// ano derived from the working date. It runs on a new connection built from
        /// connection_.ConnectionString, outside the caller's transaction. The result has the same
        /// artigo-plus-forcli shape as the combined-code Get expects; for example, artigo "03"
        /// gives "0300".
        /// </summary>
        public static string GetClasseFromTaxa(SqlConnectionTransaction connection_, DateTime datatrabalho_, decimal taxaValor_)
        {
            using (var connection = new SqlConnection(connection_.ConnectionString))
            {
                connection.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [artigo]+[forcli] AS ClasseIva FROM [cliva] WHERE [ano] = @pano AND [forcli] = '00' AND [tipoimposto] = 'IVA' AND [taxa] = @ptaxavalor";
                    command.Parameters.AddWithValue("@pano", GlobalHelper.ano(datatrabalho_, 2).toDBValue());
                    command.Parameters.AddWithValue("@ptaxavalor", taxaValor_.toDBValue());
                    // ExecuteScalar returns only the first column of the first row, so when
                    // several classes share a rate, one of them is returned in whatever order the
                    // server produces.
                    return GlobalHelper.toString(command.ExecuteScalar());
                }
            }
        }
    }
}
