/*
 * Loads, lists, creates, updates and deletes rows of the [clientes] table, and loads or saves the
 * addresses and contacts that belong to a client. Read methods take a connection string and open
 * and dispose their own SqlConnection. Write methods take a caller's SqlConnectionTransaction and
 * bind every command to its Connection and Transaction, so a client save and its address and
 * contact saves can commit or roll back together. Save chooses between Insert and Update by
 * counting rows with the same [cliente] key. Addresses and contacts are tied to a client by the
 * pair entclasse_id 'C' and entidade equal to the client's cliente code. The column lists in Get,
 * GetList, Insert and Update repeat the same fields and have to be changed together.
 */
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Stateless extension methods over Cliente; no fields are kept between calls, so every call
    /// works only from its arguments and the database.
    /// </summary>
    public static class ClienteService
    {
        /// <summary>
        /// Returns a T filled from the matching [clientes] row, or null when _codigo is null or
        /// empty or when no row matches. The generic constraint lets callers load a type derived
        /// from Cliente; its fields are set through the Cliente members listed below.
        /// </summary>
        public static T Get<T>(string connectionString_, string _codigo, string _codtipo = "C") where T : Cliente, new()
        {
            // Stops before any connection is opened, so an empty code costs no round trip and
            // yields null, never an empty object.
            if (String.IsNullOrEmpty(_codigo))
            {
                return null;
            }

            // Stays null unless the reader reports rows, which is how callers tell "not found"
            // apart from a loaded record.
            T objT = null;

            using (SqlConnection oSqlConnection = new SqlConnection(connectionString_))
            {
                // The connection is opened here and closed by the using block when the method
                // leaves, including when a read throws.
                oSqlConnection.Open();

                using (SqlCommand oSqlCommand = new SqlCommand())
                {
                    oSqlCommand.Connection = oSqlConnection;
                    // Same column list as GetList; a column added to the table needs adding here,
                    // in GetList, Insert and Update, and in the mapping below.
                    oSqlCommand.CommandText = "SELECT [cliente], [nomecom], [nome], [contrib], [estab], [cargo], [mecanog], [tipo], [generoid], [vendedor], [situacao_id], [sitdt], [sitmotivo], [ftsusp], [motivo], [datasusp], [limitecr], [socio], [socnumero], [socdtini], [soctipo], [socsuspenso], [socdtfim], [socfimmot], [avenca], [avdata], [avartigo], [avpreco], [bi], [bidt], [biarquivo], [datanasc], [localnasc], [sexo], [estadocivil], [nacional], [iddocid], [retencao], [retencaotx], [integconta], [moeda], [condicao], [descfin_id], [condpag], [cldes], [preco], [desc1], [desc2], [desc3], [cliva], [ivaregime], [riti], [foto], [niss], [clidesde], [banco], [bancoconta], [nib], [autofactura], [irs], [obrigaenc], [ssprimenum], [ssalternum], [ssprimenome], [ssalternome], [consol], [observ] FROM [clientes]";
                    // _codtipo picks the key column: "N" searches by [contrib], any other value,
                    // including the default "C", searches by [cliente]. For example Get(cs, "123",
                    // "N") runs WHERE [contrib] = '123', while Get(cs, "123") runs WHERE [cliente]
                    // = '123'. The code is passed as a parameter, not spliced into the text.
                    if (_codtipo == "N")
                    {
                        oSqlCommand.CommandText += " WHERE [contrib] = @pnif";
                        oSqlCommand.Parameters.AddWithValue("@pnif", _codigo);
                    }
                    else
                    {
                        oSqlCommand.CommandText += " WHERE [cliente] = @pcliente";
                        oSqlCommand.Parameters.AddWithValue("@pcliente", _codigo);
                    }
                    // The reader is disposed before the connection by the nested using blocks.
                    using (SqlDataReader dr = oSqlCommand.ExecuteReader())
                    {
                        // HasRows is checked so a T is created only when at least one row came
                        // back; with no rows objT stays null.
                        if (dr != null && dr.HasRows)
                        {
                            // One object is created for the whole result; the loop below writes
                            // into it for every row read.
                            objT = new T();
                            // When several rows match, as can happen with a [contrib] search, each
                            // row overwrites the previous values, so the last row read is the one
                            // returned.
                            while (dr.Read())
                            {
                                // Marks the object as coming from the database; Save later
                                // recomputes this flag from a row count anyway.
                                objT.IsNew = false;
                                // Null convention used throughout: a NULL text column becomes "",
                                // numeric columns become 0, date columns typed DateTime? become
                                // null and bit columns become false. A record read and saved again
                                // therefore writes "" and 0 where NULL was stored.
                                objT.cliente = (dr.IsDBNull(dr.GetOrdinal("cliente"))) ? "" : dr.GetString(dr.GetOrdinal("cliente"));
                                objT.nomecom = (dr.IsDBNull(dr.GetOrdinal("nomecom"))) ? "" : dr.GetString(dr.GetOrdinal("nomecom"));
                                objT.nome = (dr.IsDBNull(dr.GetOrdinal("nome"))) ? "" : dr.GetString(dr.GetOrdinal("nome"));
                                objT.contrib = (dr.IsDBNull(dr.GetOrdinal("contrib"))) ? "" : dr.GetString(dr.GetOrdinal("contrib"));
                                objT.estab = (dr.IsDBNull(dr.GetOrdinal("estab"))) ? "" : dr.GetString(dr.GetOrdinal("estab"));
                                objT.cargo = (dr.IsDBNull(dr.GetOrdinal("cargo"))) ? "" : dr.GetString(dr.GetOrdinal("cargo"));
                                objT.mecanog = (dr.IsDBNull(dr.GetOrdinal("mecanog"))) ? "" : dr.GetString(dr.GetOrdinal("mecanog"));
                                objT.tipo = (dr.IsDBNull(dr.GetOrdinal("tipo"))) ? "" : dr.GetString(dr.GetOrdinal("tipo"));
                                // GetInt16 requires the column to be stored as a 16-bit integer;
                                // the (short) cast keeps both branches of the conditional the same
                                // type.
                                objT.generoid = (dr.IsDBNull(dr.GetOrdinal("generoid"))) ? (short)0 : dr.GetInt16(dr.GetOrdinal("generoid"));
                                objT.vendedor = (dr.IsDBNull(dr.GetOrdinal("vendedor"))) ? "" : dr.GetString(dr.GetOrdinal("vendedor"));
                                objT.situacao_id = (dr.IsDBNull(dr.GetOrdinal("situacao_id"))) ? 0 : dr.GetInt32(dr.GetOrdinal("situacao_id"));
                                // The cast to DateTime? gives the conditional a nullable type so a
                                // NULL date is kept as null instead of a default date.
                                objT.sitdt = (dr.IsDBNull(dr.GetOrdinal("sitdt"))) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("sitdt"));
                                objT.sitmotivo = (dr.IsDBNull(dr.GetOrdinal("sitmotivo"))) ? "" : dr.GetString(dr.GetOrdinal("sitmotivo"));
                                objT.ftsusp = (dr.IsDBNull(dr.GetOrdinal("ftsusp"))) ? "" : dr.GetString(dr.GetOrdinal("ftsusp"));
                                objT.motivo = (dr.IsDBNull(dr.GetOrdinal("motivo"))) ? "" : dr.GetString(dr.GetOrdinal("motivo"));
                                // datasusp, socdtini and socdtfim are read as strings with
                                // GetString, so they must be text columns in the table even though
                                // they look like dates.
                                objT.datasusp = (dr.IsDBNull(dr.GetOrdinal("datasusp"))) ? "" : dr.GetString(dr.GetOrdinal("datasusp"));
                                objT.limitecr = (dr.IsDBNull(dr.GetOrdinal("limitecr"))) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("limitecr"));
                                objT.socio = (dr.IsDBNull(dr.GetOrdinal("socio"))) ? 0 : dr.GetInt32(dr.GetOrdinal("socio"));
                                objT.socnumero = (dr.IsDBNull(dr.GetOrdinal("socnumero"))) ? "" : dr.GetString(dr.GetOrdinal("socnumero"));
                                objT.socdtini = (dr.IsDBNull(dr.GetOrdinal("socdtini"))) ? "" : dr.GetString(dr.GetOrdinal("socdtini"));
                                objT.soctipo = (dr.IsDBNull(dr.GetOrdinal("soctipo"))) ? "" : dr.GetString(dr.GetOrdinal("soctipo"));
                                objT.socsuspenso = (dr.IsDBNull(dr.GetOrdinal("socsuspenso"))) ? 0 : dr.GetInt32(dr.GetOrdinal("socsuspenso"));
                                objT.socdtfim = (dr.IsDBNull(dr.GetOrdinal("socdtfim"))) ? "" : dr.GetString(dr.GetOrdinal("socdtfim"));
                                objT.socfimmot = (dr.IsDBNull(dr.GetOrdinal("socfimmot"))) ? "" : dr.GetString(dr.GetOrdinal("socfimmot"));
                                objT.avenca = (dr.IsDBNull(dr.GetOrdinal("avenca"))) ? "" : dr.GetString(dr.GetOrdinal("avenca"));
                                objT.avdata = (dr.IsDBNull(dr.GetOrdinal("avdata"))) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("avdata"));
                                objT.avartigo = (dr.IsDBNull(dr.GetOrdinal("avartigo"))) ? "" : dr.GetString(dr.GetOrdinal("avartigo"));
                                objT.avpreco = (dr.IsDBNull(dr.GetOrdinal("avpreco"))) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("avpreco"));
                                objT.bi = (dr.IsDBNull(dr.GetOrdinal("bi"))) ? "" : dr.GetString(dr.GetOrdinal("bi"));
                                objT.bidt = (dr.IsDBNull(dr.GetOrdinal("bidt"))) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("bidt"));
                                objT.biarquivo = (dr.IsDBNull(dr.GetOrdinal("biarquivo"))) ? "" : dr.GetString(dr.GetOrdinal("biarquivo"));
                                // datanasc and clidesde are converted by GlobalHelper.toDateTime
                                // from the raw column value instead of the IsDBNull pattern used
                                // elsewhere, so their NULL handling is whatever that helper does.
                                objT.datanasc = GlobalHelper.toDateTime(dr["datanasc"]);
                                objT.localnasc = (dr.IsDBNull(dr.GetOrdinal("localnasc"))) ? "" : dr.GetString(dr.GetOrdinal("localnasc"));
                                objT.sexo = (dr.IsDBNull(dr.GetOrdinal("sexo"))) ? "" : dr.GetString(dr.GetOrdinal("sexo"));
                                objT.estadocivil = (dr.IsDBNull(dr.GetOrdinal("estadocivil"))) ? "" : dr.GetString(dr.GetOrdinal("estadocivil"));
                                objT.nacional = (dr.IsDBNull(dr.GetOrdinal("nacional"))) ? "" : dr.GetString(dr.GetOrdinal("nacional"));
                                objT.iddocid = (dr.IsDBNull(dr.GetOrdinal("iddocid"))) ? 0 : dr.GetInt32(dr.GetOrdinal("iddocid"));
                                // A NULL bit reads as false because the && stops before GetBoolean
                                // is reached.
                                objT.retencao = (!dr.IsDBNull(dr.GetOrdinal("retencao")) && dr.GetBoolean(dr.GetOrdinal("retencao")));
                                objT.retencaotx = (dr.IsDBNull(dr.GetOrdinal("retencaotx"))) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("retencaotx"));
                                objT.integconta = (dr.IsDBNull(dr.GetOrdinal("integconta"))) ? "" : dr.GetString(dr.GetOrdinal("integconta"));
                                objT.moeda = (dr.IsDBNull(dr.GetOrdinal("moeda"))) ? "" : dr.GetString(dr.GetOrdinal("moeda"));
                                objT.condicao = (dr.IsDBNull(dr.GetOrdinal("condicao"))) ? "" : dr.GetString(dr.GetOrdinal("condicao"));
                                objT.descfin_id = (dr.IsDBNull(dr.GetOrdinal("descfin_id"))) ? 0 : dr.GetInt32(dr.GetOrdinal("descfin_id"));
                                objT.condpag = (dr.IsDBNull(dr.GetOrdinal("condpag"))) ? "" : dr.GetString(dr.GetOrdinal("condpag"));
                                objT.cldes = (dr.IsDBNull(dr.GetOrdinal("cldes"))) ? "" : dr.GetString(dr.GetOrdinal("cldes"));
                                objT.preco = (dr.IsDBNull(dr.GetOrdinal("preco"))) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("preco"));
                                objT.desc1 = (dr.IsDBNull(dr.GetOrdinal("desc1"))) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("desc1"));
                                objT.desc2 = (dr.IsDBNull(dr.GetOrdinal("desc2"))) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("desc2"));
                                objT.desc3 = (dr.IsDBNull(dr.GetOrdinal("desc3"))) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("desc3"));
                                objT.cliva = (dr.IsDBNull(dr.GetOrdinal("cliva"))) ? "" : dr.GetString(dr.GetOrdinal("cliva"));
                                // ivaregime, autofactura and obrigaenc are read with GetByte, so
                                // they must be tinyint columns; a different integer type would
                                // make GetByte throw.
                                objT.ivaregime = (dr.IsDBNull(dr.GetOrdinal("ivaregime"))) ? (byte)0 : dr.GetByte(dr.GetOrdinal("ivaregime"));
                                objT.riti = (dr.IsDBNull(dr.GetOrdinal("riti"))) ? "" : dr.GetString(dr.GetOrdinal("riti"));
                                objT.foto = (dr.IsDBNull(dr.GetOrdinal("foto"))) ? "" : dr.GetString(dr.GetOrdinal("foto"));
                                objT.niss = (dr.IsDBNull(dr.GetOrdinal("niss"))) ? "" : dr.GetString(dr.GetOrdinal("niss"));
                                objT.clidesde = GlobalHelper.toDateTime(dr["clidesde"]);
                                objT.banco = (dr.IsDBNull(dr.GetOrdinal("banco"))) ? "" : dr.GetString(dr.GetOrdinal("banco"));
                                objT.bancoconta = (dr.IsDBNull(dr.GetOrdinal("bancoconta"))) ? "" : dr.GetString(dr.GetOrdinal("bancoconta"));
                                objT.nib = (dr.IsDBNull(dr.GetOrdinal("nib"))) ? "" : dr.GetString(dr.GetOrdinal("nib"));
                                objT.autofactura = (dr.IsDBNull(dr.GetOrdinal("autofactura"))) ? (byte)0 : dr.GetByte(dr.GetOrdinal("autofactura"));
                                objT.irs = (!dr.IsDBNull(dr.GetOrdinal("irs")) && dr.GetBoolean(dr.GetOrdinal("irs")));
                                objT.obrigaenc = (dr.IsDBNull(dr.GetOrdinal("obrigaenc"))) ? (byte)0 : dr.GetByte(dr.GetOrdinal("obrigaenc"));
                                objT.ssprimenum = (dr.IsDBNull(dr.GetOrdinal("ssprimenum"))) ? "" : dr.GetString(dr.GetOrdinal("ssprimenum"));
                                objT.ssalternum = (dr.IsDBNull(dr.GetOrdinal("ssalternum"))) ? "" : dr.GetString(dr.GetOrdinal("ssalternum"));
                                objT.ssprimenome = (dr.IsDBNull(dr.GetOrdinal("ssprimenome"))) ? "" : dr.GetString(dr.GetOrdinal("ssprimenome"));
                                objT.ssalternome = (dr.IsDBNull(dr.GetOrdinal("ssalternome"))) ? "" : dr.GetString(dr.GetOrdinal("ssalternome"));
                                // consol goes through the toString extension on the raw value
                                // rather than GetString.
                                objT.consol = dr["consol"].toString();
                                objT.observ = (dr.IsDBNull(dr.GetOrdinal("observ"))) ? "" : dr.GetString(dr.GetOrdinal("observ"));
                            }
                        }
                    }
                }
            }

            // Null when no row was found, otherwise the object filled from the last row read.
            return objT;
        }

        /// <summary>
        /// Reports whether any [clientes] row has the given cliente code, using its own short-lived
        /// connection outside any transaction.
        /// </summary>
        public static bool Exists(string connectionString_, string cliente_)
        {
            using (SqlConnection oSqlConnection = new SqlConnection(connectionString_))
            {
                oSqlConnection.Open();
                using (SqlCommand oSqlCommand = new SqlCommand())
                {
                    oSqlCommand.Connection = oSqlConnection;
                    // COUNT(*) returns one row even when nothing matches, so ExecuteScalar yields
                    // 0 instead of null in that case.
                    oSqlCommand.CommandText = "SELECT COUNT(*) FROM [clientes] WHERE [cliente] = @pcliente";
                    oSqlCommand.Parameters.AddWithValue("@pcliente", cliente_);
                    // The count is converted with toInt and compared with zero; a count of 2 or
                    // more also gives true.
                    return (oSqlCommand.ExecuteScalar().toInt() > 0);
                }
            }
        }

        // Auto Save

        public static void Save(this Cliente objT, SqlConnectionTransaction connection_)
        {
            // Validation runs before the connection wrapper is opened, so an object with HasErrors
            // set throws and touches no data in the transaction.
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            // Open is called on the wrapper before each command in this class; the command then
            // reuses its Connection and Transaction.
            connection_.Open();
            using (SqlCommand oSqlCommand = new SqlCommand())
            {
                oSqlCommand.Connection = connection_.Connection;
                oSqlCommand.Transaction = connection_.Transaction;
                // The existence check runs inside the caller's transaction, so it sees rows
                // inserted earlier in that same transaction but not yet committed.
                oSqlCommand.CommandText = "SELECT COUNT(*) FROM [clientes] WHERE [cliente] = @pcliente";
                oSqlCommand.Parameters.AddWithValue("@pcliente", objT.cliente);
                // Any IsNew value the caller set is replaced here: a count of 0 makes it true, 1
                // or more makes it false. For example a client loaded with Get and then deleted in
                // this transaction gets IsNew true and is inserted again.
                objT.IsNew = (oSqlCommand.ExecuteScalar().toInt() <= 0);
            }
            // Insert writes the full row with the key; Update rewrites every column except the
            // key. Both clear HasChanges on success.
            if (objT.IsNew)
            {
                Insert(objT, connection_);
            }
            else
            {
                Update(objT, connection_);
            }
        }

        /// <summary>
        /// Inserts one [clientes] row from every mapped field of objT through the caller's
        /// transaction; it does not check for an existing key, so Save is the method that picks
        /// between this and Update.
        /// </summary>
        public static void Insert(this Cliente objT, SqlConnectionTransaction _connection)
        {
            _connection.Open();
            using (SqlCommand oSqlCommand = new SqlCommand())
            {
                oSqlCommand.Connection = _connection.Connection;
                oSqlCommand.Transaction = _connection.Transaction;
                // Placeholder names are the column names prefixed with @p; a new column needs its
                // name here, its placeholder in VALUES and an AddWithValue call below.
                oSqlCommand.CommandText = "INSERT INTO [clientes] ([cliente], [nomecom], [nome], [contrib], [estab], [cargo], [mecanog], [tipo], [generoid], [vendedor], [situacao_id], [sitdt], [sitmotivo], [ftsusp], [motivo], [datasusp], [limitecr], [socio], [socnumero], [socdtini], [soctipo], [socsuspenso], [socdtfim], [socfimmot], [avenca], [avdata], [avartigo], [avpreco], [bi], [bidt], [biarquivo], [datanasc], [localnasc], [sexo], [estadocivil], [nacional], [iddocid], [retencao], [retencaotx], [integconta], [moeda], [condicao], [descfin_id], [condpag], [cldes], [preco], [desc1], [desc2], [desc3], [cliva], [ivaregime], [riti], [foto], [niss], [clidesde], [banco], [bancoconta], [nib], [autofactura], [irs], [obrigaenc], [ssprimenum], [ssalternum], [ssprimenome], [ssalternome], [consol], [observ]) VALUES (@pcliente, @pnomecom, @pnome, @pcontrib, @pestab, @pcargo, @pmecanog, @ptipo, @pgeneroid, @pvendedor, @psituacao_id, @psitdt, @psitmotivo, @pftsusp, @pmotivo, @pdatasusp, @plimitecr, @psocio, @psocnumero, @psocdtini, @psoctipo, @psocsuspenso, @psocdtfim, @psocfimmot, @pavenca, @pavdata, @pavartigo, @pavpreco, @pbi, @pbidt, @pbiarquivo, @pdatanasc, @plocalnasc, @psexo, @pestadocivil, @pnacional, @piddocid, @pretencao, @pretencaotx, @pintegconta, @pmoeda, @pcondicao, @pdescfin_id, @pcondpag, @pcldes, @ppreco, @pdesc1, @pdesc2, @pdesc3, @pcliva, @pivaregime, @priti, @pfoto, @pniss, @pclidesde, @pbanco, @pbancoconta, @pnib, @pautofactura, @pirs, @pobrigaenc, @pssprimenum, @pssalternum, @pssprimenome, @pssalternome, @pconsol, @pobserv)";
                // AddWithValue infers each parameter's SQL type from the .NET value, so the model
                // field types decide how values reach the columns.
                oSqlCommand.Parameters.AddWithValue("@pcliente", objT.cliente);
                oSqlCommand.Parameters.AddWithValue("@pnomecom", objT.nomecom);
                oSqlCommand.Parameters.AddWithValue("@pnome", objT.nome);
                oSqlCommand.Parameters.AddWithValue("@pcontrib", objT.contrib);
                // estab, cargo and mecanog turn a null string into DBNull.Value so those columns
                // can receive NULL; a SqlClient parameter whose value is a plain null is not sent,
                // so the other string fields have to be non-null when this runs.
                oSqlCommand.Parameters.AddWithValue("@pestab", objT.estab ?? (object)DBNull.Value);
                oSqlCommand.Parameters.AddWithValue("@pcargo", objT.cargo ?? (object)DBNull.Value);
                oSqlCommand.Parameters.AddWithValue("@pmecanog", objT.mecanog ?? (object)DBNull.Value);
                oSqlCommand.Parameters.AddWithValue("@ptipo", objT.tipo);
                oSqlCommand.Parameters.AddWithValue("@pgeneroid", objT.generoid);
                oSqlCommand.Parameters.AddWithValue("@pvendedor", objT.vendedor);
                oSqlCommand.Parameters.AddWithValue("@psituacao_id", objT.situacao_id);
                // Nullable dates go through toDBDateTime before binding, as do the other date
                // fields below.
                oSqlCommand.Parameters.AddWithValue("@psitdt", objT.sitdt.toDBDateTime());
                oSqlCommand.Parameters.AddWithValue("@psitmotivo", objT.sitmotivo);
                oSqlCommand.Parameters.AddWithValue("@pftsusp", objT.ftsusp);
                oSqlCommand.Parameters.AddWithValue("@pmotivo", objT.motivo);
                oSqlCommand.Parameters.AddWithValue("@pdatasusp", objT.datasusp);
                oSqlCommand.Parameters.AddWithValue("@plimitecr", objT.limitecr);
                oSqlCommand.Parameters.AddWithValue("@psocio", objT.socio);
                oSqlCommand.Parameters.AddWithValue("@psocnumero", objT.socnumero);
                oSqlCommand.Parameters.AddWithValue("@psocdtini", objT.socdtini);
                oSqlCommand.Parameters.AddWithValue("@psoctipo", objT.soctipo);
                oSqlCommand.Parameters.AddWithValue("@psocsuspenso", objT.socsuspenso);
                oSqlCommand.Parameters.AddWithValue("@psocdtfim", objT.socdtfim);
                oSqlCommand.Parameters.AddWithValue("@psocfimmot", objT.socfimmot);
                oSqlCommand.Parameters.AddWithValue("@pavenca", objT.avenca);
                oSqlCommand.Parameters.AddWithValue("@pavdata", objT.avdata.toDBDateTime());
                oSqlCommand.Parameters.AddWithValue("@pavartigo", objT.avartigo);
                oSqlCommand.Parameters.AddWithValue("@pavpreco", objT.avpreco);
                oSqlCommand.Parameters.AddWithValue("@pbi", objT.bi);
                oSqlCommand.Parameters.AddWithValue("@pbidt", objT.bidt.toDBDateTime());
                oSqlCommand.Parameters.AddWithValue("@pbiarquivo", objT.biarquivo);
                // datanasc and clidesde, read back through GlobalHelper.toDateTime, are written
                // through the same toDBDateTime conversion as the other dates.
                oSqlCommand.Parameters.AddWithValue("@pdatanasc", objT.datanasc.toDBDateTime());
                oSqlCommand.Parameters.AddWithValue("@plocalnasc", objT.localnasc);
                oSqlCommand.Parameters.AddWithValue("@psexo", objT.sexo);
                oSqlCommand.Parameters.AddWithValue("@pestadocivil", objT.estadocivil);
                oSqlCommand.Parameters.AddWithValue("@pnacional", objT.nacional);
                oSqlCommand.Parameters.AddWithValue("@piddocid", objT.iddocid);
                oSqlCommand.Parameters.AddWithValue("@pretencao", objT.retencao);
                oSqlCommand.Parameters.AddWithValue("@pretencaotx", objT.retencaotx);
                oSqlCommand.Parameters.AddWithValue("@pintegconta", objT.integconta);
                oSqlCommand.Parameters.AddWithValue("@pmoeda", objT.moeda);
                oSqlCommand.Parameters.AddWithValue("@pcondicao", objT.condicao);
                oSqlCommand.Parameters.AddWithValue("@pdescfin_id", objT.descfin_id);
                oSqlCommand.Parameters.AddWithValue("@pcondpag", objT.condpag);
                oSqlCommand.Parameters.AddWithValue("@pcldes", objT.cldes);
                oSqlCommand.Parameters.AddWithValue("@ppreco", objT.preco);
                oSqlCommand.Parameters.AddWithValue("@pdesc1", objT.desc1);
                oSqlCommand.Parameters.AddWithValue("@pdesc2", objT.desc2);
                oSqlCommand.Parameters.AddWithValue("@pdesc3", objT.desc3);
                oSqlCommand.Parameters.AddWithValue("@pcliva", objT.cliva);
                oSqlCommand.Parameters.AddWithValue("@pivaregime", objT.ivaregime);
                oSqlCommand.Parameters.AddWithValue("@priti", objT.riti);
                oSqlCommand.Parameters.AddWithValue("@pfoto", objT.foto);
                oSqlCommand.Parameters.AddWithValue("@pniss", objT.niss);
                oSqlCommand.Parameters.AddWithValue("@pclidesde", objT.clidesde.toDBDateTime());
                oSqlCommand.Parameters.AddWithValue("@pbanco", objT.banco);
                oSqlCommand.Parameters.AddWithValue("@pbancoconta", objT.bancoconta);
                oSqlCommand.Parameters.AddWithValue("@pnib", objT.nib);
                oSqlCommand.Parameters.AddWithValue("@pautofactura", objT.autofactura);
                oSqlCommand.Parameters.AddWithValue("@pirs", objT.irs);
                oSqlCommand.Parameters.AddWithValue("@pobrigaenc", objT.obrigaenc);
                oSqlCommand.Parameters.AddWithValue("@pssprimenum", objT.ssprimenum);
                oSqlCommand.Parameters.AddWithValue("@pssalternum", objT.ssalternum);
                oSqlCommand.Parameters.AddWithValue("@pssprimenome", objT.ssprimenome);
                oSqlCommand.Parameters.AddWithValue("@pssalternome", objT.ssalternome);
                oSqlCommand.Parameters.AddWithValue("@pconsol", objT.consol);
                oSqlCommand.Parameters.AddWithValue("@pobserv", objT.observ);
                // Executes inside the caller's transaction; a key or constraint violation throws
                // here and leaves HasChanges unchanged.
                oSqlCommand.ExecuteNonQuery();
                // Cleared only after the insert has run without throwing; it does not mean the
                // transaction has been committed.
                objT.HasChanges = false;

            }
        }

        /// <summary>
        /// Rewrites every mapped column of the row whose [cliente] equals objT.cliente, using the
        /// caller's transaction.
        /// </summary>
        public static void Update(this Cliente objT, SqlConnectionTransaction _connection)
        {
            _connection.Open();
            using (SqlCommand oSqlCommand = new SqlCommand())
            {
                oSqlCommand.Connection = _connection.Connection;
                oSqlCommand.Transaction = _connection.Transaction;
                // [cliente] appears only in the WHERE clause, so this method cannot change a
                // client's key; changing it requires deleting and inserting.
                oSqlCommand.CommandText = "UPDATE [clientes] SET [nomecom] = @pnomecom, [nome] = @pnome, [contrib] = @pcontrib, [estab] = @pestab, [cargo] = @pcargo, [mecanog] = @pmecanog, [tipo] = @ptipo, [generoid] = @pgeneroid, [vendedor] = @pvendedor, [situacao_id] = @psituacao_id, [sitdt] = @psitdt, [sitmotivo] = @psitmotivo, [ftsusp] = @pftsusp, [motivo] = @pmotivo, [datasusp] = @pdatasusp, [limitecr] = @plimitecr, [socio] = @psocio, [socnumero] = @psocnumero, [socdtini] = @psocdtini, [soctipo] = @psoctipo, [socsuspenso] = @psocsuspenso, [socdtfim] = @psocdtfim, [socfimmot] = @psocfimmot, [avenca] = @pavenca, [avdata] = @pavdata, [avartigo] = @pavartigo, [avpreco] = @pavpreco, [bi] = @pbi, [bidt] = @pbidt, [biarquivo] = @pbiarquivo, [datanasc] = @pdatanasc, [localnasc] = @plocalnasc, [sexo] = @psexo, [estadocivil] = @pestadocivil, [nacional] = @pnacional, [iddocid] = @piddocid, [retencao] = @pretencao, [retencaotx] = @pretencaotx, [integconta] = @pintegconta, [moeda] = @pmoeda, [condicao] = @pcondicao, [descfin_id] = @pdescfin_id, [condpag] = @pcondpag, [cldes] = @pcldes, [preco] = @ppreco, [desc1] = @pdesc1, [desc2] = @pdesc2, [desc3] = @pdesc3, [cliva] = @pcliva, [ivaregime] = @pivaregime, [riti] = @priti, [foto] = @pfoto, [niss] = @pniss, [clidesde] = @pclidesde, [banco] = @pbanco, [bancoconta] = @pbancoconta, [nib] = @pnib, [autofactura] = @pautofactura, [irs] = @pirs, [obrigaenc] = @pobrigaenc, [ssprimenum] = @pssprimenum, [ssalternum] = @pssalternum, [ssprimenome] = @pssprimenome, [ssalternome] = @pssalternome, [consol] = @pconsol, [observ] = @pobserv WHERE [cliente] = @pcliente";
                // The key parameter is added first although it appears last in the SQL text;
                // SqlClient matches parameters by name, so order here does not matter.
                oSqlCommand.Parameters.AddWithValue("@pcliente", objT.cliente);
                oSqlCommand.Parameters.AddWithValue("@pnomecom", objT.nomecom);
                oSqlCommand.Parameters.AddWithValue("@pnome", objT.nome);
                oSqlCommand.Parameters.AddWithValue("@pcontrib", objT.contrib);
                oSqlCommand.Parameters.AddWithValue("@pestab", objT.estab ?? (object)DBNull.Value);
                oSqlCommand.Parameters.AddWithValue("@pcargo", objT.cargo ?? (object)DBNull.Value);
                oSqlCommand.Parameters.AddWithValue("@pmecanog", objT.mecanog ?? (object)DBNull.Value);
                oSqlCommand.Parameters.AddWithValue("@ptipo", objT.tipo);
                oSqlCommand.Parameters.AddWithValue("@pgeneroid", objT.generoid);
                oSqlCommand.Parameters.AddWithValue("@pvendedor", objT.vendedor);
                oSqlCommand.Parameters.AddWithValue("@psituacao_id", objT.situacao_id);
                oSqlCommand.Parameters.AddWithValue("@psitdt", objT.sitdt.toDBDateTime());
                oSqlCommand.Parameters.AddWithValue("@psitmotivo", objT.sitmotivo);
                oSqlCommand.Parameters.AddWithValue("@pftsusp", objT.ftsusp);
                oSqlCommand.Parameters.AddWithValue("@pmotivo", objT.motivo);
                oSqlCommand.Parameters.AddWithValue("@pdatasusp", objT.datasusp);
                oSqlCommand.Parameters.AddWithValue("@plimitecr", objT.limitecr);
                oSqlCommand.Parameters.AddWithValue("@psocio", objT.socio);
                oSqlCommand.Parameters.AddWithValue("@psocnumero", objT.socnumero);
                oSqlCommand.Parameters.AddWithValue("@psocdtini", objT.socdtini);
                oSqlCommand.Parameters.AddWithValue("@psoctipo", objT.soctipo);
                oSqlCommand.Parameters.AddWithValue("@psocsuspenso", objT.socsuspenso);
                oSqlCommand.Parameters.AddWithValue("@psocdtfim", objT.socdtfim);
                oSqlCommand.Parameters.AddWithValue("@psocfimmot", objT.socfimmot);
                oSqlCommand.Parameters.AddWithValue("@pavenca", objT.avenca);
                oSqlCommand.Parameters.AddWithValue("@pavdata", objT.avdata.toDBDateTime());
                oSqlCommand.Parameters.AddWithValue("@pavartigo", objT.avartigo);
                oSqlCommand.Parameters.AddWithValue("@pavpreco", objT.avpreco);
                oSqlCommand.Parameters.AddWithValue("@pbi", objT.bi);
                oSqlCommand.Parameters.AddWithValue("@pbidt", objT.bidt.toDBDateTime());
                oSqlCommand.Parameters.AddWithValue("@pbiarquivo", objT.biarquivo);
                oSqlCommand.Parameters.AddWithValue("@pdatanasc", objT.datanasc.toDBDateTime());
                oSqlCommand.Parameters.AddWithValue("@plocalnasc", objT.localnasc);
                oSqlCommand.Parameters.AddWithValue("@psexo", objT.sexo);
                oSqlCommand.Parameters.AddWithValue("@pestadocivil", objT.estadocivil);
                oSqlCommand.Parameters.AddWithValue("@pnacional", objT.nacional);
                oSqlCommand.Parameters.AddWithValue("@piddocid", objT.iddocid);
                oSqlCommand.Parameters.AddWithValue("@pretencao", objT.retencao);
                oSqlCommand.Parameters.AddWithValue("@pretencaotx", objT.retencaotx);
                oSqlCommand.Parameters.AddWithValue("@pintegconta", objT.integconta);
                oSqlCommand.Parameters.AddWithValue("@pmoeda", objT.moeda);
                oSqlCommand.Parameters.AddWithValue("@pcondicao", objT.condicao);
                oSqlCommand.Parameters.AddWithValue("@pdescfin_id", objT.descfin_id);
                oSqlCommand.Parameters.AddWithValue("@pcondpag", objT.condpag);
                oSqlCommand.Parameters.AddWithValue("@pcldes", objT.cldes);
                oSqlCommand.Parameters.AddWithValue("@ppreco", objT.preco);
                oSqlCommand.Parameters.AddWithValue("@pdesc1", objT.desc1);
                oSqlCommand.Parameters.AddWithValue("@pdesc2", objT.desc2);
                oSqlCommand.Parameters.AddWithValue("@pdesc3", objT.desc3);
                oSqlCommand.Parameters.AddWithValue("@pcliva", objT.cliva);
                oSqlCommand.Parameters.AddWithValue("@pivaregime", objT.ivaregime);
                oSqlCommand.Parameters.AddWithValue("@priti", objT.riti);
                oSqlCommand.Parameters.AddWithValue("@pfoto", objT.foto);
                oSqlCommand.Parameters.AddWithValue("@pniss", objT.niss);
                oSqlCommand.Parameters.AddWithValue("@pclidesde", objT.clidesde.toDBDateTime());
                oSqlCommand.Parameters.AddWithValue("@pbanco", objT.banco);
                oSqlCommand.Parameters.AddWithValue("@pbancoconta", objT.bancoconta);
                oSqlCommand.Parameters.AddWithValue("@pnib", objT.nib);
                oSqlCommand.Parameters.AddWithValue("@pautofactura", objT.autofactura);
                oSqlCommand.Parameters.AddWithValue("@pirs", objT.irs);
                oSqlCommand.Parameters.AddWithValue("@pobrigaenc", objT.obrigaenc);
                oSqlCommand.Parameters.AddWithValue("@pssprimenum", objT.ssprimenum);
                oSqlCommand.Parameters.AddWithValue("@pssalternum", objT.ssalternum);
                oSqlCommand.Parameters.AddWithValue("@pssprimenome", objT.ssprimenome);
                oSqlCommand.Parameters.AddWithValue("@pssalternome", objT.ssalternome);
                oSqlCommand.Parameters.AddWithValue("@pconsol", objT.consol);
                oSqlCommand.Parameters.AddWithValue("@pobserv", objT.observ);
                // If no row has this key the statement affects zero rows and does not throw; the
                // affected-row count is not checked.
                oSqlCommand.ExecuteNonQuery();
                // Set after a successful execution, the same as in Insert.
                objT.HasChanges = false;

            }
        }

        /// <summary>
        /// Deletes the [clientes] row with objT's cliente key inside the caller's transaction;
        /// addresses and contacts linked to the client are not touched by this command.
        /// </summary>
        public static void Delete(this Cliente objT, SqlConnectionTransaction _connection)
        {
            _connection.Open();
            using (SqlCommand oSqlCommand = new SqlCommand())
            {
                oSqlCommand.Connection = _connection.Connection;
                oSqlCommand.Transaction = _connection.Transaction;
                // Deleting a key that does not exist affects zero rows and raises no error.
                oSqlCommand.CommandText = "DELETE FROM [clientes] WHERE [cliente] = @pcliente";
                oSqlCommand.Parameters.AddWithValue("@pcliente", objT.cliente);
                oSqlCommand.ExecuteNonQuery();
                // Only HasChanges is reset; IsNew and the field values of objT stay as they were.
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Returns every [clientes] row that passes the optional filter and ordering, each as a new
        /// Cliente, or an empty list when none match.
        /// </summary>
        public static List<Cliente> GetList(string _connectionString, string _where = null, string _order = null)
        {
            List<Cliente> ListObjT = new List<Cliente>();

            using (SqlConnection oSqlConnection = new SqlConnection(_connectionString))
            {
                oSqlConnection.Open();
                using (SqlCommand oSqlCommand = new SqlCommand())
                {
                    oSqlCommand.Connection = oSqlConnection;
                    // The column list and the per-row mapping below mirror Get; the two have to be
                    // kept in step.
                    oSqlCommand.CommandText = "SELECT [cliente], [nomecom], [nome], [contrib], [estab], [cargo], [mecanog], [tipo], [generoid], [vendedor], [situacao_id], [sitdt], [sitmotivo], [ftsusp], [motivo], [datasusp], [limitecr], [socio], [socnumero], [socdtini], [soctipo], [socsuspenso], [socdtfim], [socfimmot], [avenca], [avdata], [avartigo], [avpreco], [bi], [bidt], [biarquivo], [datanasc], [localnasc], [sexo], [estadocivil], [nacional], [iddocid], [retencao], [retencaotx], [integconta], [moeda], [condicao], [descfin_id], [condpag], [cldes], [preco], [desc1], [desc2], [desc3], [cliva], [ivaregime], [riti], [foto], [niss], [clidesde], [banco], [bancoconta], [nib], [autofactura], [irs], [obrigaenc], [ssprimenum], [ssalternum], [ssprimenome], [ssalternome], [consol], [observ] FROM [clientes]";
                    // _where is appended after a single space as it is, so it must carry its own
                    // keyword, for example "WHERE [tipo] = 'X'"; passing "[tipo] = 'X'" alone
                    // would produce invalid SQL.
                    if (!String.IsNullOrEmpty(_where))
                    {
                        oSqlCommand.CommandText += " " + _where;
                    }
                    // _order is appended the same way and must include ORDER BY; with both given
                    // the text ends "FROM [clientes] WHERE ... ORDER BY ...".
                    if (!String.IsNullOrEmpty(_order))
                    {
                        oSqlCommand.CommandText += " " + _order;
                    }
                    using (SqlDataReader dr = oSqlCommand.ExecuteReader())
                    {
                        // No HasRows check is needed here because the loop simply does not run
                        // when there are no rows, leaving the list empty.
                        while (dr.Read())
                        {
                            // A fresh Cliente per row, unlike Get, which writes every row into one
                            // object; the result is always the base type, never a derived one.
                            Cliente objT = new Cliente();
                            objT.IsNew = false;
                            objT.cliente = (dr.IsDBNull(dr.GetOrdinal("cliente"))) ? "" : dr.GetString(dr.GetOrdinal("cliente"));
                            objT.nomecom = (dr.IsDBNull(dr.GetOrdinal("nomecom"))) ? "" : dr.GetString(dr.GetOrdinal("nomecom"));
                            objT.nome = (dr.IsDBNull(dr.GetOrdinal("nome"))) ? "" : dr.GetString(dr.GetOrdinal("nome"));
                            objT.contrib = (dr.IsDBNull(dr.GetOrdinal("contrib"))) ? "" : dr.GetString(dr.GetOrdinal("contrib"));
                            objT.estab = (dr.IsDBNull(dr.GetOrdinal("estab"))) ? "" : dr.GetString(dr.GetOrdinal("estab"));
                            objT.cargo = (dr.IsDBNull(dr.GetOrdinal("cargo"))) ? "" : dr.GetString(dr.GetOrdinal("cargo"));
                            objT.mecanog = (dr.IsDBNull(dr.GetOrdinal("mecanog"))) ? "" : dr.GetString(dr.GetOrdinal("mecanog"));
                            objT.tipo = (dr.IsDBNull(dr.GetOrdinal("tipo"))) ? "" : dr.GetString(dr.GetOrdinal("tipo"));
                            objT.generoid = (dr.IsDBNull(dr.GetOrdinal("generoid"))) ? (short)0 : dr.GetInt16(dr.GetOrdinal("generoid"));
                            objT.vendedor = (dr.IsDBNull(dr.GetOrdinal("vendedor"))) ? "" : dr.GetString(dr.GetOrdinal("vendedor"));
                            objT.situacao_id = (dr.IsDBNull(dr.GetOrdinal("situacao_id"))) ? 0 : dr.GetInt32(dr.GetOrdinal("situacao_id"));
                            objT.sitdt = (dr.IsDBNull(dr.GetOrdinal("sitdt"))) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("sitdt"));
                            objT.sitmotivo = (dr.IsDBNull(dr.GetOrdinal("sitmotivo"))) ? "" : dr.GetString(dr.GetOrdinal("sitmotivo"));
                            objT.ftsusp = (dr.IsDBNull(dr.GetOrdinal("ftsusp"))) ? "" : dr.GetString(dr.GetOrdinal("ftsusp"));
                            objT.motivo = (dr.IsDBNull(dr.GetOrdinal("motivo"))) ? "" : dr.GetString(dr.GetOrdinal("motivo"));
                            objT.datasusp = (dr.IsDBNull(dr.GetOrdinal("datasusp"))) ? "" : dr.GetString(dr.GetOrdinal("datasusp"));
                            objT.limitecr = (dr.IsDBNull(dr.GetOrdinal("limitecr"))) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("limitecr"));
                            objT.socio = (dr.IsDBNull(dr.GetOrdinal("socio"))) ? 0 : dr.GetInt32(dr.GetOrdinal("socio"));
                            objT.socnumero = (dr.IsDBNull(dr.GetOrdinal("socnumero"))) ? "" : dr.GetString(dr.GetOrdinal("socnumero"));
                            objT.socdtini = (dr.IsDBNull(dr.GetOrdinal("socdtini"))) ? "" : dr.GetString(dr.GetOrdinal("socdtini"));
                            objT.soctipo = (dr.IsDBNull(dr.GetOrdinal("soctipo"))) ? "" : dr.GetString(dr.GetOrdinal("soctipo"));
                            objT.socsuspenso = (dr.IsDBNull(dr.GetOrdinal("socsuspenso"))) ? 0 : dr.GetInt32(dr.GetOrdinal("socsuspenso"));
                            objT.socdtfim = (dr.IsDBNull(dr.GetOrdinal("socdtfim"))) ? "" : dr.GetString(dr.GetOrdinal("socdtfim"));
                            objT.socfimmot = (dr.IsDBNull(dr.GetOrdinal("socfimmot"))) ? "" : dr.GetString(dr.GetOrdinal("socfimmot"));
                            objT.avenca = (dr.IsDBNull(dr.GetOrdinal("avenca"))) ? "" : dr.GetString(dr.GetOrdinal("avenca"));
                            objT.avdata = (dr.IsDBNull(dr.GetOrdinal("avdata"))) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("avdata"));
                            objT.avartigo = (dr.IsDBNull(dr.GetOrdinal("avartigo"))) ? "" : dr.GetString(dr.GetOrdinal("avartigo"));
                            objT.avpreco = (dr.IsDBNull(dr.GetOrdinal("avpreco"))) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("avpreco"));
                            objT.bi = (dr.IsDBNull(dr.GetOrdinal("bi"))) ? "" : dr.GetString(dr.GetOrdinal("bi"));
                            objT.bidt = (dr.IsDBNull(dr.GetOrdinal("bidt"))) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("bidt"));
                            objT.biarquivo = (dr.IsDBNull(dr.GetOrdinal("biarquivo"))) ? "" : dr.GetString(dr.GetOrdinal("biarquivo"));
                            objT.datanasc = GlobalHelper.toDateTime(dr["datanasc"]);
                            objT.localnasc = (dr.IsDBNull(dr.GetOrdinal("localnasc"))) ? "" : dr.GetString(dr.GetOrdinal("localnasc"));
                            objT.sexo = (dr.IsDBNull(dr.GetOrdinal("sexo"))) ? "" : dr.GetString(dr.GetOrdinal("sexo"));
                            objT.estadocivil = (dr.IsDBNull(dr.GetOrdinal("estadocivil"))) ? "" : dr.GetString(dr.GetOrdinal("estadocivil"));
                            objT.nacional = (dr.IsDBNull(dr.GetOrdinal("nacional"))) ? "" : dr.GetString(dr.GetOrdinal("nacional"));
                            objT.iddocid = (dr.IsDBNull(dr.GetOrdinal("iddocid"))) ? 0 : dr.GetInt32(dr.GetOrdinal("iddocid"));
                            objT.retencao = (!dr.IsDBNull(dr.GetOrdinal("retencao")) && dr.GetBoolean(dr.GetOrdinal("retencao")));
                            objT.retencaotx = (dr.IsDBNull(dr.GetOrdinal("retencaotx"))) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("retencaotx"));
                            objT.integconta = (dr.IsDBNull(dr.GetOrdinal("integconta"))) ? "" : dr.GetString(dr.GetOrdinal("integconta"));
                            objT.moeda = (dr.IsDBNull(dr.GetOrdinal("moeda"))) ? "" : dr.GetString(dr.GetOrdinal("moeda"));
                            objT.condicao = (dr.IsDBNull(dr.GetOrdinal("condicao"))) ? "" : dr.GetString(dr.GetOrdinal("condicao"));
                            objT.descfin_id = (dr.IsDBNull(dr.GetOrdinal("descfin_id"))) ? 0 : dr.GetInt32(dr.GetOrdinal("descfin_id"));
                            objT.condpag = (dr.IsDBNull(dr.GetOrdinal("condpag"))) ? "" : dr.GetString(dr.GetOrdinal("condpag"));
                            objT.cldes = (dr.IsDBNull(dr.GetOrdinal("cldes"))) ? "" : dr.GetString(dr.GetOrdinal("cldes"));
                            objT.preco = (dr.IsDBNull(dr.GetOrdinal("preco"))) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("preco"));
                            objT.desc1 = (dr.IsDBNull(dr.GetOrdinal("desc1"))) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("desc1"));
                            objT.desc2 = (dr.IsDBNull(dr.GetOrdinal("desc2"))) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("desc2"));
                            objT.desc3 = (dr.IsDBNull(dr.GetOrdinal("desc3"))) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("desc3"));
                            objT.cliva = (dr.IsDBNull(dr.GetOrdinal("cliva"))) ? "" : dr.GetString(dr.GetOrdinal("cliva"));
                            objT.ivaregime = (dr.IsDBNull(dr.GetOrdinal("ivaregime"))) ? (byte)0 : dr.GetByte(dr.GetOrdinal("ivaregime"));
                            objT.riti = (dr.IsDBNull(dr.GetOrdinal("riti"))) ? "" : dr.GetString(dr.GetOrdinal("riti"));
                            objT.foto = (dr.IsDBNull(dr.GetOrdinal("foto"))) ? "" : dr.GetString(dr.GetOrdinal("foto"));
                            objT.niss = (dr.IsDBNull(dr.GetOrdinal("niss"))) ? "" : dr.GetString(dr.GetOrdinal("niss"));
                            objT.clidesde = GlobalHelper.toDateTime(dr["clidesde"]);
                            objT.banco = (dr.IsDBNull(dr.GetOrdinal("banco"))) ? "" : dr.GetString(dr.GetOrdinal("banco"));
                            objT.bancoconta = (dr.IsDBNull(dr.GetOrdinal("bancoconta"))) ? "" : dr.GetString(dr.GetOrdinal("bancoconta"));
                            objT.nib = (dr.IsDBNull(dr.GetOrdinal("nib"))) ? "" : dr.GetString(dr.GetOrdinal("nib"));
                            objT.autofactura = (dr.IsDBNull(dr.GetOrdinal("autofactura"))) ? (byte)0 : dr.GetByte(dr.GetOrdinal("autofactura"));
                            objT.irs = (!dr.IsDBNull(dr.GetOrdinal("irs")) && dr.GetBoolean(dr.GetOrdinal("irs")));
                            objT.obrigaenc = (dr.IsDBNull(dr.GetOrdinal("obrigaenc"))) ? (byte)0 : dr.GetByte(dr.GetOrdinal("obrigaenc"));
                            objT.ssprimenum = (dr.IsDBNull(dr.GetOrdinal("ssprimenum"))) ? "" : dr.GetString(dr.GetOrdinal("ssprimenum"));
                            objT.ssalternum = (dr.IsDBNull(dr.GetOrdinal("ssalternum"))) ? "" : dr.GetString(dr.GetOrdinal("ssalternum"));
                            objT.ssprimenome = (dr.IsDBNull(dr.GetOrdinal("ssprimenome"))) ? "" : dr.GetString(dr.GetOrdinal("ssprimenome"));
                            objT.ssalternome = (dr.IsDBNull(dr.GetOrdinal("ssalternome"))) ? "" : dr.GetString(dr.GetOrdinal("ssalternome"));
                            objT.consol = dr["consol"].toString();
                            objT.observ = (dr.IsDBNull(dr.GetOrdinal("observ"))) ? "" : dr.GetString(dr.GetOrdinal("observ"));
                            // Rows are added in the order the reader returns them, which follows
                            // _order when it is given.
                            ListObjT.Add(objT);
                        }
                    }
                }
            }

            // Never null; an empty list means no matching rows.
            return ListObjT;
        }

        // Enderecos

        public static void FillEnderecosList(this Cliente objT, string connectionString_)
        {
            // The filter ties addresses to this client with entclasse_id 'C' and entidade equal to
            // the client code wrapped by plicas, and ORDER BY [predef] DESC puts rows with predef
            // set ahead of the others.
            List<Endereco> list = EnderecoService.GetList(connectionString_, "WHERE [entclasse_id]='C' AND [entidade]=" + objT.cliente.plicas(), "ORDER BY [predef] DESC");
            // The list is replaced with a new ObservableCollection built from the loaded
            // addresses, so any unsaved addresses previously in objT.enderecos are dropped.
            objT.enderecos = new System.Collections.ObjectModel.ObservableCollection<Endereco>(list);
            // With at least one address the first one becomes objT.endereco; because of the
            // ordering above that is a predef address when one exists. With no addresses
            // objT.endereco keeps whatever value it already had.
            if (objT.enderecos != null && objT.enderecos.Count > 0)
            {
                objT.endereco = objT.enderecos[0];
            }
        }

        /// <summary>
        /// Saves every address in objT.enderecos through EnderecoService.Save on the caller's
        /// transaction, so these writes belong to the same transaction as the client's own Save
        /// when the same wrapper is passed.
        /// </summary>
        public static void SaveEnderecosList(this Cliente objT, SqlConnectionTransaction _connection)
        {
            // A null collection means nothing to save and the method returns without touching the
            // connection.
            if (objT.enderecos != null)
            {
                foreach (Endereco objN in objT.enderecos)
                {
                    // Each address is stamped with the client class and code before saving, so
                    // addresses added to the collection without these fields still end up linked
                    // to this client, and Fill*List finds them again.
                    objN.entclasse_id = "C";
                    objN.entidade = objT.cliente;
                    // Whether each address is inserted or updated is decided by
                    // EnderecoService.Save; an exception here stops the loop, leaving later
                    // addresses unsaved within the transaction.
                    EnderecoService.Save(objN, _connection);
                }
            }
        }

        // Contatos

        public static void FillContatosList(this Cliente objT, string _connectionString)
        {
            // Same filter and predef-first ordering as FillEnderecosList, applied to the contacts
            // table through ContatoService.
            List<Contato> list = ContatoService.GetList(_connectionString, "WHERE [entclasse_id]='C' AND [entidade]=" + objT.cliente.plicas(), "ORDER BY [predef] DESC");
            // A null result is replaced with an empty list so objT.contatos is always a non-null
            // collection after this call; the collection is rebuilt, dropping unsaved contacts.
            objT.contatos = new System.Collections.ObjectModel.ObservableCollection<Contato>(list ?? new List<Contato>());
        }

        /// <summary>
        /// Mirrors SaveEnderecosList for contacts: a null collection is skipped and every contact
        /// is saved through ContatoService.Save on the caller's transaction.
        /// </summary>
        public static void SaveContatosList(this Cliente objT, SqlConnectionTransaction _connection)
        {
            if (objT.contatos != null)
            {
                foreach (Contato objN in objT.contatos)
                {
                    // Stamping entclasse_id and entidade before saving keeps every contact linked
                    // to the current client code, which also reattaches contacts copied from
                    // another client.
                    objN.entclasse_id = "C";
                    objN.entidade = objT.cliente;
                    ContatoService.Save(objN, _connection);
                }
            }
        }

        /// <summary>
        /// Makes _contato this client's only default contact in three ordered steps on the caller's
        /// transaction: clear predef on every contact of the client, make sure the contact exists
        /// (inserting it when it does not), then set predef on that contact's id.
        /// </summary>
        public static void SetContatoDefault(this Cliente objT, SqlConnectionTransaction _connection, Contato _contato)
        {
            // The contact is stamped with 'C' and the client code before the lookup so
            // ExistsInTransaction searches, and Insert writes, under this client.
            _connection.Open();
            _contato.entclasse_id = "C";
            _contato.entidade = objT.cliente;
            using (SqlCommand oSqlCommand = new SqlCommand())
            {
                oSqlCommand.Connection = _connection.Connection;
                oSqlCommand.Transaction = _connection.Transaction;
                // Clearing first is what leaves a single default: after the final update only the
                // chosen id has predef = 1 among this client's contacts. Doing it after the final
                // update would clear the new default as well.
                oSqlCommand.CommandText = "UPDATE [contatos] SET [predef] = 0 WHERE [entclasse_id] = 'C' AND [entidade] = @pentidade";
                oSqlCommand.Parameters.AddWithValue("@pentclasse_id", _contato.entclasse_id);
                oSqlCommand.Parameters.AddWithValue("@pentidade", _contato.entidade);
                oSqlCommand.ExecuteNonQuery();
            }
            // ExistsInTransaction's result is stored in _contato.id before the test, so an
            // existing contact gets its id here and 0 means no match was found.
            if ((_contato.id = ContatoService.ExistsInTransaction(_connection, _contato)) == 0)
            {
                // Only reached when no match was found; the final UPDATE below then uses whatever
                // id _contato holds after Insert returns.
                ContatoService.Insert(_contato, _connection);
            }
            using (SqlCommand oSqlCommand = new SqlCommand())
            {
                oSqlCommand.Connection = _connection.Connection;
                oSqlCommand.Transaction = _connection.Transaction;
                // Sets the flag on a single row by id; if id is still 0 and no row has that id,
                // zero rows change and no contact is left as default.
                oSqlCommand.CommandText = "UPDATE [contatos] SET [predef] = 1 WHERE [id] = @pid";
                oSqlCommand.Parameters.AddWithValue("@pid", _contato.id);
                oSqlCommand.ExecuteNonQuery();
            }
        }

        // Telefones

        public static string GetTelefoneDefault(this Cliente objT, string _connectionString)
        {

            // Returns the [contato] text of the first client contact whose contatotipo_id is 1, 2
            // or 3, or an empty string when there is none, using its own connection.
            using (SqlConnection oSqlConnection = new SqlConnection(_connectionString))
            {
                oSqlConnection.Open();
                using (SqlCommand oSqlCommand = new SqlCommand())
                {
                    oSqlCommand.Connection = oSqlConnection;
                    // TOP 1 with ORDER BY [predef] DESC picks a predef contact of these types when
                    // one exists; among rows with equal predef the database chooses which one
                    // comes first.
                    oSqlCommand.CommandText = "SELECT TOP 1 [contato] FROM [contatos] WHERE [entclasse_id]='C' AND [entidade]=@pentidade AND [contatotipo_id] IN (1,2,3) ORDER BY [predef] DESC";
                    oSqlCommand.Parameters.AddWithValue("@pentidade", objT.cliente);
                    using (SqlDataReader dr = oSqlCommand.ExecuteReader())
                    {
                        // The loop returns on the first row read, so at most one row is consumed;
                        // returning inside the using blocks still disposes the reader and
                        // connection.
                        while (dr.Read())
                        {
                            return (dr.IsDBNull(dr.GetOrdinal("contato"))) ? "" : dr.GetString(dr.GetOrdinal("contato"));
                        }
                    }
                }
            }

            // Reached when no contact of these types exists, so callers receive "" rather than
            // null, the same as for a NULL [contato] value.
            return string.Empty;
        }

        /// <summary>
        /// Same lookup as GetTelefoneDefault but for contatotipo_id 4, 5 or 6; returns "" when none
        /// exists or the value is NULL.
        /// </summary>
        public static string GetFaxDefault(this Cliente objT, string _connectionString)
        {

            using (SqlConnection oSqlConnection = new SqlConnection(_connectionString))
            {
                oSqlConnection.Open();
                using (SqlCommand oSqlCommand = new SqlCommand())
                {
                    oSqlCommand.Connection = oSqlConnection;
                    // Only the IN list differs from the other Get*Default queries; predef contacts
                    // still come first.
                    oSqlCommand.CommandText = "SELECT TOP 1 [contato] FROM [contatos] WHERE [entclasse_id]='C' AND [entidade]=@pentidade AND [contatotipo_id] IN (4,5,6) ORDER BY [predef] DESC";
                    oSqlCommand.Parameters.AddWithValue("@pentidade", objT.cliente);
                    using (SqlDataReader dr = oSqlCommand.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            return (dr.IsDBNull(dr.GetOrdinal("contato"))) ? "" : dr.GetString(dr.GetOrdinal("contato"));
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Same lookup for contatotipo_id 7, 8 or 9, returning the first [contato] with predef rows
        /// first, or "".
        /// </summary>
        public static string GetTelemovelDefault(this Cliente objT, string _connectionString)
        {

            using (SqlConnection oSqlConnection = new SqlConnection(_connectionString))
            {
                oSqlConnection.Open();
                using (SqlCommand oSqlCommand = new SqlCommand())
                {
                    oSqlCommand.Connection = oSqlConnection;
                    // Same predef-first TOP 1 query with its own contatotipo_id set.
                    oSqlCommand.CommandText = "SELECT TOP 1 [contato] FROM [contatos] WHERE [entclasse_id]='C' AND [entidade]=@pentidade AND [contatotipo_id] IN (7,8,9) ORDER BY [predef] DESC";
                    oSqlCommand.Parameters.AddWithValue("@pentidade", objT.cliente);
                    using (SqlDataReader dr = oSqlCommand.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            return (dr.IsDBNull(dr.GetOrdinal("contato"))) ? "" : dr.GetString(dr.GetOrdinal("contato"));
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Same lookup for contatotipo_id 10, 11 or 12, returning the first [contato] with predef
        /// rows first, or "".
        /// </summary>
        public static string GetEmailDefault(this Cliente objT, string _connectionString)
        {

            using (SqlConnection oSqlConnection = new SqlConnection(_connectionString))
            {
                oSqlConnection.Open();
                using (SqlCommand oSqlCommand = new SqlCommand())
                {
                    oSqlCommand.Connection = oSqlConnection;
                    // Same predef-first TOP 1 query with its own contatotipo_id set.
                    oSqlCommand.CommandText = "SELECT TOP 1 [contato] FROM [contatos] WHERE [entclasse_id]='C' AND [entidade]=@pentidade AND [contatotipo_id] IN (10,11,12) ORDER BY [predef] DESC";
                    oSqlCommand.Parameters.AddWithValue("@pentidade", objT.cliente);
                    using (SqlDataReader dr = oSqlCommand.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            return (dr.IsDBNull(dr.GetOrdinal("contato"))) ? "" : dr.GetString(dr.GetOrdinal("contato"));
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the client's first contact of any type as a Contato, predef contacts first, or
        /// null when the client has no contacts.
        /// </summary>
        public static Contato GetContatoDefault(this Cliente objT, string _connectionString)
        {
            Contato objContato = null;

            using (SqlConnection oSqlConnection = new SqlConnection(_connectionString))
            {
                oSqlConnection.Open();
                using (SqlCommand oSqlCommand = new SqlCommand())
                {
                    oSqlCommand.Connection = oSqlConnection;
                    // No contatotipo_id filter here, so the default contact may be of any type;
                    // ordering is the same predef DESC as the other lookups.
                    oSqlCommand.CommandText = "SELECT TOP 1 [id], [entclasse_id], [entidade], [entidade_id], [endereco_id], [contatotipo_id], [nomecontato], [contato], [cargo], [predef] FROM [contatos] WHERE [entclasse_id]='C' AND [entidade]=@pentidade ORDER BY [predef] DESC";
                    oSqlCommand.Parameters.AddWithValue("@pentidade", objT.cliente);
                    using (SqlDataReader dr = oSqlCommand.ExecuteReader())
                    {
                        // TOP 1 limits the result to one row, so this loop builds at most one
                        // Contato; NULL columns map to "", 0 or false as in the client mapping.
                        while (dr.Read())
                        {
                            objContato = new Contato()
                            {
                                id = (dr.IsDBNull(dr.GetOrdinal("id"))) ? 0 : dr.GetInt32(dr.GetOrdinal("id")),
                                entclasse_id = (dr.IsDBNull(dr.GetOrdinal("entclasse_id"))) ? "" : dr.GetString(dr.GetOrdinal("entclasse_id")),
                                entidade = (dr.IsDBNull(dr.GetOrdinal("entidade"))) ? "" : dr.GetString(dr.GetOrdinal("entidade")),
                                entidade_id = (dr.IsDBNull(dr.GetOrdinal("entidade_id"))) ? 0 : dr.GetInt32(dr.GetOrdinal("entidade_id")),
                                endereco_id = (dr.IsDBNull(dr.GetOrdinal("endereco_id"))) ? 0 : dr.GetInt32(dr.GetOrdinal("endereco_id")),
                                contatotipo_id = (dr.IsDBNull(dr.GetOrdinal("contatotipo_id"))) ? 0 : dr.GetInt32(dr.GetOrdinal("contatotipo_id")),
                                nomecontato = (dr.IsDBNull(dr.GetOrdinal("nomecontato"))) ? "" : dr.GetString(dr.GetOrdinal("nomecontato")),
                                contato = (dr.IsDBNull(dr.GetOrdinal("contato"))) ? "" : dr.GetString(dr.GetOrdinal("contato")),
                                cargo = (dr.IsDBNull(dr.GetOrdinal("cargo"))) ? "" : dr.GetString(dr.GetOrdinal("cargo")),
                                predef = (!dr.IsDBNull(dr.GetOrdinal("predef")) && dr.GetBoolean(dr.GetOrdinal("predef"))),
                                IsNew = false,
                            };

                        }
                    }
                }
            }

            // Null when the client has no contact rows.
            return objContato;
        }



        /// <summary>
        /// Reads the [cliva] value of a client on its own connection, choosing the key the same way
        /// as Get: "N" matches [contrib] from objT, any other value matches [cliente].
        /// </summary>
        public static string GetIvaClasse(this Cliente objT, string _connectionString, string _codtipo = "C")
        {
            using (SqlConnection oSqlConnection = new SqlConnection(_connectionString))
            {
                oSqlConnection.Open();

                using (SqlCommand oSqlCommand = new SqlCommand())
                {
                    oSqlCommand.Connection = oSqlConnection;
                    // Only one column is selected because ExecuteScalar returns the first column
                    // of the first row.
                    oSqlCommand.CommandText = "SELECT [cliva] FROM [clientes]";
                    // With "N" the lookup uses objT.contrib and ignores objT.cliente; with the
                    // default "C" it uses objT.cliente.
                    if (_codtipo == "N")
                    {
                        oSqlCommand.CommandText += " WHERE [contrib] = @pnif";
                        oSqlCommand.Parameters.AddWithValue("@pnif", objT.contrib);
                    }
                    else
                    {
                        oSqlCommand.CommandText += " WHERE [cliente] = @pcliente";
                        oSqlCommand.Parameters.AddWithValue("@pcliente", objT.cliente);
                    }
                    // When several rows share the [contrib] value, ExecuteScalar takes the first
                    // one returned; with no match it returns null, and the result is passed
                    // through the toString extension with the "00" argument before being returned.
                    return oSqlCommand.ExecuteScalar().toString("00");
                }
            }
        }
    }
}
