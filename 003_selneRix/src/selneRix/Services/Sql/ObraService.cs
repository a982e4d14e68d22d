/*
 * Maps Obra objects to rows of the SQL Server table [obras] and keeps the Obra's child collections
 * in step with their own tables. Get, Exists and GetList open their own connection from a
 * connection string, while the writes go through a caller-supplied SqlConnectionTransaction, so
 * the steps of SaveFull share one connection and transaction. Save counts rows with the object's
 * id to choose between Insert and Update, and Insert writes the new database key back into
 * objT.id. Each child collection keeps removed entries apart in DeletedItems, so each child Save
 * method first deletes those and then saves the remaining items, stamping each one with the
 * parent's id. The parent must therefore be saved before its children, which is the order SaveFull
 * uses.
 */
using symeNex.Helpers;
using symeNex.ObservableCollections;
using selneRix.Models;
using selneRix.Tabelas.Services.Sql;
using System;
using System.Data.SqlClient;
using System.Linq;


namespace selneRix.Services.Sql
{
    /// <summary>
    /// All members are static, and most take the Obra as an extension receiver named objT, so
    /// callers can write obra.Save(tx). Get and New are generic: they accept any subclass of Obra
    /// that has a parameterless constructor and return that subclass, while GetList always builds
    /// plain Obra objects.
    /// </summary>
    public static class ObraService
	{
        /// <summary>
        /// Never returns null. When Get finds nothing, including when Get returns early for a blank
        /// connection string or an id of 0 or less, a fresh T is built with its constructor
        /// defaults. For example, New&lt;Obra&gt;(cs, 0) runs no query and yields new Obra(). On
        /// that fallback path the flags IsNew, IsEditMode and HasChanges keep whatever values the
        /// constructor gives them.
        /// </summary>
        public static T New<T>(string connectionString_, int id_) where T : Obra, new()
        {
            T item = Get<T>(connectionString_, id_);
            if (item == null) item = new T();
            return item;
        }

        public static T Get<T>(string connectionString_, int id_) where T : Obra, new()
        {
            // The guard returns null before any connection is opened, so an unsaved object's id of
            // 0, or any negative id, costs no query.
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0) return null;

            // item stays null unless the query returns a row; New and other callers use that null
            // to mean "not found".
            T item = null;

            using (SqlConnection sqlConnection = new SqlConnection(connectionString_))
            {
                sqlConnection.Open();

                using (SqlCommand sqlCommand = new SqlCommand())
                {
                    sqlCommand.Connection = sqlConnection;

                    // Selects the same columns that GetList selects. Each column name read below
                    // must be in this list, because GetOrdinal and the reader's name indexer throw
                    // IndexOutOfRangeException for a name that is not in the result.
                    sqlCommand.CommandText =
                        "SELECT [id], [codigo], [pasta], [veiculo_id], [veiculoklm], [tipo_id], [ivasituacao], [ivacl], [precoref], [desig], [aberturadt], [aberturauser], [fechodtprev], [fechodt], [fechodoc_id], [fechouser], [responsavel_id], [responsavel], [conceito], [restricoes], [qt], [area], [designdt], [designdesig], [proddt], [proddesig], [prodcoroas], [prodgengiva], [prodprettou], [prodceramica], [prodtempo], [prodservicos], [prodprodutos], [prodresp_id], [prodresponsavel], [colaboraint], [colaboraext], [situacao_id], [situacaodt], [situacaoent_id], [situacaomot], [cliente_id], [nif], [cliente], [endereco_id], [rua], [porta], [andar], [morada], [codpostal], [local], [telefone], [email], [cliref], [paciente_id], [paciente], [medico_id], [medico], [estab], [estabcod], [observ] FROM [obras] WHERE [id] = @pid";
                    // The id is bound as the @pid parameter and is not spliced into the command
                    // text.
                    sqlCommand.Parameters.AddWithValue("@pid", id_);
                    
                    using (SqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        // HasRows is checked so that T is only constructed when there is data.
                        // With no rows the method returns null, not an empty object.
                        if ((null != reader) && (reader.HasRows))
                        {
	                        item = new T();
                            // Each row read is written into the same item, and the flags are reset
                            // at the end of each row, so the returned object holds the values of
                            // the last row read.
                            while (reader.Read())
                            {
                                // Integer, decimal and date columns are tested with IsDBNull and
                                // get 0, 0m or a null DateTime? for NULL. The text columns below
                                // go through the toString helper instead of an explicit check.
                                item.id = (reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id")));
                                item.codigo = (reader["codigo"]).toString();
                                item.pasta = (reader["pasta"]).toString();
                                // The vehicle is held as a full object, loaded through
                                // VeiculoService.New with the toInt of veiculo_id. That is one
                                // further lookup for every Obra read, and Insert and Update later
                                // write back only veiculo.id.
                                item.veiculo = VeiculoService.New<Veiculo>(connectionString_, (reader["veiculo_id"]).toInt());
                                item.veiculoklm = (reader["veiculoklm"]).toString();
                                item.tipo_id = (reader.IsDBNull(reader.GetOrdinal("tipo_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("tipo_id")));
								// ivasituacao is turned into the IvaSituacao enumeration by the
								// toEnum helper. On write, the enum value is passed through
								// toDBValue.
								item.ivasituacao = (reader["ivasituacao"]).toEnum<symeNex.Enumerators.IvaSituacao>();
                                item.ivacl = (reader["ivacl"]).toString();
                                item.precoref = (reader.IsDBNull(reader.GetOrdinal("precoref")) ? 0 : reader.GetInt32(reader.GetOrdinal("precoref")));
                                item.desig = (reader["desig"]).toString();
                                // new DateTime?() is null, so a NULL date stays null on the object
                                // and does not become DateTime.MinValue.
                                item.aberturadt = (reader.IsDBNull(reader.GetOrdinal("aberturadt")) ? new DateTime?() : reader.GetDateTime(reader.GetOrdinal("aberturadt")));
                                item.aberturauser = (reader["aberturauser"]).toString();
                                item.fechodtprev = (reader.IsDBNull(reader.GetOrdinal("fechodtprev")) ? new DateTime?() : reader.GetDateTime(reader.GetOrdinal("fechodtprev")));
                                item.fechodt = (reader.IsDBNull(reader.GetOrdinal("fechodt")) ? new DateTime?() : reader.GetDateTime(reader.GetOrdinal("fechodt")));
                                item.fechodoc_id = (reader.IsDBNull(reader.GetOrdinal("fechodoc_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("fechodoc_id")));
                                item.fechouser = (reader["fechouser"]).toString();
                                item.responsavel_id = (reader.IsDBNull(reader.GetOrdinal("responsavel_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("responsavel_id")));
                                item.responsavel = (reader["responsavel"]).toString();
                                item.conceito = (reader["conceito"]).toString();
                                item.restricoes = (reader["restricoes"]).toString();
                                // qt, area and the three prod amounts below are read with
                                // GetDecimal. GetDecimal throws InvalidCastException if the column
                                // is not a decimal type, so a schema change to another numeric
                                // type would break these reads.
                                item.qt = (reader.IsDBNull(reader.GetOrdinal("qt")) ? 0m : reader.GetDecimal(reader.GetOrdinal("qt")));
                                item.area = (reader.IsDBNull(reader.GetOrdinal("area")) ? 0m : reader.GetDecimal(reader.GetOrdinal("area")));
                                item.designdt = (reader.IsDBNull(reader.GetOrdinal("designdt")) ? new DateTime?() : reader.GetDateTime(reader.GetOrdinal("designdt")));
                                item.designdesig = (reader["designdesig"]).toString();
                                item.proddt = (reader.IsDBNull(reader.GetOrdinal("proddt")) ? new DateTime?() : reader.GetDateTime(reader.GetOrdinal("proddt")));
                                item.proddesig = (reader["proddesig"]).toString();
                                item.prodcoroas = (reader["prodcoroas"]).toString();
                                item.prodgengiva = (reader["prodgengiva"]).toString();
                                item.prodprettou = (reader["prodprettou"]).toString();
                                item.prodceramica = (reader["prodceramica"]).toString();
                                item.prodtempo = (reader.IsDBNull(reader.GetOrdinal("prodtempo")) ? 0m : reader.GetDecimal(reader.GetOrdinal("prodtempo")));
                                item.prodservicos = (reader.IsDBNull(reader.GetOrdinal("prodservicos")) ? 0m : reader.GetDecimal(reader.GetOrdinal("prodservicos")));
                                item.prodprodutos = (reader.IsDBNull(reader.GetOrdinal("prodprodutos")) ? 0m : reader.GetDecimal(reader.GetOrdinal("prodprodutos")));
                                item.prodresp_id = (reader.IsDBNull(reader.GetOrdinal("prodresp_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("prodresp_id")));
                                item.prodresponsavel = (reader["prodresponsavel"]).toString();
                                item.colaboraint = (reader["colaboraint"]).toString();
                                item.colaboraext = (reader["colaboraext"]).toString();
                                // Like veiculo, the status is held as an object from
                                // SituacaoService.New, and only situacao.id goes back to the
                                // database. The other *_id columns stay plain integers on the
                                // Obra.
                                item.situacao = SituacaoService.New<Situacao>(connectionString_, (reader["situacao_id"]).toInt());
                                item.situacaodt = (reader.IsDBNull(reader.GetOrdinal("situacaodt")) ? new DateTime?() : reader.GetDateTime(reader.GetOrdinal("situacaodt")));
                                item.situacaoent_id = (reader.IsDBNull(reader.GetOrdinal("situacaoent_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("situacaoent_id")));
                                item.situacaomot = (reader["situacaomot"]).toString();
                                item.cliente_id = (reader.IsDBNull(reader.GetOrdinal("cliente_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("cliente_id")));
                                item.nif = (reader["nif"]).toString();
                                item.cliente = (reader["cliente"]).toString();
                                item.endereco_id = (reader.IsDBNull(reader.GetOrdinal("endereco_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("endereco_id")));
                                item.rua = (reader["rua"]).toString();
                                item.porta = (reader["porta"]).toString();
                                item.andar = (reader["andar"]).toString();
                                item.morada = (reader["morada"]).toString();
                                item.codpostal = (reader["codpostal"]).toString();
                                item.local = (reader["local"]).toString();
                                item.telefone = (reader["telefone"]).toString();
                                item.email = (reader["email"]).toString();
                                item.cliref = (reader["cliref"]).toString();
                                item.paciente_id = (reader.IsDBNull(reader.GetOrdinal("paciente_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("paciente_id")));
                                item.paciente = (reader["paciente"]).toString();
                                item.medico_id = (reader.IsDBNull(reader.GetOrdinal("medico_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("medico_id")));
                                item.medico = (reader["medico"]).toString();
                                item.estab = (reader["estab"]).toString();
                                item.estabcod = (reader["estabcod"]).toString();
                                item.observ = (reader["observ"]).toString();
                                // After a load the object is marked as existing, in edit mode and
                                // unchanged. Insert sets the same three flags, Update sets only
                                // the last two, and Delete turns edit mode off.
                                item.IsNew = false;
                                item.IsEditMode = true;
                                item.HasChanges = false;
                            }
                        }
                    }
                }
            }

            // Returns null when nothing matched or the guard returned early. New relies on this to
            // fall back to a fresh object.
            return item;
        }

        /// <summary>
        /// Opens its own connection from the string and does not take a SqlConnectionTransaction,
        /// unlike the similar count inside Save. The id has no guard here, so 0 or a negative id is
        /// queried like any other value.
        /// </summary>
        public static bool Exists(string connectionString_, int id_)
        {
            using (SqlConnection sqlConnection = new SqlConnection(connectionString_))
            {
                sqlConnection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = sqlConnection;

                    command.CommandText = "SELECT COUNT(*) FROM [obras] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);

                    // The toInt helper converts ExecuteScalar's COUNT result, and any count above
                    // zero gives true.
                    return ((command.ExecuteScalar()).toInt() > 0);
                }
            }
        }

        /// <summary>
        /// Chooses between Insert and Update from the database, not from the object's own IsNew.
        /// The count runs on the same connection and transaction as the write that follows, so a
        /// row inserted earlier through connection_ counts as existing. For example, an object with
        /// id 0, when no row has id 0, is inserted; after Insert its id holds the new key, so a
        /// second Save of the same object updates that row.
        /// </summary>
        public static void Save(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            // Validation comes first: when HasErrors is set, an exception is thrown before the
            // connection is opened or anything is written.
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");

            // Save calls connection_.Open here, and Insert or Update call it again just after, so
            // within one Save it is called twice.
            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                // The command must be bound to the transaction: SqlClient refuses to run a command
                // on a connection with a pending local transaction unless the command's
                // Transaction is set to that transaction.
                command.Transaction = connection_.Transaction;

                command.CommandText = "SELECT COUNT(*) FROM [obras] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.id);

                // IsNew is overwritten with the result of the count, so any value the caller set
                // beforehand has no effect on the branch below.
                objT.IsNew = command.ExecuteScalar().toInt() <= 0;
            }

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
        /// The order matters. Save runs first because Insert assigns objT.id, and each later step
        /// stamps children with that id as obra_id, as modulo_id, or as the tabela_id of a file
        /// link. Each later step returns at once when its collection is null, so collections never
        /// loaded by a Fill method are left alone in the database. Nothing here commits or rolls
        /// back; connection_ is still open in the caller's hands afterwards.
        /// </summary>
        public static void SaveFull(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            Save(objT, connection_);
            SaveFicheiros(objT, connection_);
            SaveLinhas(objT, connection_);
            SaveModulosMov(objT, connection_);
            SaveSeccoes(objT, connection_);
            SaveTarefas(objT, connection_);
        }

        /// <summary>
        /// Always adds a new row and never checks for an existing one. Calling it directly on an
        /// object that is already stored creates a second row with a new id; Save is the entry
        /// point that chooses between Insert and Update.
        /// </summary>
        public static void Insert(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();

            using (SqlCommand sqlCommand = new SqlCommand())
            {
                sqlCommand.Connection = connection_.Connection;
                sqlCommand.Transaction = connection_.Transaction;

                // The column list leaves out [id], so the database produces the key. The trailing
                // SELECT @@IDENTITY returns the last identity value generated in this session, and
                // ExecuteScalar reads it.
                sqlCommand.CommandText = "INSERT INTO [obras] ([codigo], [pasta], [veiculo_id], [veiculoklm], [tipo_id], [ivasituacao], [ivacl], [precoref], [desig], [aberturadt], [aberturauser], [fechodtprev], [fechodt], [fechodoc_id], [fechouser], [responsavel_id], [responsavel], [conceito], [restricoes], [qt], [area], [designdt], [designdesig], [proddt], [proddesig], [prodcoroas], [prodgengiva], [prodprettou], [prodceramica], [prodtempo], [prodservicos], [prodprodutos], [prodresp_id], [prodresponsavel], [colaboraint], [colaboraext], [situacao_id], [situacaodt], [situacaoent_id], [situacaomot], [cliente_id], [nif], [cliente], [endereco_id], [rua], [porta], [andar], [morada], [codpostal], [local], [telefone], [email], [cliref], [paciente_id], [paciente], [medico_id], [medico], [estab], [estabcod], [observ]) VALUES (@pcodigo, @ppasta, @pveiculo_id, @pveiculoklm, @ptipo_id, @pivasituacao, @pivacl, @pprecoref, @pdesig, @paberturadt, @paberturauser, @pfechodtprev, @pfechodt, @pfechodoc_id, @pfechouser, @presponsavel_id, @presponsavel, @pconceito, @prestricoes, @pqt, @parea, @pdesigndt, @pdesigndesig, @pproddt, @pproddesig, @pprodcoroas, @pprodgengiva, @pprodprettou, @pprodceramica, @pprodtempo, @pprodservicos, @pprodprodutos, @pprodresp_id, @pprodresponsavel, @pcolaboraint, @pcolaboraext, @psituacao_id, @psituacaodt, @psituacaoent_id, @psituacaomot, @pcliente_id, @pnif, @pcliente, @pendereco_id, @prua, @pporta, @pandar, @pmorada, @pcodpostal, @plocal, @ptelefone, @pemail, @pcliref, @ppaciente_id, @ppaciente, @pmedico_id, @pmedico, @pestab, @pestabcod, @pobserv) SELECT @@IDENTITY";
                sqlCommand.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcodigo", objT.codigo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@ppasta", objT.pasta.toDBValue());
                // objT.veiculo must be non-null here because its id is read; the same holds for
                // objT.situacao further down.
                sqlCommand.Parameters.AddWithValue("@pveiculo_id", objT.veiculo.id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pveiculoklm", objT.veiculoklm.toDBValue());
                sqlCommand.Parameters.AddWithValue("@ptipo_id", objT.tipo_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pivasituacao", objT.ivasituacao.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pivacl", objT.ivacl.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprecoref", objT.precoref.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdesig", objT.desig.toDBValue());
                // Date fields are the only ones sent through toDBDateTime; every other field goes
                // through toDBValue.
                sqlCommand.Parameters.AddWithValue("@paberturadt", objT.aberturadt.toDBDateTime());
                sqlCommand.Parameters.AddWithValue("@paberturauser", objT.aberturauser.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pfechodtprev", objT.fechodtprev.toDBDateTime());
                sqlCommand.Parameters.AddWithValue("@pfechodt", objT.fechodt.toDBDateTime());
                sqlCommand.Parameters.AddWithValue("@pfechodoc_id", objT.fechodoc_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pfechouser", objT.fechouser.toDBValue());
                sqlCommand.Parameters.AddWithValue("@presponsavel_id", objT.responsavel_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@presponsavel", objT.responsavel.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pconceito", objT.conceito.toDBValue());
                sqlCommand.Parameters.AddWithValue("@prestricoes", objT.restricoes.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pqt", objT.qt.toDBValue());
                sqlCommand.Parameters.AddWithValue("@parea", objT.area.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdesigndt", objT.designdt.toDBDateTime());
                sqlCommand.Parameters.AddWithValue("@pdesigndesig", objT.designdesig.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pproddt", objT.proddt.toDBDateTime());
                sqlCommand.Parameters.AddWithValue("@pproddesig", objT.proddesig.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodcoroas", objT.prodcoroas.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodgengiva", objT.prodgengiva.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodprettou", objT.prodprettou.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodceramica", objT.prodceramica.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodtempo", objT.prodtempo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodservicos", objT.prodservicos.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodprodutos", objT.prodprodutos.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodresp_id", objT.prodresp_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodresponsavel", objT.prodresponsavel.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcolaboraint", objT.colaboraint.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcolaboraext", objT.colaboraext.toDBValue());
                sqlCommand.Parameters.AddWithValue("@psituacao_id", objT.situacao.id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@psituacaodt", objT.situacaodt.toDBDateTime());
                sqlCommand.Parameters.AddWithValue("@psituacaoent_id", objT.situacaoent_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@psituacaomot", objT.situacaomot.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcliente_id", objT.cliente_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pnif", objT.nif.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcliente", objT.cliente.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pendereco_id", objT.endereco_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@prua", objT.rua.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pporta", objT.porta.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pandar", objT.andar.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pmorada", objT.morada.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcodpostal", objT.codpostal.toDBValue());
                sqlCommand.Parameters.AddWithValue("@plocal", objT.local.toDBValue());
                sqlCommand.Parameters.AddWithValue("@ptelefone", objT.telefone.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pemail", objT.email.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcliref", objT.cliref.toDBValue());
                sqlCommand.Parameters.AddWithValue("@ppaciente_id", objT.paciente_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@ppaciente", objT.paciente.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pmedico_id", objT.medico_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pmedico", objT.medico.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pestab", objT.estab.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pestabcod", objT.estabcod.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());

                // @@IDENTITY comes back as a database numeric value, so the toInt helper converts
                // it before it replaces objT.id. The child saves that SaveFull runs next read this
                // new id.
                objT.id = (sqlCommand.ExecuteScalar()).toInt();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Writes every column from the object, changed or not, to the row whose [id] matches. The
        /// affected-row count is not checked, so an id with no row updates nothing and raises no
        /// error. IsNew is left as Save set it.
        /// </summary>
        public static void Update(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");

			connection_.Open();

            using (SqlCommand sqlCommand = new SqlCommand())
            {
                sqlCommand.Connection = connection_.Connection;
                sqlCommand.Transaction = connection_.Transaction;

                sqlCommand.CommandText = "UPDATE [obras] SET [codigo] = @pcodigo, [pasta] = @ppasta, [veiculo_id] = @pveiculo_id, [veiculoklm] = @pveiculoklm, [tipo_id] = @ptipo_id, [ivasituacao] = @pivasituacao, [ivacl] = @pivacl, [precoref] = @pprecoref, [desig] = @pdesig, [aberturadt] = @paberturadt, [aberturauser] = @paberturauser, [fechodtprev] = @pfechodtprev, [fechodt] = @pfechodt, [fechodoc_id] = @pfechodoc_id, [fechouser] = @pfechouser, [responsavel_id] = @presponsavel_id, [responsavel] = @presponsavel, [conceito] = @pconceito, [restricoes] = @prestricoes, [qt] = @pqt, [area] = @parea, [designdt] = @pdesigndt, [designdesig] = @pdesigndesig, [proddt] = @pproddt, [proddesig] = @pproddesig, [prodcoroas] = @pprodcoroas, [prodgengiva] = @pprodgengiva, [prodprettou] = @pprodprettou, [prodceramica] = @pprodceramica, [prodtempo] = @pprodtempo, [prodservicos] = @pprodservicos, [prodprodutos] = @pprodprodutos, [prodresp_id] = @pprodresp_id, [prodresponsavel] = @pprodresponsavel, [colaboraint] = @pcolaboraint, [colaboraext] = @pcolaboraext, [situacao_id] = @psituacao_id, [situacaodt] = @psituacaodt, [situacaoent_id] = @psituacaoent_id, [situacaomot] = @psituacaomot, [cliente_id] = @pcliente_id, [nif] = @pnif, [cliente] = @pcliente, [endereco_id] = @pendereco_id, [rua] = @prua, [porta] = @pporta, [andar] = @pandar, [morada] = @pmorada, [codpostal] = @pcodpostal, [local] = @plocal, [telefone] = @ptelefone, [email] = @pemail, [cliref] = @pcliref, [paciente_id] = @ppaciente_id, [paciente] = @ppaciente, [medico_id] = @pmedico_id, [medico] = @pmedico, [estab] = @pestab, [estabcod] = @pestabcod, [observ] = @pobserv WHERE [id] = @pid";
                // @pid is the only value in the WHERE clause. The SET list mirrors the INSERT
                // column list, so a column added to one must also be added to the other and to
                // both SELECT lists.
                sqlCommand.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcodigo", objT.codigo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@ppasta", objT.pasta.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pveiculo_id", objT.veiculo.id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pveiculoklm", objT.veiculoklm.toDBValue());
                sqlCommand.Parameters.AddWithValue("@ptipo_id", objT.tipo_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pivasituacao", objT.ivasituacao.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pivacl", objT.ivacl.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprecoref", objT.precoref.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdesig", objT.desig.toDBValue());
                sqlCommand.Parameters.AddWithValue("@paberturadt", objT.aberturadt.toDBDateTime());
                sqlCommand.Parameters.AddWithValue("@paberturauser", objT.aberturauser.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pfechodtprev", objT.fechodtprev.toDBDateTime());
                sqlCommand.Parameters.AddWithValue("@pfechodt", objT.fechodt.toDBDateTime());
                sqlCommand.Parameters.AddWithValue("@pfechodoc_id", objT.fechodoc_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pfechouser", objT.fechouser.toDBValue());
                sqlCommand.Parameters.AddWithValue("@presponsavel_id", objT.responsavel_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@presponsavel", objT.responsavel.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pconceito", objT.conceito.toDBValue());
                sqlCommand.Parameters.AddWithValue("@prestricoes", objT.restricoes.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pqt", objT.qt.toDBValue());
                sqlCommand.Parameters.AddWithValue("@parea", objT.area.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pdesigndt", objT.designdt.toDBDateTime());
                sqlCommand.Parameters.AddWithValue("@pdesigndesig", objT.designdesig.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pproddt", objT.proddt.toDBDateTime());
                sqlCommand.Parameters.AddWithValue("@pproddesig", objT.proddesig.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodcoroas", objT.prodcoroas.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodgengiva", objT.prodgengiva.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodprettou", objT.prodprettou.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodceramica", objT.prodceramica.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodtempo", objT.prodtempo.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodservicos", objT.prodservicos.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodprodutos", objT.prodprodutos.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodresp_id", objT.prodresp_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pprodresponsavel", objT.prodresponsavel.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcolaboraint", objT.colaboraint.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcolaboraext", objT.colaboraext.toDBValue());
                sqlCommand.Parameters.AddWithValue("@psituacao_id", objT.situacao.id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@psituacaodt", objT.situacaodt.toDBDateTime());
                sqlCommand.Parameters.AddWithValue("@psituacaoent_id", objT.situacaoent_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@psituacaomot", objT.situacaomot.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcliente_id", objT.cliente_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pnif", objT.nif.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcliente", objT.cliente.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pendereco_id", objT.endereco_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@prua", objT.rua.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pporta", objT.porta.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pandar", objT.andar.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pmorada", objT.morada.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcodpostal", objT.codpostal.toDBValue());
                sqlCommand.Parameters.AddWithValue("@plocal", objT.local.toDBValue());
                sqlCommand.Parameters.AddWithValue("@ptelefone", objT.telefone.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pemail", objT.email.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pcliref", objT.cliref.toDBValue());
                sqlCommand.Parameters.AddWithValue("@ppaciente_id", objT.paciente_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@ppaciente", objT.paciente.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pmedico_id", objT.medico_id.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pmedico", objT.medico.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pestab", objT.estab.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pestabcod", objT.estabcod.toDBValue());
                sqlCommand.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());

                // After the write the object is treated as saved: HasChanges goes false and edit
                // mode stays on.
                sqlCommand.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes only the [obras] row and leaves the child collections untouched; the Delete*
        /// child methods are separate calls. Unlike the other writes it does not check HasErrors,
        /// and it passes the raw id without toDBValue.
        /// </summary>
        public static void Delete(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
			connection_.Open();

            using (SqlCommand sqlCommand = new SqlCommand())
            {
                sqlCommand.Connection = connection_.Connection;
                sqlCommand.Transaction = connection_.Transaction;

                sqlCommand.CommandText = "DELETE FROM [obras] WHERE [id] = @pid";
                sqlCommand.Parameters.AddWithValue("@pid", objT.id);

                sqlCommand.ExecuteNonQuery();
                // IsNew is not changed here; only edit mode and HasChanges are cleared.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// where_ and order_ are appended to the SQL text as they are, after a single space, so
        /// they must carry their own keywords. For example, where_ "WHERE [id] &gt; 10" and order_
        /// "ORDER BY [codigo]"; null or empty skips either one. Returns null, not an empty list,
        /// when no row matches.
        /// </summary>
        public static System.Collections.Generic.List<Obra> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            System.Collections.Generic.List<Obra> list = null;

            using (SqlConnection sqlConnection = new SqlConnection(connectionString_))
            {
                sqlConnection.Open();

                using (SqlCommand sqlCommand = new SqlCommand())
                {
                    sqlCommand.Connection = sqlConnection;

                    // The column list matches Get's, but text columns are read with a different
                    // null handling below.
                    sqlCommand.CommandText = "SELECT [id], [codigo], [pasta], [veiculo_id], [veiculoklm], [tipo_id], [ivasituacao], [ivacl], [precoref], [desig], [aberturadt], [aberturauser], [fechodtprev], [fechodt], [fechodoc_id], [fechouser], [responsavel_id], [responsavel], [conceito], [restricoes], [qt], [area], [designdt], [designdesig], [proddt], [proddesig], [prodcoroas], [prodgengiva], [prodprettou], [prodceramica], [prodtempo], [prodservicos], [prodprodutos], [prodresp_id], [prodresponsavel], [colaboraint], [colaboraext], [situacao_id], [situacaodt], [situacaoent_id], [situacaomot], [cliente_id], [nif], [cliente], [endereco_id], [rua], [porta], [andar], [morada], [codpostal], [local], [telefone], [email], [cliref], [paciente_id], [paciente], [medico_id], [medico], [estab], [estabcod], [observ] FROM [obras]";
                    if (!string.IsNullOrEmpty(where_)) sqlCommand.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_)) sqlCommand.CommandText += " " + order_;
                    
                    using (SqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        // The list is only created when rows exist, which is why callers receive
                        // null for an empty result.
                        if ((null != reader) && (reader.HasRows))
                        {
                            list = new System.Collections.Generic.List<Obra>();

                            while (reader.Read())
                            {
                                // A new plain Obra is made for each row and added in reader order,
                                // so the list holds one entry per row.
                                Obra item = new Obra();
                                {
                                	item.id = (reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id")));
                                    // Text columns here map NULL to the empty string through an
                                    // explicit IsDBNull check, where Get uses the toString helper.
                                    item.codigo = (reader.IsDBNull(reader.GetOrdinal("codigo")) ? "" : reader.GetString(reader.GetOrdinal("codigo")));
                                    item.pasta = (reader.IsDBNull(reader.GetOrdinal("pasta")) ? "" : reader.GetString(reader.GetOrdinal("pasta")));
                                	// For a result of N rows, VeiculoService.New and
                                	// SituacaoService.New are each called N times while this
                                	// reader is still open.
                                	item.veiculo = VeiculoService.New<Veiculo>(connectionString_, (reader["veiculo_id"]).toInt());
                                    item.veiculoklm = (reader.IsDBNull(reader.GetOrdinal("veiculoklm")) ? "" : reader.GetString(reader.GetOrdinal("veiculoklm")));
                                	item.tipo_id = (reader.IsDBNull(reader.GetOrdinal("tipo_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("tipo_id")));
									item.ivasituacao = (reader["ivasituacao"]).toEnum<symeNex.Enumerators.IvaSituacao>();
                                    item.ivacl = (reader.IsDBNull(reader.GetOrdinal("ivacl")) ? "" : reader.GetString(reader.GetOrdinal("ivacl")));
                                	item.precoref = (reader.IsDBNull(reader.GetOrdinal("precoref")) ? 0 : reader.GetInt32(reader.GetOrdinal("precoref")));
                                    item.desig = (reader.IsDBNull(reader.GetOrdinal("desig")) ? "" : reader.GetString(reader.GetOrdinal("desig")));
                                    item.aberturadt = (reader.IsDBNull(reader.GetOrdinal("aberturadt")) ? new DateTime?() : reader.GetDateTime(reader.GetOrdinal("aberturadt")));
                                    item.aberturauser = (reader.IsDBNull(reader.GetOrdinal("aberturauser")) ? "" : reader.GetString(reader.GetOrdinal("aberturauser")));
                                    item.fechodtprev = (reader.IsDBNull(reader.GetOrdinal("fechodtprev")) ? new DateTime?() : reader.GetDateTime(reader.GetOrdinal("fechodtprev")));
                                    item.fechodt = (reader.IsDBNull(reader.GetOrdinal("fechodt")) ? new DateTime?() : reader.GetDateTime(reader.GetOrdinal("fechodt")));
                                	item.fechodoc_id = (reader.IsDBNull(reader.GetOrdinal("fechodoc_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("fechodoc_id")));
                                    item.fechouser = (reader.IsDBNull(reader.GetOrdinal("fechouser")) ? "" : reader.GetString(reader.GetOrdinal("fechouser")));
                                	item.responsavel_id = (reader.IsDBNull(reader.GetOrdinal("responsavel_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("responsavel_id")));
                                    item.responsavel = (reader.IsDBNull(reader.GetOrdinal("responsavel")) ? "" : reader.GetString(reader.GetOrdinal("responsavel")));
                                    item.conceito = (reader.IsDBNull(reader.GetOrdinal("conceito")) ? "" : reader.GetString(reader.GetOrdinal("conceito")));
                                    item.restricoes = (reader.IsDBNull(reader.GetOrdinal("restricoes")) ? "" : reader.GetString(reader.GetOrdinal("restricoes")));
                                    item.qt = (reader.IsDBNull(reader.GetOrdinal("qt")) ? 0m : reader.GetDecimal(reader.GetOrdinal("qt")));
                                    item.area = (reader.IsDBNull(reader.GetOrdinal("area")) ? 0m : reader.GetDecimal(reader.GetOrdinal("area")));
                                    item.designdt = (reader.IsDBNull(reader.GetOrdinal("designdt")) ? new DateTime?() : reader.GetDateTime(reader.GetOrdinal("designdt")));
                                    item.designdesig = (reader.IsDBNull(reader.GetOrdinal("designdesig")) ? "" : reader.GetString(reader.GetOrdinal("designdesig")));
                                    item.proddt = (reader.IsDBNull(reader.GetOrdinal("proddt")) ? new DateTime?() : reader.GetDateTime(reader.GetOrdinal("proddt")));
                                    item.proddesig = (reader.IsDBNull(reader.GetOrdinal("proddesig")) ? "" : reader.GetString(reader.GetOrdinal("proddesig")));
                                    item.prodcoroas = (reader.IsDBNull(reader.GetOrdinal("prodcoroas")) ? "" : reader.GetString(reader.GetOrdinal("prodcoroas")));
                                    item.prodgengiva = (reader.IsDBNull(reader.GetOrdinal("prodgengiva")) ? "" : reader.GetString(reader.GetOrdinal("prodgengiva")));
                                    item.prodprettou = (reader.IsDBNull(reader.GetOrdinal("prodprettou")) ? "" : reader.GetString(reader.GetOrdinal("prodprettou")));
                                    item.prodceramica = (reader.IsDBNull(reader.GetOrdinal("prodceramica")) ? "" : reader.GetString(reader.GetOrdinal("prodceramica")));
                                    item.prodtempo = (reader.IsDBNull(reader.GetOrdinal("prodtempo")) ? 0m : reader.GetDecimal(reader.GetOrdinal("prodtempo")));
                                    item.prodservicos = (reader.IsDBNull(reader.GetOrdinal("prodservicos")) ? 0m : reader.GetDecimal(reader.GetOrdinal("prodservicos")));
                                    item.prodprodutos = (reader.IsDBNull(reader.GetOrdinal("prodprodutos")) ? 0m : reader.GetDecimal(reader.GetOrdinal("prodprodutos")));
                                	item.prodresp_id = (reader.IsDBNull(reader.GetOrdinal("prodresp_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("prodresp_id")));
                                    item.prodresponsavel = (reader.IsDBNull(reader.GetOrdinal("prodresponsavel")) ? "" : reader.GetString(reader.GetOrdinal("prodresponsavel")));
                                    item.colaboraint = (reader.IsDBNull(reader.GetOrdinal("colaboraint")) ? "" : reader.GetString(reader.GetOrdinal("colaboraint")));
                                    item.colaboraext = (reader.IsDBNull(reader.GetOrdinal("colaboraext")) ? "" : reader.GetString(reader.GetOrdinal("colaboraext")));
                                	item.situacao = SituacaoService.New<Situacao>(connectionString_, (reader["situacao_id"]).toInt());
                                    item.situacaodt = (reader.IsDBNull(reader.GetOrdinal("situacaodt")) ? new DateTime?() : reader.GetDateTime(reader.GetOrdinal("situacaodt")));
                                	item.situacaoent_id = (reader.IsDBNull(reader.GetOrdinal("situacaoent_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("situacaoent_id")));
                                    item.situacaomot = (reader.IsDBNull(reader.GetOrdinal("situacaomot")) ? "" : reader.GetString(reader.GetOrdinal("situacaomot")));
                                	item.cliente_id = (reader.IsDBNull(reader.GetOrdinal("cliente_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("cliente_id")));
                                    item.nif = (reader.IsDBNull(reader.GetOrdinal("nif")) ? "" : reader.GetString(reader.GetOrdinal("nif")));
                                    item.cliente = (reader.IsDBNull(reader.GetOrdinal("cliente")) ? "" : reader.GetString(reader.GetOrdinal("cliente")));
                                	item.endereco_id = (reader.IsDBNull(reader.GetOrdinal("endereco_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("endereco_id")));
                                    item.rua = (reader.IsDBNull(reader.GetOrdinal("rua")) ? "" : reader.GetString(reader.GetOrdinal("rua")));
                                    item.porta = (reader.IsDBNull(reader.GetOrdinal("porta")) ? "" : reader.GetString(reader.GetOrdinal("porta")));
                                    item.andar = (reader.IsDBNull(reader.GetOrdinal("andar")) ? "" : reader.GetString(reader.GetOrdinal("andar")));
                                    item.morada = (reader.IsDBNull(reader.GetOrdinal("morada")) ? "" : reader.GetString(reader.GetOrdinal("morada")));
                                    item.codpostal = (reader.IsDBNull(reader.GetOrdinal("codpostal")) ? "" : reader.GetString(reader.GetOrdinal("codpostal")));
                                    item.local = (reader.IsDBNull(reader.GetOrdinal("local")) ? "" : reader.GetString(reader.GetOrdinal("local")));
                                    item.telefone = (reader.IsDBNull(reader.GetOrdinal("telefone")) ? "" : reader.GetString(reader.GetOrdinal("telefone")));
                                    item.email = (reader.IsDBNull(reader.GetOrdinal("email")) ? "" : reader.GetString(reader.GetOrdinal("email")));
                                    item.cliref = (reader.IsDBNull(reader.GetOrdinal("cliref")) ? "" : reader.GetString(reader.GetOrdinal("cliref")));
                                	item.paciente_id = (reader.IsDBNull(reader.GetOrdinal("paciente_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("paciente_id")));
                                    item.paciente = (reader.IsDBNull(reader.GetOrdinal("paciente")) ? "" : reader.GetString(reader.GetOrdinal("paciente")));
                                	item.medico_id = (reader.IsDBNull(reader.GetOrdinal("medico_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("medico_id")));
                                    item.medico = (reader.IsDBNull(reader.GetOrdinal("medico")) ? "" : reader.GetString(reader.GetOrdinal("medico")));
                                    item.estab = (reader.IsDBNull(reader.GetOrdinal("estab")) ? "" : reader.GetString(reader.GetOrdinal("estab")));
                                    item.estabcod = (reader.IsDBNull(reader.GetOrdinal("estabcod")) ? "" : reader.GetString(reader.GetOrdinal("estabcod")));
                                    item.observ = (reader.IsDBNull(reader.GetOrdinal("observ")) ? "" : reader.GetString(reader.GetOrdinal("observ")));
                                    // Every listed object is marked as existing, in edit mode and
                                    // unchanged, the same as after Get.
                                    item.IsNew = false;
                                    item.IsEditMode = true;
                                    item.HasChanges = false;

                                    list.Add(item);
                                }
                            }
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Carrega as seccoes para o objeto.
        /// Inclui as seccoes apagadas.
        /// </summary>
        public static void FillSeccoes(this Obra objT, string connectionString_)
        {
            // Replaces the whole collection, so any pending removals in the old collection's
            // DeletedItems are no longer reachable. The filter is built from objT.id as text, so
            // for an unsaved Obra with id 0 it selects rows whose obra_id is 0. No ordering clause
            // is passed.
            objT.seccoes = new ObservableCollectionWithRemoving<ObraSeccao>(ObraSeccaoService.GetList(connectionString_, "WHERE [obra_id]=" + objT.id, null));
        }

        /// <summary>
        /// Grava as seccoes para o objeto.
        /// Grava e apaga as seccoes.
        /// </summary>
        public static void SaveSeccoes(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            // A null collection skips all work. An empty collection still runs both loops,
            // deleting only what DeletedItems holds.
            if (null == objT.seccoes) return;

            // Removed sections are handled before the current ones, and each is stamped with this
            // Obra's id before ObraSeccaoService.Delete is called.
            foreach (var item in objT.seccoes.DeletedItems)
            {
                item.obra_id = objT.id;
                ObraSeccaoService.Delete(item, connection_);
            }

            foreach (var item in objT.seccoes)
            {
                // The stamp runs on every save, so sections added before the Obra had a key point
                // at the id that Insert has just assigned.
                item.obra_id = objT.id;
                ObraSeccaoService.Save(item, connection_);
            }
        }

        /// <summary>
        /// Apaga as seccoes do objeto.
        /// Apaga as seccoes.
        /// </summary>
        public static void DeleteSeccoes(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            // Deletes both the pending removals and every section still in the collection. The
            // collection itself is not emptied, so its items remain in memory after their rows are
            // gone.
            if (null == objT.seccoes) return;

            foreach (var item in objT.seccoes.DeletedItems)
            {
                item.obra_id = objT.id;
                ObraSeccaoService.Delete(item, connection_);
            }

            foreach (var item in objT.seccoes)
            {
                // Current sections are deleted as they stand, without restamping obra_id, unlike
                // the removed ones above.
                ObraSeccaoService.Delete(item, connection_);
            }
        }

        /// <summary>
        /// Carrega os modulosmov para o objeto.
        /// Inclui os modulosmov apagadas.
        /// </summary>
        public static void FillModulosMov(this Obra objT, string connectiontring_)
        {
            // Same pattern as FillSeccoes, for ObraModuloMov rows tied to this Obra by [obra_id].
            // With no ordering clause, the order is whatever the database returns.
            objT.modulosmov = new ObservableCollectionWithRemoving<ObraModuloMov>(ObraModuloMovService.GetList(connectiontring_, "WHERE [obra_id]=" + objT.id, null));
        }

        /// <summary>
        /// Grava os modulosmov para o objeto.
        /// Grava e apaga os modulosmov.
        /// </summary>
        public static void SaveModulosMov(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            // Null skips the work. Otherwise removals are deleted first and then every current
            // movement is stamped with the Obra's id and saved.
            if (null == objT.modulosmov) return;

            foreach (var item in objT.modulosmov.DeletedItems)
            {
                item.obra_id = objT.id;
                ObraModuloMovService.Delete(item, connection_);
            }

            foreach (var item in objT.modulosmov)
            {
                // Stamping before Save ties items created before the Obra existed in the database
                // to its id from Insert.
                item.obra_id = objT.id;
                ObraModuloMovService.Save(item, connection_);
            }
        }

        /// <summary>
        /// Apaga os modulosmov do objeto.
        /// Apaga as modulosmov.
        /// </summary>
        public static void DeleteModulosMov(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            // Clears pending removals and then every current movement row. The in-memory
            // collection is left unchanged.
            if (null == objT.modulosmov) return;

            foreach (var item in objT.modulosmov.DeletedItems)
            {
                item.obra_id = objT.id;
                ObraModuloMovService.Delete(item, connection_);
            }

            foreach (var item in objT.modulosmov)
            {
                // As in DeleteSeccoes, current items keep their own obra_id and are not restamped
                // before deletion.
                ObraModuloMovService.Delete(item, connection_);
            }
        }

        /// <summary>
        /// Carrega as tarefas para o objeto.
        /// Inclui as tarefas apagadas.
        /// </summary>
        public static void FillTarefas(this Obra objT, string connectionString_)
        {
            // Tasks are stored in a table shared with other modules. The filter takes only rows
            // whose [modulo] is 'O' and whose [modulo_id] is this Obra's id, sorted by [ordem].
            objT.tarefas = new ObservableCollectionWithRemoving<Tarefa>(TarefaService.GetList(connectionString_, "WHERE [modulo]='O' AND [modulo_id]=" + objT.id, "ORDER BY [ordem]"));
        }

        /// <summary>
        /// Grava as tarefas para o objeto.
        /// Grava e apaga as tarefas.
        /// </summary>
        public static void SaveTarefas(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            // A null collection skips all work. Otherwise removed tasks are deleted first and the
            // current ones saved next, each tagged with this Obra.
            if (null == objT.tarefas) return;

            foreach (var item in objT.tarefas.DeletedItems)
            {
                // Setting modulo to "O" together with modulo_id keeps each task inside the filter
                // FillTarefas uses, so it is found again on the next load.
                item.modulo = "O";
                item.modulo_id = objT.id;
                TarefaService.Delete(item, connection_);
            }

            foreach (var item in objT.tarefas)
            {
                // Current tasks get the same two tags before TarefaService.Save, including tasks
                // created before the Obra had a database key.
                item.modulo = "O";
                item.modulo_id = objT.id;
                TarefaService.Save(item, connection_);
            }
        }

        /// <summary>
        /// Apaga as tarefas do objeto.
        /// Apaga as tarefas.
        /// </summary>
        public static void DeleteTarefas(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            // Deletes the pending removals and then every task still in the collection. The
            // collection itself keeps its items.
            if (null == objT.tarefas) return;

            foreach (var item in objT.tarefas.DeletedItems)
            {
                item.modulo = "O";
                item.modulo_id = objT.id;
                TarefaService.Delete(item, connection_);
            }

            foreach (var item in objT.tarefas)
            {
                item.modulo = "O";
                TarefaService.Delete(item, connection_);
            }
        }

        #region Linhas

        /// <summary>
        /// Carrega as linhas para o objeto.
        /// Inclui as linhas apagadas.
        /// </summary>
        public static void FillLinhas(this Obra objT, string connectionString_)
        {
            // Lines are sorted by [linha] and then by [id], so two rows with the same line number
            // still come back in a fixed order.
            objT.linhas =
                new ObservableCollectionWithRemoving<DocLinha>(DocLinhaService.GetList(connectionString_, "WHERE [obra_id]=" + objT.id.toString(), "ORDER BY [linha],[id]"));
        }

        /// <summary>
        /// Grava as linhas para o objeto.
        /// Grava e apaga as linhas.
        /// </summary>
        public static void SaveLinhas(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            // Null skips the work. Removed lines are deleted first, so their numbers play no part
            // in the numbering below.
            if (null == objT.linhas) return;

            foreach (var item in objT.linhas.DeletedItems)
            {
                item.obra_id = objT.id;
                DocLinhaService.Delete(item, connection_);
            }

            // calcular o maior numero de linha
            int nLinha = 0;

            // Max throws InvalidOperationException on an empty sequence, hence the Count check.
            // With no current lines nLinha stays 0, so new lines are numbered from 1.
            if (objT.linhas.Count > 0)
            {
                nLinha = objT.linhas.Max(x => x.linha);
            }

            // OrderBy sorts the whole collection before the first item is returned, so changing
            // linha inside the loop does not reorder it. Example: current linha values 3, 0, 5, 0
            // give a maximum of 5; the two zeros come first, in their original relative order, and
            // become 6 and 7, while 3 and 5 are kept.
            foreach (var item in objT.linhas.OrderBy(x => x.linha))
            {
                // Every line, numbered or not, is stamped with the Obra's id before it is saved.
                item.obra_id = objT.id;

                // numerar a linha, caso seja nova e nao tenha a linha atribuida
                if (item.linha <= 0)
                {
                    // Any value of 0 or less counts as unnumbered and takes the next number after
                    // the current highest, so existing numbers are never changed.
                    nLinha++;
                    item.linha = nLinha;
                }

                // Lines are saved in ascending linha order, with the unnumbered ones first because
                // of their old values of 0 or less.
                DocLinhaService.Save(item, connection_);
            }
        }

        /// <summary>
        /// Apaga as linhas do objeto.
        /// Apaga as linhas.
        /// </summary>
        public static void DeleteLinhas(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            // Unlike the sections and movements versions, the current lines are also restamped
            // with obra_id before each is deleted. Both pending removals and current lines go, and
            // the collection keeps its items.
            if (null == objT.linhas) return;

            foreach (var item in objT.linhas.DeletedItems)
            {
                item.obra_id = objT.id;
                DocLinhaService.Delete(item, connection_);
            }

            foreach (var item in objT.linhas)
            {
                item.obra_id = objT.id;
                DocLinhaService.Delete(item, connection_);
            }
        }
        #endregion

        #region Ficheiros
        /// <summary>
        /// Carrega os ficheiros para o objeto.
        /// Inclui os ficheiros apagados.
        /// </summary>
        public static void FillFicheiros(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            // Files have no Obra column of their own. The subquery takes ids from [ficheirosrel]
            // rows whose [tabela] is 'obras' and whose [tabela_id] is this Obra's id. This Fill
            // takes a SqlConnectionTransaction, where the other Fill methods take a connection
            // string.
            objT.ficheiros = new ObservableCollectionWithRemoving<Ficheiro>(FicheiroService.GetList(connection_, null, "WHERE [id] IN (SELECT [ficheiro_id] FROM [ficheirosrel] WHERE [tabela]='obras' AND [tabela_id]=" + objT.id.toString() + ")", "ORDER BY [id]"));
        }

        /// <summary>
        /// Grava os ficheiros para o objeto.
        /// Grava e apaga os ficheiros.
        /// </summary>
        public static void SaveFicheiros(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            // A null collection skips all work. Removed files lose their link row and then their
            // own row; current files are saved and linked.
            if (null == objT.ficheiros) return;

            foreach (var item in objT.ficheiros.DeletedItems)
            {
                // The link is looked up through connection_.ConnectionString, not through the
                // transaction object. Only a link found for this file, table name and Obra id is
                // deleted, and the file row is deleted either way.
                var ficheirorelacao = FicheiroRelacaoService.Get<FicheiroRelacao>(connection_.ConnectionString, item.id, "obras", objT.id);
                if (null != ficheirorelacao)
                    FicheiroRelacaoService.Delete(ficheirorelacao, connection_);

                FicheiroService.Delete(item, connection_);
            }

            foreach (var item in objT.ficheiros)
            {
                // The file is saved before its link is checked, so the link uses item.id as it
                // stands after FicheiroService.Save.
                FicheiroService.Save(item, connection_);

                // Exists prevents a second link row: on a repeated save, an existing link for this
                // file and Obra is kept and no new one is added.
                if (!FicheiroRelacaoService.Exists(connection_, item.id, "obras", objT.id))
				    FicheiroRelacaoService.Save(new FicheiroRelacao(item.id, "obras", objT.id), connection_, true, true);
            }
        }

        /// <summary>
        /// Apaga a ficheiros do objeto.
        /// Apaga a ficheiros.
        /// </summary>
        public static void DeleteFicheiros(this Obra objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            // Runs the same two steps as the removal branch of SaveFicheiros, deleting the link
            // when found and then the file, for pending removals and for every current file alike.
            if (null == objT.ficheiros) return;

            foreach (var item in objT.ficheiros.DeletedItems)
            {
                var ficheirorelacao = FicheiroRelacaoService.Get<FicheiroRelacao>(connection_.ConnectionString, item.id, "obras", objT.id);
                if (null != ficheirorelacao)
                    FicheiroRelacaoService.Delete(ficheirorelacao, connection_);

                FicheiroService.Delete(item, connection_);
            }

            foreach (var item in objT.ficheiros)
            {
                // Each current file's link is looked up with the same file id, 'obras' and Obra
                // id, and the file row is deleted even when no link is found.
                var ficheirorelacao = FicheiroRelacaoService.Get<FicheiroRelacao>(connection_.ConnectionString, item.id, "obras", objT.id);
                if (null != ficheirorelacao)
                    FicheiroRelacaoService.Delete(ficheirorelacao, connection_);

                FicheiroService.Delete(item, connection_);
            }
        }
        #endregion
    }
}
