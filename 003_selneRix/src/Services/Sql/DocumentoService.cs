/*
 * Maps rows of the documentos table, identified by the pair of columns ano and documento, to and
 * from Documento objects through ADO.NET SqlClient commands. The read methods (Get, New, Exists,
 * GetVias and the three list methods) each open and dispose their own connection from a connection
 * string. The write methods (Save, Insert, Update, Delete) and the numbering methods instead
 * borrow the connection and transaction of a caller-supplied SqlConnectionTransaction, so their
 * effects commit or roll back with the caller's work. Save counts the row first and routes to
 * Insert or Update. GetNewNumero advances the registado counter of one row in a single locked
 * UPDATE ... OUTPUT statement, and GetNewCSN turns that result into a CSN string.
 */
using selneRix.Models;
using symeNex.Models;
using symeNex.Helpers;
using System;
using System.Collections.Generic;
using System.Data;

namespace selneRix.Services.Sql {
    /// <summary>
    /// Documento objects
    /// </summary>
    public static class DocumentoService {
        #region Methods

        /// <summary>
        /// Return a newly created Documento if it doesn't exist in this database or returns an existing one.
        /// </summary>
        /// <param name="connectionString_">Database connection string</param>
        /// <param name="ano_">ano</param>
        /// <param name="documento_">documento</param>
        /// <returns>Returns a Documento object</returns>
        public static T New<T>(string connectionString_, string ano_, string documento_) where T : Documento, new()
        {
            // The whole lookup is delegated to Get, including its early null return for blank
            // arguments. A blank ano_ or documento_ therefore never reaches the database and
            // simply yields a fresh object, exactly as a key with no matching row does.
            T objT = Get<T>(connectionString_, ano_, documento_);
            // Null covers both "no row for this key" and "an argument was blank"; the two cases
            // are not told apart here. A caller that must know whether a stored row exists should
            // call Exists, or rely on the flags Get sets when it does load a row (IsNew false,
            // IsEditMode true).
            if (objT == null)
            {
                // The fresh instance comes from the parameterless constructor required by the
                // new() constraint. None of its properties are filled from the arguments, not even
                // ano or codigo, so the caller must set the key before Save, Insert or
                // GetNewNumero can target the right row.
                objT = new T();
            }

            return objT;
        }

        /// <summary>
        /// Return a Documento from the database.
        /// </summary>
        /// <param name="connectionString_">Database connection string</param>
        /// <param name="ano_">ano</param>
        /// <param name="documento_">documento</param>
        /// <returns>Returns a Documento object</returns>
        public static T Get<T>(string connectionString_, string ano_, string documento_) where T : Documento, new()
        {
            // Any null, empty or whitespace-only argument returns null before a connection is
            // opened, so blank input costs no round trip and throws nothing. For example,
            // Get<Documento>(cs, "  ", "X") returns null at once. Exists and GetVias have no such
            // guard and always open a connection.
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(ano_) || string.IsNullOrWhiteSpace(documento_)) return null;

            // objT stays null unless the reader reports at least one row, which is how the caller
            // can tell a missing key from a loaded one.
            T objT = null;
            // The connection is created, opened and disposed inside this call, so the query runs
            // outside any transaction the caller may hold through a SqlConnectionTransaction.
            using (var sqlConnection = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                sqlConnection.Open();

                using (System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand())
                {
                    sqlCommand.Connection = sqlConnection;
                    // The select list names every column that Insert and Update write, so an
                    // object loaded here can be saved back without losing data. The column [for]
                    // is bracketed because FOR is a reserved word in T-SQL. The column documento
                    // is stored in the property codigo.
                    sqlCommand.CommandText = "SELECT [ano], [documento], [desig], [desigfiscal], [abrev], [serie], [seriedocori], [tipo], [classe], [grupo], [registado], [registadodt], [desenho], [desenho_id], [logo], [icon], [vias], [arredonda], [actdirecta], [iva], [ivaregime_id], [ivaimotivo], [irs], [irstx], [irsarttipo], [financeiro], [ntc], [doccontrap], [maprec], [sto], [art], [sart], [cli], [scli], [ven], [sven], [for], [sfor], [fac], [autofaturacao], [cc], [scc], [enc], [pro], [obr], [carga], [descarga], [expedicao], [entidade], [entidadelin], [vendedor], [veiculo], [condpag], [dtvenc], [docext], [docref], [docrefobrig], [comissao], [desctx], [descval], [armazem], [arminverte], [armref], [qtnegativ], [qtavisa], [qtpredef], [prpredef], [datahora], [texto], [alerta], [docinativo], [docinativomot], [pwd], [ccnumerado], [ccnumero], [ccdocserie], [cctipo], [ccdocdesc], [ccdesenho], [ccdesenho_id], [cclogo], [ccicon], [ccvias], [ccdepval], [ccautoliq], [caixa], [cxdesig], [cxmpag], [cxdbcr], [postorefid], [posrescliva], [posvaldecauto], [poslincodart], [posdesenho_id], [poslogo], [posicon], [observ] FROM [documentos] WHERE [ano] = @pano AND [documento] = @pdocumento";
                    // The key values are bound as parameters, not concatenated into the text.
                    // AddWithValue infers the parameter type from the .NET string passed in.
                    sqlCommand.Parameters.AddWithValue("@pano", ano_);
                    sqlCommand.Parameters.AddWithValue("@pdocumento", documento_);
                    using (System.Data.SqlClient.SqlDataReader sqlReader = sqlCommand.ExecuteReader())
                    {
                        // The object is created only after HasRows confirms a match. An empty
                        // result therefore leaves objT null instead of returning an empty instance
                        // with default values.
                        if (sqlReader != null && sqlReader.HasRows)
                        {
                            objT = new T();
                            // Each pass of the loop writes into the same objT. If several rows
                            // ever share the key pair, later rows overwrite earlier ones and the
                            // values of the last row read are what the caller gets.
                            while (sqlReader.Read())
                            {
                                // String columns go through the toString helper from
                                // symeNex.Helpers. Numeric, boolean and date columns below instead
                                // use an explicit IsDBNull test followed by a typed getter.
                                objT.ano = sqlReader["ano"].toString();
                                objT.codigo = sqlReader["documento"].toString();
                                objT.desig = sqlReader["desig"].toString();
                                objT.desigfiscal = sqlReader["desigfiscal"].toString();
                                objT.abrev = sqlReader["abrev"].toString();
                                objT.serie = sqlReader["serie"].toString();
                                objT.seriedocori = sqlReader["seriedocori"].toString();
                                objT.tipo = sqlReader["tipo"].toString();
                                objT.classe = sqlReader["classe"].toString();
                                objT.grupo = sqlReader["grupo"].toString();
                                // This is the pattern for integer columns: NULL becomes 0,
                                // otherwise the typed getter reads the value. GetInt32 needs the
                                // column to be stored as int, or it throws InvalidCastException.
                                // Traced: registado NULL gives 0, and 57 gives 57. GetOrdinal is
                                // looked up twice per column, once for the null test and once for
                                // the read.
                                objT.registado = sqlReader.IsDBNull(sqlReader.GetOrdinal("registado")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("registado"));
                                // registadodt is a nullable DateTime, so NULL stays null instead
                                // of becoming DateTime.MinValue. Insert and Update write it back
                                // through toDBDateTime rather than toDBValue.
                                objT.registadodt = sqlReader.IsDBNull(sqlReader.GetOrdinal("registadodt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("registadodt"));
                                objT.desenho = sqlReader["desenho"].toString();
                                // GetInt16 requires a smallint column, and GetByte further down
                                // requires tinyint. If a column's SQL type is changed, the
                                // matching getter and the cast in Insert and Update must change
                                // with it, or loading throws.
                                objT.desenho_id = sqlReader.IsDBNull(sqlReader.GetOrdinal("desenho_id")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("desenho_id"));
                                objT.logo = sqlReader["logo"].toString();
                                objT.icon = sqlReader["icon"].toString();
                                // vias uses the byte pattern, so NULL loads as 0. Insert and
                                // Update pass vias to toDBValue without the (int) cast applied to
                                // most other byte fields.
                                objT.vias = sqlReader.IsDBNull(sqlReader.GetOrdinal("vias")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("vias"));
                                objT.arredonda = sqlReader["arredonda"].toString();
                                // This is the pattern for boolean columns. The && short-circuits,
                                // so GetBoolean runs only when the value is not NULL, and NULL
                                // loads as false. After loading, a NULL flag and an explicit false
                                // cannot be told apart.
                                objT.actdirecta = !sqlReader.IsDBNull(sqlReader.GetOrdinal("actdirecta")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("actdirecta"));
                                objT.iva = sqlReader.IsDBNull(sqlReader.GetOrdinal("iva")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("iva"));
                                objT.ivaregime_id = sqlReader.IsDBNull(sqlReader.GetOrdinal("ivaregime_id")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("ivaregime_id"));
                                objT.ivaimotivo = sqlReader["ivaimotivo"].toString();
                                objT.irs = !sqlReader.IsDBNull(sqlReader.GetOrdinal("irs")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("irs"));
                                // A NULL irstx loads as 0.0m, using the decimal getter, so the
                                // column must be a SQL decimal or numeric type.
                                objT.irstx = sqlReader.IsDBNull(sqlReader.GetOrdinal("irstx")) ? 0.0m : sqlReader.GetDecimal(sqlReader.GetOrdinal("irstx"));
                                objT.irsarttipo = sqlReader["irsarttipo"].toString();
                                objT.financeiro = !sqlReader.IsDBNull(sqlReader.GetOrdinal("financeiro")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("financeiro"));
                                objT.ntc = !sqlReader.IsDBNull(sqlReader.GetOrdinal("ntc")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("ntc"));
                                objT.doccontrap = sqlReader["doccontrap"].toString();
                                objT.maprec = !sqlReader.IsDBNull(sqlReader.GetOrdinal("maprec")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("maprec"));
                                objT.sto = !sqlReader.IsDBNull(sqlReader.GetOrdinal("sto")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("sto"));
                                objT.art = !sqlReader.IsDBNull(sqlReader.GetOrdinal("art")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("art"));
                                objT.sart = sqlReader["sart"].toString();
                                objT.cli = !sqlReader.IsDBNull(sqlReader.GetOrdinal("cli")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("cli"));
                                objT.scli = sqlReader["scli"].toString();
                                objT.ven = !sqlReader.IsDBNull(sqlReader.GetOrdinal("ven")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("ven"));
                                objT.sven = sqlReader["sven"].toString();
                                // The SQL column is [for], but the property is forn because for is
                                // a C# keyword. Insert and Update bind it as @pfor.
                                objT.forn = !sqlReader.IsDBNull(sqlReader.GetOrdinal("for")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("for"));
                                objT.sfor = sqlReader["sfor"].toString();
                                objT.fac = !sqlReader.IsDBNull(sqlReader.GetOrdinal("fac")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("fac"));
                                // autofaturacao is read as a byte, while Insert and Update cast it
                                // to int before binding.
                                objT.autofaturacao = sqlReader.IsDBNull(sqlReader.GetOrdinal("autofaturacao")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("autofaturacao"));
                                objT.cc = !sqlReader.IsDBNull(sqlReader.GetOrdinal("cc")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("cc"));
                                objT.scc = sqlReader["scc"].toString();
                                objT.enc = !sqlReader.IsDBNull(sqlReader.GetOrdinal("enc")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("enc"));
                                objT.pro = !sqlReader.IsDBNull(sqlReader.GetOrdinal("pro")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("pro"));
                                objT.obr = !sqlReader.IsDBNull(sqlReader.GetOrdinal("obr")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("obr"));
                                objT.carga = !sqlReader.IsDBNull(sqlReader.GetOrdinal("carga")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("carga"));
                                objT.descarga = !sqlReader.IsDBNull(sqlReader.GetOrdinal("descarga")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("descarga"));
                                objT.expedicao = !sqlReader.IsDBNull(sqlReader.GetOrdinal("expedicao")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("expedicao"));
                                objT.entidade = !sqlReader.IsDBNull(sqlReader.GetOrdinal("entidade")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("entidade"));
                                objT.entidadelin = sqlReader.IsDBNull(sqlReader.GetOrdinal("entidadelin")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("entidadelin"));
                                objT.vendedor = !sqlReader.IsDBNull(sqlReader.GetOrdinal("vendedor")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("vendedor"));
                                objT.veiculo = sqlReader.IsDBNull(sqlReader.GetOrdinal("veiculo")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("veiculo"));
                                objT.condpag = !sqlReader.IsDBNull(sqlReader.GetOrdinal("condpag")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("condpag"));
                                objT.dtvenc = !sqlReader.IsDBNull(sqlReader.GetOrdinal("dtvenc")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("dtvenc"));
                                objT.docext = sqlReader.IsDBNull(sqlReader.GetOrdinal("docext")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("docext"));
                                objT.docref = sqlReader.IsDBNull(sqlReader.GetOrdinal("docref")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("docref"));
                                objT.docrefobrig = !sqlReader.IsDBNull(sqlReader.GetOrdinal("docrefobrig")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("docrefobrig"));
                                objT.comissao = !sqlReader.IsDBNull(sqlReader.GetOrdinal("comissao")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("comissao"));
                                objT.desctx = !sqlReader.IsDBNull(sqlReader.GetOrdinal("desctx")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("desctx"));
                                objT.descval = !sqlReader.IsDBNull(sqlReader.GetOrdinal("descval")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("descval"));
                                objT.armazem = !sqlReader.IsDBNull(sqlReader.GetOrdinal("armazem")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("armazem"));
                                objT.arminverte = !sqlReader.IsDBNull(sqlReader.GetOrdinal("arminverte")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("arminverte"));
                                // armref is loaded here and saved by Insert and Update.
                                // GetListArmazensRef reads this same column across many rows.
                                objT.armref = sqlReader["armref"].toString();
                                objT.qtnegativ = !sqlReader.IsDBNull(sqlReader.GetOrdinal("qtnegativ")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("qtnegativ"));
                                objT.qtavisa = !sqlReader.IsDBNull(sqlReader.GetOrdinal("qtavisa")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("qtavisa"));
                                objT.qtpredef = sqlReader.IsDBNull(sqlReader.GetOrdinal("qtpredef")) ? (Int16)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("qtpredef"));
                                objT.prpredef = sqlReader.IsDBNull(sqlReader.GetOrdinal("prpredef")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("prpredef"));
                                objT.datahora = sqlReader.IsDBNull(sqlReader.GetOrdinal("datahora")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("datahora"));
                                objT.texto = sqlReader["texto"].toString();
                                objT.alerta = sqlReader["alerta"].toString();
                                objT.docinativo = !sqlReader.IsDBNull(sqlReader.GetOrdinal("docinativo")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("docinativo"));
                                objT.docinativomot = sqlReader["docinativomot"].toString();
                                // pwd is read and written like any other string column. GetList
                                // and GetSmallList do not select it.
                                objT.pwd = sqlReader["pwd"].toString();
                                objT.ccnumerado = !sqlReader.IsDBNull(sqlReader.GetOrdinal("ccnumerado")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("ccnumerado"));
                                // ccnumero uses the int pattern, so NULL becomes 0.
                                objT.ccnumero = sqlReader.IsDBNull(sqlReader.GetOrdinal("ccnumero")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("ccnumero"));
                                objT.ccdocserie = sqlReader["ccdocserie"].toString();
                                objT.cctipo = sqlReader.IsDBNull(sqlReader.GetOrdinal("cctipo")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("cctipo"));
                                objT.ccdocdesc = sqlReader["ccdocdesc"].toString();
                                objT.ccdesenho = sqlReader["ccdesenho"].toString();
                                objT.ccdesenho_id = sqlReader.IsDBNull(sqlReader.GetOrdinal("ccdesenho_id")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("ccdesenho_id"));
                                objT.cclogo = sqlReader["cclogo"].toString();
                                objT.ccicon = sqlReader["ccicon"].toString();
                                objT.ccvias = sqlReader.IsDBNull(sqlReader.GetOrdinal("ccvias")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("ccvias"));
                                objT.ccdepval = !sqlReader.IsDBNull(sqlReader.GetOrdinal("ccdepval")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("ccdepval"));
                                objT.ccautoliq = !sqlReader.IsDBNull(sqlReader.GetOrdinal("ccautoliq")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("ccautoliq"));
                                // caixa uses the smallint pattern, like desenho_id and postorefid.
                                objT.caixa = sqlReader.IsDBNull(sqlReader.GetOrdinal("caixa")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("caixa"));
                                objT.cxdesig = sqlReader["cxdesig"].toString();
                                objT.cxmpag = !sqlReader.IsDBNull(sqlReader.GetOrdinal("cxmpag")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("cxmpag"));
                                objT.cxdbcr = sqlReader["cxdbcr"].toString();
                                objT.postorefid = sqlReader.IsDBNull(sqlReader.GetOrdinal("postorefid")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("postorefid"));
                                objT.posrescliva = !sqlReader.IsDBNull(sqlReader.GetOrdinal("posrescliva")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("posrescliva"));
                                objT.posvaldecauto = !sqlReader.IsDBNull(sqlReader.GetOrdinal("posvaldecauto")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("posvaldecauto"));
                                objT.poslincodart = !sqlReader.IsDBNull(sqlReader.GetOrdinal("poslincodart")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("poslincodart"));
                                objT.posdesenho_id = sqlReader.IsDBNull(sqlReader.GetOrdinal("posdesenho_id")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("posdesenho_id"));
                                objT.poslogo = sqlReader["poslogo"].toString();
                                objT.posicon = sqlReader["posicon"].toString();
                                objT.observ = sqlReader["observ"].toString();

                                // The tracking flags are set after all the assignments, so they
                                // describe the state just loaded: the object matches a stored row,
                                // is in edit mode, and has no pending changes. Save does not trust
                                // IsNew and recomputes it from the database anyway.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                            }
                        }
                    }
                }
            }
            // Returns null when nothing matched or an argument was blank; otherwise returns the
            // populated object.
            return objT;
        }

        /// <summary>
        /// Check if a Documento exists in the database.
        /// </summary>
        /// <param name="connectionString_">Database connection string</param>
        /// <param name="ano_">ano</param>
        /// <param name="documento_">documento</param>
        /// <returns>True if found / False if not found</returns>
        public static bool Exists(string connectionString_, string ano_, string documento_)
        {
            // The argument values go to the query exactly as given. Unlike Get, this method opens
            // a connection even when they are blank.
            using (var sqlConnection = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                sqlConnection.Open();

                using (System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand())
                {
                    sqlCommand.Connection = sqlConnection;
                    sqlCommand.CommandText = "SELECT COUNT(*) FROM [documentos] WHERE [ano] = @pano AND [documento] = @pdocumento";
                    sqlCommand.Parameters.AddWithValue("@pano", ano_);
                    sqlCommand.Parameters.AddWithValue("@pdocumento", documento_);
                    // COUNT(*) returns a single integer, which the toInt helper converts. Any
                    // count above zero means the key exists: one row gives true, and two duplicate
                    // rows also give true.
                    return sqlCommand.ExecuteScalar().toInt() > 0;
                }
            }
        }

        /// <summary>
        /// Save a Documento to the database using a SqlConnectionTransaction object.
        /// </summary>
        /// <param name="objT">Documento Object to save</param>
        /// <param name="connection_">SqlConnectionTransaction to use</param>
        public static void Save(this Documento objT, SqlConnectionTransaction connection_)
        {
            // Validation runs before any database work, so an object flagged with errors never
            // opens the connection. The generic System.Exception carries a fixed message, so
            // callers cannot catch a narrower type.
            if (objT.HasErrors) throw new System.Exception("Existem campos com valores nulos ou inválidos!");

            // The wrapper is asked to open itself before the command borrows its Connection and
            // Transaction. The same Open call appears in every method that takes a
            // SqlConnectionTransaction.
            connection_.Open();
            using (System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand())
            {
                sqlCommand.Connection = connection_.Connection;
                // The command must take the wrapper's transaction. With SqlClient, a command on a
                // connection that has a pending local transaction must have its Transaction set,
                // otherwise execution throws InvalidOperationException.
                sqlCommand.Transaction = connection_.Transaction;
                // This is the same count as Exists, but it runs on the transactional connection,
                // so it sees rows already inserted earlier in the caller's transaction. Exists, on
                // its own connection, runs outside that transaction.
                sqlCommand.CommandText = "SELECT COUNT(*) FROM [documentos] WHERE [ano] = @pano AND [documento] = @pdocumento";
                sqlCommand.Parameters.AddWithValue("@pano", objT.ano);
                sqlCommand.Parameters.AddWithValue("@pdocumento", objT.codigo);
                // IsNew is overwritten from the database whatever value it had before. Traced: a
                // count of 0 sets IsNew to true and leads to Insert; a count of 1 sets it to false
                // and leads to Update.
                objT.IsNew = !(sqlCommand.ExecuteScalar().toInt() > 0);
            }
            // The branch relies on the IsNew value just computed. Insert and Update each repeat
            // the HasErrors check, so on this path validation runs twice.
            if (objT.IsNew)
                objT.Insert(connection_);
            else
                objT.Update(connection_);
        }

        /// <summary>
        /// Insert a Documento on the database using a SqlConnectionTransaction object.
        /// </summary>
        /// <param name="objT">Documento Object to insert</param>
        /// <param name="connection_">SqlConnectionTransaction to use</param>
        public static void Insert(this Documento objT, SqlConnectionTransaction connection_)
        {
            // The check is repeated so that callers going straight to Insert, without Save, get
            // the same validation.
            if (objT.HasErrors) throw new System.Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand())
            {
                sqlCommand.Connection = connection_.Connection;
                sqlCommand.Transaction = connection_.Transaction;
                // The INSERT writes every mapped column, the key included. Each parameter name is
                // the column name prefixed with @p, and [for] is bound from the forn property as
                // @pfor. Adding a column means editing this column list, the VALUES list, the
                // parameter list below, and the matching statements in Get and Update.
                sqlCommand.CommandText = "INSERT INTO [documentos] ([ano], [documento], [desig], [desigfiscal], [abrev], [serie], [seriedocori], [tipo], [classe], [grupo], [registado], [registadodt], [desenho], [desenho_id], [logo], [icon], [vias], [arredonda], [actdirecta], [iva], [ivaregime_id], [ivaimotivo], [irs], [irstx], [irsarttipo], [financeiro], [ntc], [doccontrap], [maprec], [sto], [art], [sart], [cli], [scli], [ven], [sven], [for], [sfor], [fac], [autofaturacao], [cc], [scc], [enc], [pro], [obr], [carga], [descarga], [expedicao], [entidade], [entidadelin], [vendedor], [veiculo], [condpag], [dtvenc], [docext], [docref], [docrefobrig], [comissao], [desctx], [descval], [armazem], [arminverte], [armref], [qtnegativ], [qtavisa], [qtpredef], [prpredef], [datahora], [texto], [alerta], [docinativo], [docinativomot], [pwd], [ccnumerado], [ccnumero], [ccdocserie], [cctipo], [ccdocdesc], [ccdesenho], [ccdesenho_id], [cclogo], [ccicon], [ccvias], [ccdepval], [ccautoliq], [caixa], [cxdesig], [cxmpag], [cxdbcr], [postorefid], [posrescliva], [posvaldecauto], [poslincodart], [posdesenho_id], [poslogo], [posicon], [observ]) VALUES (@pano, @pdocumento, @pdesig, @pdesigfiscal, @pabrev, @pserie, @pseriedocori, @ptipo, @pclasse, @pgrupo, @pregistado, @pregistadodt, @pdesenho, @pdesenho_id, @plogo, @picon, @pvias, @parredonda, @pactdirecta, @piva, @pivaregime_id, @pivaimotivo, @pirs, @pirstx, @pirsarttipo, @pfinanceiro, @pntc, @pdoccontrap, @pmaprec, @psto, @part, @psart, @pcli, @pscli, @pven, @psven, @pfor, @psfor, @pfac, @pautofaturacao, @pcc, @pscc, @penc, @ppro, @pobr, @pcarga, @pdescarga, @pexpedicao, @pentidade, @pentidadelin, @pvendedor, @pveiculo, @pcondpag, @pdtvenc, @pdocext, @pdocref, @pdocrefobrig, @pcomissao, @pdesctx, @pdescval, @parmazem, @parminverte, @parmref, @pqtnegativ, @pqtavisa, @pqtpredef, @pprpredef, @pdatahora, @ptexto, @palerta, @pdocinativo, @pdocinativomot, @ppwd, @pccnumerado, @pccnumero, @pccdocserie, @pcctipo, @pccdocdesc, @pccdesenho, @pccdesenho_id, @pcclogo, @pccicon, @pccvias, @pccdepval, @pccautoliq, @pcaixa, @pcxdesig, @pcxmpag, @pcxdbcr, @ppostorefid, @pposrescliva, @pposvaldecauto, @pposlincodart, @pposdesenho_id, @pposlogo, @pposicon, @pobserv)";
                // Every value passes through the toDBValue helper before binding. The one
                // exception is the nullable date registadodt, which uses toDBDateTime.
                sqlCommand.Parameters.AddWithValue("@pano", objT.ano.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdocumento", objT.codigo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdesig", objT.desig.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdesigfiscal", objT.desigfiscal.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pabrev", objT.abrev.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pserie", objT.serie.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pseriedocori", objT.seriedocori.toDBValue());
                sqlCommand.Parameters.AddWithValue("@ptipo", objT.tipo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pclasse", objT.classe.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pgrupo", objT.grupo.toDBValue());
                // The cast is applied before the helper is called. For fields loaded as bytes
                // (iva, autofaturacao, entidadelin, veiculo, docext, docref, prpredef, datahora,
                // cctipo, ccvias), the helper therefore receives an int.
                sqlCommand.Parameters.AddWithValue("@pregistado", ((int)objT.registado).toDBValue());
                // registadodt keeps its nullability here; toDBDateTime receives the DateTime? as
                // is.
                sqlCommand.Parameters.AddWithValue("@pregistadodt", objT.registadodt.toDBDateTime());
                sqlCommand.Parameters.AddWithValue("@pdesenho", objT.desenho.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdesenho_id", ((short)objT.desenho_id).toDBValue());
                sqlCommand.Parameters.AddWithValue("@plogo", objT.logo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@picon", objT.icon.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pvias", objT.vias.toDBValue());
                sqlCommand.Parameters.AddWithValue("@parredonda", objT.arredonda.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pactdirecta", ((bool)objT.actdirecta).toDBValue());
                sqlCommand.Parameters.AddWithValue("@piva", ((int)objT.iva).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pivaregime_id", ((int)objT.ivaregime_id).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pivaimotivo", objT.ivaimotivo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pirs", ((bool)objT.irs).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pirstx", ((decimal)objT.irstx).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pirsarttipo", objT.irsarttipo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pfinanceiro", ((bool)objT.financeiro).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pntc", ((bool)objT.ntc).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdoccontrap", objT.doccontrap.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pmaprec", ((bool)objT.maprec).toDBValue());
                sqlCommand.Parameters.AddWithValue("@psto", ((bool)objT.sto).toDBValue());
                sqlCommand.Parameters.AddWithValue("@part", ((bool)objT.art).toDBValue());
                sqlCommand.Parameters.AddWithValue("@psart", objT.sart.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcli", ((bool)objT.cli).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pscli", objT.scli.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pven", ((bool)objT.ven).toDBValue());
                sqlCommand.Parameters.AddWithValue("@psven", objT.sven.toDBValue());
                // The bool property forn feeds the parameter of the [for] column.
                sqlCommand.Parameters.AddWithValue("@pfor", ((bool)objT.forn).toDBValue());
                sqlCommand.Parameters.AddWithValue("@psfor", objT.sfor.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pfac", ((bool)objT.fac).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pautofaturacao", ((int)objT.autofaturacao).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcc", ((bool)objT.cc).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pscc", objT.scc.toDBValue());
                sqlCommand.Parameters.AddWithValue("@penc", ((bool)objT.enc).toDBValue());
                sqlCommand.Parameters.AddWithValue("@ppro", ((bool)objT.pro).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pobr", ((bool)objT.obr).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcarga", ((bool)objT.carga).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdescarga", ((bool)objT.descarga).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pexpedicao", ((bool)objT.expedicao).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pentidade", ((bool)objT.entidade).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pentidadelin", ((int)objT.entidadelin).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pvendedor", ((bool)objT.vendedor).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pveiculo", ((int)objT.veiculo).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcondpag", ((bool)objT.condpag).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdtvenc", ((bool)objT.dtvenc).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdocext", ((int)objT.docext).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdocref", ((int)objT.docref).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdocrefobrig", ((bool)objT.docrefobrig).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcomissao", ((bool)objT.comissao).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdesctx", ((bool)objT.desctx).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdescval", ((bool)objT.descval).toDBValue());
                sqlCommand.Parameters.AddWithValue("@parmazem", ((bool)objT.armazem).toDBValue());
                sqlCommand.Parameters.AddWithValue("@parminverte", ((bool)objT.arminverte).toDBValue());
                sqlCommand.Parameters.AddWithValue("@parmref", objT.armref.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pqtnegativ", ((bool)objT.qtnegativ).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pqtavisa", ((bool)objT.qtavisa).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pqtpredef", ((short)objT.qtpredef).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprpredef", ((int)objT.prpredef).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdatahora", ((int)objT.datahora).toDBValue());
                sqlCommand.Parameters.AddWithValue("@ptexto", objT.texto.toDBValue());
                sqlCommand.Parameters.AddWithValue("@palerta", objT.alerta.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdocinativo", ((bool)objT.docinativo).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdocinativomot", objT.docinativomot.toDBValue());
                // pwd is bound like the other string columns, through toDBValue.
                sqlCommand.Parameters.AddWithValue("@ppwd", objT.pwd.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccnumerado", ((bool)objT.ccnumerado).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccnumero", ((int)objT.ccnumero).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccdocserie", objT.ccdocserie.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcctipo", ((int)objT.cctipo).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccdocdesc", objT.ccdocdesc.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccdesenho", objT.ccdesenho.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccdesenho_id", ((short)objT.ccdesenho_id).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcclogo", objT.cclogo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccicon", objT.ccicon.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccvias", ((int)objT.ccvias).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccdepval", ((bool)objT.ccdepval).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccautoliq", ((bool)objT.ccautoliq).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcaixa", ((short)objT.caixa).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcxdesig", objT.cxdesig.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcxmpag", ((bool)objT.cxmpag).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcxdbcr", objT.cxdbcr.toDBValue());
                sqlCommand.Parameters.AddWithValue("@ppostorefid", ((short)objT.postorefid).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pposrescliva", ((bool)objT.posrescliva).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pposvaldecauto", ((bool)objT.posvaldecauto).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pposlincodart", ((bool)objT.poslincodart).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pposdesenho_id", ((short)objT.posdesenho_id).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pposlogo", objT.poslogo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pposicon", objT.posicon.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());
                // The count of affected rows is discarded. If the statement throws, for example on
                // a constraint violation, the flag assignments below are skipped and the object
                // keeps the flags it had before the call.
                sqlCommand.ExecuteNonQuery();

                // The flags mark the object as stored and unchanged as soon as the statement
                // succeeds, before the caller commits. If the caller later rolls back, the object
                // still reports itself as stored.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Update a Documento on the database using a SqlConnectionTransaction object.
        /// </summary>
        /// <param name="objT">Documento Object to update</param>
        /// <param name="connection_">SqlConnectionTransaction to use</param>
        public static void Update(this Documento objT, SqlConnectionTransaction connection_)
        {
            // The same validation as Insert runs, so Update is also guarded when it is called
            // directly.
            if (objT.HasErrors) throw new System.Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand())
            {
                sqlCommand.Connection = connection_.Connection;
                sqlCommand.Transaction = connection_.Transaction;
                // Every mapped column is set except ano and documento, which appear only in the
                // WHERE clause. Changing ano or codigo on the object and then calling Update
                // targets the row with the new key, not the old one. If no row has that key,
                // nothing changes and no error is raised.
                sqlCommand.CommandText = "UPDATE [documentos] SET [desig] = @pdesig, [desigfiscal] = @pdesigfiscal, [abrev] = @pabrev, [serie] = @pserie, [seriedocori] = @pseriedocori, [tipo] = @ptipo, [classe] = @pclasse, [grupo] = @pgrupo, [registado] = @pregistado, [registadodt] = @pregistadodt, [desenho] = @pdesenho, [desenho_id] = @pdesenho_id, [logo] = @plogo, [icon] = @picon, [vias] = @pvias, [arredonda] = @parredonda, [actdirecta] = @pactdirecta, [iva] = @piva, [ivaregime_id] = @pivaregime_id, [ivaimotivo] = @pivaimotivo, [irs] = @pirs, [irstx] = @pirstx, [irsarttipo] = @pirsarttipo, [financeiro] = @pfinanceiro, [ntc] = @pntc, [doccontrap] = @pdoccontrap, [maprec] = @pmaprec, [sto] = @psto, [art] = @part, [sart] = @psart, [cli] = @pcli, [scli] = @pscli, [ven] = @pven, [sven] = @psven, [for] = @pfor, [sfor] = @psfor, [fac] = @pfac, [autofaturacao] = @pautofaturacao, [cc] = @pcc, [scc] = @pscc, [enc] = @penc, [pro] = @ppro, [obr] = @pobr, [carga] = @pcarga, [descarga] = @pdescarga, [expedicao] = @pexpedicao, [entidade] = @pentidade, [entidadelin] = @pentidadelin, [vendedor] = @pvendedor, [veiculo] = @pveiculo, [condpag] = @pcondpag, [dtvenc] = @pdtvenc, [docext] = @pdocext, [docref] = @pdocref, [docrefobrig] = @pdocrefobrig, [comissao] = @pcomissao, [desctx] = @pdesctx, [descval] = @pdescval, [armazem] = @parmazem, [arminverte] = @parminverte, [armref] = @parmref, [qtnegativ] = @pqtnegativ, [qtavisa] = @pqtavisa, [qtpredef] = @pqtpredef, [prpredef] = @pprpredef, [datahora] = @pdatahora, [texto] = @ptexto, [alerta] = @palerta, [docinativo] = @pdocinativo, [docinativomot] = @pdocinativomot, [pwd] = @ppwd, [ccnumerado] = @pccnumerado, [ccnumero] = @pccnumero, [ccdocserie] = @pccdocserie, [cctipo] = @pcctipo, [ccdocdesc] = @pccdocdesc, [ccdesenho] = @pccdesenho, [ccdesenho_id] = @pccdesenho_id, [cclogo] = @pcclogo, [ccicon] = @pccicon, [ccvias] = @pccvias, [ccdepval] = @pccdepval, [ccautoliq] = @pccautoliq, [caixa] = @pcaixa, [cxdesig] = @pcxdesig, [cxmpag] = @pcxmpag, [cxdbcr] = @pcxdbcr, [postorefid] = @ppostorefid, [posrescliva] = @pposrescliva, [posvaldecauto] = @pposvaldecauto, [poslincodart] = @pposlincodart, [posdesenho_id] = @pposdesenho_id, [poslogo] = @pposlogo, [posicon] = @pposicon, [observ] = @pobserv WHERE [ano] = @pano AND [documento] = @pdocumento";
                // The key parameters are bound exactly as in Insert. Here they select the row
                // instead of supplying values.
                sqlCommand.Parameters.AddWithValue("@pano", objT.ano.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdocumento", objT.codigo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdesig", objT.desig.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdesigfiscal", objT.desigfiscal.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pabrev", objT.abrev.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pserie", objT.serie.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pseriedocori", objT.seriedocori.toDBValue());
                sqlCommand.Parameters.AddWithValue("@ptipo", objT.tipo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pclasse", objT.classe.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pgrupo", objT.grupo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pregistado", ((int)objT.registado).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pregistadodt", objT.registadodt.toDBDateTime());
                sqlCommand.Parameters.AddWithValue("@pdesenho", objT.desenho.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdesenho_id", ((short)objT.desenho_id).toDBValue());
                sqlCommand.Parameters.AddWithValue("@plogo", objT.logo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@picon", objT.icon.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pvias", objT.vias.toDBValue());
                sqlCommand.Parameters.AddWithValue("@parredonda", objT.arredonda.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pactdirecta", ((bool)objT.actdirecta).toDBValue());
                sqlCommand.Parameters.AddWithValue("@piva", ((int)objT.iva).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pivaregime_id", ((int)objT.ivaregime_id).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pivaimotivo", objT.ivaimotivo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pirs", ((bool)objT.irs).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pirstx", ((decimal)objT.irstx).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pirsarttipo", objT.irsarttipo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pfinanceiro", ((bool)objT.financeiro).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pntc", ((bool)objT.ntc).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdoccontrap", objT.doccontrap.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pmaprec", ((bool)objT.maprec).toDBValue());
                sqlCommand.Parameters.AddWithValue("@psto", ((bool)objT.sto).toDBValue());
                sqlCommand.Parameters.AddWithValue("@part", ((bool)objT.art).toDBValue());
                sqlCommand.Parameters.AddWithValue("@psart", objT.sart.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcli", ((bool)objT.cli).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pscli", objT.scli.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pven", ((bool)objT.ven).toDBValue());
                sqlCommand.Parameters.AddWithValue("@psven", objT.sven.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pfor", ((bool)objT.forn).toDBValue());
                sqlCommand.Parameters.AddWithValue("@psfor", objT.sfor.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pfac", ((bool)objT.fac).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pautofaturacao", ((int)objT.autofaturacao).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcc", ((bool)objT.cc).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pscc", objT.scc.toDBValue());
                sqlCommand.Parameters.AddWithValue("@penc", ((bool)objT.enc).toDBValue());
                sqlCommand.Parameters.AddWithValue("@ppro", ((bool)objT.pro).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pobr", ((bool)objT.obr).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcarga", ((bool)objT.carga).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdescarga", ((bool)objT.descarga).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pexpedicao", ((bool)objT.expedicao).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pentidade", ((bool)objT.entidade).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pentidadelin", ((int)objT.entidadelin).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pvendedor", ((bool)objT.vendedor).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pveiculo", ((int)objT.veiculo).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcondpag", ((bool)objT.condpag).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdtvenc", ((bool)objT.dtvenc).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdocext", ((int)objT.docext).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdocref", ((int)objT.docref).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdocrefobrig", ((bool)objT.docrefobrig).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcomissao", ((bool)objT.comissao).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdesctx", ((bool)objT.desctx).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdescval", ((bool)objT.descval).toDBValue());
                sqlCommand.Parameters.AddWithValue("@parmazem", ((bool)objT.armazem).toDBValue());
                sqlCommand.Parameters.AddWithValue("@parminverte", ((bool)objT.arminverte).toDBValue());
                sqlCommand.Parameters.AddWithValue("@parmref", objT.armref.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pqtnegativ", ((bool)objT.qtnegativ).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pqtavisa", ((bool)objT.qtavisa).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pqtpredef", ((short)objT.qtpredef).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprpredef", ((int)objT.prpredef).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdatahora", ((int)objT.datahora).toDBValue());
                sqlCommand.Parameters.AddWithValue("@ptexto", objT.texto.toDBValue());
                sqlCommand.Parameters.AddWithValue("@palerta", objT.alerta.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdocinativo", ((bool)objT.docinativo).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdocinativomot", objT.docinativomot.toDBValue());
                sqlCommand.Parameters.AddWithValue("@ppwd", objT.pwd.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccnumerado", ((bool)objT.ccnumerado).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccnumero", ((int)objT.ccnumero).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccdocserie", objT.ccdocserie.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcctipo", ((int)objT.cctipo).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccdocdesc", objT.ccdocdesc.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccdesenho", objT.ccdesenho.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccdesenho_id", ((short)objT.ccdesenho_id).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcclogo", objT.cclogo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccicon", objT.ccicon.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccvias", ((int)objT.ccvias).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccdepval", ((bool)objT.ccdepval).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pccautoliq", ((bool)objT.ccautoliq).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcaixa", ((short)objT.caixa).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcxdesig", objT.cxdesig.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcxmpag", ((bool)objT.cxmpag).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcxdbcr", objT.cxdbcr.toDBValue());
                sqlCommand.Parameters.AddWithValue("@ppostorefid", ((short)objT.postorefid).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pposrescliva", ((bool)objT.posrescliva).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pposvaldecauto", ((bool)objT.posvaldecauto).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pposlincodart", ((bool)objT.poslincodart).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pposdesenho_id", ((short)objT.posdesenho_id).toDBValue());
                sqlCommand.Parameters.AddWithValue("@pposlogo", objT.poslogo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pposicon", objT.posicon.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());
                // The number of rows affected is ignored, so an update that matched no row
                // completes silently.
                sqlCommand.ExecuteNonQuery();

                // IsNew is left untouched, unlike in Insert. When Update is reached through Save,
                // IsNew is already false.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Delete a Documento from the database using a SqlConnectionTransaction object.
        /// </summary>
        /// <param name="objT">Documento Object to delete</param>
        /// <param name="connection_">SqlConnectionTransaction to use</param>
        public static void Delete(this Documento objT, SqlConnectionTransaction connection_)
        {
            // No HasErrors check runs here, so an object with invalid fields can still be deleted
            // as long as its key is set.
            connection_.Open();
            using (System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand())
            {
                sqlCommand.Connection = connection_.Connection;
                sqlCommand.Transaction = connection_.Transaction;
                // Every row matching the key pair is deleted. A key that matches nothing deletes
                // nothing and raises no error.
                sqlCommand.CommandText = "DELETE FROM [documentos] WHERE [ano] = @pano AND [documento] = @pdocumento";
                // As in Save's count, the key values are bound directly, without toDBValue.
                sqlCommand.Parameters.AddWithValue("@pano", objT.ano);
                sqlCommand.Parameters.AddWithValue("@pdocumento", objT.codigo);
                sqlCommand.ExecuteNonQuery();

                // After deletion the object leaves edit mode and reports no pending changes. IsNew
                // keeps its previous value. A later Save still recomputes IsNew from the count, so
                // it would insert the object again.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Lê o número de vias a imprimir possíveis do documento.
        /// Se vier nulo ou zero assume 1 por defeito.
        /// </summary>
        /// <param name="connectionString_">Database connection string</param>
        /// <param name="ano_">ano</param>
        /// <param name="documento_">documento</param>
        /// <param name="origem_">Origem das vias (FT, CC ou POS)</param>
        /// <returns>Returns a int as vias</returns>
        public static int GetVias(string connectionString_, string ano_, string documento_, string origem_ = "FT")
        {
            // A private connection is used here, outside any caller transaction, as in Get.
            using (System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                sqlConnection.Open();

                using (System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand())
                {
                    sqlCommand.Connection = sqlConnection;
                    // origem_ picks the column to read. "CC" reads ccvias, "POS" reads posvias,
                    // and any other value reads vias. That includes the default "FT", a lowercase
                    // "cc" (the switch is case-sensitive) and null, which C# sends to the default
                    // branch.
                    switch (origem_)
                    {
                        case "CC":
                            sqlCommand.CommandText = "SELECT [ccvias]";
                            break;
                        case "POS":
                            // posvias is read only here. Get, Insert, Update and the list methods
                            // do not map it.
                            sqlCommand.CommandText = "SELECT [posvias]";
                            break;
                        default:
                            sqlCommand.CommandText = "SELECT [vias]";
                            break;
                    }
                    // The chosen column and the shared FROM/WHERE tail are joined into one
                    // statement. For "CC" this gives SELECT [ccvias] FROM [documentos] WHERE the
                    // two key parameters match.
                    sqlCommand.CommandText += " FROM [documentos] WHERE [ano] = @pano AND [documento] = @pdocumento";
                    sqlCommand.Parameters.AddWithValue("@pano", ano_);
                    sqlCommand.Parameters.AddWithValue("@pdocumento", documento_);
                    // ExecuteScalar returns the first column of the first row, and the toInt
                    // helper converts it to an int.
                    int vias = sqlCommand.ExecuteScalar().toInt();
                    // The result is at least 1 whenever the stored value is 0. Traced: ccvias 2
                    // returns 2, and vias 0 returns 1.
                    return vias == 0 ? 1 : vias;
                }
            }
        }

        /// <summary>
        /// Get a new number from the document using a SqlConnectionTransaction object.
        /// </summary>
        /// <param name="connection_">SqlConnectionTransaction to use</param>
        /// <param name="datatrabalho_">Data de trabalho</param>
        /// <param name="codigo_">Código do documento</param>
        /// <returns>DocumentoIdAT with the data of the new number</returns>
        public static DocumentoIdAT GetNewNumero(SqlConnectionTransaction connection_, DateTime datatrabalho_, string codigo_)
        {
            // The guard uses IsNullOrEmpty, not IsNullOrWhiteSpace as Get does. A code made only
            // of spaces passes this check and reaches the database.
            if (string.IsNullOrEmpty(codigo_)) throw new ArgumentException("Código de documento nulo ou inválido!");

            // Numbering runs on the caller's transaction, so a rollback also undoes the counter
            // increment made below.
            connection_.Open();
            using (System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand())
            {
                sqlCommand.Connection = connection_.Connection;
                sqlCommand.Transaction = connection_.Transaction;
                // One statement increments the counter and returns the new values through OUTPUT
                // INSERTED, so reading and advancing happen together. The UPDLOCK hint and the row
                // update lock the row until the caller's transaction ends, so concurrent callers
                // numbering the same document wait for each other instead of reading the same
                // value. ISNULL makes a NULL counter start at 1. Traced: registado 41 becomes 42,
                // and 42 is returned. registadodt is set to the work date passed in, not the
                // server clock.
                sqlCommand.CommandText = "UPDATE [documentos] WITH (UPDLOCK) SET [registado]=ISNULL([registado],0) + 1,[registadodt]=@pdata OUTPUT INSERTED.[documento],INSERTED.[abrev],INSERTED.[serie],INSERTED.[registado],INSERTED.[seriedocori] WHERE [ano]=@pano AND [documento]=@pdocumento";
                // The year key comes from the work date through the ano helper called with 2. The
                // row numbered is therefore the one for the work date's year, not the ano of any
                // loaded Documento.
                sqlCommand.Parameters.AddWithValue("@pano", datatrabalho_.ano(2));
                // The work date is bound as a DateTime and stored in registadodt for the row whose
                // counter is advanced.
                sqlCommand.Parameters.AddWithValue("@pdata", datatrabalho_);
                sqlCommand.Parameters.AddWithValue("@pdocumento", codigo_);
                // A reader is used because OUTPUT makes the UPDATE return a result set.
                using (System.Data.SqlClient.SqlDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    // If the key matched no row, the UPDATE changes nothing and returns no rows.
                    // Execution then falls through to the null return below.
                    if (sqlReader != null && sqlReader.HasRows)
                    {
                        // The method returns from inside the loop on the first row read. The using
                        // blocks still dispose the reader and the command on that early return.
                        while (sqlReader.Read())
                        {
                            // The constructor arguments are in the order documento, serie,
                            // registado, abrev, seriedocori, which differs from the OUTPUT column
                            // order. Matching by name keeps the two independent, but a reordered
                            // constructor would silently mix up fields. registado is converted by
                            // the toInt helper.
                            return new DocumentoIdAT(
                                sqlReader["documento"].toString(),
                                sqlReader["serie"].toString(),
                                sqlReader["registado"].toInt(),
                                sqlReader["abrev"].toString(),
                                sqlReader["seriedocori"].toString());
                        }
                    }
                }
            }
            // Reached only when no row matched the work-date year and code. The counter is
            // unchanged in that case.
            return null;
        }

        /// <summary>
        /// Get a new number from the document using a SqlConnectionTransaction object.
        /// </summary>
        /// <param name="objT">Documento Object method extension</param>
        /// <param name="connection_">SqlConnectionTransaction to use</param>
        /// <param name="datatrabalho_">Data de trabalho</param>
        /// <returns>DocumentoIdAT with the data of the new number</returns>
        public static DocumentoIdAT GetNewNumero(this Documento objT, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            // Only codigo is taken from the object. The year comes from datatrabalho_, so objT.ano
            // plays no part in which row is numbered.
            return GetNewNumero(connection_, datatrabalho_, objT.codigo);
        }

        /// <summary>
        /// Get a CSN from the document using a SqlConnectionTransaction object.
        /// </summary>
        /// <param name="objT">Documento Object method extension</param>
        /// <param name="connection_">SqlConnectionTransaction to use</param>
        /// <param name="datatrabalho_">Data de trabalho</param>
        /// <returns>string with the new CSN</returns>
        public static string GetNewCSN(this Documento objT, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            // Each call consumes a number: the counter advances even if the returned CSN is never
            // used, unless the caller's transaction is rolled back.
            var documentoData = GetNewNumero(connection_, datatrabalho_, objT.codigo);
            // The CSN string is read from the DocumentoIdAT built by GetNewNumero. Null propagates
            // when no document row matched.
            if (documentoData != null) return documentoData.CSN;
            else return null;
        }
        public static string GetNewCSN(SqlConnectionTransaction _connection, DateTime datatrabalho_, string codigo_)
        {
            // This overload does the same as the extension above but takes the document code
            // directly. Its connection parameter is named _connection.
            var documentoData = GetNewNumero(_connection, datatrabalho_, codigo_);
            if (documentoData != null) return documentoData.CSN;
            else return null;
        }

        /// <summary>
        /// Verifica se o documento da movimento de stock (dá ou recebe).
        /// Se de - verifica se fica negativo, levanta erro/aviso se necessário
        /// </summary>
        /// <param name="objT">Documento Object method extension</param>
        /// <param name="_qt">Quantidade a considerar</param>
        /// <param name="negativopossivel_">Se for nulo usa o do documento</param>
        /// <param name="avisasenegativo_">Se for nulo usa o do documento</param>
        /// <returns>Mensagem de aviso caso aplique</returns>

        public static string CheckExistencias(this Documento objT,
                                              decimal _qt, bool? negativopossivel_ = null, bool? avisasenegativo_ = null)
        {
            // Each null argument falls back to the document's own setting, while an explicit value
            // overrides it in either direction. For example, passing true lets a document whose
            // qtnegativ is false go negative.
            negativopossivel_ = negativopossivel_ ?? objT.qtnegativ;
            // After these two lines both nullables hold values, so the later .Value reads cannot
            // throw. Traced: with _qt -2 and an effective negativopossivel_ of false, the method
            // throws. With both effective values true it returns the warning text. With
            // negativopossivel_ true and avisasenegativo_ false it returns null.
            avisasenegativo_ = avisasenegativo_ ?? objT.qtavisa;
            // Se a quantidade desce as existências
            if (_qt < 0)
            {
                // Verifica se é possível ficar com existência negativa
                if (!negativopossivel_.Value)
                    throw new Exception("As existências do artigo não permitem continuar!");
                // Verifica se deve mostrar a mensagem de aviso
                if (avisasenegativo_.Value)
                    return "O artigo não tem existências para continuar!";
            }
            // A zero or positive quantity always ends here, whatever the flags. A negative
            // quantity ends here only when negatives are allowed and no warning is wanted.
            return null;
        }

        /// <summary>
        /// Return a List of Documento objects.
        /// </summary>
        /// <param name="connectionString_">Database connection string</param>
        /// <param name="_where">Where clause to use in SQL query, can be null.</param>
        /// <param name="_order">Order clause to use in SQL query, can be null.</param>
        /// <returns>Returns a List of Documento objects</returns>
        public static List<Documento> GetList(
            string connectionString_
            , string _where = null
            , string _order = null)
        {
            // The list is created before the query runs, so no matching rows give an empty list,
            // not null.
            var list = new List<Documento>();
            // Each list method opens and disposes its own connection, as Get does.
            using (var sqlConnection = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                sqlConnection.Open();

                using (System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand())
                {
                    sqlCommand.Connection = sqlConnection;
                    // The select list leaves out logo, icon, ivaregime_id, ivaimotivo,
                    // autofaturacao, veiculo, arminverte, armref, pwd, cclogo, ccicon, poslogo and
                    // posicon. Those properties keep whatever the Documento constructor gives
                    // them. Update writes every mapped column, so saving an object from this list
                    // without reloading it through Get replaces those stored values.
                    sqlCommand.CommandText = "SELECT [ano], [documento], [desig], [desigfiscal], [abrev], [serie], [seriedocori], [tipo], [classe], [grupo], [registado], [registadodt], [desenho], [desenho_id], [vias], [arredonda], [actdirecta], [iva], [irs], [irstx], [irsarttipo], [financeiro], [ntc], [doccontrap], [maprec], [sto], [art], [sart], [cli], [scli], [ven], [sven], [for], [sfor], [fac], [cc], [scc], [enc], [pro], [obr], [carga], [descarga], [expedicao], [entidade], [entidadelin], [vendedor], [condpag], [dtvenc], [docext], [docref], [docrefobrig], [comissao], [desctx], [descval], [armazem], [qtnegativ], [qtavisa], [qtpredef], [prpredef], [datahora], [texto], [alerta], [docinativo], [docinativomot], [ccnumerado], [ccnumero], [ccdocserie], [cctipo], [ccdocdesc], [ccdesenho], [ccdesenho_id], [ccvias], [ccdepval], [ccautoliq], [caixa], [cxdesig], [cxmpag], [cxdbcr], [postorefid], [posrescliva], [posvaldecauto], [poslincodart], [posdesenho_id], [observ] FROM [documentos]";
                    // The filter is appended as raw text after a single space, so the caller must
                    // include the keyword itself, for example "WHERE [docinativo] = 0". The text
                    // is not parameterised.
                    if (!string.IsNullOrEmpty(_where)) { sqlCommand.CommandText += " " + _where; }
                    // The order text is appended after any filter and must carry its own keyword,
                    // for example "ORDER BY [documento]". Passing only _order, with _where null,
                    // also works.
                    if (!string.IsNullOrEmpty(_order)) { sqlCommand.CommandText += " " + _order; }
                    using (System.Data.SqlClient.SqlDataReader sqlReader = sqlCommand.ExecuteReader())
                    {
                        // A new object is created for each row, so every list entry is
                        // independent.
                        while (sqlReader.Read())
                        {
                            Documento objT = new Documento();
                            // Only IsNew is set here. Get also sets IsEditMode and HasChanges, but
                            // these entries keep the constructor's values for those flags.
                            objT.IsNew = false;
                            // Most string columns here use GetString and turn NULL into "",
                            // instead of Get's toString helper. GetString throws if the column is
                            // not a character type.
                            objT.ano = sqlReader.IsDBNull(sqlReader.GetOrdinal("ano")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("ano"));
                            // codigo, desig, desigfiscal, abrev and serie still go through the
                            // toString helper, as in Get.
                            objT.codigo = sqlReader["documento"].toString();
                            objT.desig = sqlReader["desig"].toString();
                            objT.desigfiscal = sqlReader["desigfiscal"].toString();
                            objT.abrev = sqlReader["abrev"].toString();
                            objT.serie = sqlReader["serie"].toString();
                            objT.seriedocori = sqlReader.IsDBNull(sqlReader.GetOrdinal("seriedocori")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("seriedocori"));
                            objT.tipo = sqlReader.IsDBNull(sqlReader.GetOrdinal("tipo")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("tipo"));
                            objT.classe = sqlReader.IsDBNull(sqlReader.GetOrdinal("classe")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("classe"));
                            objT.grupo = sqlReader.IsDBNull(sqlReader.GetOrdinal("grupo")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("grupo"));
                            objT.registado = sqlReader.IsDBNull(sqlReader.GetOrdinal("registado")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("registado"));
                            objT.registadodt = sqlReader.IsDBNull(sqlReader.GetOrdinal("registadodt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("registadodt"));
                            objT.desenho = sqlReader.IsDBNull(sqlReader.GetOrdinal("desenho")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("desenho"));
                            objT.desenho_id = sqlReader.IsDBNull(sqlReader.GetOrdinal("desenho_id")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("desenho_id"));
                            objT.vias = sqlReader.IsDBNull(sqlReader.GetOrdinal("vias")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("vias"));
                            objT.arredonda = sqlReader.IsDBNull(sqlReader.GetOrdinal("arredonda")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("arredonda"));
                            objT.actdirecta = !sqlReader.IsDBNull(sqlReader.GetOrdinal("actdirecta")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("actdirecta"));
                            objT.iva = sqlReader.IsDBNull(sqlReader.GetOrdinal("iva")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("iva"));
                            objT.irs = !sqlReader.IsDBNull(sqlReader.GetOrdinal("irs")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("irs"));
                            objT.irstx = sqlReader.IsDBNull(sqlReader.GetOrdinal("irstx")) ? 0.0m : sqlReader.GetDecimal(sqlReader.GetOrdinal("irstx"));
                            objT.irsarttipo = sqlReader.IsDBNull(sqlReader.GetOrdinal("irsarttipo")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("irsarttipo"));
                            objT.financeiro = !sqlReader.IsDBNull(sqlReader.GetOrdinal("financeiro")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("financeiro"));
                            objT.ntc = !sqlReader.IsDBNull(sqlReader.GetOrdinal("ntc")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("ntc"));
                            objT.doccontrap = sqlReader.IsDBNull(sqlReader.GetOrdinal("doccontrap")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("doccontrap"));
                            objT.maprec = !sqlReader.IsDBNull(sqlReader.GetOrdinal("maprec")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("maprec"));
                            objT.sto = !sqlReader.IsDBNull(sqlReader.GetOrdinal("sto")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("sto"));
                            objT.art = !sqlReader.IsDBNull(sqlReader.GetOrdinal("art")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("art"));
                            objT.sart = sqlReader.IsDBNull(sqlReader.GetOrdinal("sart")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("sart"));
                            objT.cli = !sqlReader.IsDBNull(sqlReader.GetOrdinal("cli")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("cli"));
                            objT.scli = sqlReader.IsDBNull(sqlReader.GetOrdinal("scli")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("scli"));
                            objT.ven = !sqlReader.IsDBNull(sqlReader.GetOrdinal("ven")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("ven"));
                            objT.sven = sqlReader.IsDBNull(sqlReader.GetOrdinal("sven")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("sven"));
                            objT.forn = !sqlReader.IsDBNull(sqlReader.GetOrdinal("for")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("for"));
                            objT.sfor = sqlReader.IsDBNull(sqlReader.GetOrdinal("sfor")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("sfor"));
                            objT.fac = !sqlReader.IsDBNull(sqlReader.GetOrdinal("fac")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("fac"));
                            objT.cc = !sqlReader.IsDBNull(sqlReader.GetOrdinal("cc")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("cc"));
                            objT.scc = sqlReader.IsDBNull(sqlReader.GetOrdinal("scc")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("scc"));
                            objT.enc = !sqlReader.IsDBNull(sqlReader.GetOrdinal("enc")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("enc"));
                            objT.pro = !sqlReader.IsDBNull(sqlReader.GetOrdinal("pro")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("pro"));
                            objT.obr = !sqlReader.IsDBNull(sqlReader.GetOrdinal("obr")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("obr"));
                            objT.carga = !sqlReader.IsDBNull(sqlReader.GetOrdinal("carga")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("carga"));
                            objT.descarga = !sqlReader.IsDBNull(sqlReader.GetOrdinal("descarga")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("descarga"));
                            objT.expedicao = !sqlReader.IsDBNull(sqlReader.GetOrdinal("expedicao")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("expedicao"));
                            objT.entidade = !sqlReader.IsDBNull(sqlReader.GetOrdinal("entidade")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("entidade"));
                            objT.entidadelin = sqlReader.IsDBNull(sqlReader.GetOrdinal("entidadelin")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("entidadelin"));
                            objT.vendedor = !sqlReader.IsDBNull(sqlReader.GetOrdinal("vendedor")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("vendedor"));
                            objT.condpag = !sqlReader.IsDBNull(sqlReader.GetOrdinal("condpag")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("condpag"));
                            objT.dtvenc = !sqlReader.IsDBNull(sqlReader.GetOrdinal("dtvenc")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("dtvenc"));
                            objT.docext = sqlReader.IsDBNull(sqlReader.GetOrdinal("docext")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("docext"));
                            objT.docref = sqlReader.IsDBNull(sqlReader.GetOrdinal("docref")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("docref"));
                            objT.docrefobrig = !sqlReader.IsDBNull(sqlReader.GetOrdinal("docrefobrig")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("docrefobrig"));
                            objT.comissao = !sqlReader.IsDBNull(sqlReader.GetOrdinal("comissao")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("comissao"));
                            objT.desctx = !sqlReader.IsDBNull(sqlReader.GetOrdinal("desctx")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("desctx"));
                            objT.descval = !sqlReader.IsDBNull(sqlReader.GetOrdinal("descval")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("descval"));
                            objT.armazem = !sqlReader.IsDBNull(sqlReader.GetOrdinal("armazem")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("armazem"));
                            objT.qtnegativ = !sqlReader.IsDBNull(sqlReader.GetOrdinal("qtnegativ")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("qtnegativ"));
                            objT.qtavisa = !sqlReader.IsDBNull(sqlReader.GetOrdinal("qtavisa")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("qtavisa"));
                            objT.qtpredef = sqlReader.IsDBNull(sqlReader.GetOrdinal("qtpredef")) ? (Int16)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("qtpredef"));
                            objT.prpredef = sqlReader.IsDBNull(sqlReader.GetOrdinal("prpredef")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("prpredef"));
                            objT.datahora = sqlReader.IsDBNull(sqlReader.GetOrdinal("datahora")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("datahora"));
                            objT.texto = sqlReader.IsDBNull(sqlReader.GetOrdinal("texto")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("texto"));
                            objT.alerta = sqlReader.IsDBNull(sqlReader.GetOrdinal("alerta")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("alerta"));
                            objT.docinativo = !sqlReader.IsDBNull(sqlReader.GetOrdinal("docinativo")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("docinativo"));
                            objT.docinativomot = sqlReader.IsDBNull(sqlReader.GetOrdinal("docinativomot")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("docinativomot"));
                            objT.ccnumerado = !sqlReader.IsDBNull(sqlReader.GetOrdinal("ccnumerado")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("ccnumerado"));
                            objT.ccnumero = sqlReader.IsDBNull(sqlReader.GetOrdinal("ccnumero")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("ccnumero"));
                            objT.ccdocserie = sqlReader.IsDBNull(sqlReader.GetOrdinal("ccdocserie")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("ccdocserie"));
                            objT.cctipo = sqlReader.IsDBNull(sqlReader.GetOrdinal("cctipo")) ? (byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("cctipo"));
                            objT.ccdocdesc = sqlReader.IsDBNull(sqlReader.GetOrdinal("ccdocdesc")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("ccdocdesc"));
                            objT.ccdesenho = sqlReader.IsDBNull(sqlReader.GetOrdinal("ccdesenho")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("ccdesenho"));
                            objT.ccdesenho_id = sqlReader.IsDBNull(sqlReader.GetOrdinal("ccdesenho_id")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("ccdesenho_id"));
                            objT.ccvias = sqlReader.IsDBNull(sqlReader.GetOrdinal("ccvias")) ? (Byte)0 : sqlReader.GetByte(sqlReader.GetOrdinal("ccvias"));
                            objT.ccdepval = !sqlReader.IsDBNull(sqlReader.GetOrdinal("ccdepval")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("ccdepval"));
                            objT.ccautoliq = !sqlReader.IsDBNull(sqlReader.GetOrdinal("ccautoliq")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("ccautoliq"));
                            objT.caixa = sqlReader.IsDBNull(sqlReader.GetOrdinal("caixa")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("caixa"));
                            objT.cxdesig = sqlReader.IsDBNull(sqlReader.GetOrdinal("cxdesig")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("cxdesig"));
                            objT.cxmpag = !sqlReader.IsDBNull(sqlReader.GetOrdinal("cxmpag")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("cxmpag"));
                            objT.cxdbcr = sqlReader.IsDBNull(sqlReader.GetOrdinal("cxdbcr")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("cxdbcr"));
                            objT.postorefid = sqlReader.IsDBNull(sqlReader.GetOrdinal("postorefid")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("postorefid"));
                            objT.posrescliva = !sqlReader.IsDBNull(sqlReader.GetOrdinal("posrescliva")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("posrescliva"));
                            objT.posvaldecauto = !sqlReader.IsDBNull(sqlReader.GetOrdinal("posvaldecauto")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("posvaldecauto"));
                            objT.poslincodart = !sqlReader.IsDBNull(sqlReader.GetOrdinal("poslincodart")) && sqlReader.GetBoolean(sqlReader.GetOrdinal("poslincodart"));
                            objT.posdesenho_id = sqlReader.IsDBNull(sqlReader.GetOrdinal("posdesenho_id")) ? (short)0 : sqlReader.GetInt16(sqlReader.GetOrdinal("posdesenho_id"));
                            objT.observ = sqlReader.IsDBNull(sqlReader.GetOrdinal("observ")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("observ"));
                            // The object is added only after every selected column has been read,
                            // so an exception on any column stops the whole call and returns no
                            // partial list.
                            list.Add(objT);
                        }
                    }
                }
            }
            // Rows come back in the order given by _order, or in whatever order the server chooses
            // when none is passed.
            return list;
        }
        /// <summary>
        /// Return a small List of Documento objects.
        /// </summary>
        /// <param name="connectionString_">Database connection string</param>
        /// <param name="_where">Where clause to use in SQL query, can be null.</param>
        /// <param name="_order">Order clause to use in SQL query, can be null.</param>
        /// <returns>Returns a List of Documento objects</returns>
        public static List<DocumentoSmall> GetSmallList(
            string connectionString_
            , string _where = null
            , string _order = null)
        {
            // An empty list, not null, is returned when no row matches.
            var list = new List<DocumentoSmall>();
            using (var sqlConnection = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                sqlConnection.Open();

                using (System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand())
                {
                    sqlCommand.Connection = sqlConnection;
                    // The query text matches GetList's, so the same raw _where and _order
                    // conventions apply. Only a few of the selected columns are copied into each
                    // DocumentoSmall.
                    sqlCommand.CommandText = "SELECT [ano], [documento], [desig], [desigfiscal], [abrev], [serie], [seriedocori], [tipo], [classe], [grupo], [registado], [registadodt], [desenho], [desenho_id], [vias], [arredonda], [actdirecta], [iva], [irs], [irstx], [irsarttipo], [financeiro], [ntc], [doccontrap], [maprec], [sto], [art], [sart], [cli], [scli], [ven], [sven], [for], [sfor], [fac], [cc], [scc], [enc], [pro], [obr], [carga], [descarga], [expedicao], [entidade], [entidadelin], [vendedor], [condpag], [dtvenc], [docext], [docref], [docrefobrig], [comissao], [desctx], [descval], [armazem], [qtnegativ], [qtavisa], [qtpredef], [prpredef], [datahora], [texto], [alerta], [docinativo], [docinativomot], [ccnumerado], [ccnumero], [ccdocserie], [cctipo], [ccdocdesc], [ccdesenho], [ccdesenho_id], [ccvias], [ccdepval], [ccautoliq], [caixa], [cxdesig], [cxmpag], [cxdbcr], [postorefid], [posrescliva], [posvaldecauto], [poslincodart], [posdesenho_id], [observ] FROM [documentos]";
                    if (!string.IsNullOrEmpty(_where)) { sqlCommand.CommandText += " " + _where; }
                    if (!string.IsNullOrEmpty(_order)) { sqlCommand.CommandText += " " + _order; }
                    using (System.Data.SqlClient.SqlDataReader sqlReader = sqlCommand.ExecuteReader())
                    {
                        while (sqlReader.Read())
                        {
                            // The lighter DocumentoSmall holds only ano, codigo, desig,
                            // desigfiscal, abrev, tipo, classe, registado and registadodt. The
                            // other columns fetched are ignored.
                            DocumentoSmall objT = new DocumentoSmall();
                            // As in GetList, only IsNew is set on each entry.
                            objT.IsNew = false;
                            objT.ano = sqlReader.IsDBNull(sqlReader.GetOrdinal("ano")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("ano"));
                            // Unlike GetList, codigo is read with GetString here, and NULL becomes
                            // "".
                            objT.codigo = sqlReader.IsDBNull(sqlReader.GetOrdinal("documento")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("documento"));
                            objT.desig = sqlReader.IsDBNull(sqlReader.GetOrdinal("desig")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("desig"));
                            objT.desigfiscal = sqlReader.IsDBNull(sqlReader.GetOrdinal("desigfiscal")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("desigfiscal"));
                            objT.abrev = sqlReader.IsDBNull(sqlReader.GetOrdinal("abrev")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("abrev"));
                            objT.tipo = sqlReader.IsDBNull(sqlReader.GetOrdinal("tipo")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("tipo"));
                            objT.classe = sqlReader.IsDBNull(sqlReader.GetOrdinal("classe")) ? "" : sqlReader.GetString(sqlReader.GetOrdinal("classe"));
                            // registado follows the int pattern, so NULL gives 0. registadodt
                            // stays a nullable DateTime.
                            objT.registado = sqlReader.IsDBNull(sqlReader.GetOrdinal("registado")) ? 0 : sqlReader.GetInt32(sqlReader.GetOrdinal("registado"));
                            objT.registadodt = sqlReader.IsDBNull(sqlReader.GetOrdinal("registadodt")) ? (DateTime?)null : sqlReader.GetDateTime(sqlReader.GetOrdinal("registadodt"));
                            list.Add(objT);
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Return a List of string with armref objects.
        /// </summary>
        /// <param name="connectionString_">Database connection string</param>
        /// <param name="_where">Where clause to use in SQL query, can be null.</param>
        /// <param name="_order">Order clause to use in SQL query, can be null.</param>
        /// <returns>Returns a List of string objects</returns>
        public static List<string> GetListArmazensRef(
            string connectionString_
            , string _where = null
            , string _order = null)
        {
            // One string per matching row; an empty result gives an empty list.
            var list = new List<string>();
            using (var sqlConnection = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                sqlConnection.Open();

                using (System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand())
                {
                    sqlCommand.Connection = sqlConnection;
                    // Only armref is selected, with no DISTINCT, and the caller's filter and order
                    // text are appended raw, as in GetList.
                    sqlCommand.CommandText = "SELECT [armref] FROM [documentos]";
                    if (!string.IsNullOrEmpty(_where)) { sqlCommand.CommandText += " " + _where; }
                    if (!string.IsNullOrEmpty(_order)) { sqlCommand.CommandText += " " + _order; }
                    using (System.Data.SqlClient.SqlDataReader sqlReader = sqlCommand.ExecuteReader())
                    {
                        while (sqlReader.Read())
                        {
                            // Each row adds one entry, so repeated armref values appear
                            // repeatedly. NULL values go through the toString helper like the
                            // other string reads.
                            list.Add(sqlReader["armref"].toString());
                        }
                    }
                }
            }
            // The list keeps the row order of the query, so a caller needing sorted or unique
            // references must pass an ORDER BY or filter the list itself.
            return list;
        }
        #endregion Methods
    }
}
