/*
 * Loads and saves stock-history rows, keyed by the integer column movimento, in a SQL Server table
 * whose name is GlobalHelper.ano of a date followed by histsto, so the date chooses the table.
 * Get, GetList and Exists each open and dispose their own SqlConnection from a connection string.
 * Save, Insert, Update, Delete and actualizaStocks are extension methods that run on a
 * caller-supplied SqlConnectionTransaction and enlist every command in its transaction. Save asks
 * the table whether the movimento exists and then calls Insert or Update. Insert takes the new
 * movimento back from the database. Each successful load or write resets the IsNew, IsEditMode and
 * HasChanges flags.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using symeNex.Models;
using symeNex.Helpers;
using selneRix.Models;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// A stateless static class. No field or cache is shared between calls, so each method depends
    /// only on its arguments and on what the database holds at that moment. The read methods (New,
    /// Get, Exists, GetList) need a plain connection string. The write methods take a
    /// SqlConnectionTransaction and never open or close it themselves beyond calling its Open, so
    /// the caller decides when the work is committed.
    /// </summary>
    public static class HistoricoStocksService
    {
        /// <summary>
        /// Returns the stored row for movimento_ if there is one, otherwise a freshly constructed
        /// T. The caller never gets null, unlike a direct Get call. The generic constraint lets
        /// derived model types reuse the same mapping, because Get builds them with new T().
        /// </summary>
        public static T New<T>(String connectionString_, DateTime datatrabalho_, Int32 movimento_) where T : HistoricoStocks, new()
        {
            // Delegates all validation and loading to Get. A blank connection string or a
            // movimento_ of zero or less makes Get return null without touching the database, so
            // those inputs fall through to the blank object below.
            T objT = Get<T>(connectionString_, datatrabalho_, movimento_);

            // A null here means one of three things: the guard in Get rejected the arguments, the
            // query found no rows, or the reader was null. In each case the object comes from T's
            // parameterless constructor, so its state flags are whatever that constructor leaves,
            // not the values Get assigns.
            if (objT == null)
                objT = new T();

            return objT;
        }

        /// <summary>
        /// Fetches one row by movimento from the table that datatrabalho_ selects and maps every
        /// selected column onto a new T. It returns null for rejected arguments or an empty result.
        /// A caller that needs a non-null object should use New instead. The connection is opened
        /// here and disposed at the end of the using block, so it never crosses into a transaction.
        /// </summary>
        public static T Get<T>(String connectionString_, DateTime datatrabalho_, Int32 movimento_) where T : HistoricoStocks, new()
        {
            T objT = null;
            // Guard against unusable input. For example, movimento_ = 0 or a connection string of
            // only spaces returns null at once, with no connection attempt. movimento values of
            // zero or below are therefore treated as "no row" by every caller of Get and New.
            if ((String.IsNullOrWhiteSpace(connectionString_)) || (movimento_ <= 0))
                return objT;

            // The using block closes and disposes the connection even if the reader or a column
            // cast throws. Such an exception propagates to the caller, because nothing here
            // catches it.
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    // The column list is the full mapped set and must stay aligned with the
                    // assignments below, because those look each column up by name through
                    // GetOrdinal or the string indexer. A name missing from the SELECT makes that
                    // lookup throw at run time. The table part is concatenated from
                    // GlobalHelper.ano(datatrabalho_, 2) inside brackets, so a different date can
                    // read a different table for the same movimento.
                    command.CommandText =
                          "SELECT "
                        + "[movimento], "
                        + "[data], "
                        + "[artigo], "
                        + "[desig1], "
                        + "[desig2], "
                        + "[docdt], "
                        + "[docid], "
                        + "[doccod], "
                        + "[docnum], "
                        + "[docserie], "
                        + "[docabrev], "
                        + "[docdesig], "
                        + "[doctipo], "
                        + "[fornecedor], "
                        + "[cliente], "
                        + "[quant], "
                        + "[prunit], "
                        + "[iliquido], "
                        + "[desccl], "
                        + "[desc1tx], "
                        + "[desc1val], "
                        + "[desc2tx], "
                        + "[desc2val], "
                        + "[desc3tx], "
                        + "[desc3val], "
                        + "[descvalor], "
                        + "[descfin], "
                        + "[descftx], "
                        + "[descfval], "
                        + "[impcl], "
                        + "[imptx], "
                        + "[impval], "
                        + "[vendedor], "
                        + "[comcl], "
                        + "[comtx], "
                        + "[comval], "
                        + "[liquido], "
                        + "[custovenda], "
                        + "[arms], "
                        + "[arme], "
                        + "[arttipo], "
                        + "[familia], "
                        + "[edicao], "
                        + "[validade], "
                        + "[imp], "
                        + "[art], "
                        + "[for], "
                        + "[ven], "
                        + "[cli], "
                        + "[sart], "
                        + "[sfor], "
                        + "[sven], "
                        + "[scli], "
                        + "[arred], "
                        + "[var1val], "
                        + "[var2val], "
                        + "[var3val], "
                        + "[varcalc], "
                        + "[ftconv], "
                        + "[unimed], "
                        + "[mesaid], "
                        + "[obra_id], "
                        + "[seccao_id], "
                        + "[docrefdt], "
                        + "[docrefid], "
                        + "[docref], "
                        + "[origem], "
                        + "[atualizadodt], "
                        + "[integrado], "
                        + "[situacao], "
                        + "[sitdt], "
                        + "[sitid], "
                        + "[sitmot], "
                        + "[situser], "
                        + "[consol], "
                        + "[moeda], "
                        + "[moedacamb], "
                        + "[docrefext], "
                        + "[docrefn], "
                        + "[desccltx], "
                        + "[descclval], "
                        + "[utilizador] "
                        + "FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "histsto] WHERE [movimento] = @pmovimento"
                        ;
                    // movimento_ is passed as a parameter rather than concatenated, so only the
                    // table name varies in the SQL text. AddWithValue infers the SQL type from the
                    // Int32 argument.
                    command.Parameters.AddWithValue("@pmovimento", movimento_);

                    // The reader is disposed before the connection, because the using blocks are
                    // nested.
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // The object is created only when at least one row came back. An empty
                        // result leaves objT null, and that null is what the method returns.
                        if ((reader != null) && (reader.HasRows))
                        {
                            // Created once, before the loop. If the query returned several rows,
                            // each pass writes into this same instance, so the returned object
                            // holds the values of the last row read.
                            objT = new T();
                            while (reader.Read())
                            {
                                // Pattern used for every value-type column: IsDBNull turns a
                                // database NULL into a default value, and otherwise the typed
                                // getter reads it. The typed getters throw InvalidCastException if
                                // the column's SQL type does not match, for example if movimento
                                // were not an int column.
                                objT.movimento = reader.IsDBNull(reader.GetOrdinal("movimento")) ? 0 : reader.GetInt32(reader.GetOrdinal("movimento"));
                                // A NULL data becomes the current clock time rather than a fixed
                                // default. Because Update, Delete and Insert pick their table from
                                // data, an object loaded with a NULL date will later address the
                                // table that the current time selects.
                                objT.data = reader.IsDBNull(reader.GetOrdinal("data")) ? DateTime.Now : reader.GetDateTime(reader.GetOrdinal("data"));
                                // String columns in Get go through GlobalHelper.toString with the
                                // raw indexer value, which can be DBNull. GetList maps the same
                                // columns with IsDBNull and an empty-string default instead, so
                                // the two methods rely on different conversion paths for text.
                                objT.artigo = GlobalHelper.toString(reader["artigo"]);
                                objT.desig1 = GlobalHelper.toString(reader["desig1"]);
                                objT.desig2 = GlobalHelper.toString(reader["desig2"]);
                                // Nullable date columns keep NULL as a null DateTime?. The
                                // explicit (DateTime?) cast is needed so both arms of the
                                // conditional share one type. The same holds for validade,
                                // docrefdt, atualizadodt and sitdt.
                                objT.docdt = reader.IsDBNull(reader.GetOrdinal("docdt")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("docdt"));
                                objT.docid = reader.IsDBNull(reader.GetOrdinal("docid")) ? 0 : reader.GetInt32(reader.GetOrdinal("docid"));
                                objT.doccod = GlobalHelper.toString(reader["doccod"]);
                                objT.docnum = GlobalHelper.toString(reader["docnum"]);
                                objT.docserie = GlobalHelper.toString(reader["docserie"]);
                                objT.docabrev = GlobalHelper.toString(reader["docabrev"]);
                                objT.docdesig = GlobalHelper.toString(reader["docdesig"]);
                                objT.doctipo = GlobalHelper.toString(reader["doctipo"]);
                                objT.fornecedor = GlobalHelper.toString(reader["fornecedor"]);
                                objT.cliente = GlobalHelper.toString(reader["cliente"]);
                                // Decimal columns fall back to 0.0M on NULL. A stored NULL and a
                                // stored zero therefore look the same after loading, and a later
                                // Update writes the zero back in place of the NULL.
                                objT.quant = reader.IsDBNull(reader.GetOrdinal("quant")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("quant"));
                                objT.prunit = reader.IsDBNull(reader.GetOrdinal("prunit")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("prunit"));
                                objT.iliquido = reader.IsDBNull(reader.GetOrdinal("iliquido")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("iliquido"));
                                objT.desccl = GlobalHelper.toString(reader["desccl"]);
                                objT.desc1tx = reader.IsDBNull(reader.GetOrdinal("desc1tx")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("desc1tx"));
                                objT.desc1val = reader.IsDBNull(reader.GetOrdinal("desc1val")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("desc1val"));
                                objT.desc2tx = reader.IsDBNull(reader.GetOrdinal("desc2tx")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("desc2tx"));
                                objT.desc2val = reader.IsDBNull(reader.GetOrdinal("desc2val")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("desc2val"));
                                objT.desc3tx = reader.IsDBNull(reader.GetOrdinal("desc3tx")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("desc3tx"));
                                objT.desc3val = reader.IsDBNull(reader.GetOrdinal("desc3val")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("desc3val"));
                                objT.descvalor = reader.IsDBNull(reader.GetOrdinal("descvalor")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("descvalor"));
                                // Bit columns default to false on NULL. The condition is written
                                // negated, with the getter first, but the result is the same
                                // mapping as the other columns.
                                objT.descfin = (!reader.IsDBNull(reader.GetOrdinal("descfin"))) ? reader.GetBoolean(reader.GetOrdinal("descfin")) : false;
                                objT.descftx = reader.IsDBNull(reader.GetOrdinal("descftx")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("descftx"));
                                objT.descfval = reader.IsDBNull(reader.GetOrdinal("descfval")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("descfval"));
                                objT.impcl = GlobalHelper.toString(reader["impcl"]);
                                objT.imptx = reader.IsDBNull(reader.GetOrdinal("imptx")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("imptx"));
                                objT.impval = reader.IsDBNull(reader.GetOrdinal("impval")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("impval"));
                                objT.vendedor = GlobalHelper.toString(reader["vendedor"]);
                                objT.comcl = GlobalHelper.toString(reader["comcl"]);
                                objT.comtx = reader.IsDBNull(reader.GetOrdinal("comtx")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("comtx"));
                                objT.comval = reader.IsDBNull(reader.GetOrdinal("comval")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("comval"));
                                objT.liquido = reader.IsDBNull(reader.GetOrdinal("liquido")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("liquido"));
                                objT.custovenda = reader.IsDBNull(reader.GetOrdinal("custovenda")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("custovenda"));
                                objT.arms = GlobalHelper.toString(reader["arms"]);
                                objT.arme = GlobalHelper.toString(reader["arme"]);
                                // arttipo is read with GetInt16, so the column must be a smallint.
                                // The (Int16)0 cast gives both branches the same type, because a
                                // bare literal 0 would be an Int32.
                                objT.arttipo = reader.IsDBNull(reader.GetOrdinal("arttipo")) ? (Int16)0 : reader.GetInt16(reader.GetOrdinal("arttipo"));
                                objT.familia = GlobalHelper.toString(reader["familia"]);
                                objT.edicao = GlobalHelper.toString(reader["edicao"]);
                                objT.validade = reader.IsDBNull(reader.GetOrdinal("validade")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("validade"));
                                objT.imp = (!reader.IsDBNull(reader.GetOrdinal("imp"))) ? reader.GetBoolean(reader.GetOrdinal("imp")) : false;
                                objT.art = (!reader.IsDBNull(reader.GetOrdinal("art"))) ? reader.GetBoolean(reader.GetOrdinal("art")) : false;
                                // The column is named for, which is a C# keyword, so the property
                                // is forn. In the SQL text the brackets around [for] keep SQL
                                // Server from reading it as the FOR keyword.
                                objT.forn = (!reader.IsDBNull(reader.GetOrdinal("for"))) ? reader.GetBoolean(reader.GetOrdinal("for")) : false;
                                objT.ven = (!reader.IsDBNull(reader.GetOrdinal("ven"))) ? reader.GetBoolean(reader.GetOrdinal("ven")) : false;
                                objT.cli = (!reader.IsDBNull(reader.GetOrdinal("cli"))) ? reader.GetBoolean(reader.GetOrdinal("cli")) : false;
                                objT.sart = GlobalHelper.toString(reader["sart"]);
                                objT.sfor = GlobalHelper.toString(reader["sfor"]);
                                objT.sven = GlobalHelper.toString(reader["sven"]);
                                objT.scli = GlobalHelper.toString(reader["scli"]);
                                objT.arred = GlobalHelper.toString(reader["arred"]);
                                objT.var1val = reader.IsDBNull(reader.GetOrdinal("var1val")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("var1val"));
                                objT.var2val = reader.IsDBNull(reader.GetOrdinal("var2val")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("var2val"));
                                objT.var3val = reader.IsDBNull(reader.GetOrdinal("var3val")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("var3val"));
                                objT.varcalc = GlobalHelper.toString(reader["varcalc"]);
                                objT.ftconv = reader.IsDBNull(reader.GetOrdinal("ftconv")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("ftconv"));
                                objT.unimed = GlobalHelper.toString(reader["unimed"]);
                                objT.mesaid = reader.IsDBNull(reader.GetOrdinal("mesaid")) ? 0 : reader.GetInt32(reader.GetOrdinal("mesaid"));
                                objT.obra_id = reader.IsDBNull(reader.GetOrdinal("obra_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("obra_id"));
                                objT.seccao_id = reader.IsDBNull(reader.GetOrdinal("seccao_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("seccao_id"));
                                objT.docrefdt = reader.IsDBNull(reader.GetOrdinal("docrefdt")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("docrefdt"));
                                objT.docrefid = reader.IsDBNull(reader.GetOrdinal("docrefid")) ? 0 : reader.GetInt32(reader.GetOrdinal("docrefid"));
                                objT.docref = GlobalHelper.toString(reader["docref"]);
                                objT.origem = GlobalHelper.toString(reader["origem"]);
                                objT.atualizadodt = reader.IsDBNull(reader.GetOrdinal("atualizadodt")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("atualizadodt"));
                                // The (Int32)0 cast is redundant with the Int32 getter. It is kept
                                // in the same form as the other integer defaults.
                                objT.integrado = reader.IsDBNull(reader.GetOrdinal("integrado")) ? (Int32)0 : reader.GetInt32(reader.GetOrdinal("integrado"));
                                objT.situacao = GlobalHelper.toString(reader["situacao"]);
                                objT.sitdt = reader.IsDBNull(reader.GetOrdinal("sitdt")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("sitdt"));
                                objT.sitid = reader.IsDBNull(reader.GetOrdinal("sitid")) ? 0 : reader.GetInt32(reader.GetOrdinal("sitid"));
                                objT.sitmot = GlobalHelper.toString(reader["sitmot"]);
                                objT.situser = GlobalHelper.toString(reader["situser"]);
                                objT.consol = GlobalHelper.toString(reader["consol"]);
                                objT.moeda = GlobalHelper.toString(reader["moeda"]);
                                objT.moedacamb = reader.IsDBNull(reader.GetOrdinal("moedacamb")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("moedacamb"));
                                objT.docrefext = GlobalHelper.toString(reader["docrefext"]);
                                objT.docrefn = reader.IsDBNull(reader.GetOrdinal("docrefn")) ? 0 : reader.GetInt32(reader.GetOrdinal("docrefn"));
                                objT.desccltx = reader.IsDBNull(reader.GetOrdinal("desccltx")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("desccltx"));
                                objT.descclval = reader.IsDBNull(reader.GetOrdinal("descclval")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("descclval"));
                                objT.utilizador = GlobalHelper.toString(reader["utilizador"]);

                                // After loading, the object is marked as an existing, editable
                                // record with no pending changes. Save does not trust IsNew,
                                // because it re-checks the table, but actualizaStocks does read
                                // it.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                            }
                        }
                    }
                }
            }

            // Null for rejected arguments or no rows. Otherwise the populated object.
            return objT;
        }

        /// <summary>
        /// Reports whether any row with this movimento exists in the table that datatrabalho_
        /// selects. It uses its own connection, outside any transaction. Unlike Get, it does not
        /// check its arguments first, so a movimento of 0 is sent to the database as is.
        /// </summary>
        public static Boolean Exists(String connectionString_, DateTime datatrabalho_, Int32 movimento_)
        {
            // A separate connection means that rows inserted by an uncommitted transaction
            // elsewhere are seen or not seen according to the server's isolation settings. Use
            // ExistsInTransaction logic when the check must see the caller's own pending writes.
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    // COUNT(*) always returns exactly one row, so ExecuteScalar has a value even
                    // when nothing matches. It returns 0 in that case.
                    command.CommandText =
                            "SELECT "
                        + "COUNT(*) "
                        + "FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "histsto] WHERE [movimento] = @pmovimento"
                        ;
                    command.Parameters.AddWithValue("@pmovimento", movimento_);

                    // Any count above zero means it exists. For example, a count of 2 for
                    // duplicated movimento values still yields true, and 0 yields false.
                    return (GlobalHelper.toInt(command.ExecuteScalar()) > 0);
                }
            }
        }

        /// <summary>
        /// Decides between insert and update by querying the table inside the caller's transaction,
        /// not by trusting the object's IsNew flag. The object's own data and movimento pick the
        /// table and the key. For example, if the object's movimento is not found, IsNew becomes
        /// true and Insert assigns a new movimento.
        /// </summary>
        public static void Save(this HistoricoStocks objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            // Validation comes first, so an object with HasErrors set throws before any SQL runs
            // and the transaction is left untouched. The message says that some fields hold null
            // or invalid values.
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            // IsNew is overwritten from the database result, so a stale flag on the object cannot
            // force the wrong branch. Insert then sets it back to false, which matters because
            // actualizaStocks branches on this flag.
            objT.IsNew = !ExistsInTransaction(connection_, objT.data, objT.movimento);

            // Insert and Update both repeat the HasErrors check and call connection_.Open again.
            // On this path Open therefore runs twice on the same SqlConnectionTransaction, once in
            // ExistsInTransaction and once in the chosen method.
            if (objT.IsNew)
                objT.Insert(connection_);
            else
                objT.Update(connection_);
        }

        /// <summary>
        /// The same COUNT query as Exists, but it runs on the caller's connection and transaction.
        /// It is private and used only by Save, and it sees rows that the same transaction inserted
        /// earlier.
        /// </summary>
        private static Boolean ExistsInTransaction(symeNex.Models.SqlConnectionTransaction connection_, DateTime datatrabalho_, Int32 movimento_)
        {
            // Open is called on the wrapper before its Connection is used, as every write method
            // here does. Nothing in this class closes it afterwards.
            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                // SqlClient throws InvalidOperationException when a command runs on a connection
                // that has a pending local transaction and the command's Transaction is not set.
                // That is why every command built on connection_ assigns both Connection and
                // Transaction.
                command.Transaction = connection_.Transaction;
                command.CommandText =
                        "SELECT "
                    + "COUNT(*) "
                    + "FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "histsto] WHERE [movimento] = @pmovimento"
                    ;
                command.Parameters.AddWithValue("@pmovimento", movimento_);

                // The same mapping as in Exists: a positive count is true, and 0 or a converted
                // null is false, as GlobalHelper.toInt returns it.
                return (GlobalHelper.toInt(command.ExecuteScalar()) > 0);
            }
        }

        /// <summary>
        /// Writes every mapped field except movimento as a new row in the table chosen by
        /// objT.data. It then stores the generated key back into objT.movimento. The object's
        /// previous movimento is ignored and replaced.
        /// </summary>
        public static void Insert(this HistoricoStocks objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            // The same guard as in Save. It is repeated so that a direct call to Insert cannot
            // write an object whose HasErrors is set.
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            // Must run before the command executes. The command is bound to
            // connection_.Connection, which has to be open by the time ExecuteScalar runs.
            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                // movimento is left out of the column list, so the database supplies it. The
                // trailing SELECT @@IDENTITY, in the same batch, returns the last identity value
                // generated in the session, and that is read below. The column list and the VALUES
                // list must stay in the same order and count, because SQL pairs them by position.
                command.CommandText =
                       "INSERT INTO [" + GlobalHelper.ano(objT.data, 2) + "histsto] ("
                     + "[data], "
                     + "[artigo], "
                     + "[desig1], "
                     + "[desig2], "
                     + "[docdt], "
                     + "[docid], "
                     + "[doccod], "
                     + "[docnum], "
                     + "[docserie], "
                     + "[docabrev], "
                     + "[docdesig], "
                     + "[doctipo], "
                     + "[fornecedor], "
                     + "[cliente], "
                     + "[quant], "
                     + "[prunit], "
                     + "[iliquido], "
                     + "[desccl], "
                     + "[desc1tx], "
                     + "[desc1val], "
                     + "[desc2tx], "
                     + "[desc2val], "
                     + "[desc3tx], "
                     + "[desc3val], "
                     + "[descvalor], "
                     + "[descfin], "
                     + "[descftx], "
                     + "[descfval], "
                     + "[impcl], "
                     + "[imptx], "
                     + "[impval], "
                     + "[vendedor], "
                     + "[comcl], "
                     + "[comtx], "
                     + "[comval], "
                     + "[liquido], "
                     + "[custovenda], "
                     + "[arms], "
                     + "[arme], "
                     + "[arttipo], "
                     + "[familia], "
                     + "[edicao], "
                     + "[validade], "
                     + "[imp], "
                     + "[art], "
                     + "[for], "
                     + "[ven], "
                     + "[cli], "
                     + "[sart], "
                     + "[sfor], "
                     + "[sven], "
                     + "[scli], "
                     + "[arred], "
                     + "[var1val], "
                     + "[var2val], "
                     + "[var3val], "
                     + "[varcalc], "
                     + "[ftconv], "
                     + "[unimed], "
                     + "[mesaid], "
                     + "[obra_id], "
                     + "[seccao_id], "
                     + "[docrefdt], "
                     + "[docrefid], "
                     + "[docref], "
                     + "[origem], "
                     + "[atualizadodt], "
                     + "[integrado], "
                     + "[situacao], "
                     + "[sitdt], "
                     + "[sitid], "
                     + "[sitmot], "
                     + "[situser], "
                     + "[consol], "
                     + "[moeda], "
                     + "[moedacamb], "
                     + "[docrefext], "
                     + "[docrefn], "
                     + "[desccltx], "
                     + "[descclval], "
                     + "[utilizador]"

                     + ") VALUES ("
                     
                     + "@pdata, "
                     + "@partigo, "
                     + "@pdesig1, "
                     + "@pdesig2, "
                     + "@pdocdt, "
                     + "@pdocid, "
                     + "@pdoccod, "
                     + "@pdocnum, "
                     + "@pdocserie, "
                     + "@pdocabrev, "
                     + "@pdocdesig, "
                     + "@pdoctipo, "
                     + "@pfornecedor, "
                     + "@pcliente, "
                     + "@pquant, "
                     + "@pprunit, "
                     + "@piliquido, "
                     + "@pdesccl, "
                     + "@pdesc1tx, "
                     + "@pdesc1val, "
                     + "@pdesc2tx, "
                     + "@pdesc2val, "
                     + "@pdesc3tx, "
                     + "@pdesc3val, "
                     + "@pdescvalor, "
                     + "@pdescfin, "
                     + "@pdescftx, "
                     + "@pdescfval, "
                     + "@pimpcl, "
                     + "@pimptx, "
                     + "@pimpval, "
                     + "@pvendedor, "
                     + "@pcomcl, "
                     + "@pcomtx, "
                     + "@pcomval, "
                     + "@pliquido, "
                     + "@pcustovenda, "
                     + "@parms, "
                     + "@parme, "
                     + "@parttipo, "
                     + "@pfamilia, "
                     + "@pedicao, "
                     + "@pvalidade, "
                     + "@pimp, "
                     + "@part, "
                     + "@pfor, "
                     + "@pven, "
                     + "@pcli, "
                     + "@psart, "
                     + "@psfor, "
                     + "@psven, "
                     + "@pscli, "
                     + "@parred, "
                     + "@pvar1val, "
                     + "@pvar2val, "
                     + "@pvar3val, "
                     + "@pvarcalc, "
                     + "@pftconv, "
                     + "@punimed, "
                     + "@pmesaid, "
                     + "@pobra_id, "
                     + "@pseccao_id, "
                     + "@pdocrefdt, "
                     + "@pdocrefid, "
                     + "@pdocref, "
                     + "@porigem, "
                     + "@patualizadodt, "
                     + "@pintegrado, "
                     + "@psituacao, "
                     + "@psitdt, "
                     + "@psitid, "
                     + "@psitmot, "
                     + "@psituser, "
                     + "@pconsol, "
                     + "@pmoeda, "
                     + "@pmoedacamb, "
                     + "@pdocrefext, "
                     + "@pdocrefn, "
                     + "@pdesccltx, "
                     + "@pdescclval, "
                     + "@putilizador"
                     + ") SELECT @@IDENTITY"
                     ;
                {
                    // Parameters are matched to the placeholders by name, not by position, so the
                    // order of these calls does not matter. Every placeholder in the VALUES list
                    // still needs a parameter, or execution fails with a missing-parameter error.
                    command.Parameters.AddWithValue("@pdata", GlobalHelper.toDBDateTime(objT.data));
                    command.Parameters.AddWithValue("@partigo", GlobalHelper.toDBValue(objT.artigo));
                    command.Parameters.AddWithValue("@pdesig1", GlobalHelper.toDBValue(objT.desig1));
                    command.Parameters.AddWithValue("@pdesig2", GlobalHelper.toDBValue(objT.desig2));
                    // Date-typed fields go through GlobalHelper.toDBDateTime and all other fields
                    // through GlobalHelper.toDBValue. A new date column should follow the same
                    // split used for data, docdt, validade, docrefdt, atualizadodt and sitdt.
                    command.Parameters.AddWithValue("@pdocdt", GlobalHelper.toDBDateTime(objT.docdt));
                    command.Parameters.AddWithValue("@pdocid", GlobalHelper.toDBValue(objT.docid));
                    command.Parameters.AddWithValue("@pdoccod", GlobalHelper.toDBValue(objT.doccod));
                    command.Parameters.AddWithValue("@pdocnum", GlobalHelper.toDBValue(objT.docnum));
                    command.Parameters.AddWithValue("@pdocserie", GlobalHelper.toDBValue(objT.docserie));
                    command.Parameters.AddWithValue("@pdocabrev", GlobalHelper.toDBValue(objT.docabrev));
                    command.Parameters.AddWithValue("@pdocdesig", GlobalHelper.toDBValue(objT.docdesig));
                    command.Parameters.AddWithValue("@pdoctipo", GlobalHelper.toDBValue(objT.doctipo));
                    command.Parameters.AddWithValue("@pfornecedor", GlobalHelper.toDBValue(objT.fornecedor));
                    command.Parameters.AddWithValue("@pcliente", GlobalHelper.toDBValue(objT.cliente));
                    command.Parameters.AddWithValue("@pquant", GlobalHelper.toDBValue(objT.quant));
                    command.Parameters.AddWithValue("@pprunit", GlobalHelper.toDBValue(objT.prunit));
                    command.Parameters.AddWithValue("@piliquido", GlobalHelper.toDBValue(objT.iliquido));
                    command.Parameters.AddWithValue("@pdesccl", GlobalHelper.toDBValue(objT.desccl));
                    command.Parameters.AddWithValue("@pdesc1tx", GlobalHelper.toDBValue(objT.desc1tx));
                    command.Parameters.AddWithValue("@pdesc1val", GlobalHelper.toDBValue(objT.desc1val));
                    command.Parameters.AddWithValue("@pdesc2tx", GlobalHelper.toDBValue(objT.desc2tx));
                    command.Parameters.AddWithValue("@pdesc2val", GlobalHelper.toDBValue(objT.desc2val));
                    command.Parameters.AddWithValue("@pdesc3tx", GlobalHelper.toDBValue(objT.desc3tx));
                    command.Parameters.AddWithValue("@pdesc3val", GlobalHelper.toDBValue(objT.desc3val));
                    command.Parameters.AddWithValue("@pdescvalor", GlobalHelper.toDBValue(objT.descvalor));
                    command.Parameters.AddWithValue("@pdescfin", GlobalHelper.toDBValue(objT.descfin));
                    command.Parameters.AddWithValue("@pdescftx", GlobalHelper.toDBValue(objT.descftx));
                    command.Parameters.AddWithValue("@pdescfval", GlobalHelper.toDBValue(objT.descfval));
                    command.Parameters.AddWithValue("@pimpcl", GlobalHelper.toDBValue(objT.impcl));
                    command.Parameters.AddWithValue("@pimptx", GlobalHelper.toDBValue(objT.imptx));
                    command.Parameters.AddWithValue("@pimpval", GlobalHelper.toDBValue(objT.impval));
                    command.Parameters.AddWithValue("@pvendedor", GlobalHelper.toDBValue(objT.vendedor));
                    command.Parameters.AddWithValue("@pcomcl", GlobalHelper.toDBValue(objT.comcl));
                    command.Parameters.AddWithValue("@pcomtx", GlobalHelper.toDBValue(objT.comtx));
                    command.Parameters.AddWithValue("@pcomval", GlobalHelper.toDBValue(objT.comval));
                    command.Parameters.AddWithValue("@pliquido", GlobalHelper.toDBValue(objT.liquido));
                    command.Parameters.AddWithValue("@pcustovenda", GlobalHelper.toDBValue(objT.custovenda));
                    command.Parameters.AddWithValue("@parms", GlobalHelper.toDBValue(objT.arms));
                    command.Parameters.AddWithValue("@parme", GlobalHelper.toDBValue(objT.arme));
                    command.Parameters.AddWithValue("@parttipo", GlobalHelper.toDBValue(objT.arttipo));
                    command.Parameters.AddWithValue("@pfamilia", GlobalHelper.toDBValue(objT.familia));
                    command.Parameters.AddWithValue("@pedicao", GlobalHelper.toDBValue(objT.edicao));
                    command.Parameters.AddWithValue("@pvalidade", GlobalHelper.toDBDateTime(objT.validade));
                    command.Parameters.AddWithValue("@pimp", GlobalHelper.toDBValue(objT.imp));
                    command.Parameters.AddWithValue("@part", GlobalHelper.toDBValue(objT.art));
                    // The property forn feeds the parameter @pfor, which fills the column [for].
                    // The three names differ, so a rename must touch all three places.
                    command.Parameters.AddWithValue("@pfor", GlobalHelper.toDBValue(objT.forn));
                    command.Parameters.AddWithValue("@pven", GlobalHelper.toDBValue(objT.ven));
                    command.Parameters.AddWithValue("@pcli", GlobalHelper.toDBValue(objT.cli));
                    command.Parameters.AddWithValue("@psart", GlobalHelper.toDBValue(objT.sart));
                    command.Parameters.AddWithValue("@psfor", GlobalHelper.toDBValue(objT.sfor));
                    command.Parameters.AddWithValue("@psven", GlobalHelper.toDBValue(objT.sven));
                    command.Parameters.AddWithValue("@pscli", GlobalHelper.toDBValue(objT.scli));
                    command.Parameters.AddWithValue("@parred", GlobalHelper.toDBValue(objT.arred));
                    command.Parameters.AddWithValue("@pvar1val", GlobalHelper.toDBValue(objT.var1val));
                    command.Parameters.AddWithValue("@pvar2val", GlobalHelper.toDBValue(objT.var2val));
                    command.Parameters.AddWithValue("@pvar3val", GlobalHelper.toDBValue(objT.var3val));
                    command.Parameters.AddWithValue("@pvarcalc", GlobalHelper.toDBValue(objT.varcalc));
                    command.Parameters.AddWithValue("@pftconv", GlobalHelper.toDBValue(objT.ftconv));
                    command.Parameters.AddWithValue("@punimed", GlobalHelper.toDBValue(objT.unimed));
                    command.Parameters.AddWithValue("@pmesaid", GlobalHelper.toDBValue(objT.mesaid));
                    command.Parameters.AddWithValue("@pobra_id", GlobalHelper.toDBValue(objT.obra_id));
                    command.Parameters.AddWithValue("@pseccao_id", GlobalHelper.toDBValue(objT.seccao_id));
                    command.Parameters.AddWithValue("@pdocrefdt", GlobalHelper.toDBDateTime(objT.docrefdt));
                    command.Parameters.AddWithValue("@pdocrefid", GlobalHelper.toDBValue(objT.docrefid));
                    command.Parameters.AddWithValue("@pdocref", GlobalHelper.toDBValue(objT.docref));
                    command.Parameters.AddWithValue("@porigem", GlobalHelper.toDBValue(objT.origem));
                    command.Parameters.AddWithValue("@patualizadodt", GlobalHelper.toDBDateTime(objT.atualizadodt));
                    command.Parameters.AddWithValue("@pintegrado", GlobalHelper.toDBValue(objT.integrado));
                    command.Parameters.AddWithValue("@psituacao", GlobalHelper.toDBValue(objT.situacao));
                    command.Parameters.AddWithValue("@psitdt", GlobalHelper.toDBDateTime(objT.sitdt));
                    command.Parameters.AddWithValue("@psitid", GlobalHelper.toDBValue(objT.sitid));
                    command.Parameters.AddWithValue("@psitmot", GlobalHelper.toDBValue(objT.sitmot));
                    command.Parameters.AddWithValue("@psituser", GlobalHelper.toDBValue(objT.situser));
                    command.Parameters.AddWithValue("@pconsol", GlobalHelper.toDBValue(objT.consol));
                    command.Parameters.AddWithValue("@pmoeda", GlobalHelper.toDBValue(objT.moeda));
                    command.Parameters.AddWithValue("@pmoedacamb", GlobalHelper.toDBValue(objT.moedacamb));
                    command.Parameters.AddWithValue("@pdocrefext", GlobalHelper.toDBValue(objT.docrefext));
                    command.Parameters.AddWithValue("@pdocrefn", GlobalHelper.toDBValue(objT.docrefn));
                    command.Parameters.AddWithValue("@pdesccltx", GlobalHelper.toDBValue(objT.desccltx));
                    command.Parameters.AddWithValue("@pdescclval", GlobalHelper.toDBValue(objT.descclval));
                    command.Parameters.AddWithValue("@putilizador", GlobalHelper.toDBValue(objT.utilizador));
                }

                // The INSERT itself returns no result set, so ExecuteScalar reads the SELECT
                // @@IDENTITY value. SQL Server returns it as numeric(38,0), which arrives as a
                // decimal, and GlobalHelper.toInt converts it to the int key. If the insert fails,
                // the exception propagates and movimento keeps its old value.
                objT.movimento = GlobalHelper.toInt(command.ExecuteScalar());

                // The object now mirrors a stored row. IsNew is false, so a following
                // actualizaStocks call skips its IsNew-only procedure call and runs just the
                // second one.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Overwrites every mapped column of the row whose movimento equals objT.movimento, in the
        /// table chosen by objT.data. The row must therefore already live in the table that the
        /// object's current date selects.
        /// </summary>
        public static void Update(this HistoricoStocks objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            // Opens the wrapper before use, as Insert does. On the Save path this is the second
            // Open call in the same operation.
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                // The SET list covers every column that Insert writes. movimento appears only in
                // the WHERE clause, so the key itself never changes. A column added to Insert
                // needs a matching SET entry and parameter here, or updates will leave it
                // unchanged.
                command.CommandText =
                          "UPDATE ["+ GlobalHelper.ano(objT.data, 2) + "histsto] SET "
                        + "[data] = @pdata, "
                        + "[artigo] = @partigo, "
                        + "[desig1] = @pdesig1, "
                        + "[desig2] = @pdesig2, "
                        + "[docdt] = @pdocdt, "
                        + "[docid] = @pdocid, "
                        + "[doccod] = @pdoccod, "
                        + "[docnum] = @pdocnum, "
                        + "[docserie] = @pdocserie, "
                        + "[docabrev] = @pdocabrev, "
                        + "[docdesig] = @pdocdesig, "
                        + "[doctipo] = @pdoctipo, "
                        + "[fornecedor] = @pfornecedor, "
                        + "[cliente] = @pcliente, "
                        + "[quant] = @pquant, "
                        + "[prunit] = @pprunit, "
                        + "[iliquido] = @piliquido, "
                        + "[desccl] = @pdesccl, "
                        + "[desc1tx] = @pdesc1tx, "
                        + "[desc1val] = @pdesc1val, "
                        + "[desc2tx] = @pdesc2tx, "
                        + "[desc2val] = @pdesc2val, "
                        + "[desc3tx] = @pdesc3tx, "
                        + "[desc3val] = @pdesc3val, "
                        + "[descvalor] = @pdescvalor, "
                        + "[descfin] = @pdescfin, "
                        + "[descftx] = @pdescftx, "
                        + "[descfval] = @pdescfval, "
                        + "[impcl] = @pimpcl, "
                        + "[imptx] = @pimptx, "
                        + "[impval] = @pimpval, "
                        + "[vendedor] = @pvendedor, "
                        + "[comcl] = @pcomcl, "
                        + "[comtx] = @pcomtx, "
                        + "[comval] = @pcomval, "
                        + "[liquido] = @pliquido, "
                        + "[custovenda] = @pcustovenda, "
                        + "[arms] = @parms, "
                        + "[arme] = @parme, "
                        + "[arttipo] = @parttipo, "
                        + "[familia] = @pfamilia, "
                        + "[edicao] = @pedicao, "
                        + "[validade] = @pvalidade, "
                        + "[imp] = @pimp, "
                        + "[art] = @part, "
                        + "[for] = @pfor, "
                        + "[ven] = @pven, "
                        + "[cli] = @pcli, "
                        + "[sart] = @psart, "
                        + "[sfor] = @psfor, "
                        + "[sven] = @psven, "
                        + "[scli] = @pscli, "
                        + "[arred] = @parred, "
                        + "[var1val] = @pvar1val, "
                        + "[var2val] = @pvar2val, "
                        + "[var3val] = @pvar3val, "
                        + "[varcalc] = @pvarcalc, "
                        + "[ftconv] = @pftconv, "
                        + "[unimed] = @punimed, "
                        + "[mesaid] = @pmesaid, "
                        + "[obra_id] = @pobra_id, "
                        + "[seccao_id] = @pseccao_id, "
                        + "[docrefdt] = @pdocrefdt, "
                        + "[docrefid] = @pdocrefid, "
                        + "[docref] = @pdocref, "
                        + "[origem] = @porigem, "
                        + "[atualizadodt] = @patualizadodt, "
                        + "[integrado] = @pintegrado, "
                        + "[situacao] = @psituacao, "
                        + "[sitdt] = @psitdt, "
                        + "[sitid] = @psitid, "
                        + "[sitmot] = @psitmot, "
                        + "[situser] = @psituser, "
                        + "[consol] = @pconsol, "
                        + "[moeda] = @pmoeda, "
                        + "[moedacamb] = @pmoedacamb, "
                        + "[docrefext] = @pdocrefext, "
                        + "[docrefn] = @pdocrefn, "
                        + "[desccltx] = @pdesccltx, "
                        + "[descclval] = @pdescclval, "
                        + "[utilizador] = @putilizador "
                        + "WHERE [movimento] = @pmovimento"
                        ;
                {
                    // @pmovimento comes first here only by choice. SqlClient binds parameters by
                    // name, so the order has no effect.
                    command.Parameters.AddWithValue("@pmovimento", GlobalHelper.toDBValue(objT.movimento));
                    command.Parameters.AddWithValue("@pdata", GlobalHelper.toDBDateTime(objT.data));
                    command.Parameters.AddWithValue("@partigo", GlobalHelper.toDBValue(objT.artigo));
                    command.Parameters.AddWithValue("@pdesig1", GlobalHelper.toDBValue(objT.desig1));
                    command.Parameters.AddWithValue("@pdesig2", GlobalHelper.toDBValue(objT.desig2));
                    command.Parameters.AddWithValue("@pdocdt", GlobalHelper.toDBDateTime(objT.docdt));
                    command.Parameters.AddWithValue("@pdocid", GlobalHelper.toDBValue(objT.docid));
                    command.Parameters.AddWithValue("@pdoccod", GlobalHelper.toDBValue(objT.doccod));
                    command.Parameters.AddWithValue("@pdocnum", GlobalHelper.toDBValue(objT.docnum));
                    command.Parameters.AddWithValue("@pdocserie", GlobalHelper.toDBValue(objT.docserie));
                    command.Parameters.AddWithValue("@pdocabrev", GlobalHelper.toDBValue(objT.docabrev));
                    command.Parameters.AddWithValue("@pdocdesig", GlobalHelper.toDBValue(objT.docdesig));
                    command.Parameters.AddWithValue("@pdoctipo", GlobalHelper.toDBValue(objT.doctipo));
                    command.Parameters.AddWithValue("@pfornecedor", GlobalHelper.toDBValue(objT.fornecedor));
                    command.Parameters.AddWithValue("@pcliente", GlobalHelper.toDBValue(objT.cliente));
                    command.Parameters.AddWithValue("@pquant", GlobalHelper.toDBValue(objT.quant));
                    command.Parameters.AddWithValue("@pprunit", GlobalHelper.toDBValue(objT.prunit));
                    command.Parameters.AddWithValue("@piliquido", GlobalHelper.toDBValue(objT.iliquido));
                    command.Parameters.AddWithValue("@pdesccl", GlobalHelper.toDBValue(objT.desccl));
                    command.Parameters.AddWithValue("@pdesc1tx", GlobalHelper.toDBValue(objT.desc1tx));
                    command.Parameters.AddWithValue("@pdesc1val", GlobalHelper.toDBValue(objT.desc1val));
                    command.Parameters.AddWithValue("@pdesc2tx", GlobalHelper.toDBValue(objT.desc2tx));
                    command.Parameters.AddWithValue("@pdesc2val", GlobalHelper.toDBValue(objT.desc2val));
                    command.Parameters.AddWithValue("@pdesc3tx", GlobalHelper.toDBValue(objT.desc3tx));
                    command.Parameters.AddWithValue("@pdesc3val", GlobalHelper.toDBValue(objT.desc3val));
                    command.Parameters.AddWithValue("@pdescvalor", GlobalHelper.toDBValue(objT.descvalor));
                    command.Parameters.AddWithValue("@pdescfin", GlobalHelper.toDBValue(objT.descfin));
                    command.Parameters.AddWithValue("@pdescftx", GlobalHelper.toDBValue(objT.descftx));
                    command.Parameters.AddWithValue("@pdescfval", GlobalHelper.toDBValue(objT.descfval));
                    command.Parameters.AddWithValue("@pimpcl", GlobalHelper.toDBValue(objT.impcl));
                    command.Parameters.AddWithValue("@pimptx", GlobalHelper.toDBValue(objT.imptx));
                    command.Parameters.AddWithValue("@pimpval", GlobalHelper.toDBValue(objT.impval));
                    command.Parameters.AddWithValue("@pvendedor", GlobalHelper.toDBValue(objT.vendedor));
                    command.Parameters.AddWithValue("@pcomcl", GlobalHelper.toDBValue(objT.comcl));
                    command.Parameters.AddWithValue("@pcomtx", GlobalHelper.toDBValue(objT.comtx));
                    command.Parameters.AddWithValue("@pcomval", GlobalHelper.toDBValue(objT.comval));
                    command.Parameters.AddWithValue("@pliquido", GlobalHelper.toDBValue(objT.liquido));
                    command.Parameters.AddWithValue("@pcustovenda", GlobalHelper.toDBValue(objT.custovenda));
                    command.Parameters.AddWithValue("@parms", GlobalHelper.toDBValue(objT.arms));
                    command.Parameters.AddWithValue("@parme", GlobalHelper.toDBValue(objT.arme));
                    command.Parameters.AddWithValue("@parttipo", GlobalHelper.toDBValue(objT.arttipo));
                    command.Parameters.AddWithValue("@pfamilia", GlobalHelper.toDBValue(objT.familia));
                    command.Parameters.AddWithValue("@pedicao", GlobalHelper.toDBValue(objT.edicao));
                    command.Parameters.AddWithValue("@pvalidade", GlobalHelper.toDBDateTime(objT.validade));
                    command.Parameters.AddWithValue("@pimp", GlobalHelper.toDBValue(objT.imp));
                    command.Parameters.AddWithValue("@part", GlobalHelper.toDBValue(objT.art));
                    command.Parameters.AddWithValue("@pfor", GlobalHelper.toDBValue(objT.forn));
                    command.Parameters.AddWithValue("@pven", GlobalHelper.toDBValue(objT.ven));
                    command.Parameters.AddWithValue("@pcli", GlobalHelper.toDBValue(objT.cli));
                    command.Parameters.AddWithValue("@psart", GlobalHelper.toDBValue(objT.sart));
                    command.Parameters.AddWithValue("@psfor", GlobalHelper.toDBValue(objT.sfor));
                    command.Parameters.AddWithValue("@psven", GlobalHelper.toDBValue(objT.sven));
                    command.Parameters.AddWithValue("@pscli", GlobalHelper.toDBValue(objT.scli));
                    command.Parameters.AddWithValue("@parred", GlobalHelper.toDBValue(objT.arred));
                    command.Parameters.AddWithValue("@pvar1val", GlobalHelper.toDBValue(objT.var1val));
                    command.Parameters.AddWithValue("@pvar2val", GlobalHelper.toDBValue(objT.var2val));
                    command.Parameters.AddWithValue("@pvar3val", GlobalHelper.toDBValue(objT.var3val));
                    command.Parameters.AddWithValue("@pvarcalc", GlobalHelper.toDBValue(objT.varcalc));
                    command.Parameters.AddWithValue("@pftconv", GlobalHelper.toDBValue(objT.ftconv));
                    command.Parameters.AddWithValue("@punimed", GlobalHelper.toDBValue(objT.unimed));
                    command.Parameters.AddWithValue("@pmesaid", GlobalHelper.toDBValue(objT.mesaid));
                    command.Parameters.AddWithValue("@pobra_id", GlobalHelper.toDBValue(objT.obra_id));
                    command.Parameters.AddWithValue("@pseccao_id", GlobalHelper.toDBValue(objT.seccao_id));
                    command.Parameters.AddWithValue("@pdocrefdt", GlobalHelper.toDBDateTime(objT.docrefdt));
                    command.Parameters.AddWithValue("@pdocrefid", GlobalHelper.toDBValue(objT.docrefid));
                    command.Parameters.AddWithValue("@pdocref", GlobalHelper.toDBValue(objT.docref));
                    command.Parameters.AddWithValue("@porigem", GlobalHelper.toDBValue(objT.origem));
                    command.Parameters.AddWithValue("@patualizadodt", GlobalHelper.toDBDateTime(objT.atualizadodt));
                    command.Parameters.AddWithValue("@pintegrado", GlobalHelper.toDBValue(objT.integrado));
                    command.Parameters.AddWithValue("@psituacao", GlobalHelper.toDBValue(objT.situacao));
                    command.Parameters.AddWithValue("@psitdt", GlobalHelper.toDBDateTime(objT.sitdt));
                    command.Parameters.AddWithValue("@psitid", GlobalHelper.toDBValue(objT.sitid));
                    command.Parameters.AddWithValue("@psitmot", GlobalHelper.toDBValue(objT.sitmot));
                    command.Parameters.AddWithValue("@psituser", GlobalHelper.toDBValue(objT.situser));
                    command.Parameters.AddWithValue("@pconsol", GlobalHelper.toDBValue(objT.consol));
                    command.Parameters.AddWithValue("@pmoeda", GlobalHelper.toDBValue(objT.moeda));
                    command.Parameters.AddWithValue("@pmoedacamb", GlobalHelper.toDBValue(objT.moedacamb));
                    command.Parameters.AddWithValue("@pdocrefext", GlobalHelper.toDBValue(objT.docrefext));
                    command.Parameters.AddWithValue("@pdocrefn", GlobalHelper.toDBValue(objT.docrefn));
                    command.Parameters.AddWithValue("@pdesccltx", GlobalHelper.toDBValue(objT.desccltx));
                    command.Parameters.AddWithValue("@pdescclval", GlobalHelper.toDBValue(objT.descclval));
                    command.Parameters.AddWithValue("@putilizador", GlobalHelper.toDBValue(objT.utilizador));
                }

                // The affected-row count is discarded. If no row matches the movimento, the
                // statement succeeds, nothing is written, and the flags below are set anyway.
                command.ExecuteNonQuery();

                // IsNew is not touched here. An object that reaches Update directly, not through
                // Save, keeps whatever IsNew it had, and that value decides whether
                // actualizaStocks makes its extra procedure call.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes the row with objT.movimento from the table that objT.data selects, inside the
        /// caller's transaction. Unlike Insert and Update, there is no HasErrors guard, so an
        /// object with validation errors can still be deleted.
        /// </summary>
        public static void Delete(this HistoricoStocks objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                // A date that selects a different table from the one holding the row deletes
                // nothing there. The statement still completes without error.
                command.CommandText = "DELETE FROM [" + GlobalHelper.ano(objT.data, 2) + "histsto] WHERE "
                     + "[movimento] = @pmovimento"
                     ;
                // movimento is passed directly, without GlobalHelper.toDBValue, so AddWithValue
                // infers an int parameter from it.
                command.Parameters.AddWithValue("@pmovimento", objT.movimento);
                command.ExecuteNonQuery();

                // IsEditMode is set to false after deletion, in contrast to Insert and Update.
                // IsNew is left as it was.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        public static void actualizaStocks(this selneRix.Models.HistoricoStocks objT, symeNex.Models.SqlConnectionTransaction _connection)
        {
            // A null connection makes the whole method do nothing, silently and without any error.
            // The stored procedure is not run at all in that case.
            if (_connection != null)
            {
                // Opens the wrapper once before both commands, because each SqlCommand below is
                // built directly on its Connection and Transaction.
                _connection.Open();
                // IsNew is read as it is now. Insert and Save, via Insert, both leave it false, so
                // after either of them this block is skipped. A blank object from New, or one
                // whose flag the caller set, takes it.
                if (objT.IsNew)
                {
                    // The three-argument constructor sets the command text, connection and
                    // transaction in one step, which meets the same SqlClient rule as the explicit
                    // Transaction assignments elsewhere.
                    using (SqlCommand command = new SqlCommand("izSP_STOMOVACT", _connection.Connection, _connection.Transaction))
                    {
                        // With CommandType.StoredProcedure the text is treated as the procedure's
                        // name, and the parameters are bound by their names, @tMovData, @nMovID
                        // and @nMetodo.
                        command.CommandType = CommandType.StoredProcedure;
                        // Passes the object's date and key. These should be the same values that
                        // located or created the row, because the procedure receives no table
                        // name.
                        command.Parameters.AddWithValue("@tMovData", objT.data);
                        command.Parameters.AddWithValue("@nMovID", objT.movimento);
                        // The (object) cast makes the call use the SqlParameter(string, object)
                        // constructor, so 2 becomes the parameter's value. The other constructor,
                        // which takes a SqlDbType, would treat its second argument as a type, not
                        // a value.
                        SqlParameter param = new SqlParameter("@nMetodo", (object)2);
                        // InputOutput sends 2 in and lets the procedure overwrite the same
                        // parameter. After execution the parameter holds the procedure's result
                        // code instead of the input.
                        param.Direction = ParameterDirection.InputOutput;
                        command.Parameters.Add(param);
                        command.ExecuteNonQuery();
                        // The value is unboxed straight to Int32, so the procedure must write an
                        // int back. For example, if it returns 0 the method goes on, and if it
                        // returns 3 the exception below is thrown before the second call.
                        if ((Int32)command.Parameters["@nMetodo"].Value != 0)
                        {
                            // Throwing here leaves the transaction open and uncommitted, and the
                            // caller must roll it back. The message says the operation was aborted
                            // because updating the article totals failed.
                            throw new Exception("Operação abortada. Erro ao actualizar acumulados de artigos.");
                        }
                    }
                }
                // Runs for every call that gets past the null check, whether or not the IsNew
                // block ran. When both run, the call with code 2 happens before the call with code
                // 1.
                using (SqlCommand command = new SqlCommand("izSP_STOMOVACT", _connection.Connection, _connection.Transaction))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@tMovData", objT.data);
                    command.Parameters.AddWithValue("@nMovID", objT.movimento);
                    // Same construction as above but with code 1, again cast to object so that the
                    // value constructor is used.
                    SqlParameter param = new SqlParameter("@nMetodo", (object)1);
                    param.Direction = ParameterDirection.InputOutput;
                    command.Parameters.Add(param);
                    // ExecuteNonQuery fills in the output value of @nMetodo, which the check below
                    // reads.
                    command.ExecuteNonQuery();
                    // The same success rule as the first call: only 0 lets the method return
                    // normally.
                    if ((Int32)command.Parameters["@nMetodo"].Value != 0)
                    {
                        throw new Exception("Operação abortada. Erro ao actualizar acumulados de artigos.");
                    }
                }
            }
        }

        #region "List"

        /// <summary>
        /// Reads every row of the table that datatrabalho_ selects, optionally narrowed and sorted
        /// by raw SQL fragments. It returns null, not an empty list, when nothing matches, so
        /// callers must check for null before iterating. It always builds plain HistoricoStocks
        /// objects, never a derived type.
        /// </summary>
        public static List<HistoricoStocks> GetList(String connectionString_, DateTime datatrabalho_, String where_ = null, String order_ = null)
        {
            // Stays null unless the reader reports rows, and that null is what the caller receives
            // for an empty table or filter.
            List<HistoricoStocks> list = null;

            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    // The same column list as Get. The FROM clause has no WHERE, so everything
                    // past the table name comes from where_ and order_.
                    command.CommandText =
                          "SELECT "
                        + "[movimento], "
                        + "[data], "
                        + "[artigo], "
                        + "[desig1], "
                        + "[desig2], "
                        + "[docdt], "
                        + "[docid], "
                        + "[doccod], "
                        + "[docnum], "
                        + "[docserie], "
                        + "[docabrev], "
                        + "[docdesig], "
                        + "[doctipo], "
                        + "[fornecedor], "
                        + "[cliente], "
                        + "[quant], "
                        + "[prunit], "
                        + "[iliquido], "
                        + "[desccl], "
                        + "[desc1tx], "
                        + "[desc1val], "
                        + "[desc2tx], "
                        + "[desc2val], "
                        + "[desc3tx], "
                        + "[desc3val], "
                        + "[descvalor], "
                        + "[descfin], "
                        + "[descftx], "
                        + "[descfval], "
                        + "[impcl], "
                        + "[imptx], "
                        + "[impval], "
                        + "[vendedor], "
                        + "[comcl], "
                        + "[comtx], "
                        + "[comval], "
                        + "[liquido], "
                        + "[custovenda], "
                        + "[arms], "
                        + "[arme], "
                        + "[arttipo], "
                        + "[familia], "
                        + "[edicao], "
                        + "[validade], "
                        + "[imp], "
                        + "[art], "
                        + "[for], "
                        + "[ven], "
                        + "[cli], "
                        + "[sart], "
                        + "[sfor], "
                        + "[sven], "
                        + "[scli], "
                        + "[arred], "
                        + "[var1val], "
                        + "[var2val], "
                        + "[var3val], "
                        + "[varcalc], "
                        + "[ftconv], "
                        + "[unimed], "
                        + "[mesaid], "
                        + "[obra_id], "
                        + "[seccao_id], "
                        + "[docrefdt], "
                        + "[docrefid], "
                        + "[docref], "
                        + "[origem], "
                        + "[atualizadodt], "
                        + "[integrado], "
                        + "[situacao], "
                        + "[sitdt], "
                        + "[sitid], "
                        + "[sitmot], "
                        + "[situser], "
                        + "[consol], "
                        + "[moeda], "
                        + "[moedacamb], "
                        + "[docrefext], "
                        + "[docrefn], "
                        + "[desccltx], "
                        + "[descclval], "
                        + "[utilizador] "
                        + "FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "histsto]"
                        ;
                    // where_ is appended after a single space and must contain its own WHERE
                    // keyword. For example, where_ = "WHERE [artigo] = @x" gives "...histsto]
                    // WHERE [artigo] = @x", but no parameters are ever added to this command, so
                    // any value has to be written into the text.
                    if (!String.IsNullOrEmpty(where_))
                    {
                        command.CommandText += " " + where_;
                    }
                    // order_ is added after where_, so it must carry its own ORDER BY. Passing
                    // only order_ also works, because the two are joined by single spaces. A null
                    // or empty value is skipped.
                    if (!String.IsNullOrEmpty(order_))
                    {
                        command.CommandText += " " + order_;
                    }

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // The same null and HasRows guard as in Get. An empty result skips
                        // creating the list.
                        if ((reader != null) && (reader.HasRows))
                        {
                            // The list is created only after rows are confirmed. For example, a
                            // query matching 3 rows yields a list of 3 items, and 0 rows yields
                            // null.
                            list = new List<HistoricoStocks>();
                            while (reader.Read())
                            {
                                // A new object per row, unlike Get, which reuses one instance.
                                // Each list entry is independent, and editing one does not affect
                                // the others.
                                HistoricoStocks objT = new HistoricoStocks();
                                objT.movimento = reader.IsDBNull(reader.GetOrdinal("movimento")) ? 0 : reader.GetInt32(reader.GetOrdinal("movimento"));
                                // The same NULL-to-current-time default as Get, with the same
                                // effect on which table a later Update or Delete addresses.
                                objT.data = reader.IsDBNull(reader.GetOrdinal("data")) ? DateTime.Now : reader.GetDateTime(reader.GetOrdinal("data"));
                                // Text columns here map NULL to an empty string through IsDBNull
                                // and GetString. GetString throws InvalidCastException if the
                                // column is not a character type, which is stricter than the
                                // GlobalHelper.toString path used in Get.
                                objT.artigo = reader.IsDBNull(reader.GetOrdinal("artigo")) ? "" : reader.GetString(reader.GetOrdinal("artigo"));
                                objT.desig1 = reader.IsDBNull(reader.GetOrdinal("desig1")) ? "" : reader.GetString(reader.GetOrdinal("desig1"));
                                objT.desig2 = reader.IsDBNull(reader.GetOrdinal("desig2")) ? "" : reader.GetString(reader.GetOrdinal("desig2"));
                                objT.docdt = reader.IsDBNull(reader.GetOrdinal("docdt")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("docdt"));
                                objT.docid = reader.IsDBNull(reader.GetOrdinal("docid")) ? 0 : reader.GetInt32(reader.GetOrdinal("docid"));
                                objT.doccod = reader.IsDBNull(reader.GetOrdinal("doccod")) ? "" : reader.GetString(reader.GetOrdinal("doccod"));
                                objT.docnum = reader.IsDBNull(reader.GetOrdinal("docnum")) ? "" : reader.GetString(reader.GetOrdinal("docnum"));
                                objT.docserie = reader.IsDBNull(reader.GetOrdinal("docserie")) ? "" : reader.GetString(reader.GetOrdinal("docserie"));
                                objT.docabrev = reader.IsDBNull(reader.GetOrdinal("docabrev")) ? "" : reader.GetString(reader.GetOrdinal("docabrev"));
                                objT.docdesig = reader.IsDBNull(reader.GetOrdinal("docdesig")) ? "" : reader.GetString(reader.GetOrdinal("docdesig"));
                                objT.doctipo = reader.IsDBNull(reader.GetOrdinal("doctipo")) ? "" : reader.GetString(reader.GetOrdinal("doctipo"));
                                objT.fornecedor = reader.IsDBNull(reader.GetOrdinal("fornecedor")) ? "" : reader.GetString(reader.GetOrdinal("fornecedor"));
                                objT.cliente = reader.IsDBNull(reader.GetOrdinal("cliente")) ? "" : reader.GetString(reader.GetOrdinal("cliente"));
                                objT.quant = reader.IsDBNull(reader.GetOrdinal("quant")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("quant"));
                                objT.prunit = reader.IsDBNull(reader.GetOrdinal("prunit")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("prunit"));
                                objT.iliquido = reader.IsDBNull(reader.GetOrdinal("iliquido")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("iliquido"));
                                objT.desccl = reader.IsDBNull(reader.GetOrdinal("desccl")) ? "" : reader.GetString(reader.GetOrdinal("desccl"));
                                objT.desc1tx = reader.IsDBNull(reader.GetOrdinal("desc1tx")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("desc1tx"));
                                objT.desc1val = reader.IsDBNull(reader.GetOrdinal("desc1val")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("desc1val"));
                                objT.desc2tx = reader.IsDBNull(reader.GetOrdinal("desc2tx")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("desc2tx"));
                                objT.desc2val = reader.IsDBNull(reader.GetOrdinal("desc2val")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("desc2val"));
                                objT.desc3tx = reader.IsDBNull(reader.GetOrdinal("desc3tx")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("desc3tx"));
                                objT.desc3val = reader.IsDBNull(reader.GetOrdinal("desc3val")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("desc3val"));
                                objT.descvalor = reader.IsDBNull(reader.GetOrdinal("descvalor")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("descvalor"));
                                objT.descfin = (!reader.IsDBNull(reader.GetOrdinal("descfin"))) ? reader.GetBoolean(reader.GetOrdinal("descfin")) : false;
                                objT.descftx = reader.IsDBNull(reader.GetOrdinal("descftx")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("descftx"));
                                objT.descfval = reader.IsDBNull(reader.GetOrdinal("descfval")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("descfval"));
                                objT.impcl = reader.IsDBNull(reader.GetOrdinal("impcl")) ? "" : reader.GetString(reader.GetOrdinal("impcl"));
                                objT.imptx = reader.IsDBNull(reader.GetOrdinal("imptx")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("imptx"));
                                objT.impval = reader.IsDBNull(reader.GetOrdinal("impval")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("impval"));
                                objT.vendedor = reader.IsDBNull(reader.GetOrdinal("vendedor")) ? "" : reader.GetString(reader.GetOrdinal("vendedor"));
                                objT.comcl = reader.IsDBNull(reader.GetOrdinal("comcl")) ? "" : reader.GetString(reader.GetOrdinal("comcl"));
                                objT.comtx = reader.IsDBNull(reader.GetOrdinal("comtx")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("comtx"));
                                objT.comval = reader.IsDBNull(reader.GetOrdinal("comval")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("comval"));
                                objT.liquido = reader.IsDBNull(reader.GetOrdinal("liquido")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("liquido"));
                                objT.custovenda = reader.IsDBNull(reader.GetOrdinal("custovenda")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("custovenda"));
                                objT.arms = reader.IsDBNull(reader.GetOrdinal("arms")) ? "" : reader.GetString(reader.GetOrdinal("arms"));
                                objT.arme = reader.IsDBNull(reader.GetOrdinal("arme")) ? "" : reader.GetString(reader.GetOrdinal("arme"));
                                objT.arttipo = reader.IsDBNull(reader.GetOrdinal("arttipo")) ? (Int16)0 : reader.GetInt16(reader.GetOrdinal("arttipo"));
                                objT.familia = reader.IsDBNull(reader.GetOrdinal("familia")) ? "" : reader.GetString(reader.GetOrdinal("familia"));
                                objT.edicao = reader.IsDBNull(reader.GetOrdinal("edicao")) ? "" : reader.GetString(reader.GetOrdinal("edicao"));
                                objT.validade = reader.IsDBNull(reader.GetOrdinal("validade")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("validade"));
                                objT.imp = (!reader.IsDBNull(reader.GetOrdinal("imp"))) ? reader.GetBoolean(reader.GetOrdinal("imp")) : false;
                                objT.art = (!reader.IsDBNull(reader.GetOrdinal("art"))) ? reader.GetBoolean(reader.GetOrdinal("art")) : false;
                                objT.forn = (!reader.IsDBNull(reader.GetOrdinal("for"))) ? reader.GetBoolean(reader.GetOrdinal("for")) : false;
                                objT.ven = (!reader.IsDBNull(reader.GetOrdinal("ven"))) ? reader.GetBoolean(reader.GetOrdinal("ven")) : false;
                                objT.cli = (!reader.IsDBNull(reader.GetOrdinal("cli"))) ? reader.GetBoolean(reader.GetOrdinal("cli")) : false;
                                objT.sart = reader.IsDBNull(reader.GetOrdinal("sart")) ? "" : reader.GetString(reader.GetOrdinal("sart"));
                                objT.sfor = reader.IsDBNull(reader.GetOrdinal("sfor")) ? "" : reader.GetString(reader.GetOrdinal("sfor"));
                                objT.sven = reader.IsDBNull(reader.GetOrdinal("sven")) ? "" : reader.GetString(reader.GetOrdinal("sven"));
                                objT.scli = reader.IsDBNull(reader.GetOrdinal("scli")) ? "" : reader.GetString(reader.GetOrdinal("scli"));
                                objT.arred = reader.IsDBNull(reader.GetOrdinal("arred")) ? "" : reader.GetString(reader.GetOrdinal("arred"));
                                objT.var1val = reader.IsDBNull(reader.GetOrdinal("var1val")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("var1val"));
                                objT.var2val = reader.IsDBNull(reader.GetOrdinal("var2val")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("var2val"));
                                objT.var3val = reader.IsDBNull(reader.GetOrdinal("var3val")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("var3val"));
                                objT.varcalc = reader.IsDBNull(reader.GetOrdinal("varcalc")) ? "" : reader.GetString(reader.GetOrdinal("varcalc"));
                                objT.ftconv = reader.IsDBNull(reader.GetOrdinal("ftconv")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("ftconv"));
                                objT.unimed = reader.IsDBNull(reader.GetOrdinal("unimed")) ? "" : reader.GetString(reader.GetOrdinal("unimed"));
                                objT.mesaid = reader.IsDBNull(reader.GetOrdinal("mesaid")) ? 0 : reader.GetInt32(reader.GetOrdinal("mesaid"));
                                objT.obra_id = reader.IsDBNull(reader.GetOrdinal("obra_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("obra_id"));
                                objT.seccao_id = reader.IsDBNull(reader.GetOrdinal("seccao_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("seccao_id"));
                                objT.docrefdt = reader.IsDBNull(reader.GetOrdinal("docrefdt")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("docrefdt"));
                                objT.docrefid = reader.IsDBNull(reader.GetOrdinal("docrefid")) ? 0 : reader.GetInt32(reader.GetOrdinal("docrefid"));
                                objT.docref = reader.IsDBNull(reader.GetOrdinal("docref")) ? "" : reader.GetString(reader.GetOrdinal("docref"));
                                objT.origem = reader.IsDBNull(reader.GetOrdinal("origem")) ? "" : reader.GetString(reader.GetOrdinal("origem"));
                                objT.atualizadodt = reader.IsDBNull(reader.GetOrdinal("atualizadodt")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("atualizadodt"));
                                objT.integrado = reader.IsDBNull(reader.GetOrdinal("integrado")) ? 0 : reader.GetInt32(reader.GetOrdinal("integrado"));
                                objT.situacao = reader.IsDBNull(reader.GetOrdinal("situacao")) ? "" : reader.GetString(reader.GetOrdinal("situacao"));
                                objT.sitdt = reader.IsDBNull(reader.GetOrdinal("sitdt")) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("sitdt"));
                                objT.sitid = reader.IsDBNull(reader.GetOrdinal("sitid")) ? 0 : reader.GetInt32(reader.GetOrdinal("sitid"));
                                objT.sitmot = reader.IsDBNull(reader.GetOrdinal("sitmot")) ? "" : reader.GetString(reader.GetOrdinal("sitmot"));
                                objT.situser = reader.IsDBNull(reader.GetOrdinal("situser")) ? "" : reader.GetString(reader.GetOrdinal("situser"));
                                objT.consol = reader.IsDBNull(reader.GetOrdinal("consol")) ? "" : reader.GetString(reader.GetOrdinal("consol"));
                                objT.moeda = reader.IsDBNull(reader.GetOrdinal("moeda")) ? "" : reader.GetString(reader.GetOrdinal("moeda"));
                                objT.moedacamb = reader.IsDBNull(reader.GetOrdinal("moedacamb")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("moedacamb"));
                                objT.docrefext = reader.IsDBNull(reader.GetOrdinal("docrefext")) ? "" : reader.GetString(reader.GetOrdinal("docrefext"));
                                objT.docrefn = reader.IsDBNull(reader.GetOrdinal("docrefn")) ? 0 : reader.GetInt32(reader.GetOrdinal("docrefn"));
                                objT.desccltx = reader.IsDBNull(reader.GetOrdinal("desccltx")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("desccltx"));
                                objT.descclval = reader.IsDBNull(reader.GetOrdinal("descclval")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("descclval"));
                                objT.utilizador = reader.IsDBNull(reader.GetOrdinal("utilizador")) ? "" : reader.GetString(reader.GetOrdinal("utilizador"));

                                // Each loaded item is flagged as an existing, unchanged record,
                                // the same as an object from Get. Save on any of them still checks
                                // the table rather than trusting the flag.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                                // Rows are added in reader order. Without an order_ fragment, SQL
                                // Server gives no guaranteed order.
                                list.Add(objT);
                            }
                        }
                    }
                }
            }

            // Null for no rows, otherwise the populated list. The connection is already disposed
            // at this point, so the objects hold plain values only.
            return list;
        }

        #endregion
    }
}
