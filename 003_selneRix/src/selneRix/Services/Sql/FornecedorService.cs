/*
 * Loads, lists and writes supplier rows of the [fornecedores] table, keyed by [fornecedor], and
 * maps each column to a Fornecedor object and back. Reads (Get, New, Exists, GetList,
 * GetSmallList) open their own SqlConnection from a connection string. Writes (Save, Insert,
 * Update, Delete and the child-list saves) run their commands on the connection and transaction
 * held by a caller's SqlConnectionTransaction, so several writes can share one transaction. Save
 * counts matching rows inside that transaction and then routes to Insert or Update. Each
 * successful load or write resets the object's state flags. Addresses and contacts belong to a
 * supplier through entclasse_id 'F' plus the supplier key; they are loaded through EnderecoService
 * and ContatoService and saved one by one.
 */
namespace selneRix.Services.Sql
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using symeNex.Models;
    using selneRix.Models;
    using symeNex.Helpers;
    using selneRix.Services.Sql;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Extension methods on Fornecedor plus static loaders; the class holds no state, so every call
    /// carries its own connection string or SqlConnectionTransaction.
    /// </summary>
    public static class FornecedorService
    {
        /// <summary>
        /// Returns the stored supplier when Get finds one and a fresh T otherwise. A blank
        /// connection string, a blank key and a key with no row all end in the fresh object, so the
        /// caller gets a non-null result in every case.
        /// </summary>
        public static T New<T>(string connectionString_, string fornecedor_) where T : Fornecedor, new()
        {
            T obj = FornecedorService.Get<T>(connectionString_, fornecedor_);
            if (obj == null)
            {
               obj = new T();
            }
            return obj;
        }

        /// <summary>
        /// Loads one supplier by key into a new T. Returns null when either argument is null, empty
        /// or whitespace, or when no row matches.
        /// </summary>
        public static T Get<T>(string connectionString_, string fornecedor_) where T : Fornecedor, new()
        {
            // The blank check runs before any connection is opened, so blank input never reaches
            // the database.
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(fornecedor_))
            {
                return null;
            }
            // Stays null unless the reader has rows; New relies on this null to fall back to new
            // T().
            T t = null;
            
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = connection;
                    // Adding a column to the table means changing this SELECT and the mapping
                    // below, the INSERT and UPDATE texts with their parameters, and the GetList
                    // query and mapping, all in step.
                    cmd.CommandText = "SELECT [fornecedor], [nomecom], [nome], [contrib], [bi], [bidt], [biarquivo], [nacionalidade], [nascdt], [nasclocal], [sexo], [estadocivil], [nib], [pais], [zona], [armazem], [banco], [conta], [autofactura], [moeda], [tipo], [descfin_id], [preco], [cldes], [desc1], [desc2], [desc3], [cliva], [riti], [retencao], [retencaotx], [desdedt], [situacao_id], [sitdt], [sitmotvivo], [totimp], [totcomp], [totvend], [totcvend], [observ], [consol] FROM [fornecedores] WHERE [fornecedor] = @pfornecedor";

                    // The key is sent as a parameter, not spliced into the SQL text.
                    cmd.Parameters.AddWithValue("@pfornecedor", fornecedor_);

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            // One object is created before the loop, so if several rows matched,
                            // each Read overwrites the fields and the last row's values remain.
                            t = new T();
                              while (dr.Read())
                            {
                                // String columns go through GlobalHelper.toString here, while
                                // GetList below maps database null to "" with IsDBNull. Values are
                                // located by column name via GetOrdinal, so the SELECT order need
                                // not match this mapping.
                                t.fornecedor = GlobalHelper.toString(dr["fornecedor"]);
                                t.nomecom = GlobalHelper.toString(dr["nomecom"]);
                                t.nome = GlobalHelper.toString(dr["nome"]);
                                t.contrib = GlobalHelper.toString(dr["contrib"]);
                                t.bi = GlobalHelper.toString(dr["bi"]);
                                // Nullable date columns keep null for a database null.
                                // Non-nullable fields get zero values instead: byte 0 for
                                // autofactura and preco, int 0 for the id columns and consol, 0.0M
                                // for decimals, and false for retencao.
                                t.bidt = dr.IsDBNull(dr.GetOrdinal("bidt")) ? (Nullable<DateTime>)null : dr.GetDateTime(dr.GetOrdinal("bidt"));
                                t.biarquivo = GlobalHelper.toString(dr["biarquivo"]);
                                t.nacionalidade = GlobalHelper.toString(dr["nacionalidade"]);
                                t.nascdt = dr.IsDBNull(dr.GetOrdinal("nascdt")) ? (Nullable<DateTime>)null : dr.GetDateTime(dr.GetOrdinal("nascdt"));
                                t.nasclocal = GlobalHelper.toString(dr["nasclocal"]);
                                t.sexo = GlobalHelper.toString(dr["sexo"]);
                                t.estadocivil = GlobalHelper.toString(dr["estadocivil"]);
                                t.nib = GlobalHelper.toString(dr["nib"]);
                                t.pais = GlobalHelper.toString(dr["pais"]);
                                t.zona = GlobalHelper.toString(dr["zona"]);
                                t.armazem = GlobalHelper.toString(dr["armazem"]);
                                t.banco = GlobalHelper.toString(dr["banco"]);
                                t.conta = GlobalHelper.toString(dr["conta"]);
                                // GetByte expects a byte-sized column (tinyint in SQL Server); a
                                // column of another type would make this read throw.
                                t.autofactura = dr.IsDBNull(dr.GetOrdinal("autofactura")) ? (byte)0 : dr.GetByte(dr.GetOrdinal("autofactura"));
                                t.moeda = GlobalHelper.toString(dr["moeda"]);
                                t.tipo = GlobalHelper.toString(dr["tipo"]);
                                t.descfin_id = dr.IsDBNull(dr.GetOrdinal("descfin_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("descfin_id"));
                                t.preco = dr.IsDBNull(dr.GetOrdinal("preco")) ? (byte)0 : dr.GetByte(dr.GetOrdinal("preco"));
                                t.cldes = GlobalHelper.toString(dr["cldes"]);
                                t.desc1 = dr.IsDBNull(dr.GetOrdinal("desc1")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("desc1"));
                                t.desc2 = dr.IsDBNull(dr.GetOrdinal("desc2")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("desc2"));
                                t.desc3 = dr.IsDBNull(dr.GetOrdinal("desc3")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("desc3"));
                                t.cliva = GlobalHelper.toString(dr["cliva"]);
                                t.riti = GlobalHelper.toString(dr["riti"]);
                                // Same null-to-false default as the other fields, written with the
                                // test inverted.
                                t.retencao = (!dr.IsDBNull(dr.GetOrdinal("retencao"))) ? dr.GetBoolean(dr.GetOrdinal("retencao")) : false;
                                t.retencaotx = dr.IsDBNull(dr.GetOrdinal("retencaotx")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("retencaotx"));
                                t.desdedt = dr.IsDBNull(dr.GetOrdinal("desdedt")) ? (Nullable<DateTime>)null : dr.GetDateTime(dr.GetOrdinal("desdedt"));
                                t.situacao_id = dr.IsDBNull(dr.GetOrdinal("situacao_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("situacao_id"));
                                t.sitdt = dr.IsDBNull(dr.GetOrdinal("sitdt")) ? (Nullable<DateTime>)null : dr.GetDateTime(dr.GetOrdinal("sitdt"));
                                t.sitmotvivo = GlobalHelper.toString(dr["sitmotvivo"]);
                                t.totimp = dr.IsDBNull(dr.GetOrdinal("totimp")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totimp"));
                                t.totcomp = dr.IsDBNull(dr.GetOrdinal("totcomp")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totcomp"));
                                t.totvend = dr.IsDBNull(dr.GetOrdinal("totvend")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totvend"));
                                t.totcvend = dr.IsDBNull(dr.GetOrdinal("totcvend")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totcvend"));
                                t.observ = GlobalHelper.toString(dr["observ"]);
                                t.consol = dr.IsDBNull(dr.GetOrdinal("consol")) ? 0 : dr.GetInt32(dr.GetOrdinal("consol"));
                                // Marks the object as an existing, unmodified record, the same
                                // state that Insert and GetList leave behind.
                                t.IsNew = false;
                                t.IsEditMode = true;
                                t.HasChanges = false;
                            }
                        }
                     }
                }
            }
            // Null only when the blank check failed or no row matched; a connection or query
            // failure throws instead of returning null.
            return t;
        }

        /// <summary>
        /// Returns the raw count of rows with this key, so 0 means absent and callers test presence
        /// against 0. Unlike Get, it has no blank-argument check and queries with whatever key it
        /// receives.
        /// </summary>
        public static int Exists(string connectionString_, string fornecedor_)
        {
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = connection;
                    cmd.CommandText = "SELECT COUNT(*) FROM [fornecedores] WHERE [fornecedor] = @pfornecedor";
                    cmd.Parameters.AddWithValue("@pfornecedor", fornecedor_);
                    // GlobalHelper.toInt turns the object that ExecuteScalar returns into the int
                    // result.
                    return GlobalHelper.toInt(cmd.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// Chooses between insert and update by asking the database rather than trusting the IsNew
        /// flag already on the object. It then delegates to Insert or Update on the same connection
        /// and transaction.
        /// </summary>
        public static void Save(this Fornecedor objT, SqlConnectionTransaction connection_)
        {
            // Validation runs first, so an invalid object throws before the connection is opened
            // or any statement runs.
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }
            
            // SqlConnectionTransaction.Open is called before the command in every write method
            // here, so Save, Insert, Update and Delete can each be called on their own.
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                // The count runs inside the caller's transaction, so it sees a row inserted
                // earlier in that same transaction. For example, saving key "F001" twice in one
                // transaction: the first count is 0, IsNew is true and Insert runs; the second
                // count is 1, IsNew is false and Update runs.
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) FROM [fornecedores] WHERE [fornecedor] = @pfornecedor";
                cmd.Parameters.AddWithValue("@pfornecedor", objT.fornecedor);
                // Any count of 1 or more means the row exists; 0 or less sets IsNew true.
                objT.IsNew = (GlobalHelper.toInt(cmd.ExecuteScalar()) <= 0);
            }

            // Insert and Update each repeat the HasErrors check, so on this path the object is
            // validated twice.
            if (objT.IsNew)
                objT.Insert(connection_);
            else
                objT.Update(connection_);
        }

        /// <summary>
        /// Inserts every column of the object as a new row on the caller's connection and
        /// transaction. It does not look for an existing row itself; Save is the method that does.
        /// </summary>
        public static void Insert(this Fornecedor objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // Each @p name in this text needs a matching AddWithValue below. SqlClient binds
                // parameters by name, so their order in the list does not matter.
                cmd.CommandText = "INSERT INTO [fornecedores] ([fornecedor], [nomecom], [nome], [contrib], [bi], [bidt], [biarquivo], [nacionalidade], [nascdt], [nasclocal], [sexo], [estadocivil], [nib], [pais], [zona], [armazem], [banco], [conta], [autofactura], [moeda], [tipo], [descfin_id], [preco], [cldes], [desc1], [desc2], [desc3], [cliva], [riti], [retencao], [retencaotx], [desdedt], [situacao_id], [sitdt], [sitmotvivo], [totimp], [totcomp], [totvend], [totcvend], [observ], [consol]) VALUES (@pfornecedor, @pnomecom, @pnome, @pcontrib, @pbi, @pbidt, @pbiarquivo, @pnacionalidade, @pnascdt, @pnasclocal, @psexo, @pestadocivil, @pnib, @ppais, @pzona, @parmazem, @pbanco, @pconta, @pautofactura, @pmoeda, @ptipo, @pdescfin_id, @ppreco, @pcldes, @pdesc1, @pdesc2, @pdesc3, @pcliva, @priti, @pretencao, @pretencaotx, @pdesdedt, @psituacao_id, @psitdt, @psitmotvivo, @ptotimp, @ptotcomp, @ptotvend, @ptotcvend, @pobserv, @pconsol)";

                // Values pass through GlobalHelper.toDBValue, and nullable dates through
                // GlobalHelper.toDBDateTime, before reaching AddWithValue, which infers each
                // parameter's SQL type from the value it receives.
                cmd.Parameters.AddWithValue("@pfornecedor", GlobalHelper.toDBValue(objT.fornecedor));
                cmd.Parameters.AddWithValue("@pnomecom", GlobalHelper.toDBValue(objT.nomecom));
                cmd.Parameters.AddWithValue("@pnome", GlobalHelper.toDBValue(objT.nome));
                cmd.Parameters.AddWithValue("@pcontrib", GlobalHelper.toDBValue(objT.contrib));
                cmd.Parameters.AddWithValue("@pbi", GlobalHelper.toDBValue(objT.bi));
                cmd.Parameters.AddWithValue("@pbidt", GlobalHelper.toDBDateTime(objT.bidt));
                cmd.Parameters.AddWithValue("@pbiarquivo", GlobalHelper.toDBValue(objT.biarquivo));
                cmd.Parameters.AddWithValue("@pnacionalidade", GlobalHelper.toDBValue(objT.nacionalidade));
                cmd.Parameters.AddWithValue("@pnascdt", GlobalHelper.toDBDateTime(objT.nascdt));
                cmd.Parameters.AddWithValue("@pnasclocal", GlobalHelper.toDBValue(objT.nasclocal));
                cmd.Parameters.AddWithValue("@psexo", GlobalHelper.toDBValue(objT.sexo));
                cmd.Parameters.AddWithValue("@pestadocivil", GlobalHelper.toDBValue(objT.estadocivil));
                cmd.Parameters.AddWithValue("@pnib", GlobalHelper.toDBValue(objT.nib));
                cmd.Parameters.AddWithValue("@ppais", GlobalHelper.toDBValue(objT.pais));
                cmd.Parameters.AddWithValue("@pzona", GlobalHelper.toDBValue(objT.zona));
                cmd.Parameters.AddWithValue("@parmazem", GlobalHelper.toDBValue(objT.armazem));
                cmd.Parameters.AddWithValue("@pbanco", GlobalHelper.toDBValue(objT.banco));
                cmd.Parameters.AddWithValue("@pconta", GlobalHelper.toDBValue(objT.conta));
                cmd.Parameters.AddWithValue("@pautofactura", GlobalHelper.toDBValue(objT.autofactura));
                cmd.Parameters.AddWithValue("@pmoeda", GlobalHelper.toDBValue(objT.moeda));
                cmd.Parameters.AddWithValue("@ptipo", GlobalHelper.toDBValue(objT.tipo));
                cmd.Parameters.AddWithValue("@pdescfin_id", GlobalHelper.toDBValue(objT.descfin_id));
                cmd.Parameters.AddWithValue("@ppreco", GlobalHelper.toDBValue(objT.preco));
                cmd.Parameters.AddWithValue("@pcldes", GlobalHelper.toDBValue(objT.cldes));
                cmd.Parameters.AddWithValue("@pdesc1", GlobalHelper.toDBValue(objT.desc1));
                cmd.Parameters.AddWithValue("@pdesc2", GlobalHelper.toDBValue(objT.desc2));
                cmd.Parameters.AddWithValue("@pdesc3", GlobalHelper.toDBValue(objT.desc3));
                cmd.Parameters.AddWithValue("@pcliva", GlobalHelper.toDBValue(objT.cliva));
                cmd.Parameters.AddWithValue("@priti", GlobalHelper.toDBValue(objT.riti));
                cmd.Parameters.AddWithValue("@pretencao", GlobalHelper.toDBValue(objT.retencao));
                cmd.Parameters.AddWithValue("@pretencaotx", GlobalHelper.toDBValue(objT.retencaotx));
                cmd.Parameters.AddWithValue("@pdesdedt", GlobalHelper.toDBDateTime(objT.desdedt));
                cmd.Parameters.AddWithValue("@psituacao_id", GlobalHelper.toDBValue(objT.situacao_id));
                cmd.Parameters.AddWithValue("@psitdt", GlobalHelper.toDBDateTime(objT.sitdt));
                cmd.Parameters.AddWithValue("@psitmotvivo", GlobalHelper.toDBValue(objT.sitmotvivo));
                cmd.Parameters.AddWithValue("@ptotimp", GlobalHelper.toDBValue(objT.totimp));
                cmd.Parameters.AddWithValue("@ptotcomp", GlobalHelper.toDBValue(objT.totcomp));
                cmd.Parameters.AddWithValue("@ptotvend", GlobalHelper.toDBValue(objT.totvend));
                cmd.Parameters.AddWithValue("@ptotcvend", GlobalHelper.toDBValue(objT.totcvend));
                cmd.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT.observ));
                cmd.Parameters.AddWithValue("@pconsol", GlobalHelper.toDBValue(objT.consol));

                // The state flags are set only after ExecuteNonQuery returns, so if the statement
                // throws, the object keeps its earlier IsNew and HasChanges values. Nothing here
                // commits connection_.Transaction; that is left to the caller.
                cmd.ExecuteNonQuery();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Rewrites every non-key column of the row whose key equals objT.fornecedor. The key
        /// appears only in the WHERE clause, so changing fornecedor on the object points the update
        /// at a different row rather than renaming the stored one.
        /// </summary>
        public static void Update(this Fornecedor objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "UPDATE [fornecedores] SET [nomecom] = @pnomecom, [nome] = @pnome, [contrib] = @pcontrib, [bi] = @pbi, [bidt] = @pbidt, [biarquivo] = @pbiarquivo, [nacionalidade] = @pnacionalidade, [nascdt] = @pnascdt, [nasclocal] = @pnasclocal, [sexo] = @psexo, [estadocivil] = @pestadocivil, [nib] = @pnib, [pais] = @ppais, [zona] = @pzona, [armazem] = @parmazem, [banco] = @pbanco, [conta] = @pconta, [autofactura] = @pautofactura, [moeda] = @pmoeda, [tipo] = @ptipo, [descfin_id] = @pdescfin_id, [preco] = @ppreco, [cldes] = @pcldes, [desc1] = @pdesc1, [desc2] = @pdesc2, [desc3] = @pdesc3, [cliva] = @pcliva, [riti] = @priti, [retencao] = @pretencao, [retencaotx] = @pretencaotx, [desdedt] = @pdesdedt, [situacao_id] = @psituacao_id, [sitdt] = @psitdt, [sitmotvivo] = @psitmotvivo, [totimp] = @ptotimp, [totcomp] = @ptotcomp, [totvend] = @ptotvend, [totcvend] = @ptotcvend, [observ] = @pobserv, [consol] = @pconsol WHERE [fornecedor] = @pfornecedor";
                
                // Parameters carry the same values as in Insert; @pfornecedor feeds only the WHERE
                // clause.
                cmd.Parameters.AddWithValue("@pfornecedor", GlobalHelper.toDBValue(objT.fornecedor));
                cmd.Parameters.AddWithValue("@pnomecom", GlobalHelper.toDBValue(objT.nomecom));
                cmd.Parameters.AddWithValue("@pnome", GlobalHelper.toDBValue(objT.nome));
                cmd.Parameters.AddWithValue("@pcontrib", GlobalHelper.toDBValue(objT.contrib));
                cmd.Parameters.AddWithValue("@pbi", GlobalHelper.toDBValue(objT.bi));
                cmd.Parameters.AddWithValue("@pbidt", GlobalHelper.toDBDateTime(objT.bidt));
                cmd.Parameters.AddWithValue("@pbiarquivo", GlobalHelper.toDBValue(objT.biarquivo));
                cmd.Parameters.AddWithValue("@pnacionalidade", GlobalHelper.toDBValue(objT.nacionalidade));
                cmd.Parameters.AddWithValue("@pnascdt", GlobalHelper.toDBDateTime(objT.nascdt));
                cmd.Parameters.AddWithValue("@pnasclocal", GlobalHelper.toDBValue(objT.nasclocal));
                cmd.Parameters.AddWithValue("@psexo", GlobalHelper.toDBValue(objT.sexo));
                cmd.Parameters.AddWithValue("@pestadocivil", GlobalHelper.toDBValue(objT.estadocivil));
                cmd.Parameters.AddWithValue("@pnib", GlobalHelper.toDBValue(objT.nib));
                cmd.Parameters.AddWithValue("@ppais", GlobalHelper.toDBValue(objT.pais));
                cmd.Parameters.AddWithValue("@pzona", GlobalHelper.toDBValue(objT.zona));
                cmd.Parameters.AddWithValue("@parmazem", GlobalHelper.toDBValue(objT.armazem));
                cmd.Parameters.AddWithValue("@pbanco", GlobalHelper.toDBValue(objT.banco));
                cmd.Parameters.AddWithValue("@pconta", GlobalHelper.toDBValue(objT.conta));
                cmd.Parameters.AddWithValue("@pautofactura", GlobalHelper.toDBValue(objT.autofactura));
                cmd.Parameters.AddWithValue("@pmoeda", GlobalHelper.toDBValue(objT.moeda));
                cmd.Parameters.AddWithValue("@ptipo", GlobalHelper.toDBValue(objT.tipo));
                cmd.Parameters.AddWithValue("@pdescfin_id", GlobalHelper.toDBValue(objT.descfin_id));
                cmd.Parameters.AddWithValue("@ppreco", GlobalHelper.toDBValue(objT.preco));
                cmd.Parameters.AddWithValue("@pcldes", GlobalHelper.toDBValue(objT.cldes));
                cmd.Parameters.AddWithValue("@pdesc1", GlobalHelper.toDBValue(objT.desc1));
                cmd.Parameters.AddWithValue("@pdesc2", GlobalHelper.toDBValue(objT.desc2));
                cmd.Parameters.AddWithValue("@pdesc3", GlobalHelper.toDBValue(objT.desc3));
                cmd.Parameters.AddWithValue("@pcliva", GlobalHelper.toDBValue(objT.cliva));
                cmd.Parameters.AddWithValue("@priti", GlobalHelper.toDBValue(objT.riti));
                cmd.Parameters.AddWithValue("@pretencao", GlobalHelper.toDBValue(objT.retencao));
                cmd.Parameters.AddWithValue("@pretencaotx", GlobalHelper.toDBValue(objT.retencaotx));
                cmd.Parameters.AddWithValue("@pdesdedt", GlobalHelper.toDBDateTime(objT.desdedt));
                cmd.Parameters.AddWithValue("@psituacao_id", GlobalHelper.toDBValue(objT.situacao_id));
                cmd.Parameters.AddWithValue("@psitdt", GlobalHelper.toDBDateTime(objT.sitdt));
                cmd.Parameters.AddWithValue("@psitmotvivo", GlobalHelper.toDBValue(objT.sitmotvivo));
                cmd.Parameters.AddWithValue("@ptotimp", GlobalHelper.toDBValue(objT.totimp));
                cmd.Parameters.AddWithValue("@ptotcomp", GlobalHelper.toDBValue(objT.totcomp));
                cmd.Parameters.AddWithValue("@ptotvend", GlobalHelper.toDBValue(objT.totvend));
                cmd.Parameters.AddWithValue("@ptotcvend", GlobalHelper.toDBValue(objT.totcvend));
                cmd.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT.observ));
                cmd.Parameters.AddWithValue("@pconsol", GlobalHelper.toDBValue(objT.consol));
                // The affected-row count is not read, so an object whose key has no row still gets
                // its flags reset. IsNew is left as it was; Save has already set it to false on
                // this path.
                cmd.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes the row by key on the caller's transaction. Unlike the other writes, it does no
        /// HasErrors check and passes the key straight to AddWithValue without
        /// GlobalHelper.toDBValue.
        /// </summary>
        public static void Delete(this Fornecedor objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [fornecedores] WHERE [fornecedor] = @pfornecedor";
                cmd.Parameters.AddWithValue("@pfornecedor", objT.fornecedor);
                cmd.ExecuteNonQuery();
                // IsEditMode false marks the object as no longer backed by a row; IsNew is not
                // touched.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Loads suppliers, optionally filtered and sorted, as full Fornecedor objects on a fresh
        /// connection. It returns null, not an empty list, when no row matches, so callers must
        /// check for null.
        /// </summary>
        public static List<Fornecedor> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<Fornecedor> lt = null;

            // Opened and disposed within this call; the using blocks close the reader, command and
            // connection even when mapping a row throws.
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = connection;
                    cmd.CommandText = "SELECT [fornecedor], [nomecom], [nome], [contrib], [bi], [bidt], [biarquivo], [nacionalidade], [nascdt], [nasclocal], [sexo], [estadocivil], [nib], [pais], [zona], [armazem], [banco], [conta], [autofactura], [moeda], [tipo], [descfin_id], [preco], [cldes], [desc1], [desc2], [desc3], [cliva], [riti], [retencao], [retencaotx], [desdedt], [situacao_id], [sitdt], [sitmotvivo], [totimp], [totcomp], [totvend], [totcvend], [observ], [consol] FROM [fornecedores]";

                    // where_ and order_ are appended verbatim after a single space, so they must
                    // carry their own keywords. For example, where_ "WHERE [pais]='PT'" with
                    // order_ "ORDER BY [nome]" gives "... FROM [fornecedores] WHERE [pais]='PT'
                    // ORDER BY [nome]".
                    if (!String.IsNullOrEmpty(where_))
                    {
                        cmd.CommandText += " " + where_;
                    }
                    if (!String.IsNullOrEmpty(order_))
                    {
                        cmd.CommandText += " " + order_;
                    }
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            // The list is created only once rows exist, which is why the no-row
                            // result is null.
                            lt = new List<Fornecedor>();
                            while (dr.Read())
                            {
                                // Always the base Fornecedor type here, unlike the generic T in
                                // Get.
                                Fornecedor t = new Fornecedor();
                                // String columns map database null to "" explicitly; the
                                // non-string defaults match those in Get.
                                t.fornecedor = dr.IsDBNull(dr.GetOrdinal("fornecedor")) ? "" : dr.GetString(dr.GetOrdinal("fornecedor"));
                                t.nomecom = dr.IsDBNull(dr.GetOrdinal("nomecom")) ? "" : dr.GetString(dr.GetOrdinal("nomecom"));
                                t.nome = dr.IsDBNull(dr.GetOrdinal("nome")) ? "" : dr.GetString(dr.GetOrdinal("nome"));
                                t.contrib = dr.IsDBNull(dr.GetOrdinal("contrib")) ? "" : dr.GetString(dr.GetOrdinal("contrib"));
                                t.bi = dr.IsDBNull(dr.GetOrdinal("bi")) ? "" : dr.GetString(dr.GetOrdinal("bi"));
                                t.bidt = dr.IsDBNull(dr.GetOrdinal("bidt")) ? (Nullable<DateTime>)null : dr.GetDateTime(dr.GetOrdinal("bidt"));
                                t.biarquivo = dr.IsDBNull(dr.GetOrdinal("biarquivo")) ? "" : dr.GetString(dr.GetOrdinal("biarquivo"));
                                t.nacionalidade = dr.IsDBNull(dr.GetOrdinal("nacionalidade")) ? "" : dr.GetString(dr.GetOrdinal("nacionalidade"));
                                t.nascdt = dr.IsDBNull(dr.GetOrdinal("nascdt")) ? (Nullable<DateTime>)null : dr.GetDateTime(dr.GetOrdinal("nascdt"));
                                t.nasclocal = dr.IsDBNull(dr.GetOrdinal("nasclocal")) ? "" : dr.GetString(dr.GetOrdinal("nasclocal"));
                                t.sexo = dr.IsDBNull(dr.GetOrdinal("sexo")) ? "" : dr.GetString(dr.GetOrdinal("sexo"));
                                t.estadocivil = dr.IsDBNull(dr.GetOrdinal("estadocivil")) ? "" : dr.GetString(dr.GetOrdinal("estadocivil"));
                                t.nib = dr.IsDBNull(dr.GetOrdinal("nib")) ? "" : dr.GetString(dr.GetOrdinal("nib"));
                                t.pais = dr.IsDBNull(dr.GetOrdinal("pais")) ? "" : dr.GetString(dr.GetOrdinal("pais"));
                                t.zona = dr.IsDBNull(dr.GetOrdinal("zona")) ? "" : dr.GetString(dr.GetOrdinal("zona"));
                                t.armazem = dr.IsDBNull(dr.GetOrdinal("armazem")) ? "" : dr.GetString(dr.GetOrdinal("armazem"));
                                t.banco = dr.IsDBNull(dr.GetOrdinal("banco")) ? "" : dr.GetString(dr.GetOrdinal("banco"));
                                t.conta = dr.IsDBNull(dr.GetOrdinal("conta")) ? "" : dr.GetString(dr.GetOrdinal("conta"));
                                t.autofactura = dr.IsDBNull(dr.GetOrdinal("autofactura")) ? (byte)0 : dr.GetByte(dr.GetOrdinal("autofactura"));
                                t.moeda = dr.IsDBNull(dr.GetOrdinal("moeda")) ? "" : dr.GetString(dr.GetOrdinal("moeda"));
                                t.tipo = dr.IsDBNull(dr.GetOrdinal("tipo")) ? "" : dr.GetString(dr.GetOrdinal("tipo"));
                                t.descfin_id = dr.IsDBNull(dr.GetOrdinal("descfin_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("descfin_id"));
                                t.preco = dr.IsDBNull(dr.GetOrdinal("preco")) ? (byte)0 : dr.GetByte(dr.GetOrdinal("preco"));
                                t.cldes = dr.IsDBNull(dr.GetOrdinal("cldes")) ? "" : dr.GetString(dr.GetOrdinal("cldes"));
                                t.desc1 = dr.IsDBNull(dr.GetOrdinal("desc1")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("desc1"));
                                t.desc2 = dr.IsDBNull(dr.GetOrdinal("desc2")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("desc2"));
                                t.desc3 = dr.IsDBNull(dr.GetOrdinal("desc3")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("desc3"));
                                t.cliva = dr.IsDBNull(dr.GetOrdinal("cliva")) ? "" : dr.GetString(dr.GetOrdinal("cliva"));
                                t.riti = dr.IsDBNull(dr.GetOrdinal("riti")) ? "" : dr.GetString(dr.GetOrdinal("riti"));
                                t.retencao = (!dr.IsDBNull(dr.GetOrdinal("retencao"))) ? dr.GetBoolean(dr.GetOrdinal("retencao")) : false;
                                t.retencaotx = dr.IsDBNull(dr.GetOrdinal("retencaotx")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("retencaotx"));
                                t.desdedt = dr.IsDBNull(dr.GetOrdinal("desdedt")) ? (Nullable<DateTime>)null : dr.GetDateTime(dr.GetOrdinal("desdedt"));
                                t.situacao_id = dr.IsDBNull(dr.GetOrdinal("situacao_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("situacao_id"));
                                t.sitdt = dr.IsDBNull(dr.GetOrdinal("sitdt")) ? (Nullable<DateTime>)null : dr.GetDateTime(dr.GetOrdinal("sitdt"));
                                t.sitmotvivo = dr.IsDBNull(dr.GetOrdinal("sitmotvivo")) ? "" : dr.GetString(dr.GetOrdinal("sitmotvivo"));
                                t.totimp = dr.IsDBNull(dr.GetOrdinal("totimp")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totimp"));
                                t.totcomp = dr.IsDBNull(dr.GetOrdinal("totcomp")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totcomp"));
                                t.totvend = dr.IsDBNull(dr.GetOrdinal("totvend")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totvend"));
                                t.totcvend = dr.IsDBNull(dr.GetOrdinal("totcvend")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totcvend"));
                                t.observ = dr.IsDBNull(dr.GetOrdinal("observ")) ? "" : dr.GetString(dr.GetOrdinal("observ"));
                                t.consol = dr.IsDBNull(dr.GetOrdinal("consol")) ? 0 : dr.GetInt32(dr.GetOrdinal("consol"));
                                // Each loaded item gets the same existing-and-unchanged flags that
                                // Get sets.
                                t.IsNew = false;
                                t.IsEditMode = true;
                                t.HasChanges = false;
                                lt.Add(t);
                            }
                        }
                    }
                }
            }
            return lt;
        }

        /// <summary>
        /// Reads only the key, names, contrib and bi columns into FornecedorBasic items. Unlike
        /// GetList, it returns a list in every case, empty when nothing matches.
        /// </summary>
        public static List<FornecedorBasic> GetSmallList(SqlConnectionTransaction connection_, string where_ = null, string order_ = null)
        {
            List<FornecedorBasic> lt = new List<FornecedorBasic>();

            // Only the connection string is taken from connection_. The query runs on its own new
            // connection, outside connection_'s transaction.
            using (SqlConnection connection = new SqlConnection(connection_.ConnectionString))
            {
                connection.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = connection;
                    cmd.CommandText = "SELECT [fornecedor], [nomecom], [nome], [contrib], [bi] FROM [fornecedores]";

                    // Appends where_ and order_ verbatim, the same way GetList does.
                    if (!String.IsNullOrEmpty(where_))
                    {
                        cmd.CommandText += " " + where_;
                    }
                    if (!String.IsNullOrEmpty(order_))
                    {
                        cmd.CommandText += " " + order_;
                    }
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                FornecedorBasic t = new FornecedorBasic();
                                t.fornecedor = dr.IsDBNull(dr.GetOrdinal("fornecedor")) ? "" : dr.GetString(dr.GetOrdinal("fornecedor"));
                                t.nomecom = dr.IsDBNull(dr.GetOrdinal("nomecom")) ? "" : dr.GetString(dr.GetOrdinal("nomecom"));
                                t.nome = dr.IsDBNull(dr.GetOrdinal("nome")) ? "" : dr.GetString(dr.GetOrdinal("nome"));
                                t.contrib = dr.IsDBNull(dr.GetOrdinal("contrib")) ? "" : dr.GetString(dr.GetOrdinal("contrib"));
                                t.bi = dr.IsDBNull(dr.GetOrdinal("bi")) ? "" : dr.GetString(dr.GetOrdinal("bi"));
                                // IsEditMode is not set on these light items, unlike in the full
                                // loaders.
                                t.IsNew = false;
                                t.HasChanges = false;
                                lt.Add(t);
                            }
                        }
                    }
                }
            }
            return lt;
        }

        /// <summary>
        /// Loads the supplier's addresses, selected by entclasse_id 'F' and the supplier key and
        /// ordered by predef descending. A row with the highest predef therefore comes first and
        /// becomes the current endereco.
        /// </summary>
        public static void FillEnderecosList(this Fornecedor objT, string connectionString_)
        {
            // The key goes through GlobalHelper.plicas and is joined into the filter text, because
            // EnderecoService.GetList takes its where clause as text.
            List<Endereco> ls = EnderecoService.GetList(connectionString_, "WHERE [entclasse_id]='F' AND [entidade]=" + GlobalHelper.plicas(objT.fornecedor), "ORDER BY [predef] DESC");
            // The new collection replaces any earlier one on the object, so unsaved address edits
            // held there are dropped.
            objT.enderecos = new ObservableCollection<Endereco>(ls);
            // With no addresses, the endereco property is left unchanged rather than cleared.
            if (objT.enderecos != null && objT.enderecos.Count > 0) objT.endereco = objT.enderecos[0];
        }

        /// <summary>
        /// Writes each address on the caller's transaction; a null collection means nothing to
        /// save, and the method returns without touching the database.
        /// </summary>
        public static void SaveEnderecosList(this Fornecedor objT, SqlConnectionTransaction _connection)
        {
            if (objT.enderecos == null)
                return;
            foreach (Endereco obj in objT.enderecos)
            {
                  // Each address is stamped with class 'F' and the current supplier key just
                  // before it is saved, so addresses added in memory are stored under this
                  // supplier.
                  obj.entclasse_id = "F"; 
                  obj.entidade = objT.fornecedor; 
                  obj.Save(_connection);
            }
        }

        /// <summary>
        /// Same selection and ordering as FillEnderecosList, but for contacts. A null result from
        /// ContatoService becomes an empty collection, and no default contact is picked.
        /// </summary>
        public static void FillContatosList(this Fornecedor objT, string _connectionString)
        {
            List<Contato> ls = ContatoService.GetList(_connectionString, "WHERE [entclasse_id]='F' AND [entidade]=" + GlobalHelper.plicas(objT.fornecedor), "ORDER BY [predef] DESC");
            objT.contatos = new ObservableCollection<Contato>(ls ?? new List<Contato>());
        }

        /// <summary>
        /// Mirrors SaveEnderecosList for contacts: it skips a null collection, then stamps each
        /// contact with class 'F' and the supplier key and saves it in the caller's transaction.
        /// </summary>
        public static void SaveContatosList(this Fornecedor objT, SqlConnectionTransaction _connection)
        {
            if (objT.contatos == null)
                return;
            foreach (Contato obj in objT.contatos)
            {
                  obj.entclasse_id = "F"; 
                  obj.entidade = objT.fornecedor; 
                  obj.Save(_connection);
            }
        }
    }
}
