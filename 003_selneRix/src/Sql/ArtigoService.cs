/*
 * Maps article rows between the Artigo model and SQL Server tables whose names are built from
 * datatrabalho_.ano(2) plus a fixed suffix. Most reads (Get, GetList, Exists, code generation)
 * open their own SqlConnection from a connection string. The writes (Save, Insert, Update, Delete,
 * UpdateSeccao, AddBarraDefault, SaveBarrasList) run on a caller-supplied
 * SqlConnectionTransaction, so their statements commit or roll back together. Save picks Insert or
 * Update by counting the row inside that transaction. Loaded and written objects get their IsNew,
 * IsEditMode and HasChanges flags reset, and the stock methods compute quantities from etqt,
 * suspenso, encfor and enccli without touching the database.
 */
using symeNex.Enums;
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Static class that keeps nothing between calls: every method receives the connection details
    /// and the working date as arguments. The same methods therefore serve any database and any
    /// prefixed table set. The write methods are extension methods on Artigo, so calls read as
    /// objT.Save(...), objT.Delete(...).
    /// </summary>
    public static class ArtigoService
    {       
        /// <summary>
        /// Returns the stored article when Get&lt;T&gt; finds one, otherwise a freshly constructed
        /// T, so the caller never receives null. A found object arrives with IsNew false and
        /// IsEditMode true. A new T keeps whatever its constructor sets. A blank connection string
        /// or code also ends in new T(), because Get&lt;T&gt; returns null for those before opening
        /// any connection.
        /// </summary>
        public static T New<T>(string connectionString_, DateTime datatrabalho_, string artigo_) where T : Artigo, new()
        {
            // With three arguments, C# overload resolution prefers the three-parameter Get<T> over
            // the one whose isunique_ is optional. This call therefore looks up the code only and
            // never falls back to barcodes.
            var result = Get<T>(connectionString_, datatrabalho_, artigo_);

            if (result == null)
            {
                result = new T();
            }

            return result;
        }
        /// <summary>
        /// Reads one article by exact code. It returns null for a blank connection string or code
        /// and when no row matches; otherwise it returns a new T filled from the row. The loop
        /// assigns into the same object, so if several rows carried the code, the last one read
        /// would win. Text columns go through the toString helper, while numeric, date and bit
        /// columns are null-checked explicitly and given defaults.
        /// </summary>
        public static T Get<T>(string connectionString_, DateTime datatrabalho_, string artigo_) where T : Artigo, new()
        {
            // Guard before any connection is opened: whitespace-only input returns null at once,
            // so a call with a code of "  " costs no round trip to the server.
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(artigo_)) return null;

            T retorno = null;

            // The using block disposes the connection when it ends, including when a read throws,
            // so nothing holds a connection after the method returns. No exception is caught
            // anywhere in this class; failures propagate to the caller.
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    // The table name is concatenated because SQL parameters cannot name tables.
                    // For example, if datatrabalho_.ano(2) returned "X", the query would read
                    // [Xartigos]. The column list must stay in step with the field reads below. If
                    // a column read by name is missing from this list, GetOrdinal or the indexer
                    // throws IndexOutOfRangeException at that read.
                    cmd.CommandText = "SELECT [artigo], [tipo], [desig1], [desig2], [detalhes], [pv1]" +
                                           ", [pv1nome], [pv1dt], [pv2], [pv2nome], [pv2dt]" +
                                           ", [pv3], [pv3nome], [pv3dt], [pv4], [pv4nome], [pv4dt], [prc], [cliva]" +
                                           ", [cldesconto], [clcomissao], [stomov], [stomin]" +
                                           ", [stomax], [familia], [seccao_id], [unimed], [granel], [ftconv], [pvpredef]" +
                                           ", [pcpredef], [formula], [prazo], [arm_id], [inventario], [local], [divisao]" +
                                           ", [estante], [comp], [gestao], [pais], [irs], [irstx], [situacao_id], [sitdt]" +
                                           ", [situser], [sitmotivo], [foto], [observ], [art], [marca]" +
                                           ", [referencia], [cor], [pele], [pelecor], [salto]" +
                                           ", [sola], [modelo], [forma], [tamanho], [categoria], [peso]" +
                                           ", [cotado], [cotacao], [cotacaodt], [quilates], [feitio]" +
                                           ", [colecao], [website], [wsdestaque], [wssyncdt], [posenabled]" +
                                           ", [entidade], [consol], [barras], [bartipo]" +
                                           ", [barppeso], [criado], [alterado], [encfor]" +
                                           ", [encfordtue], [encforpue], [enccli], [encclidtue], [encclipue]" +
                                           ", [suspenso], [dtuc], [puc], [pucliq], [dtuv]" +
                                           ", [puv], [puvliq], [eiqt], [eival], [etqt]" +
                                           ", [compqt], [compval], [compacuqt], [compacuval]" +
                                           ", [vendqt], [vendval], [vendacuqt], [vendacuval]" +
                                           ", [cvend], [cvendacu], [artsuspenso], [artsuspdt], [artsuspmot], [seccao] FROM [" + datatrabalho_.ano(2) + "artigos]";
                    cmd.CommandText += " WHERE [artigo] = @partigo";
                    // Only the article code travels as a parameter. AddWithValue infers the SQL
                    // type from the .NET string, and the value never becomes part of the statement
                    // text.
                    cmd.Parameters.AddWithValue("@partigo", artigo_);
                    // The reader is nested inside the command and the connection, so it is
                    // disposed first. The connection stays open for the whole loop, including the
                    // section lookups made per row.
                    using (SqlDataReader sqlReader = cmd.ExecuteReader())
                    {                   
                        // HasRows decides between null and a new T. An empty result leaves retorno
                        // null, which New<T> and the barcode overload rely on to detect that no
                        // article has the code.
                        if (sqlReader != null && sqlReader.HasRows)
                        {
                            retorno = new T();
                            while (sqlReader.Read())
                            {
                                // Text columns here pass through the toString helper instead of
                                // GetString. GetList reads the same columns with GetString and
                                // maps DBNull to "" explicitly.
                                retorno.artigo = sqlReader["artigo"].toString();
                                retorno.tipo_id = sqlReader["tipo"].toShort();
                                retorno.desig1 = sqlReader["desig1"].toString();
                                retorno.desig2 = sqlReader["desig2"].toString();
                                retorno.detalhes = sqlReader["detalhes"].toString();
                                // Decimal columns use the IsDBNull/GetDecimal pattern. NULL
                                // becomes 0.0M, so a missing price reads as zero and cannot be
                                // told apart from a stored zero. GetDecimal does not convert, so
                                // the column must be a decimal, numeric or money type; an int
                                // column would throw InvalidCastException.
                                retorno.pv1 = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv1")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("pv1"));
                                retorno.pv1nome = sqlReader["pv1nome"].toString();
                                // Date columns stay nullable: NULL maps to a null DateTime? rather
                                // than a default date. Insert and Update send these fields back
                                // through toDBDateTime.
                                retorno.pv1dt = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv1dt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("pv1dt"));
                                retorno.pv2 = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv2")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("pv2"));
                                retorno.pv2nome = sqlReader["pv2nome"].toString();
                                retorno.pv2dt = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv2dt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("pv2dt"));
                                retorno.pv3 = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv3")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("pv3"));
                                retorno.pv3nome = sqlReader["pv3nome"].toString();
                                retorno.pv3dt = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv3dt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("pv3dt"));
                                retorno.pv4 = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv4")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("pv4"));
                                retorno.pv4nome = sqlReader["pv4nome"].toString();
                                retorno.pv4dt = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv4dt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("pv4dt"));
                                retorno.prc = sqlReader.IsDBNull(sqlReader.GetOrdinal("prc")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("prc"));
                                retorno.cliva = sqlReader["cliva"].toString();
                                retorno.cldesconto = sqlReader["cldesconto"].toString();
                                retorno.clcomissao = sqlReader["clcomissao"].toString();
                                // Tinyint columns are read with GetByte, so the column type must
                                // be tinyint; a NULL becomes 0.
                                retorno.stomov = sqlReader.IsDBNull(sqlReader.GetOrdinal("stomov")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("stomov"));
                                retorno.stomin = sqlReader.IsDBNull(sqlReader.GetOrdinal("stomin")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("stomin"));
                                retorno.stomax = sqlReader.IsDBNull(sqlReader.GetOrdinal("stomax")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("stomax"));
                                retorno.familia = sqlReader["familia"].toString();
                                // The section is resolved by a separate SeccaoService.New call per
                                // article, given only the connection string and not the open
                                // connection, while this reader is still open. The seccao_id value
                                // passes through toInt before the lookup.
                                retorno.seccao = SeccaoService.New<Seccao>(connectionString_, sqlReader["seccao_id"].toInt());
                                retorno.unimed = sqlReader["unimed"].toString();
                                retorno.granel = sqlReader.IsDBNull(sqlReader.GetOrdinal("granel")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("granel"));
                                retorno.ftconv = sqlReader.IsDBNull(sqlReader.GetOrdinal("ftconv")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("ftconv"));
                                retorno.pvpredef = sqlReader.IsDBNull(sqlReader.GetOrdinal("pvpredef")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("pvpredef"));
                                retorno.pcpredef = sqlReader.IsDBNull(sqlReader.GetOrdinal("pcpredef")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("pcpredef"));
                                retorno.formula = sqlReader["formula"].toString();
                                retorno.prazo = sqlReader["prazo"].toString();
                                // Int columns read with GetInt32 map NULL to 0; GetInt32 needs a
                                // SQL int column.
                                retorno.arm_id = sqlReader.IsDBNull(sqlReader.GetOrdinal("arm_id")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("arm_id"));
                                // inventario is the only numeric field whose NULL default is -1
                                // instead of 0, so a NULL stays distinguishable from a stored 0.
                                // GetList applies the same -1, and the two reads must agree.
                                retorno.inventario = sqlReader.IsDBNull(sqlReader.GetOrdinal("inventario")) ? (short)-1 : sqlReader.GetInt16(sqlReader.GetOrdinal("inventario"));
                                retorno.local = sqlReader["local"].toString();
                                retorno.divisao = sqlReader["divisao"].toString();
                                retorno.estante = sqlReader["estante"].toString();
                                retorno.comp = sqlReader.IsDBNull(sqlReader.GetOrdinal("comp")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("comp"));
                                retorno.gestao = sqlReader.IsDBNull(sqlReader.GetOrdinal("gestao")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("gestao"));
                                retorno.pais = sqlReader["pais"].toString();
                                // Bit columns: NULL and 0 both give false, and only a stored 1
                                // gives true. The IsDBNull test runs first so GetBoolean is never
                                // called on a NULL.
                                retorno.irs = (!sqlReader.IsDBNull(sqlReader.GetOrdinal("irs")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("irs")) ? true : false);
                                retorno.irstx = sqlReader.IsDBNull(sqlReader.GetOrdinal("irstx")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("irstx"));
                                retorno.situacao_id = sqlReader.IsDBNull(sqlReader.GetOrdinal("situacao_id")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("situacao_id"));
                                retorno.sitdt = sqlReader.IsDBNull(sqlReader.GetOrdinal("sitdt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("sitdt"));
                                retorno.situser = sqlReader["situser"].toString();
                                retorno.sitmotivo = sqlReader["sitmotivo"].toString();
                                retorno.foto = sqlReader["foto"].toString();
                                retorno.observ = sqlReader["observ"].toString();
                                retorno.art = sqlReader["art"].toString();
                                retorno.marca = sqlReader["marca"].toString();
                                retorno.referencia = sqlReader["referencia"].toString();
                                retorno.cor = sqlReader["cor"].toString();
                                retorno.pele = sqlReader["pele"].toString();
                                retorno.pelecor = sqlReader["pelecor"].toString();
                                retorno.salto = sqlReader["salto"].toString();
                                retorno.sola = sqlReader["sola"].toString();
                                retorno.modelo = sqlReader["modelo"].toString();
                                retorno.forma = sqlReader["forma"].toString();
                                retorno.tamanho = sqlReader["tamanho"].toString();
                                retorno.categoria = sqlReader["categoria"].toString();
                                retorno.peso = sqlReader.IsDBNull(sqlReader.GetOrdinal("peso")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("peso"));
                                retorno.cotado = sqlReader.IsDBNull(sqlReader.GetOrdinal("cotado")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("cotado"));
                                retorno.cotacao = sqlReader.IsDBNull(sqlReader.GetOrdinal("cotacao")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("cotacao"));
                                retorno.cotacaodt = sqlReader.IsDBNull(sqlReader.GetOrdinal("cotacaodt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("cotacaodt"));
                                retorno.quilates = sqlReader["quilates"].toString();
                                retorno.feitio = sqlReader.IsDBNull(sqlReader.GetOrdinal("feitio")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("feitio"));
                                retorno.colecao = sqlReader["colecao"].toString();
                                retorno.website = sqlReader.IsDBNull(sqlReader.GetOrdinal("website")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("website"));
                                retorno.wsdestaque = sqlReader.IsDBNull(sqlReader.GetOrdinal("wsdestaque")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("wsdestaque"));
                                retorno.wssyncdt = sqlReader.IsDBNull(sqlReader.GetOrdinal("wssyncdt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("wssyncdt"));
                                retorno.posenabled = sqlReader.IsDBNull(sqlReader.GetOrdinal("posenabled")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("posenabled"));
                                retorno.entidade = sqlReader.IsDBNull(sqlReader.GetOrdinal("entidade")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("entidade"));
                                retorno.consol = sqlReader.IsDBNull(sqlReader.GetOrdinal("consol")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("consol"));
                                retorno.barras = sqlReader["barras"].toString();
                                retorno.bartipo = sqlReader.IsDBNull(sqlReader.GetOrdinal("bartipo")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("bartipo"));
                                retorno.barppeso = (!sqlReader.IsDBNull(sqlReader.GetOrdinal("barppeso")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("barppeso")) ? true : false);
                                // criado is the only field whose NULL is replaced by the local
                                // time at read time. Two reads of the same NULL row therefore give
                                // different values. A later Update or Insert writes that read-time
                                // value into the column, so the NULL does not survive a save.
                                retorno.criado = sqlReader.IsDBNull(sqlReader.GetOrdinal("criado")) ? DateTime.Now : sqlReader.GetDateTime(sqlReader.GetOrdinal("criado"));
                                retorno.alterado = sqlReader.IsDBNull(sqlReader.GetOrdinal("alterado")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("alterado"));
                                retorno.encfor = sqlReader.IsDBNull(sqlReader.GetOrdinal("encfor")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("encfor"));
                                retorno.encfordtue = sqlReader.IsDBNull(sqlReader.GetOrdinal("encfordtue")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("encfordtue"));
                                retorno.encforpue = sqlReader.IsDBNull(sqlReader.GetOrdinal("encforpue")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("encforpue"));
                                retorno.enccli = sqlReader.IsDBNull(sqlReader.GetOrdinal("enccli")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("enccli"));
                                retorno.encclidtue = sqlReader.IsDBNull(sqlReader.GetOrdinal("encclidtue")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("encclidtue"));
                                retorno.encclipue = sqlReader.IsDBNull(sqlReader.GetOrdinal("encclipue")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("encclipue"));
                                retorno.suspenso = sqlReader.IsDBNull(sqlReader.GetOrdinal("suspenso")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("suspenso"));
                                retorno.dtuc = sqlReader.IsDBNull(sqlReader.GetOrdinal("dtuc")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("dtuc"));
                                retorno.puc = sqlReader.IsDBNull(sqlReader.GetOrdinal("puc")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("puc"));
                                retorno.pucliq = sqlReader.IsDBNull(sqlReader.GetOrdinal("pucliq")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("pucliq"));
                                retorno.dtuv = sqlReader.IsDBNull(sqlReader.GetOrdinal("dtuv")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("dtuv"));
                                retorno.puv = sqlReader.IsDBNull(sqlReader.GetOrdinal("puv")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("puv"));
                                retorno.puvliq = sqlReader.IsDBNull(sqlReader.GetOrdinal("puvliq")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("puvliq"));
                                retorno.eiqt = sqlReader.IsDBNull(sqlReader.GetOrdinal("eiqt")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("eiqt"));
                                retorno.eival = sqlReader.IsDBNull(sqlReader.GetOrdinal("eival")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("eival"));
                                retorno.etqt = sqlReader.IsDBNull(sqlReader.GetOrdinal("etqt")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("etqt"));
                                retorno.compqt = sqlReader.IsDBNull(sqlReader.GetOrdinal("compqt")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("compqt"));
                                retorno.compval = sqlReader.IsDBNull(sqlReader.GetOrdinal("compval")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("compval"));
                                retorno.compacuqt = sqlReader.IsDBNull(sqlReader.GetOrdinal("compacuqt")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("compacuqt"));
                                retorno.compacuval = sqlReader.IsDBNull(sqlReader.GetOrdinal("compacuval")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("compacuval"));
                                retorno.vendqt = sqlReader.IsDBNull(sqlReader.GetOrdinal("vendqt")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("vendqt"));
                                retorno.vendval = sqlReader.IsDBNull(sqlReader.GetOrdinal("vendval")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("vendval"));
                                retorno.vendacuqt = sqlReader.IsDBNull(sqlReader.GetOrdinal("vendacuqt")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("vendacuqt"));
                                retorno.vendacuval = sqlReader.IsDBNull(sqlReader.GetOrdinal("vendacuval")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("vendacuval"));
                                retorno.cvend = sqlReader.IsDBNull(sqlReader.GetOrdinal("cvend")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("cvend"));
                                retorno.cvendacu = sqlReader.IsDBNull(sqlReader.GetOrdinal("cvendacu")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("cvendacu"));
                                retorno.artsuspenso = (!sqlReader.IsDBNull(sqlReader.GetOrdinal("artsuspenso")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("artsuspenso")) ? true : false);
                                retorno.artsuspdt = sqlReader.IsDBNull(sqlReader.GetOrdinal("artsuspdt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("artsuspdt"));
                                retorno.artsuspmot = sqlReader["artsuspmot"].toString();
                                // These flags mark the object as loaded from the database: IsNew
                                // false and IsEditMode true. HasChanges is cleared after every
                                // field assignment, so the fresh object starts out unchanged.
                                // Insert sets the same three values after a successful write.
                                retorno.IsNew = false;
                                retorno.IsEditMode = true;
                                retorno.HasChanges = false;
                            }
                        }
                    }
                }
            }
            // Returned after the reader and connection are disposed. It is null when no row
            // matched.
            return retorno;
        }
        /// <summary>
        /// Looks up by article code first and only on a miss treats the same string as a barcode.
        /// isunique_ defaults to true here, while GetCodigoFromBarCode defaults it to false, so a
        /// barcode shared by several articles throws instead of silently picking one. Example:
        /// "560123" with no article of that code, but one barcode row naming article A1, returns A1
        /// with SelectedBarCode set to that row.
        /// </summary>
        public static T Get<T>(string connectionString_, DateTime datatrabalho_, string _artigo_or_barras, bool isunique_ = true) where T : Artigo, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(_artigo_or_barras)) return null;

            // Three arguments bind to the code-only Get<T> overload, not to this method, so there
            // is no recursion.
            var retorno = Get<T>(connectionString_, datatrabalho_, _artigo_or_barras);
            if (retorno == null)
            {
                // The ArtigoBarra returned carries the owning article code in codBarras.artigo. A
                // null result means no barcode row matched, and retorno stays null. With isunique_
                // true, a barcode matching several rows throws from inside this call.
                ArtigoBarra codBarras = ArtigoService.GetCodigoFromBarCode(connectionString_, datatrabalho_, _artigo_or_barras, isunique_);
                if (codBarras != null)
                {
                    // A second query reloads the full article by the code the barcode points to.
                    // If that article row does not exist, the barcode hit is dropped and null is
                    // returned.
                    retorno = Get<T>(connectionString_, datatrabalho_, codBarras.artigo);
                    // SelectedBarCode is assigned only on a barcode hit. On a direct code match it
                    // keeps whatever value the new T started with.
                    if (retorno != null) retorno.SelectedBarCode = codBarras;
                }
            }
            return retorno;
        }
        /// <summary>
        /// Counts rows with the exact code on a connection of its own, so the query is not part of
        /// any caller's SqlConnectionTransaction. Save therefore uses ExistsInTransaction instead.
        /// Unlike Get&lt;T&gt;, there is no blank-input guard here.
        /// </summary>
        public static bool Exists(string connectionString_, DateTime datatrabalho_, string artigo_)
        {
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT COUNT(*) FROM [" + datatrabalho_.ano(2) + "artigos]";
                    cmd.CommandText += " WHERE [artigo] = @partigo";
                    cmd.Parameters.AddWithValue("@partigo", artigo_);
                    // ExecuteScalar returns the single COUNT(*) value and toInt converts it. Any
                    // count above zero, duplicates included, means the code exists.
                    return cmd.ExecuteScalar().toInt() > 0;
                }
            }
        }

        /// <summary>
        /// Same count as Exists, but the command uses the caller's connection and transaction, so
        /// rows inserted earlier in that same transaction are counted. SqlClient requires
        /// cmd.Transaction to be set when the connection has a pending local transaction. Without
        /// it, ExecuteScalar throws InvalidOperationException.
        /// </summary>
        private static bool ExistsInTransaction(symeNex.Models.SqlConnectionTransaction connection_, DateTime datatrabalho_, string artigo_)
        {
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) FROM [" + datatrabalho_.ano(2) + "artigos]";
                cmd.CommandText += " WHERE [artigo] = @partigo";
                cmd.Parameters.AddWithValue("@partigo", artigo_);
                return cmd.ExecuteScalar().toInt() > 0;
            }
        }

        /// <summary>
        /// Entry point that inserts or updates. IsNew is recomputed from the database inside the
        /// transaction rather than trusted. An object built by New&lt;T&gt; whose code was already
        /// inserted in the same transaction is therefore updated, not inserted twice. Validation
        /// runs before the existence query, so an object with errors never reaches the database.
        /// </summary>
        public static void Save(this Artigo objT, symeNex.Models.SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            // Throws a plain Exception rather than a more specific type, so callers can only catch
            // it generally.
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");

            // The flag is overwritten before branching. Insert sets it false again on success, and
            // Update leaves it at false.
            objT.IsNew = !ExistsInTransaction(connection_, datatrabalho_, objT.artigo);

            if (objT.IsNew)
                objT.Insert(connection_, datatrabalho_);
            else
                objT.Update(connection_, datatrabalho_);
        }
        public static void Insert(this Artigo objT, symeNex.Models.SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The column list and the VALUES list are matched by position, so a new column
                // must go at the same position in both, plus one AddWithValue call below.
                // SqlClient binds parameters by name, so the order of the AddWithValue calls does
                // not matter. A placeholder with no added parameter makes ExecuteNonQuery fail
                // with a "must declare the scalar variable" SqlException.
                cmd.CommandText = "INSERT INTO [" + datatrabalho_.ano(2) + "artigos] ([artigo], [tipo], [desig1], [desig2], [detalhes], [pv1], [pv1nome]" +
                                      ", [pv1dt], [pv2], [pv2nome], [pv2dt], [pv3], [pv3nome], [pv3dt], [pv4], [pv4nome]" +
                                      ", [pv4dt], [prc], [cliva], [cldesconto], [clcomissao], [stomov], [stomin], [stomax]" +
                                      ", [familia], [seccao_id], [unimed], [granel], [ftconv], [pvpredef], [pcpredef], [formula]" +
                                      ", [prazo], [arm_id], [inventario], [local], [divisao], [estante], [comp], [gestao], [pais]" +
                                      ", [irs], [irstx], [situacao_id], [sitdt], [situser], [sitmotivo], [foto], [observ], [art]" +
                                      ", [marca], [referencia], [cor], [pele], [pelecor], [salto], [sola], [modelo], [forma]" +
                                      ", [tamanho], [categoria], [peso], [cotado], [cotacao], [cotacaodt], [quilates]" +
                                      ", [feitio], [colecao], [website], [wsdestaque], [wssyncdt], [posenabled], [entidade], [consol]" +
                                      ", [barras], [bartipo], [barppeso], [criado], [alterado], [encfor], [encfordtue], [encforpue]" +
                                      ", [enccli], [encclidtue], [encclipue], [suspenso], [dtuc], [puc], [pucliq], [dtuv], [puv]" +
                                      ", [puvliq], [eiqt], [eival], [etqt], [compqt], [compval], [compacuqt], [compacuval]" +
                                      ", [vendqt], [vendval], [vendacuqt], [vendacuval], [cvend], [cvendacu], [artsuspenso], [artsuspdt], [artsuspmot])" +
                                      " VALUES (@partigo, @ptipo, @pdesig1" +
                                      ", @pdesig2, @pdetalhes, @ppv1, @ppv1nome, @ppv1dt, @ppv2, @ppv2nome, @ppv2dt," +
                                      " @ppv3, @ppv3nome, @ppv3dt, @ppv4, @ppv4nome, @ppv4dt, @pprc, @pcliva, @pcldesconto," +
                                      " @pclcomissao, @pstomov, @pstomin, @pstomax, @pfamilia, @pseccao_id" +
                                      ", @punimed, @pgranel, @pftconv, @ppvpredef, @ppcpredef, @pformula, @pprazo" +
                                      ", @parm_id, @pinventario, @plocal, @pdivisao, @pestante, @pcomp, @pgestao" +
                                      ", @ppais, @pirs, @pirstx, @psituacao_id, @psitdt, @psituser, @psitmotivo" +
                                      ", @pfoto, @pobserv, @part, @pmarca, @preferencia, @pcor, @ppele, @ppelecor" +
                                      ", @psalto, @psola, @pmodelo, @pforma, @ptamanho, @pcategoria, @ppeso" +
                                      ", @pcotado, @pcotacao, @pcotacaodt, @pquilates, @pfeitio, @pcolecao, @pwebsite" +
                                      ", @pwsdestaque, @pwssyncdt, @pposenabled, @pentidade, @pconsol, @pbarras" +
                                      ", @pbartipo, @pbarppeso, @pcriado, @palterado, @pencfor, @pencfordtue" +
                                      ", @pencforpue, @penccli, @pencclidtue, @pencclipue, @psuspenso" +
                                      ", @pdtuc, @ppuc, @ppucliq, @pdtuv, @ppuv, @ppuvliq, @peiqt, @peival, @petqt" +
                                      ", @pcompqt, @pcompval, @pcompacuqt, @pcompacuval, @pvendqt, @pvendval" +
                                      ", @pvendacuqt, @pvendacuval, @pcvend, @pcvendacu, @partsuspenso, @partsuspdt, @partsuspmot)";
                // Non-date fields go through toDBValue and nullable dates through toDBDateTime
                // before reaching AddWithValue. AddWithValue picks the SQL type from the resulting
                // .NET value.
                cmd.Parameters.AddWithValue("@partigo", objT.artigo.toDBValue());
                cmd.Parameters.AddWithValue("@ptipo", objT.tipo_id.toDBValue());
                cmd.Parameters.AddWithValue("@pdesig1", objT.desig1.toDBValue());
                cmd.Parameters.AddWithValue("@pdesig2", objT.desig2.toDBValue());
                cmd.Parameters.AddWithValue("@pdetalhes", objT.detalhes.toDBValue());
                cmd.Parameters.AddWithValue("@ppv1", objT.pv1.toDBValue());
                cmd.Parameters.AddWithValue("@ppv1nome", objT.pv1nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppv1dt", objT.pv1dt.toDBDateTime());
                cmd.Parameters.AddWithValue("@ppv2", objT.pv2.toDBValue());
                cmd.Parameters.AddWithValue("@ppv2nome", objT.pv2nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppv2dt", objT.pv2dt.toDBDateTime());
                cmd.Parameters.AddWithValue("@ppv3", objT.pv3.toDBValue());
                cmd.Parameters.AddWithValue("@ppv3nome", objT.pv3nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppv3dt", objT.pv3dt.toDBDateTime());
                cmd.Parameters.AddWithValue("@ppv4", objT.pv4.toDBValue());
                cmd.Parameters.AddWithValue("@ppv4nome", objT.pv4nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppv4dt", objT.pv4dt.toDBDateTime());
                cmd.Parameters.AddWithValue("@pprc", objT.prc.toDBValue());
                cmd.Parameters.AddWithValue("@pcliva", objT.cliva.toDBValue());
                cmd.Parameters.AddWithValue("@pcldesconto", objT.cldesconto.toDBValue());
                cmd.Parameters.AddWithValue("@pclcomissao", objT.clcomissao.toDBValue());
                cmd.Parameters.AddWithValue("@pstomov", objT.stomov.toDBValue());
                cmd.Parameters.AddWithValue("@pstomin", objT.stomin.toDBValue());
                cmd.Parameters.AddWithValue("@pstomax", objT.stomax.toDBValue());
                cmd.Parameters.AddWithValue("@pfamilia", objT.familia.toDBValue());
                // The stored seccao_id comes from the section object, not from a separate id
                // field, so assigning objT.seccao is how an article changes section. A null seccao
                // throws NullReferenceException here, before anything is written.
                cmd.Parameters.AddWithValue("@pseccao_id", objT.seccao.id.toDBValue());
                cmd.Parameters.AddWithValue("@punimed", objT.unimed.toDBValue());
                cmd.Parameters.AddWithValue("@pgranel", objT.granel.toDBValue());
                cmd.Parameters.AddWithValue("@pftconv", objT.ftconv.toDBValue());
                cmd.Parameters.AddWithValue("@ppvpredef", objT.pvpredef.toDBValue());
                cmd.Parameters.AddWithValue("@ppcpredef", objT.pcpredef.toDBValue());
                cmd.Parameters.AddWithValue("@pformula", objT.formula.toDBValue());
                cmd.Parameters.AddWithValue("@pprazo", objT.prazo.toDBValue());
                cmd.Parameters.AddWithValue("@parm_id", objT.arm_id.toDBValue());
                cmd.Parameters.AddWithValue("@pinventario", objT.inventario.toDBValue());
                cmd.Parameters.AddWithValue("@plocal", objT.local.toDBValue());
                cmd.Parameters.AddWithValue("@pdivisao", objT.divisao.toDBValue());
                cmd.Parameters.AddWithValue("@pestante", objT.estante.toDBValue());
                cmd.Parameters.AddWithValue("@pcomp", objT.comp.toDBValue());
                cmd.Parameters.AddWithValue("@pgestao", objT.gestao.toDBValue());
                cmd.Parameters.AddWithValue("@ppais", objT.pais.toDBValue());
                cmd.Parameters.AddWithValue("@pirs", objT.irs.toDBValue());
                cmd.Parameters.AddWithValue("@pirstx", objT.irstx.toDBValue());
                cmd.Parameters.AddWithValue("@psituacao_id", objT.situacao_id.toDBValue());
                cmd.Parameters.AddWithValue("@psitdt", objT.sitdt.toDBDateTime());
                cmd.Parameters.AddWithValue("@psituser", objT.situser.toDBValue());
                cmd.Parameters.AddWithValue("@psitmotivo", objT.sitmotivo.toDBValue());
                cmd.Parameters.AddWithValue("@pfoto", objT.foto.toDBValue());
                cmd.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());
                cmd.Parameters.AddWithValue("@part", objT.art.toDBValue());
                cmd.Parameters.AddWithValue("@pmarca", objT.marca.toDBValue());
                cmd.Parameters.AddWithValue("@preferencia", objT.referencia.toDBValue());
                cmd.Parameters.AddWithValue("@pcor", objT.cor.toDBValue());
                cmd.Parameters.AddWithValue("@ppele", objT.pele.toDBValue());
                cmd.Parameters.AddWithValue("@ppelecor", objT.pelecor.toDBValue());
                cmd.Parameters.AddWithValue("@psalto", objT.salto.toDBValue());
                cmd.Parameters.AddWithValue("@psola", objT.sola.toDBValue());
                cmd.Parameters.AddWithValue("@pmodelo", objT.modelo.toDBValue());
                cmd.Parameters.AddWithValue("@pforma", objT.forma.toDBValue());
                cmd.Parameters.AddWithValue("@ptamanho", objT.tamanho.toDBValue());
                cmd.Parameters.AddWithValue("@pcategoria", objT.categoria.toDBValue());
                cmd.Parameters.AddWithValue("@ppeso", objT.peso.toDBValue());
                cmd.Parameters.AddWithValue("@pcotado", objT.cotado.toDBValue());
                cmd.Parameters.AddWithValue("@pcotacao", objT.cotacao.toDBValue());
                cmd.Parameters.AddWithValue("@pcotacaodt", objT.cotacaodt.toDBDateTime());
                cmd.Parameters.AddWithValue("@pquilates", objT.quilates.toDBValue());
                cmd.Parameters.AddWithValue("@pfeitio", objT.feitio.toDBValue());
                cmd.Parameters.AddWithValue("@pcolecao", objT.colecao.toDBValue());
                cmd.Parameters.AddWithValue("@pwebsite", objT.website.toDBValue());
                cmd.Parameters.AddWithValue("@pwsdestaque", objT.wsdestaque.toDBValue());
                cmd.Parameters.AddWithValue("@pwssyncdt", objT.wssyncdt.toDBDateTime());
                cmd.Parameters.AddWithValue("@pposenabled", objT.posenabled.toDBValue());
                cmd.Parameters.AddWithValue("@pentidade", objT.entidade.toDBValue());
                cmd.Parameters.AddWithValue("@pconsol", objT.consol.toDBValue());
                cmd.Parameters.AddWithValue("@pbarras", objT.barras.toDBValue());
                cmd.Parameters.AddWithValue("@pbartipo", objT.bartipo.toDBValue());
                cmd.Parameters.AddWithValue("@pbarppeso", objT.barppeso.toDBValue());
                cmd.Parameters.AddWithValue("@pcriado", objT.criado.toDBDateTime());
                cmd.Parameters.AddWithValue("@palterado", objT.alterado.toDBDateTime());
                cmd.Parameters.AddWithValue("@pencfor", objT.encfor.toDBValue());
                cmd.Parameters.AddWithValue("@pencfordtue", objT.encfordtue.toDBDateTime());
                cmd.Parameters.AddWithValue("@pencforpue", objT.encforpue.toDBValue());
                cmd.Parameters.AddWithValue("@penccli", objT.enccli.toDBValue());
                cmd.Parameters.AddWithValue("@pencclidtue", objT.encclidtue.toDBDateTime());
                cmd.Parameters.AddWithValue("@pencclipue", objT.encclipue.toDBValue());
                cmd.Parameters.AddWithValue("@psuspenso", objT.suspenso.toDBValue());
                cmd.Parameters.AddWithValue("@pdtuc", objT.dtuc.toDBDateTime());
                cmd.Parameters.AddWithValue("@ppuc", objT.puc.toDBValue());
                cmd.Parameters.AddWithValue("@ppucliq", objT.pucliq.toDBValue());
                cmd.Parameters.AddWithValue("@pdtuv", objT.dtuv.toDBDateTime());
                cmd.Parameters.AddWithValue("@ppuv", objT.puv.toDBValue());
                cmd.Parameters.AddWithValue("@ppuvliq", objT.puvliq.toDBValue());
                cmd.Parameters.AddWithValue("@peiqt", objT.eiqt.toDBValue());
                cmd.Parameters.AddWithValue("@peival", objT.eival.toDBValue());
                cmd.Parameters.AddWithValue("@petqt", objT.etqt.toDBValue());
                cmd.Parameters.AddWithValue("@pcompqt", objT.compqt.toDBValue());
                cmd.Parameters.AddWithValue("@pcompval", objT.compval.toDBValue());
                cmd.Parameters.AddWithValue("@pcompacuqt", objT.compacuqt.toDBValue());
                cmd.Parameters.AddWithValue("@pcompacuval", objT.compacuval.toDBValue());
                cmd.Parameters.AddWithValue("@pvendqt", objT.vendqt.toDBValue());
                cmd.Parameters.AddWithValue("@pvendval", objT.vendval.toDBValue());
                cmd.Parameters.AddWithValue("@pvendacuqt", objT.vendacuqt.toDBValue());
                cmd.Parameters.AddWithValue("@pvendacuval", objT.vendacuval.toDBValue());
                cmd.Parameters.AddWithValue("@pcvend", objT.cvend.toDBValue());
                cmd.Parameters.AddWithValue("@pcvendacu", objT.cvendacu.toDBValue());
                cmd.Parameters.AddWithValue("@partsuspenso", objT.artsuspenso.toDBValue());
                cmd.Parameters.AddWithValue("@partsuspdt", objT.artsuspdt.toDBDateTime());
                cmd.Parameters.AddWithValue("@partsuspmot", objT.artsuspmot.toDBValue());

                // A duplicate code or any constraint violation throws SqlException here. The flags
                // below are then never reached, so the object keeps reporting the state it had
                // before the call.
                cmd.ExecuteNonQuery();

                // After a successful insert the object is marked persisted and unchanged, the same
                // state an object freshly read by Get<T> has.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Overwrites every mapped column of the row whose [artigo] equals objT.artigo. The code
        /// appears only in the WHERE clause and cannot be changed here; editing objT.artigo targets
        /// a different row instead. The affected-row count is not read, so if no row has that code,
        /// nothing changes and no error is raised. Like Insert, it leaves [seccao] alone and needs
        /// a non-null objT.seccao.
        /// </summary>
        public static void Update(this Artigo objT, symeNex.Models.SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The SET list mirrors Insert's column list without [artigo]. When a column is
                // added, both statements and the read lists in Get<T> and GetList must change
                // together.
                cmd.CommandText = "UPDATE [" + datatrabalho_.ano(2) + "artigos] SET [tipo] = @ptipo, [desig1] = @pdesig1, [desig2] = @pdesig2, [detalhes] = @pdetalhes, [pv1] = @ppv1" +
                                      ", [pv1nome] = @ppv1nome, [pv1dt] = @ppv1dt, [pv2] = @ppv2, [pv2nome] = @ppv2nome" +
                                      ", [pv2dt] = @ppv2dt, [pv3] = @ppv3, [pv3nome] = @ppv3nome, [pv3dt] = @ppv3dt" +
                                      ", [pv4] = @ppv4, [pv4nome] = @ppv4nome, [pv4dt] = @ppv4dt, [prc] = @pprc" +
                                      ", [cliva] = @pcliva, [cldesconto] = @pcldesconto, [clcomissao] = @pclcomissao" +
                                      ", [stomov] = @pstomov, [stomin] = @pstomin, [stomax] = @pstomax" +
                                      ", [familia] = @pfamilia, [seccao_id] = @pseccao_id" +
                                      ", [unimed] = @punimed, [granel] = @pgranel, [ftconv] = @pftconv, [pvpredef] = @ppvpredef" +
                                      ", [pcpredef] = @ppcpredef, [formula] = @pformula, [prazo] = @pprazo, [arm_id] = @parm_id" +
                                      ", [inventario] = @pinventario, [local] = @plocal, [divisao] = @pdivisao, [estante] = @pestante" +
                                      ", [comp] = @pcomp, [gestao] = @pgestao, [pais] = @ppais, [irs] = @pirs, [irstx] = @pirstx" +
                                      ", [situacao_id] = @psituacao_id, [sitdt] = @psitdt" +
                                      ", [situser] = @psituser, [sitmotivo] = @psitmotivo, [foto] = @pfoto" +
                                      ", [observ] = @pobserv, [art] = @part, [marca] = @pmarca" +
                                      ", [referencia] = @preferencia, [cor] = @pcor, [pele] = @ppele" +
                                      ", [pelecor] = @ppelecor, [salto] = @psalto, [sola] = @psola, [modelo] = @pmodelo" +
                                      ", [forma] = @pforma, [tamanho] = @ptamanho, [categoria] = @pcategoria" +
                                      ", [peso] = @ppeso, [cotado] = @pcotado, [cotacao] = @pcotacao, [cotacaodt] = @pcotacaodt" +
                                      ", [quilates] = @pquilates, [feitio] = @pfeitio, [colecao] = @pcolecao" +
                                      ", [website] = @pwebsite, [wsdestaque] = @pwsdestaque, [wssyncdt] = @pwssyncdt" +
                                      ", [posenabled] = @pposenabled, [entidade] = @pentidade, [consol] = @pconsol" +
                                      ", [barras] = @pbarras, [bartipo] = @pbartipo, [barppeso] = @pbarppeso" +
                                      ", [criado] = @pcriado, [alterado] = @palterado, [encfor] = @pencfor" +
                                      ", [encfordtue] = @pencfordtue, [encforpue] = @pencforpue, [enccli] = @penccli" +
                                      ", [encclidtue] = @pencclidtue, [encclipue] = @pencclipue, [suspenso] = @psuspenso" +
                                      ", [dtuc] = @pdtuc, [puc] = @ppuc, [pucliq] = @ppucliq, [dtuv] = @pdtuv" +
                                      ", [puv] = @ppuv, [puvliq] = @ppuvliq, [eiqt] = @peiqt, [eival] = @peival" +
                                      ", [etqt] = @petqt, [compqt] = @pcompqt, [compval] = @pcompval" +
                                      ", [compacuqt] = @pcompacuqt, [compacuval] = @pcompacuval, [vendqt] = @pvendqt" +
                                      ", [vendval] = @pvendval, [vendacuqt] = @pvendacuqt" +
                                      ", [vendacuval] = @pvendacuval, [cvend] = @pcvend, [cvendacu] = @pcvendacu" +
                                      ", [artsuspenso] = @partsuspenso, [artsuspdt] = @partsuspdt, [artsuspmot] = @partsuspmot WHERE [artigo] = @partigo";
                // @partigo is used only by the WHERE clause, to select the row to overwrite.
                cmd.Parameters.AddWithValue("@partigo", objT.artigo.toDBValue());
                cmd.Parameters.AddWithValue("@ptipo", objT.tipo_id.toDBValue());
                cmd.Parameters.AddWithValue("@pdesig1", objT.desig1.toDBValue());
                cmd.Parameters.AddWithValue("@pdesig2", objT.desig2.toDBValue());
                cmd.Parameters.AddWithValue("@pdetalhes", objT.detalhes.toDBValue());
                cmd.Parameters.AddWithValue("@ppv1", objT.pv1.toDBValue());
                cmd.Parameters.AddWithValue("@ppv1nome", objT.pv1nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppv1dt", objT.pv1dt.toDBDateTime());
                cmd.Parameters.AddWithValue("@ppv2", objT.pv2.toDBValue());
                cmd.Parameters.AddWithValue("@ppv2nome", objT.pv2nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppv2dt", objT.pv2dt.toDBDateTime());
                cmd.Parameters.AddWithValue("@ppv3", objT.pv3.toDBValue());
                cmd.Parameters.AddWithValue("@ppv3nome", objT.pv3nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppv3dt", objT.pv3dt.toDBDateTime());
                cmd.Parameters.AddWithValue("@ppv4", objT.pv4.toDBValue());
                cmd.Parameters.AddWithValue("@ppv4nome", objT.pv4nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppv4dt", objT.pv4dt.toDBDateTime());
                cmd.Parameters.AddWithValue("@pprc", objT.prc.toDBValue());
                cmd.Parameters.AddWithValue("@pcliva", objT.cliva.toDBValue());
                cmd.Parameters.AddWithValue("@pcldesconto", objT.cldesconto.toDBValue());
                cmd.Parameters.AddWithValue("@pclcomissao", objT.clcomissao.toDBValue());
                cmd.Parameters.AddWithValue("@pstomov", objT.stomov.toDBValue());
                cmd.Parameters.AddWithValue("@pstomin", objT.stomin.toDBValue());
                cmd.Parameters.AddWithValue("@pstomax", objT.stomax.toDBValue());
                cmd.Parameters.AddWithValue("@pfamilia", objT.familia.toDBValue());
                cmd.Parameters.AddWithValue("@pseccao_id", objT.seccao.id.toDBValue());
                cmd.Parameters.AddWithValue("@punimed", objT.unimed.toDBValue());
                cmd.Parameters.AddWithValue("@pgranel", objT.granel.toDBValue());
                cmd.Parameters.AddWithValue("@pftconv", objT.ftconv.toDBValue());
                cmd.Parameters.AddWithValue("@ppvpredef", objT.pvpredef.toDBValue());
                cmd.Parameters.AddWithValue("@ppcpredef", objT.pcpredef.toDBValue());
                cmd.Parameters.AddWithValue("@pformula", objT.formula.toDBValue());
                cmd.Parameters.AddWithValue("@pprazo", objT.prazo.toDBValue());
                cmd.Parameters.AddWithValue("@parm_id", objT.arm_id.toDBValue());
                cmd.Parameters.AddWithValue("@pinventario", objT.inventario.toDBValue());
                cmd.Parameters.AddWithValue("@plocal", objT.local.toDBValue());
                cmd.Parameters.AddWithValue("@pdivisao", objT.divisao.toDBValue());
                cmd.Parameters.AddWithValue("@pestante", objT.estante.toDBValue());
                cmd.Parameters.AddWithValue("@pcomp", objT.comp.toDBValue());
                cmd.Parameters.AddWithValue("@pgestao", objT.gestao.toDBValue());
                cmd.Parameters.AddWithValue("@ppais", objT.pais.toDBValue());
                cmd.Parameters.AddWithValue("@pirs", objT.irs.toDBValue());
                cmd.Parameters.AddWithValue("@pirstx", objT.irstx.toDBValue());
                cmd.Parameters.AddWithValue("@psituacao_id", objT.situacao_id.toDBValue());
                cmd.Parameters.AddWithValue("@psitdt", objT.sitdt.toDBDateTime());
                cmd.Parameters.AddWithValue("@psituser", objT.situser.toDBValue());
                cmd.Parameters.AddWithValue("@psitmotivo", objT.sitmotivo.toDBValue());
                cmd.Parameters.AddWithValue("@pfoto", objT.foto.toDBValue());
                cmd.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());
                cmd.Parameters.AddWithValue("@part", objT.art.toDBValue());
                cmd.Parameters.AddWithValue("@pmarca", objT.marca.toDBValue());
                cmd.Parameters.AddWithValue("@preferencia", objT.referencia.toDBValue());
                cmd.Parameters.AddWithValue("@pcor", objT.cor.toDBValue());
                cmd.Parameters.AddWithValue("@ppele", objT.pele.toDBValue());
                cmd.Parameters.AddWithValue("@ppelecor", objT.pelecor.toDBValue());
                cmd.Parameters.AddWithValue("@psalto", objT.salto.toDBValue());
                cmd.Parameters.AddWithValue("@psola", objT.sola.toDBValue());
                cmd.Parameters.AddWithValue("@pmodelo", objT.modelo.toDBValue());
                cmd.Parameters.AddWithValue("@pforma", objT.forma.toDBValue());
                cmd.Parameters.AddWithValue("@ptamanho", objT.tamanho.toDBValue());
                cmd.Parameters.AddWithValue("@pcategoria", objT.categoria.toDBValue());
                cmd.Parameters.AddWithValue("@ppeso", objT.peso.toDBValue());
                cmd.Parameters.AddWithValue("@pcotado", objT.cotado.toDBValue());
                cmd.Parameters.AddWithValue("@pcotacao", objT.cotacao.toDBValue());
                cmd.Parameters.AddWithValue("@pcotacaodt", objT.cotacaodt.toDBDateTime());
                cmd.Parameters.AddWithValue("@pquilates", objT.quilates.toDBValue());
                cmd.Parameters.AddWithValue("@pfeitio", objT.feitio.toDBValue());
                cmd.Parameters.AddWithValue("@pcolecao", objT.colecao.toDBValue());
                cmd.Parameters.AddWithValue("@pwebsite", objT.website.toDBValue());
                cmd.Parameters.AddWithValue("@pwsdestaque", objT.wsdestaque.toDBValue());
                cmd.Parameters.AddWithValue("@pwssyncdt", objT.wssyncdt.toDBDateTime());
                cmd.Parameters.AddWithValue("@pposenabled", objT.posenabled.toDBValue());
                cmd.Parameters.AddWithValue("@pentidade", objT.entidade.toDBValue());
                cmd.Parameters.AddWithValue("@pconsol", objT.consol.toDBValue());
                cmd.Parameters.AddWithValue("@pbarras", objT.barras.toDBValue());
                cmd.Parameters.AddWithValue("@pbartipo", objT.bartipo.toDBValue());
                cmd.Parameters.AddWithValue("@pbarppeso", objT.barppeso.toDBValue());
                cmd.Parameters.AddWithValue("@pcriado", objT.criado.toDBDateTime());
                cmd.Parameters.AddWithValue("@palterado", objT.alterado.toDBDateTime());
                cmd.Parameters.AddWithValue("@pencfor", objT.encfor.toDBValue());
                cmd.Parameters.AddWithValue("@pencfordtue", objT.encfordtue.toDBDateTime());
                cmd.Parameters.AddWithValue("@pencforpue", objT.encforpue.toDBValue());
                cmd.Parameters.AddWithValue("@penccli", objT.enccli.toDBValue());
                cmd.Parameters.AddWithValue("@pencclidtue", objT.encclidtue.toDBDateTime());
                cmd.Parameters.AddWithValue("@pencclipue", objT.encclipue.toDBValue());
                cmd.Parameters.AddWithValue("@psuspenso", objT.suspenso.toDBValue());
                cmd.Parameters.AddWithValue("@pdtuc", objT.dtuc.toDBDateTime());
                cmd.Parameters.AddWithValue("@ppuc", objT.puc.toDBValue());
                cmd.Parameters.AddWithValue("@ppucliq", objT.pucliq.toDBValue());
                cmd.Parameters.AddWithValue("@pdtuv", objT.dtuv.toDBDateTime());
                cmd.Parameters.AddWithValue("@ppuv", objT.puv.toDBValue());
                cmd.Parameters.AddWithValue("@ppuvliq", objT.puvliq.toDBValue());
                cmd.Parameters.AddWithValue("@peiqt", objT.eiqt.toDBValue());
                cmd.Parameters.AddWithValue("@peival", objT.eival.toDBValue());
                cmd.Parameters.AddWithValue("@petqt", objT.etqt.toDBValue());
                cmd.Parameters.AddWithValue("@pcompqt", objT.compqt.toDBValue());
                cmd.Parameters.AddWithValue("@pcompval", objT.compval.toDBValue());
                cmd.Parameters.AddWithValue("@pcompacuqt", objT.compacuqt.toDBValue());
                cmd.Parameters.AddWithValue("@pcompacuval", objT.compacuval.toDBValue());
                cmd.Parameters.AddWithValue("@pvendqt", objT.vendqt.toDBValue());
                cmd.Parameters.AddWithValue("@pvendval", objT.vendval.toDBValue());
                cmd.Parameters.AddWithValue("@pvendacuqt", objT.vendacuqt.toDBValue());
                cmd.Parameters.AddWithValue("@pvendacuval", objT.vendacuval.toDBValue());
                cmd.Parameters.AddWithValue("@pcvend", objT.cvend.toDBValue());
                cmd.Parameters.AddWithValue("@pcvendacu", objT.cvendacu.toDBValue());
                cmd.Parameters.AddWithValue("@partsuspenso", objT.artsuspenso.toDBValue());
                cmd.Parameters.AddWithValue("@partsuspdt", objT.artsuspdt.toDBDateTime());
                cmd.Parameters.AddWithValue("@partsuspmot", objT.artsuspmot.toDBValue());

                // If the statement throws, the exception leaves before the flags change, so
                // HasChanges still reports the unsaved edits.
                cmd.ExecuteNonQuery();

                // IsNew is not touched here. On the Save path it was already set to false by the
                // existence check.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Deletes the article row, then its barcode rows in the prefixed artigosbar table. Both
        /// statements run on one command inside the caller's transaction, so a rollback restores
        /// both. There is no HasErrors check, so an object with invalid fields can still be deleted
        /// as long as its code is set.
        /// </summary>
        public static void Delete(this Artigo objT, symeNex.Models.SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [" + datatrabalho_.ano(2) + "artigos] WHERE [artigo] = @partigo";
                // The code is bound as-is, without toDBValue. The same parameter object serves the
                // second statement too.
                cmd.Parameters.AddWithValue("@partigo", objT.artigo);
                cmd.ExecuteNonQuery();

                // Reusing cmd keeps the connection, the transaction and the @partigo parameter;
                // only the text changes. Both deletes therefore key on the same article code.
                cmd.CommandText = "DELETE FROM [" + datatrabalho_.ano(2) + "artigosbar] WHERE [artigo] = @partigo";
                cmd.Parameters["@partigo"].Value = objT.artigo;
                cmd.ExecuteNonQuery();

                // IsEditMode false marks the object as no longer backed by a row. IsNew is left as
                // it was.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Writes only the text column [seccao], the one Insert and Update skip, with codigo_. The
        /// row is keyed by the article code and the write runs inside the caller's transaction. It
        /// does not touch seccao_id, so the two columns are set independently: Save writes
        /// seccao_id and this method writes [seccao]. HasErrors is checked even though only one
        /// column is written.
        /// </summary>
        public static void UpdateSeccao(this Artigo objT, symeNex.Models.SqlConnectionTransaction connection_, DateTime datatrabalho_, string codigo_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // As with Update, no matching row means nothing changes and no error is raised.
                cmd.CommandText = "UPDATE [" + datatrabalho_.ano(2) + "artigos] SET [seccao] = @pseccao WHERE [artigo] = @partigo";
                cmd.Parameters.AddWithValue("@partigo", objT.artigo.toDBValue());
                cmd.Parameters.AddWithValue("@pseccao", codigo_.toDBValue());

                cmd.ExecuteNonQuery();

                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Runs the stored procedure izSP_STOARTBAR and stores the value it returns in objT.barras.
        /// It uses the caller's connection and transaction, so the procedure sees an article
        /// inserted earlier in that same transaction. The result is kept on the object only; saving
        /// it to the table is left to a later write.
        /// </summary>
        public static void AddBarraDefault(this Artigo objT, symeNex.Models.SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            // Skipped when the code is null or empty, when it is the literal "*", or when barras
            // already holds a value. Repeated calls therefore never replace an existing barcode.
            if (string.IsNullOrEmpty(objT.artigo) || objT.artigo == "*" || !string.IsNullOrEmpty(objT.barras)) return;
            
            connection_.Open();

            // This constructor sets the command text, connection and transaction in one step. The
            // transaction is required for the same SqlClient reason as in ExistsInTransaction.
            using (SqlCommand cmd = new SqlCommand("izSP_STOARTBAR", connection_.Connection, connection_.Transaction))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                // The procedure receives the full working DateTime, whereas the statements in this
                // class use only datatrabalho_.ano(2).
                cmd.Parameters.AddWithValue("@tDataTrab", datatrabalho_);

                // One InputOutput parameter carries the article code in and the procedure's result
                // out. Its declared NVarChar size of 20 limits the value to 20 characters in both
                // directions; a longer result is cut when read back.
                var p_artigo = new SqlParameter("@cArtigo", SqlDbType.NVarChar, 20);
                p_artigo.Value = objT.artigo;
                p_artigo.Direction = ParameterDirection.InputOutput;
                cmd.Parameters.Add(p_artigo);

                cmd.ExecuteNonQuery();

                // After ExecuteNonQuery the parameter's Value holds whatever the procedure left in
                // @cArtigo, and that value becomes the barcode.
                objT.barras = cmd.Parameters["@cArtigo"].Value.toString();
            }
        }
        /// <summary>
        /// Loads the barcode rows of this article into barraslist through
        /// ArtigoBarraService.GetList. Only the connection string is passed, not the transaction,
        /// so the read is not part of it. A null result becomes an empty list, so barraslist is
        /// never null after this call.
        /// </summary>
        public static void FillBarrasList(this Artigo objT, symeNex.Models.SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            // The filter passes the code through plicas, prefixes it with the column test, and
            // hands the whole text to GetList as its WHERE clause.
            objT.barraslist = new ObservableCollection<ArtigoBarra>(ArtigoBarraService.GetList(connection_.ConnectionString, datatrabalho_, "WHERE [artigo]=" + objT.artigo.plicas()) ?? new List<ArtigoBarra>());
        }
        /// <summary>
        /// Saves each barcode in barraslist through ArtigoBarraService.Save on the caller's
        /// transaction. A null list does nothing. Only entries present in the list are saved; rows
        /// missing from it are left as they are in the database.
        /// </summary>
        public static void SaveBarrasList(this Artigo objT, symeNex.Models.SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            if (objT.barraslist == null) return;
            foreach (var b in objT.barraslist)
            {
                // Every entry is pointed at the current article code. For example, an entry loaded
                // with artigo "A1" on an object whose artigo is now "A2" is saved under A2. Blank
                // and differing codes both end in the same assignment.
                if (string.IsNullOrWhiteSpace(b.artigo) || b.artigo != objT.artigo) b.artigo = objT.artigo;
                // Entries with a blank barcode are still pointed at the article above but are
                // never saved, so empty rows in the list do not reach the database.
                if (!string.IsNullOrWhiteSpace(b.barras)) ArtigoBarraService.Save(b, connection_, datatrabalho_);
            }
        }

        /// <summary>
        /// Returns stock that is never below zero. With real_ null it returns etqt alone; true
        /// subtracts suspenso; false also adds encfor and subtracts enccli. With etqt 10, suspenso
        /// 3, encfor 5 and enccli 8: null gives 10, true gives 7, and false gives 10 + 5 - (8 + 3)
        /// = 4. With enccli 20, false gives -8, which is clamped to 0.
        /// </summary>
        public static decimal GetExistenciaPossivel(this Artigo objT, bool? real_ = null)
        {
            decimal vel_qt = objT.etqt;
            if (real_ != null)
            {
                if (real_.Value)
                {
                    vel_qt = vel_qt - objT.suspenso;
                }
                else
                {
                    vel_qt = vel_qt + objT.encfor - (objT.enccli + objT.suspenso);
                }
            }
            // The clamp applies in all three modes. GetExistenciaReal and GetExistenciaFiticia
            // have no such clamp and can return negative values.
            if (vel_qt >= 0)
            {
                return vel_qt;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Recebe a quantidade a ser consumida somada ao suspenso e retorna a quantidade em etqt.
        /// </summary>
        public static decimal GetExistenciaReal(this Artigo objT, decimal _qt = 0, string _sinal = "-")
        {
            // Starts from etqt minus suspenso, then removes or adds _qt. Any _sinal other than the
            // exact string "-" adds, including null and "+". With etqt 10, suspenso 2 and _qt 3,
            // "-" gives 5 and "+" gives 11; _qt 0 returns 8 directly. The result is not clamped,
            // so consuming more than is available gives a negative number.
            if (_qt != 0)
            {
                if (_sinal == "-")
                {
                    return objT.etqt - objT.suspenso - _qt;
                }
                else
                {
                    return objT.etqt - objT.suspenso + _qt;
                }
            }
            return objT.etqt - objT.suspenso;
        }
        /// <summary>
        /// Same scheme as GetExistenciaReal, but it starts from etqt + encfor - (enccli +
        /// suspenso), the formula GetExistenciaPossivel uses for real_ false, and has no clamp.
        /// With etqt 10, encfor 5, enccli 8 and suspenso 3, the base is 4. Then _qt 6 with "-"
        /// gives -2, and any other _sinal gives 10.
        /// </summary>
        public static decimal GetExistenciaFiticia(this Artigo objT, decimal _qt = 0, string _sinal = "-")
        {
            // The _qt of zero branch gives the same value the signed branches would, just without
            // the sign test.
            if (_qt != 0)
            {
                if (_sinal == "-")
                {
                    return objT.etqt + objT.encfor - (objT.enccli + objT.suspenso) - _qt;
                }
                else
                {
                    return objT.etqt + objT.encfor - (objT.enccli + objT.suspenso) + _qt;
                }
            }
            return objT.etqt + objT.encfor - (objT.enccli + objT.suspenso);
        }
        /// <summary>
        /// Reads one productcategory value from artigostipo. That table name carries no prefix;
        /// rows are filtered by its [ano] column instead. A fresh SqlConnection is opened from
        /// connection_.ConnectionString, so although the transaction object is passed in, the query
        /// runs outside that transaction. With no matching row, ExecuteScalar returns null, and
        /// that null is handed to the toString helper.
        /// </summary>
        public static string GetProductCategory(symeNex.Models.SqlConnectionTransaction connection_, DateTime datatrabalho_, short artigotipo_)
        {
            using (SqlConnection conn = new SqlConnection(connection_.ConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT [productcategory] FROM [artigostipo]";
                    // Both filter values are concatenated into the text: ano(2) goes through
                    // plicas, and the short type goes through the toString helper.
                    cmd.CommandText += " WHERE [ano]=" + datatrabalho_.ano(2).plicas() + " AND [tipo]=" + artigotipo_.toString();
                    cmd.Parameters.AddWithValue("@partigo", artigotipo_);
                    return cmd.ExecuteScalar().toString();
                }
            }
        }

        /// <summary>
        /// Finds barcode rows through ArtigoBarraService.GetList, filtered on the [barras] column.
        /// It returns null when GetList returns null. With isunique_ true and more than one row, it
        /// throws. Otherwise it prefers the row whose barras equals barcode_ under C# ordinal
        /// comparison and falls back to the first row.
        /// </summary>
        public static ArtigoBarra GetCodigoFromBarCode(string connectionString_, DateTime datatrabalho_, string barcode_, bool isunique_ = false)
        {
            List<ArtigoBarra> lista = ArtigoBarraService.GetList(connectionString_, datatrabalho_, "WHERE [barras]=" + barcode_.plicas());
            if (lista == null) return null;
            // With isunique_ false, several matches are accepted and the selection below picks one
            // of them.
            if (lista.Count > 1 & isunique_) throw new Exception("Código de barras válido para vários artigos.");

            // SQL Server compares under the column's collation, which may ignore case or trailing
            // spaces, so rows that C# == treats as different can be returned. The exact match is
            // therefore tried first, with the first row as fallback. An empty list makes both
            // FirstOrDefault calls return null.
            return lista.FirstOrDefault(item => item.barras == barcode_) ?? lista.FirstOrDefault();
        }
        /// <summary>
        /// Reads every article matching an optional filter into plain Artigo objects, not a generic
        /// T as Get&lt;T&gt; does. It returns null rather than an empty list when nothing matches,
        /// so callers must check for null. where_ and order_ are appended verbatim after a space
        /// and must carry their own keywords, for example where_ "WHERE [familia]='X'" and order_
        /// "ORDER BY [desig1]".
        /// </summary>
        public static List<Artigo> GetList(string connectionString_, DateTime datatrabalho_, string where_ = null, string order_ = null)
        {
            List<Artigo> lista = null;

            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    // Same column list as Get<T>. A column added to Insert or Update also needs
                    // adding here and to the reads below.
                    cmd.CommandText = "SELECT [artigo], [tipo], [desig1], [desig2], [detalhes], [pv1]" +
                                           ", [pv1nome], [pv1dt], [pv2], [pv2nome], [pv2dt]" +
                                           ", [pv3], [pv3nome], [pv3dt], [pv4], [pv4nome], [pv4dt], [prc], [cliva]" +
                                           ", [cldesconto], [clcomissao], [stomov], [stomin]" +
                                           ", [stomax], [familia], [seccao_id], [unimed], [granel], [ftconv], [pvpredef]" +
                                           ", [pcpredef], [formula], [prazo], [arm_id], [inventario], [local], [divisao]" +
                                           ", [estante], [comp], [gestao], [pais], [irs], [irstx], [situacao_id], [sitdt]" +
                                           ", [situser], [sitmotivo], [foto], [observ], [art], [marca]" +
                                           ", [referencia], [cor], [pele], [pelecor], [salto]" +
                                           ", [sola], [modelo], [forma], [tamanho], [categoria], [peso]" +
                                           ", [cotado], [cotacao], [cotacaodt], [quilates], [feitio]" +
                                           ", [colecao], [website], [wsdestaque], [wssyncdt], [posenabled]" +
                                           ", [entidade], [consol], [barras], [bartipo]" +
                                           ", [barppeso], [criado], [alterado], [encfor]" +
                                           ", [encfordtue], [encforpue], [enccli], [encclidtue], [encclipue]" +
                                           ", [suspenso], [dtuc], [puc], [pucliq], [dtuv]" +
                                           ", [puv], [puvliq], [eiqt], [eival], [etqt]" +
                                           ", [compqt], [compval], [compacuqt], [compacuval]" +
                                           ", [vendqt], [vendval], [vendacuqt], [vendacuval]" +
                                           ", [cvend], [cvendacu], [artsuspenso], [artsuspdt]" +
                                           ", [artsuspmot], [seccao] FROM [" + datatrabalho_.ano(2) + "artigos]";
                    if (!string.IsNullOrEmpty(where_)) cmd.CommandText += " " + where_;
                    // order_ is appended after where_, so an order_ given alone still lands
                    // directly after the FROM clause, which is where ORDER BY belongs.
                    if (!string.IsNullOrEmpty(order_)) cmd.CommandText += " " + order_;
                    using (SqlDataReader sqlReader = cmd.ExecuteReader())
                    {
                        if (sqlReader != null && sqlReader.HasRows)
                        {
                            // The list is created only when rows exist; that is what makes the
                            // no-match result null.
                            lista = new List<Artigo>();
                            while (sqlReader.Read())
                            {
                                var item = new Artigo();
                                // Unlike Get<T>, text columns are read with GetString, which needs
                                // a character-typed column, and NULL becomes the empty string
                                // explicitly.
                                item.artigo = sqlReader.IsDBNull(sqlReader.GetOrdinal("artigo")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("artigo"));
                                item.tipo_id = sqlReader["tipo"].toShort();
                                item.desig1 = sqlReader.IsDBNull(sqlReader.GetOrdinal("desig1")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("desig1"));
                                item.desig2 = sqlReader.IsDBNull(sqlReader.GetOrdinal("desig2")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("desig2"));
                                item.detalhes = sqlReader.IsDBNull(sqlReader.GetOrdinal("detalhes")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("detalhes"));
                                item.pv1 = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv1")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("pv1"));
                                item.pv1nome = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv1nome")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("pv1nome"));
                                item.pv1dt = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv1dt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("pv1dt"));
                                item.pv2 = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv2")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("pv2"));
                                item.pv2nome = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv2nome")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("pv2nome"));
                                item.pv2dt = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv2dt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("pv2dt"));
                                item.pv3 = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv3")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("pv3"));
                                item.pv3nome = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv3nome")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("pv3nome"));
                                item.pv3dt = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv3dt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("pv3dt"));
                                item.pv4 = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv4")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("pv4"));
                                item.pv4nome = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv4nome")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("pv4nome"));
                                item.pv4dt = sqlReader.IsDBNull(sqlReader.GetOrdinal("pv4dt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("pv4dt"));
                                item.prc = sqlReader.IsDBNull(sqlReader.GetOrdinal("prc")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("prc"));
                                item.cliva = sqlReader.IsDBNull(sqlReader.GetOrdinal("cliva")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("cliva"));
                                item.cldesconto = sqlReader.IsDBNull(sqlReader.GetOrdinal("cldesconto")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("cldesconto"));
                                item.clcomissao = sqlReader.IsDBNull(sqlReader.GetOrdinal("clcomissao")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("clcomissao"));
                                item.stomov = sqlReader.IsDBNull(sqlReader.GetOrdinal("stomov")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("stomov"));
                                item.stomin = sqlReader.IsDBNull(sqlReader.GetOrdinal("stomin")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("stomin"));
                                item.stomax = sqlReader.IsDBNull(sqlReader.GetOrdinal("stomax")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("stomax"));
                                item.familia = sqlReader.IsDBNull(sqlReader.GetOrdinal("familia")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("familia"));
                                // The section lookup runs once per row while the reader is still
                                // open, so a list of N articles makes N extra SeccaoService.New
                                // calls.
                                item.seccao = SeccaoService.New<Seccao>(connectionString_, sqlReader["seccao_id"].toInt());
                                item.unimed = sqlReader.IsDBNull(sqlReader.GetOrdinal("unimed")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("unimed"));
                                item.granel = sqlReader.IsDBNull(sqlReader.GetOrdinal("granel")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("granel"));
                                item.ftconv = sqlReader.IsDBNull(sqlReader.GetOrdinal("ftconv")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("ftconv"));
                                item.pvpredef = sqlReader.IsDBNull(sqlReader.GetOrdinal("pvpredef")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("pvpredef"));
                                item.pcpredef = sqlReader.IsDBNull(sqlReader.GetOrdinal("pcpredef")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("pcpredef"));
                                item.formula = sqlReader.IsDBNull(sqlReader.GetOrdinal("formula")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("formula"));
                                item.prazo = sqlReader.IsDBNull(sqlReader.GetOrdinal("prazo")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("prazo"));
                                item.arm_id = sqlReader.IsDBNull(sqlReader.GetOrdinal("arm_id")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("arm_id"));
                                // Same -1 default for a NULL inventario as in Get<T>, so both
                                // reads agree.
                                item.inventario = sqlReader.IsDBNull(sqlReader.GetOrdinal("inventario")) ? (short)-1 : sqlReader.GetInt16(sqlReader.GetOrdinal("inventario"));
                                item.local = sqlReader.IsDBNull(sqlReader.GetOrdinal("local")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("local"));
                                item.divisao = sqlReader.IsDBNull(sqlReader.GetOrdinal("divisao")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("divisao"));
                                item.estante = sqlReader.IsDBNull(sqlReader.GetOrdinal("estante")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("estante"));
                                item.comp = sqlReader.IsDBNull(sqlReader.GetOrdinal("comp")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("comp"));
                                item.gestao = sqlReader.IsDBNull(sqlReader.GetOrdinal("gestao")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("gestao"));
                                item.pais = sqlReader.IsDBNull(sqlReader.GetOrdinal("pais")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("pais"));
                                item.irs = (!sqlReader.IsDBNull(sqlReader.GetOrdinal("irs")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("irs")) ? true : false);
                                item.irstx = sqlReader.IsDBNull(sqlReader.GetOrdinal("irstx")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("irstx"));
                                item.situacao_id = sqlReader.IsDBNull(sqlReader.GetOrdinal("situacao_id")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("situacao_id"));
                                item.sitdt = sqlReader.IsDBNull(sqlReader.GetOrdinal("sitdt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("sitdt"));
                                item.situser = sqlReader.IsDBNull(sqlReader.GetOrdinal("situser")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("situser"));
                                item.sitmotivo = sqlReader.IsDBNull(sqlReader.GetOrdinal("sitmotivo")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("sitmotivo"));
                                item.foto = sqlReader.IsDBNull(sqlReader.GetOrdinal("foto")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("foto"));
                                item.observ = sqlReader.IsDBNull(sqlReader.GetOrdinal("observ")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("observ"));
                                item.art = sqlReader.IsDBNull(sqlReader.GetOrdinal("art")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("art"));
                                item.marca = sqlReader.IsDBNull(sqlReader.GetOrdinal("marca")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("marca"));
                                item.referencia = sqlReader.IsDBNull(sqlReader.GetOrdinal("referencia")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("referencia"));
                                item.cor = sqlReader.IsDBNull(sqlReader.GetOrdinal("cor")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("cor"));
                                item.pele = sqlReader.IsDBNull(sqlReader.GetOrdinal("pele")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("pele"));
                                item.pelecor = sqlReader.IsDBNull(sqlReader.GetOrdinal("pelecor")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("pelecor"));
                                item.salto = sqlReader.IsDBNull(sqlReader.GetOrdinal("salto")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("salto"));
                                item.sola = sqlReader.IsDBNull(sqlReader.GetOrdinal("sola")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("sola"));
                                item.modelo = sqlReader.IsDBNull(sqlReader.GetOrdinal("modelo")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("modelo"));
                                item.forma = sqlReader.IsDBNull(sqlReader.GetOrdinal("forma")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("forma"));
                                item.tamanho = sqlReader.IsDBNull(sqlReader.GetOrdinal("tamanho")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("tamanho"));
                                item.categoria = sqlReader.IsDBNull(sqlReader.GetOrdinal("categoria")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("categoria"));
                                item.peso = sqlReader.IsDBNull(sqlReader.GetOrdinal("peso")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("peso"));
                                item.cotado = sqlReader.IsDBNull(sqlReader.GetOrdinal("cotado")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("cotado"));
                                item.cotacao = sqlReader.IsDBNull(sqlReader.GetOrdinal("cotacao")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("cotacao"));
                                item.cotacaodt = sqlReader.IsDBNull(sqlReader.GetOrdinal("cotacaodt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("cotacaodt"));
                                item.quilates = sqlReader.IsDBNull(sqlReader.GetOrdinal("quilates")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("quilates"));
                                item.feitio = sqlReader.IsDBNull(sqlReader.GetOrdinal("feitio")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("feitio"));
                                item.colecao = sqlReader.IsDBNull(sqlReader.GetOrdinal("colecao")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("colecao"));
                                item.website = sqlReader.IsDBNull(sqlReader.GetOrdinal("website")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("website"));
                                item.wsdestaque = sqlReader.IsDBNull(sqlReader.GetOrdinal("wsdestaque")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("wsdestaque"));
                                item.wssyncdt = sqlReader.IsDBNull(sqlReader.GetOrdinal("wssyncdt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("wssyncdt"));
                                item.posenabled = sqlReader.IsDBNull(sqlReader.GetOrdinal("posenabled")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("posenabled"));
                                item.entidade = sqlReader.IsDBNull(sqlReader.GetOrdinal("entidade")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("entidade"));
                                item.consol = sqlReader.IsDBNull(sqlReader.GetOrdinal("consol")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("consol"));
                                item.barras = sqlReader.IsDBNull(sqlReader.GetOrdinal("barras")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("barras"));
                                item.bartipo = sqlReader.IsDBNull(sqlReader.GetOrdinal("bartipo")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("bartipo"));
                                item.barppeso = (!sqlReader.IsDBNull(sqlReader.GetOrdinal("barppeso")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("barppeso")) ? true : false);
                                // Same read-time DateTime.Now substitute for a NULL criado as in
                                // Get<T>.
                                item.criado = sqlReader.IsDBNull(sqlReader.GetOrdinal("criado")) ? DateTime.Now : sqlReader.GetDateTime(sqlReader.GetOrdinal("criado"));
                                item.alterado = sqlReader.IsDBNull(sqlReader.GetOrdinal("alterado")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("alterado"));
                                item.encfor = sqlReader.IsDBNull(sqlReader.GetOrdinal("encfor")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("encfor"));
                                item.encfordtue = sqlReader.IsDBNull(sqlReader.GetOrdinal("encfordtue")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("encfordtue"));
                                item.encforpue = sqlReader.IsDBNull(sqlReader.GetOrdinal("encforpue")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("encforpue"));
                                item.enccli = sqlReader.IsDBNull(sqlReader.GetOrdinal("enccli")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("enccli"));
                                item.encclidtue = sqlReader.IsDBNull(sqlReader.GetOrdinal("encclidtue")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("encclidtue"));
                                item.encclipue = sqlReader.IsDBNull(sqlReader.GetOrdinal("encclipue")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("encclipue"));
                                item.suspenso = sqlReader.IsDBNull(sqlReader.GetOrdinal("suspenso")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("suspenso"));
                                item.dtuc = sqlReader.IsDBNull(sqlReader.GetOrdinal("dtuc")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("dtuc"));
                                item.puc = sqlReader.IsDBNull(sqlReader.GetOrdinal("puc")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("puc"));
                                item.pucliq = sqlReader.IsDBNull(sqlReader.GetOrdinal("pucliq")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("pucliq"));
                                item.dtuv = sqlReader.IsDBNull(sqlReader.GetOrdinal("dtuv")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("dtuv"));
                                item.puv = sqlReader.IsDBNull(sqlReader.GetOrdinal("puv")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("puv"));
                                item.puvliq = sqlReader.IsDBNull(sqlReader.GetOrdinal("puvliq")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("puvliq"));
                                item.eiqt = sqlReader.IsDBNull(sqlReader.GetOrdinal("eiqt")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("eiqt"));
                                item.eival = sqlReader.IsDBNull(sqlReader.GetOrdinal("eival")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("eival"));
                                item.etqt = sqlReader.IsDBNull(sqlReader.GetOrdinal("etqt")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("etqt"));
                                item.compqt = sqlReader.IsDBNull(sqlReader.GetOrdinal("compqt")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("compqt"));
                                item.compval = sqlReader.IsDBNull(sqlReader.GetOrdinal("compval")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("compval"));
                                item.compacuqt = sqlReader.IsDBNull(sqlReader.GetOrdinal("compacuqt")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("compacuqt"));
                                item.compacuval = sqlReader.IsDBNull(sqlReader.GetOrdinal("compacuval")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("compacuval"));
                                item.vendqt = sqlReader.IsDBNull(sqlReader.GetOrdinal("vendqt")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("vendqt"));
                                item.vendval = sqlReader.IsDBNull(sqlReader.GetOrdinal("vendval")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("vendval"));
                                item.vendacuqt = sqlReader.IsDBNull(sqlReader.GetOrdinal("vendacuqt")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("vendacuqt"));
                                item.vendacuval = sqlReader.IsDBNull(sqlReader.GetOrdinal("vendacuval")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("vendacuval"));
                                item.cvend = sqlReader.IsDBNull(sqlReader.GetOrdinal("cvend")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("cvend"));
                                item.cvendacu = sqlReader.IsDBNull(sqlReader.GetOrdinal("cvendacu")) ? 0.0M : sqlReader.GetDecimal(sqlReader.GetOrdinal("cvendacu"));
                                item.artsuspenso = (!sqlReader.IsDBNull(sqlReader.GetOrdinal("artsuspenso")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("artsuspenso")) ? true : false);
                                item.artsuspdt = sqlReader.IsDBNull(sqlReader.GetOrdinal("artsuspdt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("artsuspdt"));
                                item.artsuspmot = sqlReader.IsDBNull(sqlReader.GetOrdinal("artsuspmot")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("artsuspmot"));
                                // Each item gets the same persisted, unchanged flags as a Get<T>
                                // result before it is added to the list.
                                item.IsNew = false;
                                item.IsEditMode = true;
                                item.HasChanges = false;

                                lista.Add(item);
                            }
                        }
                    }
                }
            }

            // null when the query returned no rows.
            return lista;
        }

        public static string GetNovoCodigo(string connectionString_, DateTime datatrabalho_, bool primeiroDisponivel_ = true)
        {
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "izSP_STOARTCODNEW";
                    cmd.Parameters.AddWithValue("@tData", datatrabalho_);
                    cmd.Parameters.AddWithValue("@cArtCod", "");
                    cmd.Parameters.AddWithValue("@bFirstAvailable", primeiroDisponivel_);
                    // When the procedure returns no row, ExecuteScalar yields null, and the
                    // toString helper receives that null.
                    return cmd.ExecuteScalar().toString();
                }
            }
        }

        public static string CheckNovoCodigo(string connectionString_, DateTime datatrabalho_, string codigoArtigo_)
        {
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "izSP_STOARTCODNEW";
                    cmd.Parameters.AddWithValue("@tData", datatrabalho_);
                    cmd.Parameters.AddWithValue("@cArtCod", codigoArtigo_);
                    // AddWithValue with the literal 0 sends an int, while GetNovoCodigo passes a
                    // bool, which is sent as bit. SQL Server converts the int to the type the
                    // procedure declares for the parameter.
                    cmd.Parameters.AddWithValue("@bFirstAvailable", 0);
                    return cmd.ExecuteScalar().toString();
                }
            }
        }
    }
}
