/*
 * Reads and writes document lines stored in SQL Server tables whose name is GlobalHelper.ano for
 * the line's date followed by "doclin". Each line is addressed by its docid and linha pair.
 * Loading goes through Get, which returns one line flagged as stored and unchanged, or GetList,
 * which returns many lines filtered by caller-supplied clauses; New wraps Get and falls back to an
 * empty object. Writing goes through Save: a line with linha 0 is numbered as the current maximum
 * plus one, then an existence check inside the caller's transaction chooses Insert or Update. The
 * FillWith methods prefill price, tax, discount and commission fields from article, client,
 * supplier and vendor records, and share the discount, IVA and commission class codes between
 * them. Each of those methods rewrites only its own half of a code and then looks up the rate for
 * the combined code.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using symeNex.Helpers;
using symeNex.Enumerators;
using selneRix.Models;
using symeNex.Models;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Stateless helpers; most write and fill members are extension methods on DocumentoLinha, so
    /// callers write line.Save(tx) or line.FillWithCliente(cs). The queries written here each open
    /// their own SqlConnection, except ExistsInTransaction, Insert, Update and Delete, which run on
    /// the caller's SqlConnectionTransaction and its transaction.
    /// </summary>
    public static class DocumentoLinhaService
    {

        #region Inserir, Carregar, Gravar e Apagar registos

        /// <summary>
        /// Inicia um novo objecto do tipo DocumentoLinha
        /// Se o objecto já existir na base de dados obtém todos os campos da tabela DocumentoLinha, caso contrário o objecto é iniciado com campos predefinidos vazios
        /// </summary>
        /// <param name="docid_">Identificador do documento</param>
        /// <param name="linha_">Número da linha</param>
        /// <returns>Retorna um objecto do tipo DocumentoLinha</returns>
        public static DocumentoLinha New<T>(string connectionString_, DateTime datatrabalho_, Int32 docid_, Int32 linha_) where T : DocumentoLinha, new()
        {
            // Get returns null when the row is absent, when docid_ is 0 or negative and when the
            // connection string is blank. Each of those cases falls through to a fresh T whose
            // flags keep whatever its default constructor set.
            T objT = Get<T>(connectionString_, datatrabalho_, docid_, linha_);
            if (objT == null)
            {
                objT = new T();
            }
            // This is also set after a successful load, so a row read from the database has its
            // stored date replaced by datatrabalho_. Insert, Update and Delete pick their table
            // from data, so this value decides which table later writes target.
            objT.data = datatrabalho_;
            return objT;
        }

        /// <summary>
        /// Inicia um novo objecto do tipo DocumentoLinha preenchido com os dados do artigo
        /// </summary>
        /// <param name="_artigo">Artigo</param>
        /// <returns>Retorna um objecto do tipo DocumentoLinha</returns>
        public static DocumentoLinha Get<T>(string connectionString_, DateTime datatrabalho_, Artigo _artigo) where T : DocumentoLinha, new()
        {
            // A blank connection string yields null rather than an exception, and so does a null
            // article below; callers must check the result before using it.
            if (string.IsNullOrWhiteSpace(connectionString_)) return null;
            DocumentoLinha objT = null;
            if (_artigo != null)
            {
                // T is created with new(), so IsNew, IsEditMode and HasChanges keep the
                // constructor's values; unlike the loading Get, nothing here marks the object as
                // stored.
                objT = new T();
                objT.data = datatrabalho_;
                // Resolves to the Artigo overload of FillWithArtigo, which resets the article
                // fields, copies the article's price and classes, and throws if no IVA class
                // matches the combined ivacl code. This method can therefore throw even though it
                // returns null for bad input.
                FillWithArtigo(objT, connectionString_, _artigo);
            }
            return objT;
        }


        /// <summary>
        /// Obtém todos os campos da tabela DocumentoLinha para a linha indicada, caso esta não exista retorna null
        /// </summary>
        /// <param name="docid_">Identificador do documento</param>
        /// <param name="linha_">Número da linha</param>
        /// <returns>Retorna um objecto do tipo DocumentoLinha</returns>
        #region SQL Request

        public static T Get<T>(string connectionString_, DateTime datatrabalho_, Int32 docid_, Int32 linha_) where T : DocumentoLinha, new()
        {
            // docid_ must be positive. linha_ is not checked, so linha 0 finds no row unless one
            // is stored with that number, and null is returned.
            if (string.IsNullOrWhiteSpace(connectionString_) || docid_<=0) return null;
            // Stays null unless the reader has rows, which is how New detects a missing line.
            T objT = default(T);
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    // The table name is concatenated into the text, not bound:
                    // GlobalHelper.ano(datatrabalho_, 2) supplies the prefix in front of "doclin".
                    // The same docid and linha looked up with a different date can therefore read
                    // a different table. Only docid and linha are bound as parameters.
                    cmd.CommandText = "SELECT [id], [data], [docid], [obra_id], [mesa_id], [mesaconta], [linha], [linhatipo], [artigo], [desig1], [desig2], [quant], [preco], [iliquido], [desccl], [desccltx], [descclval], [desc1tx], [desc1val], [desc2tx], [desc2val], [desc3tx], [desc3val], [descvalor], [descfval], [arredval], [liquido], [ivasituacao], [cliva], [ivatx], [ivaval], [ivaimotivo], [irstx], [irsval], [vendedor], [comcl], [comtx], [comval], [unimed], [ftconv], [var1val], [var2val], [var3val], [varcalc], [ofertarazao], [custovenda], [pedidodt], [pedidoqt], [entregadt], [entregaqt], [faturadadt], [faturadaqt], [arme], [arms], [seccao_id], [docrefdt], [docrefid], [docreflin], [docref], [docrefob], [arttipo], [familia], [edicao], [validade], [fornecedor], [cliente], [cliobserv], [utilizador] FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "doclin] WHERE [docid] = @pdocid AND [linha] = @plinha";
                    cmd.Parameters.AddWithValue("@pdocid", docid_);
                    cmd.Parameters.AddWithValue("@plinha", linha_);
                    using (SqlDataReader myReader = cmd.ExecuteReader())
                    {
                        if (myReader != null)
                        {
                            // The object is created only when at least one row matches, so an
                            // unmatched key leaves objT null.
                            if (myReader.HasRows)
                            {
                                objT = new T();
                                // If several rows share docid and linha, each is read in turn into
                                // the same object, so the fields of the last row win.
                                while (myReader.Read())
                                {  
                                    // Numeric and date columns are tested with IsDBNull first.
                                    // NULL integers and decimals become 0, NULL nullable dates
                                    // become null, and a NULL data falls back to datatrabalho_
                                    // instead of DateTime.MinValue.
                                    objT.id = myReader.IsDBNull(myReader.GetOrdinal("id")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("id"));
                                    objT.data = myReader.IsDBNull(myReader.GetOrdinal("data")) ? datatrabalho_ : myReader.GetDateTime(myReader.GetOrdinal("data"));
                                    objT.docid = myReader.IsDBNull(myReader.GetOrdinal("docid")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("docid"));
                                    objT.linha = myReader.IsDBNull(myReader.GetOrdinal("linha")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("linha"));
                                    // String columns go through GlobalHelper.toString on the raw
                                    // value instead of GetString, so no IsDBNull check is written
                                    // here for them.
                                    objT.linhatipo = GlobalHelper.toString(myReader["linhatipo"]);
                                    objT.artigo = GlobalHelper.toString(myReader["artigo"]);
                                    objT.desig1 = GlobalHelper.toString(myReader["desig1"]);
                                    objT.desig2 = GlobalHelper.toString(myReader["desig2"]);
                                    objT.quant = myReader.IsDBNull(myReader.GetOrdinal("quant")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("quant"));
                                    objT.preco = myReader.IsDBNull(myReader.GetOrdinal("preco")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("preco"));
                                    objT.iliquido = myReader.IsDBNull(myReader.GetOrdinal("iliquido")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("iliquido"));
                                    objT.desccl = GlobalHelper.toString(myReader["desccl"]);
                                    objT.desccltx = myReader.IsDBNull(myReader.GetOrdinal("desccltx")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("desccltx"));
                                    objT.descclval = myReader.IsDBNull(myReader.GetOrdinal("descclval")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("descclval"));
                                    objT.desc1tx = myReader.IsDBNull(myReader.GetOrdinal("desc1tx")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("desc1tx"));
                                    objT.desc1val = myReader.IsDBNull(myReader.GetOrdinal("desc1val")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("desc1val"));
                                    objT.desc2tx = myReader.IsDBNull(myReader.GetOrdinal("desc2tx")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("desc2tx"));
                                    objT.desc2val = myReader.IsDBNull(myReader.GetOrdinal("desc2val")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("desc2val"));
                                    objT.desc3tx = myReader.IsDBNull(myReader.GetOrdinal("desc3tx")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("desc3tx"));
                                    objT.desc3val = myReader.IsDBNull(myReader.GetOrdinal("desc3val")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("desc3val"));
                                    objT.descvalor = myReader.IsDBNull(myReader.GetOrdinal("descvalor")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("descvalor"));
                                    objT.descfval = myReader.IsDBNull(myReader.GetOrdinal("descfval")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("descfval"));
                                    objT.arredval = myReader.IsDBNull(myReader.GetOrdinal("arredval")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("arredval"));
                                    objT.liquido = myReader.IsDBNull(myReader.GetOrdinal("liquido")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("liquido"));
                                    // Int16.Parse("0") gives 0 as a short, matching the type of
                                    // the non-null branch. GetInt16 does no conversion, so the
                                    // column has to be a SQL smallint for that branch to succeed.
                                    objT.ivasituacao = myReader.IsDBNull(myReader.GetOrdinal("ivasituacao")) ? Int16.Parse("0") : myReader.GetInt16(myReader.GetOrdinal("ivasituacao"));
                                    // The database column is cliva while the property is ivacl;
                                    // Insert and Update map it back the same way through @pcliva.
                                    objT.ivacl = GlobalHelper.toString(myReader["cliva"]);
                                    objT.ivatx = myReader.IsDBNull(myReader.GetOrdinal("ivatx")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("ivatx"));
                                    objT.ivaval = myReader.IsDBNull(myReader.GetOrdinal("ivaval")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("ivaval"));
                                    objT.ivaimotivo = GlobalHelper.toString(myReader["ivaimotivo"]);
                                    objT.irstx = myReader.IsDBNull(myReader.GetOrdinal("irstx")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("irstx"));
                                    objT.irsval = myReader.IsDBNull(myReader.GetOrdinal("irsval")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("irsval"));
                                    objT.vendedor = GlobalHelper.toString(myReader["vendedor"]);
                                    objT.comcl = GlobalHelper.toString(myReader["comcl"]);
                                    objT.comtx = myReader.IsDBNull(myReader.GetOrdinal("comtx")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("comtx"));
                                    objT.comval = myReader.IsDBNull(myReader.GetOrdinal("comval")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("comval"));
                                    objT.unimed = GlobalHelper.toString(myReader["unimed"]);
                                    objT.ftconv = myReader.IsDBNull(myReader.GetOrdinal("ftconv")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("ftconv"));
                                    objT.var1val = myReader.IsDBNull(myReader.GetOrdinal("var1val")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("var1val"));
                                    objT.var2val = myReader.IsDBNull(myReader.GetOrdinal("var2val")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("var2val"));
                                    objT.var3val = myReader.IsDBNull(myReader.GetOrdinal("var3val")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("var3val"));
                                    objT.varcalc = GlobalHelper.toString(myReader["varcalc"]);
                                    objT.ofertarazao = GlobalHelper.toString(myReader["ofertarazao"]);
                                    objT.custovenda = myReader.IsDBNull(myReader.GetOrdinal("custovenda")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("custovenda"));
                                    // The order, delivery, invoice, reference and validity dates
                                    // are nullable on the object, so a NULL column stays null
                                    // instead of getting a default date. Insert and Update send
                                    // these dates through toDBDateTime.
                                    objT.pedidodt = myReader.IsDBNull(myReader.GetOrdinal("pedidodt")) ? (DateTime?)null : myReader.GetDateTime(myReader.GetOrdinal("pedidodt"));
                                    objT.pedidoqt = myReader.IsDBNull(myReader.GetOrdinal("pedidoqt")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("pedidoqt"));
                                    objT.entregadt = myReader.IsDBNull(myReader.GetOrdinal("entregadt")) ? (DateTime?)null : myReader.GetDateTime(myReader.GetOrdinal("entregadt"));
                                    objT.entregaqt = myReader.IsDBNull(myReader.GetOrdinal("entregaqt")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("entregaqt"));
                                    objT.faturadadt = myReader.IsDBNull(myReader.GetOrdinal("faturadadt")) ? (DateTime?)null : myReader.GetDateTime(myReader.GetOrdinal("faturadadt"));
                                    objT.faturadaqt = myReader.IsDBNull(myReader.GetOrdinal("faturadaqt")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("faturadaqt"));
                                    objT.arme = GlobalHelper.toString(myReader["arme"]);
                                    objT.arms = GlobalHelper.toString(myReader["arms"]);
                                    objT.seccao_id = myReader.IsDBNull(myReader.GetOrdinal("seccao_id")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("seccao_id"));
                                    objT.obra_id = myReader.IsDBNull(myReader.GetOrdinal("obra_id")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("obra_id"));
                                    objT.mesa_id = myReader.IsDBNull(myReader.GetOrdinal("mesa_id")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("mesa_id"));
                                    objT.mesaconta = myReader.IsDBNull(myReader.GetOrdinal("mesaconta")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("mesaconta"));
                                    objT.docrefdt = myReader.IsDBNull(myReader.GetOrdinal("docrefdt")) ? (DateTime?)null : myReader.GetDateTime(myReader.GetOrdinal("docrefdt"));
                                    objT.docrefid = myReader.IsDBNull(myReader.GetOrdinal("docrefid")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("docrefid"));
                                    objT.docreflin = myReader.IsDBNull(myReader.GetOrdinal("docreflin")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("docreflin"));
                                    objT.docref = GlobalHelper.toString(myReader["docref"]);
                                    objT.docrefob = GlobalHelper.toString(myReader["docrefob"]);
                                    // The article type is loaded by a further call to
                                    // ArtigoTipoService.New with the stored id while this reader
                                    // is still open. Insert and Update write back only its id.
                                    objT.arttipo = ArtigoTipoService.New<ArtigoTipo>(connectionString_, datatrabalho_, GlobalHelper.toInt(myReader["arttipo"]));
                                    objT.familia = GlobalHelper.toString(myReader["familia"]);
                                    objT.edicao = GlobalHelper.toString(myReader["edicao"]);
                                    objT.validade = myReader.IsDBNull(myReader.GetOrdinal("validade")) ? (DateTime?)null : myReader.GetDateTime(myReader.GetOrdinal("validade"));
                                    objT.fornecedor = GlobalHelper.toString(myReader["fornecedor"]);
                                    objT.cliente = GlobalHelper.toString(myReader["cliente"]);
                                    objT.cliobserv = GlobalHelper.toString(myReader["cliobserv"]);
                                    objT.utilizador = GlobalHelper.toString(myReader["utilizador"]);

                                    // These flags mark the object as an existing, unmodified
                                    // record. Save does not rely on IsNew; it recomputes it from
                                    // the database before writing.
                                    objT.IsNew = false;
                                    objT.IsEditMode = true;
                                    objT.HasChanges = false;
                                }
                            }
                            // The enclosing using also closes the reader when it is disposed, so
                            // this explicit Close only closes it a little earlier.
                            myReader.Close();
                        }
                    }
                }
            }
            // Returns null for a missing row or rejected input; otherwise returns a populated
            // object with IsNew false.
            return objT;
        }
        #endregion

        /// <summary>
        /// Verifica se o registo existe na base de dados
        /// </summary>
        /// <param name="docid_">Identificador do documento</param>
        /// <param name="linha_">Número da linha</param>
        #region SQL Request

        public static bool Exists(string connectionString_, DateTime datatrabalho_, Int32 docid_, Int32 linha_)
        {
            // Unlike Get there is no guard here. A blank connection string reaches SqlConnection
            // and fails there rather than returning false, and docid 0 is queried as given.
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;

                    // COUNT(*) always returns exactly one row, so ExecuteScalar always has a value
                    // here. Any count above zero, including duplicate rows, reads as true.
                    cmd.CommandText = "SELECT COUNT(*) AS NumReg FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "doclin] WHERE [docid] = @pdocid AND [linha] = @plinha";
                    cmd.Parameters.AddWithValue("@pdocid", docid_);
                    cmd.Parameters.AddWithValue("@plinha", linha_);
                    return (GlobalHelper.toInt(cmd.ExecuteScalar()) > 0);
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs the same check as Exists, but on the caller's connection and transaction, so rows
        /// inserted earlier in that still uncommitted transaction are counted too. Save relies on
        /// this: a second Save of the same docid and linha in one transaction becomes an Update,
        /// not a second Insert.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, DateTime datatrabalho_, Int32 docid_, Int32 linha_)
        {
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                // When the connection has a pending local transaction, a SqlCommand must be given
                // that transaction, or executing it raises an InvalidOperationException. Insert,
                // Update and Delete make the same assignment.
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) AS NumReg FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "doclin] WHERE [docid] = @pdocid AND [linha] = @plinha";
                cmd.Parameters.AddWithValue("@pdocid", docid_);
                cmd.Parameters.AddWithValue("@plinha", linha_);
                return (GlobalHelper.toInt(cmd.ExecuteScalar()) > 0);
            }
        }

        /// <summary>
        /// Guarda o objecto na base de dados
        /// </summary>
        #region SQL Request

        public static void Save(this DocumentoLinha objT_, SqlConnectionTransaction connection_)
        {
            // linha 0 means the line is not numbered yet. Numbering happens before the existence
            // check, so the chosen number is then tested inside the transaction like any other
            // key.
            if (objT_.linha == 0)
            {
                objT_.linha = LinhasCount(connection_.ConnectionString, objT_.data, objT_.docid) + 1;
            }
            // IsNew is overwritten from the database rather than taken from the object, so lines
            // built with New or FillWith and lines loaded with Get follow the same path. An
            // existing docid and linha is updated; anything else is inserted.
            objT_.IsNew = !ExistsInTransaction(connection_, objT_.data, objT_.docid, objT_.linha);
            if (objT_.IsNew)
            {
                objT_.Insert(connection_);
            }
            else
            {
                objT_.Update(connection_);
            }
        }

        /// <summary>
        /// Insere o objecto actual na base de dados como um novo registo
        /// </summary>
        public static void Insert(this DocumentoLinha objT_, SqlConnectionTransaction connection_)
        {
            // Precondition: data, docid and linha must already be set. data picks the table and
            // linha is not assigned here, so calling Insert directly with linha 0 stores a line
            // numbered 0; Save numbers the line first.
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                // The INSERT and SELECT @@IDENTITY run as one batch on the same connection, and
                // ExecuteScalar returns the identity value produced in that session. The column
                // list leaves out id, which comes from that identity, but includes every other
                // column that Get reads.
                cmd.CommandText = "INSERT INTO [" + GlobalHelper.ano(objT_.data, 2) + "doclin] ([data], [docid], [linha], [linhatipo], [artigo], [desig1], [desig2], [quant], [preco], [iliquido], [desccl], [desccltx], [descclval], [desc1tx], [desc1val], [desc2tx], [desc2val], [desc3tx], [desc3val], [descvalor], [descfval], [arredval], [liquido], [ivasituacao], [cliva], [ivatx], [ivaval], [ivaimotivo], [irstx], [irsval], [vendedor], [comcl], [comtx], [comval], [unimed], [ftconv], [var1val], [var2val], [var3val], [varcalc], [ofertarazao], [custovenda], [pedidodt], [pedidoqt], [entregadt], [entregaqt], [faturadadt], [faturadaqt], [arme], [arms], [mesa_id], [mesaconta], [obra_id], [seccao_id], [docrefdt], [docrefid], [docreflin], [docref], [docrefob], [arttipo], [familia], [edicao], [validade], [fornecedor], [cliente], [cliobserv], [utilizador]) "
                                + "VALUES (@pdata, @pdocid, @plinha, @plinhatipo, @partigo, @pdesig1, @pdesig2, @pquant, @ppreco, @piliquido, @pdesccl, @pdesccltx, @pdescclval, @pdesc1tx, @pdesc1val, @pdesc2tx, @pdesc2val, @pdesc3tx, @pdesc3val, @pdescvalor, @pdescfval, @parredval, @pliquido, @pivasituacao, @pcliva, @pivatx, @pivaval, @pivaimotivo, @pirstx, @pirsval, @pvendedor, @pcomcl, @pcomtx, @pcomval, @punimed, @pftconv, @pvar1val, @pvar2val, @pvar3val, @pvarcalc, @pofertarazao, @pcustovenda, @ppedidodt, @ppedidoqt, @pentregadt, @pentregaqt, @pfaturadadt, @pfaturadaqt, @parme, @parms, @pmesa_id, @pmesaconta, @pobra_id, @pseccao_id, @pdocrefdt, @pdocrefid, @pdocreflin, @pdocref, @pdocrefob, @parttipo, @pfamilia, @pedicao, @pvalidade, @pfornecedor, @pcliente, @pcliobserv, @putilizador)"
                                + " SELECT @@IDENTITY";
                // Parameters are bound by name, so their order here does not need to match the
                // column list. Any @p name in the SQL without a matching AddWithValue makes the
                // command fail when it executes.
                cmd.Parameters.AddWithValue("@pdata", objT_.data);
                cmd.Parameters.AddWithValue("@pivasituacao", objT_.ivasituacao);
                // ivaimotivo goes through toDBValue and the nullable dates through toDBDateTime
                // before binding; the other strings and numbers are passed as they are.
                cmd.Parameters.AddWithValue("@pivaimotivo", objT_.ivaimotivo.toDBValue());
                cmd.Parameters.AddWithValue("@pdocid", objT_.docid);
                cmd.Parameters.AddWithValue("@plinha", objT_.linha);
                cmd.Parameters.AddWithValue("@plinhatipo", objT_.linhatipo);
                cmd.Parameters.AddWithValue("@partigo", objT_.artigo);
                cmd.Parameters.AddWithValue("@pdesig1", objT_.desig1);
                cmd.Parameters.AddWithValue("@pdesig2", objT_.desig2);
                cmd.Parameters.AddWithValue("@pquant", objT_.quant);
                cmd.Parameters.AddWithValue("@ppreco", objT_.preco);
                cmd.Parameters.AddWithValue("@piliquido", objT_.iliquido);
                cmd.Parameters.AddWithValue("@pdesccl", objT_.desccl);
                cmd.Parameters.AddWithValue("@pdesccltx", objT_.desccltx);
                cmd.Parameters.AddWithValue("@pdescclval", objT_.descclval);
                cmd.Parameters.AddWithValue("@pdesc1tx", objT_.desc1tx);
                cmd.Parameters.AddWithValue("@pdesc1val", objT_.desc1val);
                cmd.Parameters.AddWithValue("@pdesc2tx", objT_.desc2tx);
                cmd.Parameters.AddWithValue("@pdesc2val", objT_.desc2val);
                cmd.Parameters.AddWithValue("@pdesc3tx", objT_.desc3tx);
                cmd.Parameters.AddWithValue("@pdesc3val", objT_.desc3val);
                cmd.Parameters.AddWithValue("@pdescvalor", objT_.descvalor);
                cmd.Parameters.AddWithValue("@pdescfval", objT_.descfval);
                cmd.Parameters.AddWithValue("@parredval", objT_.arredval);
                cmd.Parameters.AddWithValue("@pliquido", objT_.liquido);
                cmd.Parameters.AddWithValue("@pcliva", objT_.ivacl);
                cmd.Parameters.AddWithValue("@pivatx", objT_.ivatx);
                cmd.Parameters.AddWithValue("@pivaval", objT_.ivaval);
                cmd.Parameters.AddWithValue("@pirstx", objT_.irstx);
                cmd.Parameters.AddWithValue("@pirsval", objT_.irsval);
                cmd.Parameters.AddWithValue("@pvendedor", objT_.vendedor);
                cmd.Parameters.AddWithValue("@pcomcl", objT_.comcl);
                cmd.Parameters.AddWithValue("@pcomtx", objT_.comtx);
                cmd.Parameters.AddWithValue("@pcomval", objT_.comval);
                cmd.Parameters.AddWithValue("@punimed", objT_.unimed);
                cmd.Parameters.AddWithValue("@pftconv", objT_.ftconv);
                cmd.Parameters.AddWithValue("@pvar1val", objT_.var1val);
                cmd.Parameters.AddWithValue("@pvar2val", objT_.var2val);
                cmd.Parameters.AddWithValue("@pvar3val", objT_.var3val);
                cmd.Parameters.AddWithValue("@pvarcalc", objT_.varcalc);
                cmd.Parameters.AddWithValue("@pofertarazao", objT_.ofertarazao);
                cmd.Parameters.AddWithValue("@pcustovenda", objT_.custovenda);
                cmd.Parameters.AddWithValue("@ppedidodt", objT_.pedidodt.toDBDateTime());
                cmd.Parameters.AddWithValue("@ppedidoqt", objT_.pedidoqt);
                cmd.Parameters.AddWithValue("@pentregadt", objT_.entregadt.toDBDateTime());
                cmd.Parameters.AddWithValue("@pentregaqt", objT_.entregaqt);
                cmd.Parameters.AddWithValue("@pfaturadadt", objT_.faturadadt.toDBDateTime());
                cmd.Parameters.AddWithValue("@pfaturadaqt", objT_.faturadaqt);
                cmd.Parameters.AddWithValue("@parme", objT_.arme);
                cmd.Parameters.AddWithValue("@parms", objT_.arms);
                cmd.Parameters.AddWithValue("@pmesa_id", objT_.mesa_id);
                cmd.Parameters.AddWithValue("@pmesaconta", objT_.mesaconta);
                cmd.Parameters.AddWithValue("@pobra_id", objT_.obra_id);
                cmd.Parameters.AddWithValue("@pseccao_id", objT_.seccao_id);
                cmd.Parameters.AddWithValue("@pdocrefdt", objT_.docrefdt.toDBDateTime());
                cmd.Parameters.AddWithValue("@pdocrefid", objT_.docrefid);
                cmd.Parameters.AddWithValue("@pdocreflin", objT_.docreflin);
                cmd.Parameters.AddWithValue("@pdocref", objT_.docref);
                cmd.Parameters.AddWithValue("@pdocrefob", objT_.docrefob);
                // Only the id of arttipo is stored. A null arttipo throws a NullReferenceException
                // here, before the command runs; Update reads arttipo.id the same way.
                cmd.Parameters.AddWithValue("@parttipo", objT_.arttipo.id);
                cmd.Parameters.AddWithValue("@pfamilia", objT_.familia);
                cmd.Parameters.AddWithValue("@pedicao", objT_.edicao);
                cmd.Parameters.AddWithValue("@pvalidade", objT_.validade.toDBDateTime());
                cmd.Parameters.AddWithValue("@pfornecedor", objT_.fornecedor);
                cmd.Parameters.AddWithValue("@pcliente", objT_.cliente);
                cmd.Parameters.AddWithValue("@pcliobserv", objT_.cliobserv);
                cmd.Parameters.AddWithValue("@putilizador", objT_.utilizador);

                // The identity returned by SELECT @@IDENTITY becomes the object's id. IsNew is
                // left as Save set it.
                objT_.id = GlobalHelper.toInt(cmd.ExecuteScalar());
                // HasChanges is cleared only after the row is written. If ExecuteScalar throws,
                // the flag and id keep their previous values.
                objT_.HasChanges = false;
            }
        }

        /// <summary>
        /// Actualiza o objecto actual na base de dados, este deve ser previamente criado com a opção New() ou Get()
        /// </summary>

        public static void Update(this DocumentoLinha objT_, SqlConnectionTransaction connection_)
        {
            // Updates by docid and linha, never by id, so the row changed is the one those two
            // fields name at call time. The table is chosen from data, so changing data after
            // loading sends the UPDATE to the table for the new date.
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                // SET covers the descriptive, price, tax, discount, commission and reference
                // columns. data, docid and linha form the key and are not changed. ivasituacao and
                // ivaimotivo are also absent from the SET list, so those two columns keep the
                // values Insert wrote.
                cmd.CommandText = "UPDATE [" + GlobalHelper.ano(objT_.data, 2) + "doclin] SET [linhatipo] = @plinhatipo, [artigo] = @partigo, [desig1] = @pdesig1, [desig2] = @pdesig2, [quant] = @pquant, [preco] = @ppreco, [iliquido] = @piliquido, [desccl] = @pdesccl, [desccltx] = @pdesccltx, [descclval] = @pdescclval, [desc1tx] = @pdesc1tx, [desc1val] = @pdesc1val, [desc2tx] = @pdesc2tx, [desc2val] = @pdesc2val, [desc3tx] = @pdesc3tx, [desc3val] = @pdesc3val, [descvalor] = @pdescvalor, [descfval] = @pdescfval, [arredval] = @parredval, [liquido] = @pliquido, [cliva] = @pcliva, [ivatx] = @pivatx, [ivaval] = @pivaval, [irstx] = @pirstx, [irsval] = @pirsval, [vendedor] = @pvendedor, [comcl] = @pcomcl, [comtx] = @pcomtx, [comval] = @pcomval, [unimed] = @punimed, [ftconv] = @pftconv, [var1val] = @pvar1val, [var2val] = @pvar2val, [var3val] = @pvar3val, [varcalc] = @pvarcalc, [ofertarazao] = @pofertarazao, [custovenda] = @pcustovenda, [pedidodt] = @ppedidodt, [pedidoqt] = @ppedidoqt, [entregadt] = @pentregadt, [entregaqt] = @pentregaqt, [faturadadt] = @pfaturadadt, [faturadaqt] = @pfaturadaqt, [arme] = @parme, [arms] = @parms, [mesa_id] = @pmesa_id, [mesaconta] = @pmesaconta, [obra_id] = @pobra_id, [seccao_id] = @pseccao_id, [docrefdt] = @pdocrefdt, [docrefid] = @pdocrefid, [docreflin] = @pdocreflin, [docref] = @pdocref, [docrefob] = @pdocrefob, [arttipo] = @parttipo, [familia] = @pfamilia, [edicao] = @pedicao, [validade] = @pvalidade, [fornecedor] = @pfornecedor, [cliente] = @pcliente, [cliobserv] = @pcliobserv, [utilizador] = @putilizador WHERE [docid] = @pdocid AND [linha] = @plinha";
                cmd.Parameters.AddWithValue("@pdocid", objT_.docid);
                cmd.Parameters.AddWithValue("@plinha", objT_.linha);
                cmd.Parameters.AddWithValue("@plinhatipo", objT_.linhatipo);
                cmd.Parameters.AddWithValue("@partigo", objT_.artigo);
                cmd.Parameters.AddWithValue("@pdesig1", objT_.desig1);
                cmd.Parameters.AddWithValue("@pdesig2", objT_.desig2);
                cmd.Parameters.AddWithValue("@pquant", objT_.quant);
                cmd.Parameters.AddWithValue("@ppreco", objT_.preco);
                cmd.Parameters.AddWithValue("@piliquido", objT_.iliquido);
                cmd.Parameters.AddWithValue("@pdesccl", objT_.desccl);
                cmd.Parameters.AddWithValue("@pdesccltx", objT_.desccltx);
                cmd.Parameters.AddWithValue("@pdescclval", objT_.descclval);
                cmd.Parameters.AddWithValue("@pdesc1tx", objT_.desc1tx);
                cmd.Parameters.AddWithValue("@pdesc1val", objT_.desc1val);
                cmd.Parameters.AddWithValue("@pdesc2tx", objT_.desc2tx);
                cmd.Parameters.AddWithValue("@pdesc2val", objT_.desc2val);
                cmd.Parameters.AddWithValue("@pdesc3tx", objT_.desc3tx);
                cmd.Parameters.AddWithValue("@pdesc3val", objT_.desc3val);
                cmd.Parameters.AddWithValue("@pdescvalor", objT_.descvalor);
                cmd.Parameters.AddWithValue("@pdescfval", objT_.descfval);
                cmd.Parameters.AddWithValue("@parredval", objT_.arredval);
                cmd.Parameters.AddWithValue("@pliquido", objT_.liquido);
                cmd.Parameters.AddWithValue("@pcliva", objT_.ivacl);
                cmd.Parameters.AddWithValue("@pivatx", objT_.ivatx);
                cmd.Parameters.AddWithValue("@pivaval", objT_.ivaval);
                cmd.Parameters.AddWithValue("@pirstx", objT_.irstx);
                cmd.Parameters.AddWithValue("@pirsval", objT_.irsval);
                cmd.Parameters.AddWithValue("@pvendedor", objT_.vendedor);
                cmd.Parameters.AddWithValue("@pcomcl", objT_.comcl);
                cmd.Parameters.AddWithValue("@pcomtx", objT_.comtx);
                cmd.Parameters.AddWithValue("@pcomval", objT_.comval);
                cmd.Parameters.AddWithValue("@punimed", objT_.unimed);
                cmd.Parameters.AddWithValue("@pftconv", objT_.ftconv);
                cmd.Parameters.AddWithValue("@pvar1val", objT_.var1val);
                cmd.Parameters.AddWithValue("@pvar2val", objT_.var2val);
                cmd.Parameters.AddWithValue("@pvar3val", objT_.var3val);
                cmd.Parameters.AddWithValue("@pvarcalc", objT_.varcalc);
                cmd.Parameters.AddWithValue("@pofertarazao", objT_.ofertarazao);
                cmd.Parameters.AddWithValue("@pcustovenda", objT_.custovenda);
                cmd.Parameters.AddWithValue("@ppedidodt", objT_.pedidodt.toDBDateTime());
                cmd.Parameters.AddWithValue("@ppedidoqt", objT_.pedidoqt);
                cmd.Parameters.AddWithValue("@pentregadt", objT_.entregadt.toDBDateTime());
                cmd.Parameters.AddWithValue("@pentregaqt", objT_.entregaqt);
                cmd.Parameters.AddWithValue("@pfaturadadt", objT_.faturadadt.toDBDateTime());
                cmd.Parameters.AddWithValue("@pfaturadaqt", objT_.faturadaqt);
                cmd.Parameters.AddWithValue("@parme", objT_.arme);
                cmd.Parameters.AddWithValue("@parms", objT_.arms);
                cmd.Parameters.AddWithValue("@pmesa_id", objT_.mesa_id);
                cmd.Parameters.AddWithValue("@pmesaconta", objT_.mesaconta);
                cmd.Parameters.AddWithValue("@pobra_id", objT_.obra_id);
                cmd.Parameters.AddWithValue("@pseccao_id", objT_.seccao_id);
                cmd.Parameters.AddWithValue("@pdocrefdt", objT_.docrefdt.toDBDateTime());
                cmd.Parameters.AddWithValue("@pdocrefid", objT_.docrefid);
                cmd.Parameters.AddWithValue("@pdocreflin", objT_.docreflin);
                cmd.Parameters.AddWithValue("@pdocref", objT_.docref);
                cmd.Parameters.AddWithValue("@pdocrefob", objT_.docrefob);
                cmd.Parameters.AddWithValue("@parttipo", objT_.arttipo.id);
                cmd.Parameters.AddWithValue("@pfamilia", objT_.familia);
                cmd.Parameters.AddWithValue("@pedicao", objT_.edicao);
                cmd.Parameters.AddWithValue("@pvalidade", objT_.validade.toDBDateTime());
                cmd.Parameters.AddWithValue("@pfornecedor", objT_.fornecedor);
                cmd.Parameters.AddWithValue("@pcliente", objT_.cliente);
                cmd.Parameters.AddWithValue("@pcliobserv", objT_.cliobserv);
                cmd.Parameters.AddWithValue("@putilizador", objT_.utilizador);

                // The affected-row count is discarded, so a docid and linha with no row updates
                // nothing and raises no error. Save avoids this case by checking existence first.
                cmd.ExecuteNonQuery();
                objT_.HasChanges = false;
            }
        }

        /// <summary>
        /// Apaga o objecto actual da base de dados, este deve ser previamente criado com a opção New() ou Get()
        /// </summary>

        public static void Delete(this DocumentoLinha objT_, SqlConnectionTransaction connection_)
        {
            // Deletes every row with this docid and linha in the table chosen from data. The
            // object itself keeps all its field values.
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                cmd.CommandText = "DELETE FROM [" + GlobalHelper.ano(objT_.data, 2) + "doclin] WHERE [docid] = @pdocid AND [linha] = @plinha";
                cmd.Parameters.AddWithValue("@pdocid", objT_.docid);
                cmd.Parameters.AddWithValue("@plinha", objT_.linha);
                cmd.ExecuteNonQuery();
                // Clearing HasChanges does not mark the object as deleted, and IsNew is unchanged.
                // A later Save would check existence, find no row and insert the line again.
                objT_.HasChanges = false;
            }
        }
        #endregion Inserir, Carregar, Gravar e Apagar registos

        #endregion

        #region Outros métodos
        /// <summary>
        /// Retorna o número máximo de linhas inseridas no documento
        /// </summary>

        #region SQL Request
        public static int LinhasCount(string connectionString_, DateTime datatrabalho_, int docid_)
        {
            // Opens its own connection, so it runs outside any transaction the caller holds.
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;

                    cmd.CommandText = "SELECT MAX([linha]) FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "doclin] (NOLOCK) WHERE [docid] = @pdocid";
                    cmd.Parameters.AddWithValue("@pdocid", docid_);
                    return GlobalHelper.toInt(cmd.ExecuteScalar());
                }
            }
        }
        #endregion

        /// <summary>
        /// Retorna o número máximo de linhas inseridas no documento
        /// </summary>
        #region SQL Request
        public static int LinhasCount(this DocumentoLinha objT_, string connectionString_, DateTime datatrabalho_)
        {
            // Extension form for an existing line. It uses the line's docid with the connection
            // string and date passed in, not the line's own data.
            return LinhasCount(connectionString_, datatrabalho_, objT_.docid);
        }
        #endregion
        #endregion

        #region Métodos auxiliares

        /// <summary>
        /// Preenche os campos do objeto DocumentoLinha com os dados do ArtigoDados e caso estes não existam preenche com valores predefinidos
        /// </summary>
        #region SQL Request

        public static Artigo FillWithArtigo(this DocumentoLinha objT_, string connectionString_, string artigo_, Precos precosRef_ = Precos.pv1)
        {
            // The article is loaded using the line's data, so data must be set before filling; the
            // true flag is passed to ArtigoService.Get unchanged.
            Artigo artigoDados = ArtigoService.Get<Artigo>(connectionString_, objT_.data, artigo_, true);
            // When no article is found, the line is left completely untouched, including its IVA
            // rate. Only the Artigo overload resets fields and looks up IVA.
            if (artigoDados != null)
            {
                objT_.FillWithArtigo(connectionString_, artigoDados, precosRef_);
            }
            // Returns the loaded article, or null when the code was not found, so callers can tell
            // whether the fill happened.
            return artigoDados;
        }
        #endregion

        /// <summary>
        /// Preenche os campos do objeto DocumentoLinha com os dados do ArtigoDados e caso estes não existam preenche com valores predefinidos
        /// </summary>
        #region SQL Request

        public static void FillWithArtigo(this DocumentoLinha objT_, string connectionString_, Artigo artigo_, Precos precosRef_ = Precos.pv1)
        {
            // Article-derived fields are cleared first, so a null article, or switching to another
            // article, leaves no values from the previous one. quant is not cleared and changes
            // only when a barcode carries a quantity.
            objT_.artigo = "";
            objT_.desig1 = "";
            objT_.desig2 = "";
            objT_.preco = 0.0M;
            // Class codes are split into two halves. The first two characters hold the article's
            // class, and the part GlobalHelper.substring(code, 2, 2) returns holds the one set by
            // FillWithCliente or FillWithEntidade (desccl, ivacl) or by FillWithVendedor (comcl).
            // The reset puts "00" in the article half and keeps the other half, or "00" if that is
            // empty. Example: if the code is "0312" and substring yields "12", the reset gives
            // "0012".
            objT_.desccl = "00" + GlobalHelper.whenEmpty(GlobalHelper.substring(objT_.desccl, 2, 2), "00");
            objT_.ivacl = "00" + GlobalHelper.whenEmpty(GlobalHelper.substring(objT_.ivacl, 2, 2), "00");
            objT_.ivatx = 0.0M;
            objT_.irstx = 0.0M;
            objT_.comcl = "00" + GlobalHelper.whenEmpty(GlobalHelper.substring(objT_.comcl, 2, 2), "00");
            objT_.unimed = "";
            // The conversion factor resets to 1, not 0.
            objT_.ftconv = 1.0M;
            objT_.custovenda = 0.0M;
            // A fresh ArtigoTipo rather than null, so arttipo.id can still be read by Insert and
            // Update when no article is given.
            objT_.arttipo = new ArtigoTipo();
            objT_.familia = "";

            if (artigo_ != null)
            {
                objT_.artigo = artigo_.artigo;
                objT_.desig1 = artigo_.desig1;
                objT_.desig2 = artigo_.desig2;

                // A selected barcode can override both the quantity and the price list used below.
                if (artigo_.SelectedBarCode != null)
                {
                    // A zero barcode quantity counts as not set and leaves the line's current
                    // quantity alone.
                    if (artigo_.SelectedBarCode.quant != 0.0M)
                    {
                        objT_.quant = artigo_.SelectedBarCode.quant;
                    }

                    if (artigo_.SelectedBarCode.preco != 0)
                    {
                        // A non-zero barcode price value is converted to the Precos enum, with
                        // Precos.pc given to GlobalHelper.toEnum as the fallback. The result
                        // replaces the precosRef_ argument, including its default of pv1.
                        precosRef_ = GlobalHelper.toEnum<Precos>(artigo_.SelectedBarCode.preco, Precos.pc);
                    }
                }
                
                // Picks the unit price from the chosen list. Precos.pc gives a price of 0, and any
                // value not listed falls to the default branch and uses pv1, the same as the
                // parameter's default.
                switch (precosRef_)
                {
                    case Precos.pc:
                        objT_.preco = 0.0M;
                        break;
                    case Precos.pv1:
                        objT_.preco = artigo_.pv1;
                        break;
                    case Precos.pv2:
                        objT_.preco = artigo_.pv2;
                        break;
                    case Precos.pv3:
                        objT_.preco = artigo_.pv3;
                        break;
                    case Precos.pv4:
                        objT_.preco = artigo_.pv4;
                        break;
                    case Precos.puc:
                        objT_.preco = artigo_.puc;
                        break;
                    case Precos.puv:
                        objT_.preco = artigo_.puv;
                        break;
                    default:
                        objT_.preco = artigo_.pv1;
                        break;
                }

                // Each class code is rebuilt as the article's class followed by the half kept from
                // before. Example: if the article's cliva is "23" and the kept half is "01", ivacl
                // becomes "2301".
                objT_.desccl = artigo_.cldesconto + GlobalHelper.whenEmpty(GlobalHelper.substring(objT_.desccl, 2, 2), "00");
                objT_.ivacl = artigo_.cliva + GlobalHelper.whenEmpty(GlobalHelper.substring(objT_.ivacl, 2, 2), "00");
                objT_.irstx = artigo_.irstx;
                objT_.comcl = artigo_.clcomissao + GlobalHelper.whenEmpty(GlobalHelper.substring(objT_.comcl, 2, 2), "00");
                // TrimEnd with an empty char array strips trailing white space, the same as
                // TrimEnd(); a null unimed on the article throws here.
                objT_.unimed = artigo_.unimed.TrimEnd(new char[0]);
                objT_.ftconv = artigo_.ftconv;
                // The line's sale cost is copied from the article's pucliq value.
                objT_.custovenda = artigo_.pucliq;
                // arttipo is reloaded by the article's tipo_id through ArtigoTipoService, using
                // the line's date.
                objT_.arttipo = ArtigoTipoService.New<ArtigoTipo>(connectionString_, objT_.data, artigo_.tipo_id);
                objT_.familia = artigo_.familia;
            }

            //Ir buscar a percentagem de imposto da classe do artigo ou cliente (como o cliente pode estar isento o campo ja vem ajustado da função que preenche os dados do cliente)
            ClasseImposto classeImpostoA = ClasseImpostoService.Get<ClasseImposto>(connectionString_, objT_.data, objT_.ivacl, "IVA");
            // The IVA lookup runs even when artigo_ is null, using the reset code ("00" plus the
            // kept half). If no IVA class matches, the method throws instead of leaving ivatx at
            // 0, so every successful fill ends with a rate looked up for the current ivacl.
            if (classeImpostoA == null)
            {
                throw new Exception("Não foi possivel obter taxas de IVA.");
            }
            // ivatx is recomputed from the combined code on every call. Whichever of this method,
            // FillWithCliente or FillWithEntidade runs last sets the final rate.
            objT_.ivatx = classeImpostoA.taxa;
        }
        #endregion

        /// <summary>
        /// Preenche os campos do objeto DocumentoLinha com os dados do Vendedor e caso estes não existam preenche com valores predefinidos
        /// </summary>
        #region SQL Request

        public static void FillWithVendedor(this DocumentoLinha objT_, string connectionString_, string vendedor_ = null)
        {
            // Keeps the half GlobalHelper.left(comcl, 2, 0) returns (the article half, or "00"
            // when empty) and resets the vendor half to "00". Rate and value are cleared so a line
            // whose vendor is missing keeps no earlier commission.
            objT_.comcl = GlobalHelper.whenEmpty(GlobalHelper.left(objT_.comcl, 2, 0), "00") + "00";
            objT_.comtx = 0.0M;
            objT_.comval = 0.0M;

            // A vendor already on the line takes precedence over the vendedor_ argument; the
            // argument only fills an empty field.
            if (string.IsNullOrEmpty(objT_.vendedor))
            {
                objT_.vendedor = vendedor_ ?? "";
            }

            // With no vendor at all, the method returns here without a vendor query or commission
            // class lookup, so comtx stays 0.
            if (string.IsNullOrEmpty(objT_.vendedor)) return;
            
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT [vendedor],[clcom] FROM [vendedores] WHERE [vendedor]=@pvendedor";
                    // The vendor code is trimmed for the query, and on a match the line gets the
                    // code back as stored in the table.
                    cmd.Parameters.AddWithValue("@pvendedor", objT_.vendedor.Trim());
                    
                    using (SqlDataReader myReader = cmd.ExecuteReader())
                    {
                        if (myReader != null)
                        {
                            if (myReader.HasRows)
                            {
                                myReader.Read();
                                objT_.vendedor = GlobalHelper.toString(myReader["vendedor"]);
                                // Only a found vendor changes the vendor half of comcl, to its
                                // clcom value with "00" passed as the GlobalHelper.toString
                                // default. An unknown vendor leaves that half at "00", but the
                                // class lookup below still runs.
                                objT_.comcl = GlobalHelper.left(objT_.comcl, 2, 0) + GlobalHelper.toString(myReader["clcom"], "00");
                            }
                        }
                    }
                    //Ir buscar a percentagem de comissão da classe do documento

                    ClasseComissao classeComissaoA = ClasseComissaoService.Get<ClasseComissao>(connectionString_, objT_.data, GlobalHelper.left(objT_.comcl, 2, 0) + GlobalHelper.substring(objT_.comcl, 2, 2));
                    // The commission class is looked up by the rebuilt comcl. Unlike the IVA
                    // lookups, a missing class is not an error: comtx simply stays 0. comval stays
                    // at the 0 set above.
                    if (classeComissaoA != null)
                    {
                        objT_.comtx = classeComissaoA.taxa;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Preenche os campos do objeto DocumentoLinha com os dados do Cliente e caso estes não existam preenche com valores predefinidos
        /// </summary>
        #region SQL Request

        public static void FillWithCliente(this DocumentoLinha objT_, string connectionString_, string cliente_ = null)
        {
            // Resets the client half of desccl and ivacl to "00", keeps the article half, and
            // zeroes the three discount rates, so an absent or unknown client leaves no values
            // from a previous one.
            objT_.desccl = GlobalHelper.whenEmpty(GlobalHelper.left(objT_.desccl, 2, 0), "00") + "00";
            objT_.desc1tx = 0.0M;
            objT_.desc2tx = 0.0M;
            objT_.desc3tx = 0.0M;
            objT_.ivacl = GlobalHelper.whenEmpty(GlobalHelper.left(objT_.ivacl, 2, 0), "00") + "00";

            // A client already on the line takes precedence over cliente_; the argument only fills
            // an empty field.
            if (string.IsNullOrEmpty(objT_.cliente))
            {
                objT_.cliente = cliente_ ?? "";
            }
            // With no client at all, the method returns here before the IVA lookup. ivacl has its
            // client half reset, but ivatx keeps its previous value, unlike FillWithArtigo, which
            // always recomputes it.
            if (string.IsNullOrEmpty(objT_.cliente)) return;
            
            using (SqlConnection conn = new SqlConnection(connectionString_))
            using (SqlCommand cmd = new SqlCommand())
            {
                conn.Open();
                cmd.Connection = conn;
                cmd.CommandText = "SELECT [cliente],[cldes],[desc1],[desc2],[desc3],[cliva],[irs] FROM [clientes] WHERE [cliente]=@pcliente";
                // The client code is trimmed before it is bound, and on a match the line receives
                // the code as stored.
                cmd.Parameters.AddWithValue("@pcliente", objT_.cliente.Trim());
                
                using (SqlDataReader myReader = cmd.ExecuteReader())
                {
                    if (myReader != null)
                    {
                        if (myReader.HasRows)
                        {
                            myReader.Read();
                            objT_.cliente = GlobalHelper.toString(myReader["cliente"]);
                            // The client's discount class (cldes) and IVA class (cliva) replace
                            // the client half of each code, with "00" passed as the
                            // GlobalHelper.toString default.
                            objT_.desccl = GlobalHelper.left(objT_.desccl, 2, 0) + GlobalHelper.toString(myReader["cldes"], "00");
                            // The client's three discount rates are copied as stored; the discount
                            // class lookup below adds to them.
                            objT_.desc1tx = GlobalHelper.toDecimal(myReader["desc1"]);
                            objT_.desc2tx = GlobalHelper.toDecimal(myReader["desc2"]);
                            objT_.desc3tx = GlobalHelper.toDecimal(myReader["desc3"]);
                            objT_.ivacl = GlobalHelper.left(objT_.ivacl, 2, 0) + GlobalHelper.toString(myReader["cliva"], "00");
                        }
                    }
                }

                //Ir buscar a taxa de IVA da classe do documento
                ClasseImposto classeImpostoC = ClasseImpostoService.Get<ClasseImposto>(connectionString_,objT_.data, objT_.ivacl, "IVA");
                // An IVA class must exist for the combined ivacl, or the method throws. The check
                // runs whether or not the client row was found, so an unknown client is tested
                // with the article half plus "00".
                if (classeImpostoC == null)
                {
                    throw new Exception("Não foi possivel obter taxa de IVA válida para a linha!");
                }
                objT_.ivatx = classeImpostoC.taxa;

                //Ir buscar a percentagem de desconto da classe do documento
                ClasseDesconto classeDescontoC = ClasseDescontoService.Get<ClasseDesconto>(connectionString_,objT_.data, GlobalHelper.left(objT_.desccl, 2, 0), GlobalHelper.substring(objT_.desccl, 2, 2));
                // When the discount class exists, desccl is replaced by the class's own code and
                // its rates are added to the client's. Example: a client desc1 of 5 and a class
                // tx1 of 2 give desc1tx 7. A missing class is not an error and leaves the client's
                // rates as they are.
                if (classeDescontoC != null)
                {
                    objT_.desccl = classeDescontoC.classedesconto;
                    objT_.desc1tx += classeDescontoC.tx1;
                    objT_.desc2tx += classeDescontoC.tx2;
                    objT_.desc3tx += classeDescontoC.tx3;
                }
            }
        }
        #endregion

        /// <summary>
        /// Preenche os campos do objeto DocumentoLinha com os dados da Entidade e caso estes não existam preenche com valores predefinidos
        /// </summary>

        #region SQL Request

        public static void FillWithEntidade(this DocumentoLinha objT_, string connectionString_, string entidade_, string entidade_id_ = "C")
        {
            objT_.desccl = GlobalHelper.whenEmpty(GlobalHelper.left(objT_.desccl, 2, 0), "00") + "00";
            objT_.desc1tx = 0.0M;
            objT_.desc2tx = 0.0M;
            objT_.desc3tx = 0.0M;
            objT_.ivacl = GlobalHelper.whenEmpty(GlobalHelper.left(objT_.ivacl, 2, 0), "00") + "00";
            // Both entity fields are cleared before the type is checked, so the line ends up
            // naming at most one entity, the one loaded here.
            objT_.cliente = "";
            objT_.fornecedor = "";
            // An empty entity code returns after the reset, without IVA or discount lookups and
            // without checking entidade_id_.
            if (string.IsNullOrEmpty(entidade_)) return;
            
            using (SqlConnection conn = new SqlConnection(connectionString_))
            using (SqlCommand cmd = new SqlCommand())
            {
                // Only "C" (clientes) and "F" (fornecedores) are accepted. Both queries alias the
                // key column as Entidade and return the same discount and IVA columns, so the
                // reading code below serves both tables.
                switch (entidade_id_)
                {
                    case "C":
                        cmd.CommandText = "SELECT [cliente] as Entidade,[cldes],[desc1],[desc2],[desc3],[cliva],[irs] FROM [clientes] WHERE [cliente]=@pentidade";
                        break;
                    case "F":
                        cmd.CommandText = "SELECT [fornecedor] as Entidade,[cldes],[desc1],[desc2],[desc3],[cliva],[irs] FROM [fornecedores] WHERE [fornecedor]=@pentidade";
                        break;
                    default:
                        // Any other type throws before the connection is opened.
                        throw new Exception("Tipo de entidade não válida para cabeçalho de documento.");
                }
                // Unlike FillWithCliente, the entity code is bound without trimming.
                cmd.Parameters.AddWithValue("@pentidade", entidade_);
                conn.Open();
                cmd.Connection = conn;
                
                using (SqlDataReader myReader = cmd.ExecuteReader())
                {
                    if (myReader != null)
                    {
                        if (myReader.HasRows)
                        {
                            myReader.Read();
                            // The found code goes to fornecedor for "F" and to cliente otherwise;
                            // only "C" can reach the else branch.
                            if (entidade_id_ == "F") objT_.fornecedor = GlobalHelper.toString(myReader["Entidade"]);
                            else objT_.cliente = GlobalHelper.toString(myReader["Entidade"]);
                            objT_.desccl = GlobalHelper.left(objT_.desccl, 2, 0) + GlobalHelper.toString(myReader["cldes"], "00");
                            objT_.desc1tx = GlobalHelper.toDecimal(myReader["desc1"]);
                            objT_.desc2tx = GlobalHelper.toDecimal(myReader["desc2"]);
                            objT_.desc3tx = GlobalHelper.toDecimal(myReader["desc3"]);
                            objT_.ivacl = GlobalHelper.left(objT_.ivacl, 2, 0) + GlobalHelper.toString(myReader["cliva"], "00");
                        }
                    }
                }

                //Ir buscar a taxa de IVA da classe do documento
                ClasseImposto classeImpostoC = ClasseImpostoService.Get<ClasseImposto>(connectionString_,objT_.data, objT_.ivacl, "IVA");
                // Same rule as FillWithCliente: a missing IVA class for the combined ivacl throws,
                // whether or not the entity row was found.
                if (classeImpostoC == null)
                {
                    throw new Exception("Não foi possivel obter taxa de IVA válida para a linha!");
                }
                objT_.ivatx = classeImpostoC.taxa;

                //Ir buscar a percentagem de desconto da classe do documento
                ClasseDesconto classeDescontoC = ClasseDescontoService.Get<ClasseDesconto>(connectionString_, objT_.data, GlobalHelper.left(objT_.desccl, 2, 0), GlobalHelper.substring(objT_.desccl, 2, 2));
                // Discount class rates are added to the entity's own rates, and desccl takes the
                // class's own code. If no class is found, the rates stay as read.
                if (classeDescontoC != null)
                {
                    objT_.desccl = classeDescontoC.classedesconto;
                    objT_.desc1tx += classeDescontoC.tx1;
                    objT_.desc2tx += classeDescontoC.tx2;
                    objT_.desc3tx += classeDescontoC.tx3;
                }
            }
        }
        #endregion
        #endregion

        #region Listagens

        /// <summary>
        /// Retorna uma lista com todos os registos existentes na tabela DocumentoLinha
        /// </summary>

        #region SQL Request

        public static List<DocumentoLinha> GetList(string connectionString_, DateTime datatrabalho_, string where_ = null, string order_ = null, bool comfichaartigo_ = false)
        {
            // Starts empty and is returned even when no row matches, so callers get an empty list,
            // never null.
            List<DocumentoLinha> lista = new List<DocumentoLinha>();
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    // Unlike Get, this reads into plain DocumentoLinha objects and uses GetString
                    // for text columns. Those columns must be a SQL string type for GetString to
                    // succeed; NULL becomes "".
                    cmd.CommandText = "SELECT [id], [docid], [linha], [artigo], [desig1], [desig2], [quant], [preco], [iliquido], [desccl], [desc1tx], [desc1val], [desc2tx], [desc2val], [desc3tx], [desc3val], [descvalor], [descfval], [liquido], [cliva], [ivatx], [ivaval], [irstx], [vendedor], [comcl], [comtx], [comval], [unimed], [ftconv], [var1val], [var2val], [var3val], [varcalc], [ofertarazao], [custovenda], [pedidodt], [pedidoqt], [entregadt], [entregaqt], [faturadadt], [faturadaqt], [arme], [arms], [mesa_id], [obra_id], [seccao_id], [docrefdt], [docrefid], [docreflin], [docref], [docrefob], [arttipo], [familia], [edicao], [validade], [fornecedor], [cliente], [cliobserv], [utilizador], [linhatipo], [data], [mesaconta], [desccltx], [descclval], [arredval], [ivasituacao], [ivaimotivo], [irsval] FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "doclin]";

                    // where_ and order_ are appended verbatim after a space, so each must include
                    // its own keyword, for example where_ "WHERE [docid] = 10" and order_ "ORDER
                    // BY [linha]". A where_ without WHERE produces invalid SQL.
                    if (!string.IsNullOrEmpty(where_))
                    {
                        cmd.CommandText = cmd.CommandText + " " + where_;
                    }
                    if (!string.IsNullOrEmpty(order_))
                    {
                        cmd.CommandText = cmd.CommandText + " " + order_;
                    }

                    using (SqlDataReader myReader = cmd.ExecuteReader())
                    {
                        while (myReader.Read())
                        {

                            // Each row becomes a new object. IsNew is cleared, but IsEditMode and
                            // HasChanges keep whatever the constructor set, unlike Get.
                            DocumentoLinha objT = new DocumentoLinha();
                            objT.IsNew = false;
                            objT.id = myReader.IsDBNull(myReader.GetOrdinal("id")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("id"));
                            objT.docid = myReader.IsDBNull(myReader.GetOrdinal("docid")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("docid"));
                            objT.linha = myReader.IsDBNull(myReader.GetOrdinal("linha")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("linha"));
                            objT.artigo = myReader.IsDBNull(myReader.GetOrdinal("artigo")) ? "" : myReader.GetString(myReader.GetOrdinal("artigo"));
                            objT.desig1 = myReader.IsDBNull(myReader.GetOrdinal("desig1")) ? "" : myReader.GetString(myReader.GetOrdinal("desig1"));
                            objT.desig2 = myReader.IsDBNull(myReader.GetOrdinal("desig2")) ? "" : myReader.GetString(myReader.GetOrdinal("desig2"));
                            objT.quant = myReader.IsDBNull(myReader.GetOrdinal("quant")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("quant"));
                            objT.preco = myReader.IsDBNull(myReader.GetOrdinal("preco")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("preco"));
                            objT.iliquido = myReader.IsDBNull(myReader.GetOrdinal("iliquido")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("iliquido"));
                            objT.desccl = myReader.IsDBNull(myReader.GetOrdinal("desccl")) ? "" : myReader.GetString(myReader.GetOrdinal("desccl"));
                            objT.desc1tx = myReader.IsDBNull(myReader.GetOrdinal("desc1tx")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("desc1tx"));
                            objT.desc1val = myReader.IsDBNull(myReader.GetOrdinal("desc1val")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("desc1val"));
                            objT.desc2tx = myReader.IsDBNull(myReader.GetOrdinal("desc2tx")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("desc2tx"));
                            objT.desc2val = myReader.IsDBNull(myReader.GetOrdinal("desc2val")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("desc2val"));
                            objT.desc3tx = myReader.IsDBNull(myReader.GetOrdinal("desc3tx")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("desc3tx"));
                            objT.desc3val = myReader.IsDBNull(myReader.GetOrdinal("desc3val")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("desc3val"));
                            objT.descvalor = myReader.IsDBNull(myReader.GetOrdinal("descvalor")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("descvalor"));
                            objT.descfval = myReader.IsDBNull(myReader.GetOrdinal("descfval")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("descfval"));
                            objT.liquido = myReader.IsDBNull(myReader.GetOrdinal("liquido")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("liquido"));
                            objT.ivacl = myReader.IsDBNull(myReader.GetOrdinal("cliva")) ? "" : myReader.GetString(myReader.GetOrdinal("cliva"));
                            objT.ivatx = myReader.IsDBNull(myReader.GetOrdinal("ivatx")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("ivatx"));
                            objT.ivaval = myReader.IsDBNull(myReader.GetOrdinal("ivaval")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("ivaval"));
                            objT.irstx = myReader.IsDBNull(myReader.GetOrdinal("irstx")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("irstx"));
                            objT.vendedor = myReader.IsDBNull(myReader.GetOrdinal("vendedor")) ? "" : myReader.GetString(myReader.GetOrdinal("vendedor"));
                            objT.comcl = myReader.IsDBNull(myReader.GetOrdinal("comcl")) ? "" : myReader.GetString(myReader.GetOrdinal("comcl"));
                            objT.comtx = myReader.IsDBNull(myReader.GetOrdinal("comtx")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("comtx"));
                            objT.comval = myReader.IsDBNull(myReader.GetOrdinal("comval")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("comval"));
                            objT.unimed = myReader.IsDBNull(myReader.GetOrdinal("unimed")) ? "" : myReader.GetString(myReader.GetOrdinal("unimed"));
                            objT.ftconv = myReader.IsDBNull(myReader.GetOrdinal("ftconv")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("ftconv"));
                            objT.var1val = myReader.IsDBNull(myReader.GetOrdinal("var1val")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("var1val"));
                            objT.var2val = myReader.IsDBNull(myReader.GetOrdinal("var2val")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("var2val"));
                            objT.var3val = myReader.IsDBNull(myReader.GetOrdinal("var3val")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("var3val"));
                            objT.varcalc = myReader.IsDBNull(myReader.GetOrdinal("varcalc")) ? "" : myReader.GetString(myReader.GetOrdinal("varcalc"));
                            objT.ofertarazao = myReader.IsDBNull(myReader.GetOrdinal("ofertarazao")) ? "" : myReader.GetString(myReader.GetOrdinal("ofertarazao"));
                            objT.custovenda = myReader.IsDBNull(myReader.GetOrdinal("custovenda")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("custovenda"));
                            objT.pedidodt = myReader.IsDBNull(myReader.GetOrdinal("pedidodt")) ? (DateTime?)null : myReader.GetDateTime(myReader.GetOrdinal("pedidodt"));
                            objT.pedidoqt = myReader.IsDBNull(myReader.GetOrdinal("pedidoqt")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("pedidoqt"));
                            objT.entregadt = myReader.IsDBNull(myReader.GetOrdinal("entregadt")) ? (DateTime?)null : myReader.GetDateTime(myReader.GetOrdinal("entregadt"));
                            objT.entregaqt = myReader.IsDBNull(myReader.GetOrdinal("entregaqt")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("entregaqt"));
                            objT.faturadadt = myReader.IsDBNull(myReader.GetOrdinal("faturadadt")) ? (DateTime?)null : myReader.GetDateTime(myReader.GetOrdinal("faturadadt"));
                            objT.faturadaqt = myReader.IsDBNull(myReader.GetOrdinal("faturadaqt")) ? 0.0M : myReader.GetDecimal(myReader.GetOrdinal("faturadaqt"));
                            objT.arme = myReader.IsDBNull(myReader.GetOrdinal("arme")) ? "" : myReader.GetString(myReader.GetOrdinal("arme"));
                            objT.arms = myReader.IsDBNull(myReader.GetOrdinal("arms")) ? "" : myReader.GetString(myReader.GetOrdinal("arms"));
                            objT.mesa_id = myReader.IsDBNull(myReader.GetOrdinal("mesa_id")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("mesa_id"));
                            objT.obra_id = myReader.IsDBNull(myReader.GetOrdinal("obra_id")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("obra_id"));
                            objT.seccao_id = myReader.IsDBNull(myReader.GetOrdinal("seccao_id")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("seccao_id"));
                            objT.docrefdt = myReader.IsDBNull(myReader.GetOrdinal("docrefdt")) ? (DateTime?)null : myReader.GetDateTime(myReader.GetOrdinal("docrefdt"));
                            objT.docrefid = myReader.IsDBNull(myReader.GetOrdinal("docrefid")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("docrefid"));
                            objT.docreflin = myReader.IsDBNull(myReader.GetOrdinal("docreflin")) ? 0 : myReader.GetInt32(myReader.GetOrdinal("docreflin"));
                            objT.docref = myReader.IsDBNull(myReader.GetOrdinal("docref")) ? "" : myReader.GetString(myReader.GetOrdinal("docref"));
                            objT.docrefob = myReader.IsDBNull(myReader.GetOrdinal("docrefob")) ? "" : myReader.GetString(myReader.GetOrdinal("docrefob"));
                            // One ArtigoTipoService.New call is made per row while this reader is
                            // open, so a long list also issues one article-type lookup per line.
                            objT.arttipo = ArtigoTipoService.New<ArtigoTipo>(connectionString_, datatrabalho_, GlobalHelper.toInt(myReader["arttipo"]));
                            objT.familia = myReader.IsDBNull(myReader.GetOrdinal("familia")) ? "" : myReader.GetString(myReader.GetOrdinal("familia"));
                            objT.edicao = myReader.IsDBNull(myReader.GetOrdinal("edicao")) ? "" : myReader.GetString(myReader.GetOrdinal("edicao"));
                            objT.validade = myReader.IsDBNull(myReader.GetOrdinal("validade")) ? (DateTime?)null : myReader.GetDateTime(myReader.GetOrdinal("validade"));
                            objT.fornecedor = myReader.IsDBNull(myReader.GetOrdinal("fornecedor")) ? "" : myReader.GetString(myReader.GetOrdinal("fornecedor"));
                            objT.cliente = myReader.IsDBNull(myReader.GetOrdinal("cliente")) ? "" : myReader.GetString(myReader.GetOrdinal("cliente"));
                            objT.cliobserv = myReader.IsDBNull(myReader.GetOrdinal("cliobserv")) ? "" : myReader.GetString(myReader.GetOrdinal("cliobserv"));
                            objT.utilizador = myReader.IsDBNull(myReader.GetOrdinal("utilizador")) ? "" : myReader.GetString(myReader.GetOrdinal("utilizador"));
                            objT.linhatipo = myReader.IsDBNull(myReader.GetOrdinal("linhatipo")) ? "" : myReader.GetString(myReader.GetOrdinal("linhatipo"));
                            // A NULL data falls back to the date that chose the table, the same as
                            // in Get.
                            objT.data = myReader.IsDBNull(myReader.GetOrdinal("data")) ? datatrabalho_ : myReader.GetDateTime(myReader.GetOrdinal("data"));
                            // The remaining columns are read through GlobalHelper converters on
                            // the raw value rather than with IsDBNull checks.
                            objT.mesaconta = GlobalHelper.toInt(myReader["mesaconta"]);
                            objT.desccltx = GlobalHelper.toDecimal(myReader["desccltx"]);
                            objT.descclval = GlobalHelper.toDecimal(myReader["descclval"]);
                            objT.arredval = GlobalHelper.toDecimal(myReader["arredval"]);
                            objT.ivasituacao = GlobalHelper.toShort(myReader["ivasituacao"]);
                            objT.ivaimotivo = GlobalHelper.toString(myReader["ivaimotivo"]);
                            objT.irsval = GlobalHelper.toDecimal(myReader["irsval"]);

                            lista.Add(objT);
                        }
                    }
                }
            }
            return lista;
        }
        #endregion
        #endregion
    }
}
