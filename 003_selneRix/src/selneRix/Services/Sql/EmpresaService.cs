/*
 * Reads, writes and deletes the company record in the [empresa] table, and keeps the database
 * schema in step with SQL scripts embedded in the selneRix assembly. Get builds an EmpresaDatabase
 * subtype from one row on its own short-lived connection. Exists, Save, Insert, Update and Delete
 * work on a caller-supplied SqlConnectionTransaction, so several writes can share one transaction.
 * Save calls Exists and then routes to Insert or Update, and each write resets the object's IsNew,
 * IsEditMode and HasChanges flags to match what is now stored. The Check methods read embedded
 * .sql resources, Comum scripts before Empresa ones, and run them; CheckTables also compares
 * CREATE TABLE scripts with the live structure before rebuilding a table.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using symeNex.Models;
using symeNex.Helpers;
using selneRix.Helpers;
using symeNex.Enumerators;
using symeNex.Exceptions;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Holds extension methods on EmpresaDatabase plus schema-check routines; it keeps no state of
    /// its own, so each call works only through the connection string or connection wrapper it is
    /// given.
    /// </summary>
    public static class EmpresaService
    {
        #region Public Methods

        /// <summary>
        /// Open Empresa from Database.
        /// </summary>
        /// <param name="_connectionstring">Database Connection String.</param>
        /// <returns>Empresa object. Null if not found.</returns>
        public static T Get<T>(String _connectionstring) where T : EmpresaDatabase, new()
        {
            // Stays null unless the query returns a row, which is how callers learn that no
            // company record exists. The connection is built from the raw string and disposed
            // here, so this read never joins a caller's transaction.
            T empresaOpen = null;

            // open empresa model from db
            using (SqlConnection connection = new SqlConnection(_connectionstring))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    // TOP 1 has no ORDER BY, so if several rows qualify, the server picks which
                    // one comes back. codigo is not a stored column: RIGHT(DB_NAME(),3) takes the
                    // last three characters of the current database name, so a database named
                    // ABC001 yields 001. The WHERE clause excludes one specific id value, so that
                    // row is never loaded.
                    command.Connection = connection;

                    // replace * by column list
                    command.CommandText = "SELECT TOP 1 RIGHT(DB_NAME(),3) AS [codigo],[id], [nomecom], [nome], [morada], [porta], [morada2], [localidade], [codpostal], [pais], [telefone], [fax], [website], [wsconfig], [email], [emailsmtp], [emailpwd], [emailport], [emailssl], [actividade], [nif], [cae], [codfinanca], [bairrofisc], [concelho], [conservat], [matricula], [capsocial], [tipoentidade], [ivaregime_id], [ircirstx], [atusername], [atpassword], [ral], [logo], [icon], [pathdados], [pathlogos], [pathimagens], [pathdocs], [pathat], [pathpdt], [criacaodt], [alteracaodt], [situacao_id], [sitdt], [sitmot], [situser], [modoexecucao], [observ] " +
                                          "FROM [empresa] WHERE [id] <> CAST(0x0 AS UNIQUEIDENTIFIER)";

                    // read empresa
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Because of TOP 1 the body runs at most once; Read returning false ends
                        // the loop, and no row at all leaves empresaOpen null.
                        while (reader.Read() && reader.HasRows)
                        {
                            // The new() constraint lets a caller ask for any EmpresaDatabase
                            // subtype; the object also keeps the connection string it was loaded
                            // from.
                            empresaOpen = new T();

                            empresaOpen.ConnectionString = _connectionstring;

                            empresaOpen.Codigo = reader["codigo"].toString();
                            // new Guid(string) throws FormatException if the text is not a GUID,
                            // so a readable id is required for the load to succeed.
                            empresaOpen.id = new Guid(reader["id"].ToString());

                            // Text columns go through the toString extension on the raw reader
                            // value, including when that value is DBNull.
                            empresaOpen.nomecomercial = reader["nomecom"].toString();
                            empresaOpen.nome = reader["nome"].toString();
                            // Property and column names are crossed: rua is read from [morada] and
                            // morada from [morada2]. Insert and Update write them back the same
                            // way, so renaming either side means changing Get, Insert and Update
                            // together.
                            empresaOpen.rua = reader["morada"].toString();
                            empresaOpen.porta = reader["porta"].toString();
                            empresaOpen.morada = reader["morada2"].toString();
                            empresaOpen.localidade = reader["localidade"].toString();
                            empresaOpen.codpostal = reader["codpostal"].toString();
                            empresaOpen.pais = reader["pais"].toString();
                            empresaOpen.telefone = reader["telefone"].toString();
                            empresaOpen.fax = reader["fax"].toString();
                            empresaOpen.website = reader["website"].toString();
                            empresaOpen.websiteconfig = reader["wsconfig"].toString();
                            empresaOpen.email = reader["email"].toString();
                            empresaOpen.emailsmtp = reader["emailsmtp"].toString();
                            empresaOpen.emailpwd = reader["emailpwd"].toString();
                            // Nullable numeric and bit columns are read by ordinal behind an
                            // IsDBNull guard that maps NULL to 0, false or 0.0m, because GetInt32,
                            // GetBoolean and GetDecimal throw on NULL. They also throw
                            // InvalidCastException if the column's SQL type differs from the
                            // getter, for example a bigint emailport.
                            empresaOpen.emailport = reader.IsDBNull(reader.GetOrdinal("emailport")) ? 0 : reader.GetInt32(reader.GetOrdinal("emailport"));
                            empresaOpen.emailssl = reader.IsDBNull(reader.GetOrdinal("emailssl")) ? false : reader.GetBoolean(reader.GetOrdinal("emailssl"));
                            empresaOpen.actividade = reader["actividade"].toString();
                            empresaOpen.nif = reader["nif"].toString();
                            empresaOpen.cae = reader["cae"].toString();
                            empresaOpen.codfinanca = reader["codfinanca"].toString();
                            empresaOpen.bairrofiscal = reader["bairrofisc"].toString();
                            empresaOpen.concelho = reader["concelho"].toString();
                            empresaOpen.conservatoria = reader["conservat"].toString();
                            empresaOpen.matricula = reader["matricula"].toString();
                            empresaOpen.capsocial = reader["capsocial"].toString();
                            empresaOpen.tipoentidade = reader["tipoentidade"].toString();
                            empresaOpen.ivaregime_id = reader.IsDBNull(reader.GetOrdinal("ivaregime_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("ivaregime_id"));
                            empresaOpen.ircirstx = reader.IsDBNull(reader.GetOrdinal("ircirstx")) ? 0.0m : reader.GetDecimal(reader.GetOrdinal("ircirstx"));
                            empresaOpen.atusername = reader["atusername"].toString();
                            empresaOpen.atpassword = reader["atpassword"].toString();
                            empresaOpen.ral = reader["ral"].toString();
                            empresaOpen.logo = reader["logo"].toString();
                            empresaOpen.icon = reader["icon"].toString();
                            // Each path column becomes a DirectoryInfo. Insert and Update store
                            // FullName, which DirectoryInfo resolves to an absolute path, so a
                            // stored relative value such as dados is written back after a
                            // load-and-save as the process's current directory joined with dados.
                            empresaOpen.pathdados = new DirectoryInfo(reader["pathdados"].toString());
                            empresaOpen.pathlogos = new DirectoryInfo(reader["pathlogos"].toString());
                            empresaOpen.pathimagens = new DirectoryInfo(reader["pathimagens"].toString());
                            empresaOpen.pathdocs = new DirectoryInfo(reader["pathdocs"].toString());
                            empresaOpen.pathat = new DirectoryInfo(reader["pathat"].toString());
                            empresaOpen.pathpdt = new DirectoryInfo(reader["pathpdt"].toString());
                            // Date columns keep NULL as a null DateTime? rather than a default
                            // date; on the way back, Insert and Update send them through
                            // toDBDateTime instead of toDBValue.
                            empresaOpen.criacaodt = ((reader.IsDBNull(reader.GetOrdinal("criacaodt"))) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("criacaodt")));
                            empresaOpen.alteracaodt = ((reader.IsDBNull(reader.GetOrdinal("alteracaodt"))) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("alteracaodt")));
                            // situacao_id maps NULL to 0, so after a load a NULL and a stored 0
                            // cannot be told apart, and a later save sends 0.
                            empresaOpen.situacao_id = reader.IsDBNull(reader.GetOrdinal("situacao_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("situacao_id"));
                            empresaOpen.sitdt = ((reader.IsDBNull(reader.GetOrdinal("sitdt"))) ? (DateTime?)null : reader.GetDateTime(reader.GetOrdinal("sitdt")));
                            empresaOpen.sitmot = reader["sitmot"].toString();
                            empresaOpen.situser = reader["situser"].toString();
                            // The column is read as an int and turned into ModoExecucao by toEnum,
                            // with ModoExecucao.Producao passed as the fallback argument. Only the
                            // Manutencao value triggers FillWithSoftwareHouseInformation, which
                            // runs after the reader has closed.
                            empresaOpen.modoexecucao = reader["modoexecucao"].toInt().toEnum(ModoExecucao.Producao);
                            empresaOpen.observ = reader["observ"].toString();
                            // Marks the object as an existing row in a clean state: not new,
                            // editable and with no pending changes. Insert sets the same three
                            // values.
                            empresaOpen.IsNew = false;
                            empresaOpen.IsEditMode = true;
                            empresaOpen.HasChanges = false;
                        }
                    }

                    // check software house information
                    if (empresaOpen != null && empresaOpen.modoexecucao == ModoExecucao.Manutencao)
                        empresaOpen.FillWithSoftwareHouseInformation();
                }
            }

            // ready
            return empresaOpen;
        }

        /// <summary>
        /// Check if table row exists.
        /// </summary>
        /// <param name="connection_">SqlConnectionTransaction.</param>
        /// <param name="id_">Row identifier.</param>
        /// <returns>True if table row exists. False if table row not exists.</returns>
        public static bool Exists(SqlConnectionTransaction connection_, Guid id_)
        {
            // Open is called on the wrapper here, so Exists works standalone as well as from Save.
            connection_.Open();
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    // Both Connection and Transaction come from the wrapper, because SqlClient
                    // refuses to run a command on a connection with a pending local transaction
                    // unless the command's Transaction is set to it.
                    cmd.Connection = connection_.Connection;
                    cmd.Transaction = connection_.Transaction;

                    // The id is passed as a parameter, not concatenated into the SQL.
                    cmd.CommandText = "SELECT COUNT(*) FROM [empresa] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);

                    // COUNT(*) yields a single int, and any value above zero means true: 0 gives
                    // false, while 1 or a duplicated id such as 2 gives true. Save relies on this
                    // to choose between Insert and Update inside the same transaction.
                    return cmd.ExecuteScalar().toInt() > 0;
                }
            }
        }

        /// <summary>
        /// Save table data.
        /// </summary>
        /// <param name="connection_">SqlConnectionTransaction.</param>
        public static void Save(this EmpresaDatabase objT_, SqlConnectionTransaction connection_)
        {
            // check if is new
            objT_.IsNew = !Exists(connection_, objT_.id);

            // insert or update?
            if (objT_.IsNew) objT_.Insert(connection_);
            else objT_.Update(connection_);
        }

        /// <summary>
        /// Insert object record from its properties.
        /// </summary>
        /// <param name="empresa_">Empresa object.</param>
        public static void Insert(this EmpresaDatabase empresa_, SqlConnectionTransaction connection_)
        {
            // check for errors
            if (empresa_.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            // open connection
            connection_.Open();

            // An object with HasErrors set never reaches the database, because the exception is
            // thrown before the connection opens. The command is enlisted in the wrapper's
            // transaction, so the new row commits or rolls back together with the caller's other
            // work.
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                // The column list and the VALUES list match by position. A new field needs a
                // column, a placeholder in the same position and a matching AddWithValue call, and
                // it must also be added to Get's SELECT and Update's SET list.
                command.CommandText = "INSERT INTO [empresa] ([id], [nomecom], [nome], [morada], [porta], [morada2], [localidade], [codpostal], [pais], [telefone], [fax], [website], [wsconfig], [email], [emailsmtp], [emailpwd], [emailport], [emailssl], [actividade], [nif], [cae], [codfinanca], [bairrofisc], [concelho], [conservat], [matricula], [capsocial], [tipoentidade], [ivaregime_id], [ircirstx], [atusername], [atpassword], [ral], [logo], [icon], [pathdados], [pathlogos], [pathimagens], [pathdocs], [pathat], [pathpdt], [criacaodt], [alteracaodt], [situacao_id], [sitdt], [sitmot], [situser], [modoexecucao], [observ]) " +
                                                                  "VALUES (@pid, @pnomecom, @pnome, @pmorada, @pporta, @pmorada2, @plocalidade, @pcodpostal, @ppais, @ptelefone, @pfax, @pwebsite, @pwsconfig, @pemail, @pemailsmtp, @pemailpwd, @pemailport, @pemailssl, @pactividade, @pnif, @pcae, @pcodfinanca, @pbairrofisc, @pconcelho, @pconservat, @pmatricula, @pcapsocial, @ptipoentidade, @pivaregime_id, @pircirstx, @patusername, @patpassword, @pral, @plogo, @picon, @ppathdados, @ppathlogos, @ppathimagens, @ppathdocs, @ppathat, @ppathpdt, @pcriacaodt, @palteracaodt, @psituacao_id, @psitdt, @psitmot, @psituser, @pmodoexecucao, @pobserv)";

                // AddWithValue infers each parameter's SQL type from the runtime type of the value
                // that toDBValue returns.
                command.Parameters.AddWithValue("@pid", empresa_.id.toDBValue());
                command.Parameters.AddWithValue("@pnomecom", empresa_.nomecomercial.toDBValue());
                command.Parameters.AddWithValue("@pnome", empresa_.nome.toDBValue());
                // Follows the crossed mapping used by Get: rua goes to @pmorada (column [morada])
                // and morada to @pmorada2 (column [morada2]).
                command.Parameters.AddWithValue("@pmorada", empresa_.rua.toDBValue());
                command.Parameters.AddWithValue("@pporta", empresa_.porta.toDBValue());
                command.Parameters.AddWithValue("@pmorada2", empresa_.morada.toDBValue());
                command.Parameters.AddWithValue("@plocalidade", empresa_.localidade.toDBValue());
                command.Parameters.AddWithValue("@pcodpostal", empresa_.codpostal.toDBValue());
                command.Parameters.AddWithValue("@ppais", empresa_.pais.toDBValue());
                command.Parameters.AddWithValue("@ptelefone", empresa_.telefone.toDBValue());
                command.Parameters.AddWithValue("@pfax", empresa_.fax.toDBValue());
                command.Parameters.AddWithValue("@pwebsite", empresa_.website.toDBValue());
                command.Parameters.AddWithValue("@pwsconfig", empresa_.websiteconfig.toDBValue());
                command.Parameters.AddWithValue("@pemail", empresa_.email.toDBValue());
                command.Parameters.AddWithValue("@pemailsmtp", empresa_.emailsmtp.toDBValue());
                command.Parameters.AddWithValue("@pemailpwd", empresa_.emailpwd.toDBValue());
                command.Parameters.AddWithValue("@pemailport", empresa_.emailport.toDBValue());
                command.Parameters.AddWithValue("@pemailssl", empresa_.emailssl.toDBValue());
                command.Parameters.AddWithValue("@pactividade", empresa_.actividade.toDBValue());
                command.Parameters.AddWithValue("@pnif", empresa_.nif.toDBValue());
                command.Parameters.AddWithValue("@pcae", empresa_.cae.toDBValue());
                command.Parameters.AddWithValue("@pcodfinanca", empresa_.codfinanca.toDBValue());
                command.Parameters.AddWithValue("@pbairrofisc", empresa_.bairrofiscal.toDBValue());
                command.Parameters.AddWithValue("@pconcelho", empresa_.concelho.toDBValue());
                command.Parameters.AddWithValue("@pconservat", empresa_.conservatoria.toDBValue());
                command.Parameters.AddWithValue("@pmatricula", empresa_.matricula.toDBValue());
                command.Parameters.AddWithValue("@pcapsocial", empresa_.capsocial.toDBValue());
                command.Parameters.AddWithValue("@ptipoentidade", empresa_.tipoentidade.toDBValue());
                command.Parameters.AddWithValue("@pivaregime_id", empresa_.ivaregime_id.toDBValue());
                command.Parameters.AddWithValue("@pircirstx", empresa_.ircirstx.toDBValue());
                command.Parameters.AddWithValue("@patusername", empresa_.atusername.toDBValue());
                command.Parameters.AddWithValue("@patpassword", empresa_.atpassword.toDBValue());
                command.Parameters.AddWithValue("@pral", empresa_.ral.toDBValue());
                command.Parameters.AddWithValue("@plogo", empresa_.logo.toDBValue());
                command.Parameters.AddWithValue("@picon", empresa_.icon.toDBValue());
                // FullName is read from each DirectoryInfo, so all six path properties must hold
                // objects, not null, whenever Insert or Update runs.
                command.Parameters.AddWithValue("@ppathdados", empresa_.pathdados.FullName.toDBValue());
                command.Parameters.AddWithValue("@ppathlogos", empresa_.pathlogos.FullName.toDBValue());
                command.Parameters.AddWithValue("@ppathimagens", empresa_.pathimagens.FullName.toDBValue());
                command.Parameters.AddWithValue("@ppathdocs", empresa_.pathdocs.FullName.toDBValue());
                command.Parameters.AddWithValue("@ppathat", empresa_.pathat.FullName.toDBValue());
                command.Parameters.AddWithValue("@ppathpdt", empresa_.pathpdt.FullName.toDBValue());
                // Nullable dates are converted with toDBDateTime; the non-date fields use
                // toDBValue.
                command.Parameters.AddWithValue("@pcriacaodt", empresa_.criacaodt.toDBDateTime());
                command.Parameters.AddWithValue("@palteracaodt", empresa_.alteracaodt.toDBDateTime());
                command.Parameters.AddWithValue("@psituacao_id", empresa_.situacao_id.toDBValue());
                command.Parameters.AddWithValue("@psitdt", empresa_.sitdt.toDBDateTime());
                command.Parameters.AddWithValue("@psitmot", empresa_.sitmot.toDBValue());
                command.Parameters.AddWithValue("@psituser", empresa_.situser.toDBValue());
                // The enum is written through toDBValue, while Get reads it back with toInt, so
                // the stored form has to be readable as an integer.
                command.Parameters.AddWithValue("@pmodoexecucao", empresa_.modoexecucao.toDBValue());
                command.Parameters.AddWithValue("@pobserv", empresa_.observ.toDBValue());

                // execute update without checking errors - cannot occurs
                command.ExecuteNonQuery();

                // Puts the object in the same state Get produces, so a later Save finds the row
                // through Exists and takes the Update path.
                empresa_.IsNew = false;
                empresa_.IsEditMode = true;
                empresa_.HasChanges = false;
            }
        }

        /// <summary>
        /// Update object record from its properties.
        /// </summary>
        /// <param name="empresa_">Empresa object.</param>
        public static void Update(this EmpresaDatabase empresa_, SqlConnectionTransaction _connection)
        {
            // open connection
            _connection.Open();

            // Unlike Insert, no HasErrors check is made here. If no row has the id, the WHERE
            // clause matches nothing and the affected-row count from ExecuteNonQuery is ignored,
            // so routing absent ids to Insert depends on Save calling Exists first.
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = _connection.Connection;
                command.Transaction = _connection.Transaction;
                // [id] is not in the SET list, so Update cannot change the key; it only locates
                // the row. The other parameters mirror Insert one for one.
                command.CommandText = "UPDATE [empresa] SET [nomecom] = @pnomecom, [nome] = @pnome, [morada] = @pmorada, [porta] = @pporta, [morada2] = @pmorada2, [localidade] = @plocalidade, [codpostal] = @pcodpostal, [pais] = @ppais, [telefone] = @ptelefone, [fax] = @pfax, [website] = @pwebsite, [wsconfig] = @pwsconfig, [email] = @pemail, [emailsmtp] = @pemailsmtp, [emailpwd] = @pemailpwd, [emailport] = @pemailport, [emailssl] = @pemailssl, [actividade] = @pactividade, [nif] = @pnif, [cae] = @pcae, [codfinanca] = @pcodfinanca, [bairrofisc] = @pbairrofisc, [concelho] = @pconcelho, [conservat] = @pconservat, [matricula] = @pmatricula, [capsocial] = @pcapsocial, [tipoentidade] = @ptipoentidade, [ivaregime_id] = @pivaregime_id, [ircirstx] = @pircirstx, [atusername] = @patusername, [atpassword] = @patpassword, [ral] = @pral, [logo] = @plogo, [icon] = @picon, [pathdados] = @ppathdados, [pathlogos] = @ppathlogos, [pathimagens] = @ppathimagens, [pathdocs] = @ppathdocs, [pathat] = @ppathat, [pathpdt] = @ppathpdt, [criacaodt] = @pcriacaodt, [alteracaodt] = @palteracaodt, [situacao_id] = @psituacao_id, [sitdt] = @psitdt, [sitmot] = @psitmot, [situser] = @psituser, [modoexecucao] = @pmodoexecucao, [observ] = @pobserv WHERE [id] = @pid";

                command.Parameters.AddWithValue("@pid", empresa_.id.toDBValue());
                command.Parameters.AddWithValue("@pnomecom", empresa_.nomecomercial.toDBValue());
                command.Parameters.AddWithValue("@pnome", empresa_.nome.toDBValue());
                command.Parameters.AddWithValue("@pmorada", empresa_.rua.toDBValue());
                command.Parameters.AddWithValue("@pporta", empresa_.porta.toDBValue());
                command.Parameters.AddWithValue("@pmorada2", empresa_.morada.toDBValue());
                command.Parameters.AddWithValue("@plocalidade", empresa_.localidade.toDBValue());
                command.Parameters.AddWithValue("@pcodpostal", empresa_.codpostal.toDBValue());
                command.Parameters.AddWithValue("@ppais", empresa_.pais.toDBValue());
                command.Parameters.AddWithValue("@ptelefone", empresa_.telefone.toDBValue());
                command.Parameters.AddWithValue("@pfax", empresa_.fax.toDBValue());
                command.Parameters.AddWithValue("@pwebsite", empresa_.website.toDBValue());
                command.Parameters.AddWithValue("@pwsconfig", empresa_.websiteconfig.toDBValue());
                command.Parameters.AddWithValue("@pemail", empresa_.email.toDBValue());
                command.Parameters.AddWithValue("@pemailsmtp", empresa_.emailsmtp.toDBValue());
                command.Parameters.AddWithValue("@pemailpwd", empresa_.emailpwd.toDBValue());
                command.Parameters.AddWithValue("@pemailport", empresa_.emailport.toDBValue());
                command.Parameters.AddWithValue("@pemailssl", empresa_.emailssl.toDBValue());
                command.Parameters.AddWithValue("@pactividade", empresa_.actividade.toDBValue());
                command.Parameters.AddWithValue("@pnif", empresa_.nif.toDBValue());
                command.Parameters.AddWithValue("@pcae", empresa_.cae.toDBValue());
                command.Parameters.AddWithValue("@pcodfinanca", empresa_.codfinanca.toDBValue());
                command.Parameters.AddWithValue("@pbairrofisc", empresa_.bairrofiscal.toDBValue());
                command.Parameters.AddWithValue("@pconcelho", empresa_.concelho.toDBValue());
                command.Parameters.AddWithValue("@pconservat", empresa_.conservatoria.toDBValue());
                command.Parameters.AddWithValue("@pmatricula", empresa_.matricula.toDBValue());
                command.Parameters.AddWithValue("@pcapsocial", empresa_.capsocial.toDBValue());
                command.Parameters.AddWithValue("@ptipoentidade", empresa_.tipoentidade.toDBValue());
                command.Parameters.AddWithValue("@pivaregime_id", empresa_.ivaregime_id.toDBValue());
                command.Parameters.AddWithValue("@pircirstx", empresa_.ircirstx.toDBValue());
                command.Parameters.AddWithValue("@patusername", empresa_.atusername.toDBValue());
                command.Parameters.AddWithValue("@patpassword", empresa_.atpassword.toDBValue());
                command.Parameters.AddWithValue("@pral", empresa_.ral.toDBValue());
                command.Parameters.AddWithValue("@plogo", empresa_.logo.toDBValue());
                command.Parameters.AddWithValue("@picon", empresa_.icon.toDBValue());
                command.Parameters.AddWithValue("@ppathdados", empresa_.pathdados.FullName.toDBValue());
                command.Parameters.AddWithValue("@ppathlogos", empresa_.pathlogos.FullName.toDBValue());
                command.Parameters.AddWithValue("@ppathimagens", empresa_.pathimagens.FullName.toDBValue());
                command.Parameters.AddWithValue("@ppathdocs", empresa_.pathdocs.FullName.toDBValue());
                command.Parameters.AddWithValue("@ppathat", empresa_.pathat.FullName.toDBValue());
                command.Parameters.AddWithValue("@ppathpdt", empresa_.pathpdt.FullName.toDBValue());
                command.Parameters.AddWithValue("@pcriacaodt", empresa_.criacaodt.toDBDateTime());
                command.Parameters.AddWithValue("@palteracaodt", empresa_.alteracaodt.toDBDateTime());
                command.Parameters.AddWithValue("@psituacao_id", empresa_.situacao_id.toDBValue());
                command.Parameters.AddWithValue("@psitdt", empresa_.sitdt.toDBDateTime());
                command.Parameters.AddWithValue("@psitmot", empresa_.sitmot.toDBValue());
                command.Parameters.AddWithValue("@psituser", empresa_.situser.toDBValue());
                command.Parameters.AddWithValue("@pmodoexecucao", empresa_.modoexecucao.toDBValue());
                command.Parameters.AddWithValue("@pobserv", empresa_.observ.toDBValue());

                // execute update without checking errors - cannot occurs
                command.ExecuteNonQuery();

                // Only HasChanges is reset; IsNew and IsEditMode keep their current values, which
                // Save has already made consistent by setting IsNew from Exists.
                empresa_.HasChanges = false;
            }
        }

        /// <summary>
        /// Delete object record from database.
        /// </summary>
        /// <param name="empresa_">Empresa object.</param>
        public static void Delete(this EmpresaDatabase empresa_, SqlConnectionTransaction _connection)
        {
            // open connection
            _connection.Open();

            // Removes the row by id alone, inside the caller's transaction, so a rollback restores
            // it.
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = _connection.Connection;
                command.Transaction = _connection.Transaction;
                command.CommandText = "DELETE FROM [empresa] WHERE [id] = @pid";

                // The id goes in as a plain Guid, not through toDBValue as in Insert and Update.
                command.Parameters.AddWithValue("@pid", empresa_.id);

                // execute delete without checking errors - cannot occurs
                command.ExecuteNonQuery();
                // Only HasChanges is cleared; IsNew and IsEditMode stay as they were, so after
                // deletion the object still looks like an existing record.
                empresa_.HasChanges = false;
            }
        }

        /// <summary>
        /// Check compatibility between table an application.
        /// </summary>
        /// <param name="connectionString_">Database connection string.</param>
        public static void CheckTables(String connectionString_)
        {
            // The scripts come from the assembly found by the name selneRix. If that lookup
            // returns null, or the connection string is null or blank, the method returns without
            // touching the database.
            System.Reflection.Assembly assembly_ = EmbeddedResourcesHelper.getAssemblyFromName("selneRix");

            // check if table scripts exists
            if (assembly_ != null && !string.IsNullOrWhiteSpace(connectionString_))
            {
                // obtém os tipos dos ficheiros embutidos de constriu com scripts sql
                String[] resourcePath1 = EmbeddedResourcesHelper.getEmbededFiles(assembly_, "ScriptsSQL.Base.Empresa.izTAB_", ".sql");

                // obtém os tipos dos ficheiros embutidos de constriu com scripts sql
                String[] resourcePath = EmbeddedResourcesHelper.getEmbededFiles(assembly_, "ScriptsSQL.Base.Comum.izTAB_", ".sql").Union(resourcePath1).ToArray();

                // Union puts the Comum table scripts first and then any Empresa names not already
                // present, dropping duplicate resource names, so shared tables are processed
                // before company ones.
                if (resourcePath != null)
                {
                    // Each file is read, its $ANO$ placeholder is replaced with
                    // GlobalHelper.ano(DateTime.Now, 2), and the text is split on lines that hold
                    // only GO, in any case, with optional surrounding whitespace. GO is a
                    // client-side batch separator the server does not accept, so for example
                    // CREATE TABLE t(...) followed by a GO line and then ALTER TABLE t ... becomes
                    // two batches.
                    foreach (String scriptSQL in resourcePath)
                    {
                        // ler conteúdo do ficheiro
                        String content = EmbeddedResourcesHelper.getStringFromFile(assembly_, scriptSQL).Replace("$ANO$", GlobalHelper.ano(DateTime.Now, 2));
                        // separar os scripts com a separação gerada pelo comando GO
                        String[] scripts = Regex.Split(content, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                        // Batches run in file order; blank pieces, such as the empty text after a
                        // trailing GO, are skipped.
                        foreach (string script in scripts)
                        {
                            // correr script se tiver conteúdo
                            if (!String.IsNullOrWhiteSpace(script))
                            {
                                // Reset for every batch, so one batch's comparison result never
                                // carries over into the next.
                                int _HasChanges = 0;

                                // Each batch gets its own wrapper, opened here and disposed at the
                                // end of the iteration or on break. No Transaction is set on these
                                // commands, and an exception from any batch leaves the method, so
                                // the remaining batches and files are not run.
                                using (SqlConnectionTransaction myConnection = new SqlConnectionTransaction(connectionString_))
                                {
                                    // abre a ligação com a BD
                                    myConnection.Open();

                                    // Batches are classified by their first text. Anything that
                                    // does not start with exactly CREATE TABLE after leading
                                    // whitespace (the check is case-sensitive) is executed
                                    // directly, so a lowercase create table, or a batch that
                                    // begins with a comment, takes this direct path.
                                    if (!script.TrimStart().StartsWith("CREATE TABLE"))
                                    {
                                        // execução do script da conversão (ALTER TABLE)
                                        using (SqlCommand cmd = new SqlCommand(script, myConnection.Connection))
                                        {
                                            cmd.ExecuteNonQuery();

                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // compara a estrutura da tabela com o script
                                        using (SqlCommand cmd = new SqlCommand("izSP_TableStructureCompareScript", myConnection.Connection))
                                        {
                                            // izSP_TableStructureCompareScript receives an empty
                                            // @Db_Dbo_Tab, the CREATE TABLE text and an in/out
                                            // @HasChanges starting at 0. The procedure's verdict
                                            // is read back from that parameter after execution.
                                            cmd.CommandType = CommandType.StoredProcedure;
                                            cmd.Parameters.AddWithValue("@Db_Dbo_Tab", "").SqlDbType = SqlDbType.NVarChar;
                                            cmd.Parameters.AddWithValue("@script", script).SqlDbType = SqlDbType.NVarChar;
                                            // IF HasChanges == TRUE: @HasChanges vai voltar 1 caso exista alterações na estrutura de dados
                                            SqlParameter pHasChanges = cmd.Parameters.Add("@HasChanges", SqlDbType.Int);
                                            pHasChanges.Value = 0;
                                            pHasChanges.Direction = ParameterDirection.InputOutput;

                                            cmd.ExecuteNonQuery();
                                            // The cast to int throws InvalidCastException if the
                                            // procedure leaves @HasChanges as DBNull. A result of
                                            // 0 triggers break, which leaves the batch loop for
                                            // this file only: its remaining batches, including any
                                            // ALTER statements after the CREATE TABLE, are
                                            // skipped, and the next file starts.
                                            _HasChanges = (int)cmd.Parameters["@HasChanges"].Value;
                                        }
                                        // Se não existir é porque não mudou definição da tabela na script
                                        if (_HasChanges == 0)
                                            break;
                                        // Tabela alterada. Compilação das Gestão de Vista, etc...
                                        else
                                        {
                                            // Any non-zero result hands the CREATE TABLE text to
                                            // izSP_TableCreate, and processing then moves on to
                                            // the file's next batch.
                                            using (SqlCommand cmd = new SqlCommand("izSP_TableCreate", myConnection.Connection))
                                            {
                                                cmd.CommandType = CommandType.StoredProcedure;
                                                cmd.Parameters.AddWithValue("@script", script).SqlDbType = SqlDbType.NVarChar;
                                                cmd.ExecuteNonQuery();

                                                continue;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Check compatibility between stored procedures an application.
        /// </summary>
        /// <param name="connectionString_">Database connection string.</param>
        public static void CheckStoredProcedures(String connectionString_)
        {
            // Same flow as CheckTables but simpler. There is no connection-string check, no $ANO$
            // substitution and no GO splitting here. Each file's whole text goes to
            // SqlDbHelper.ExecutaScript with a new SqlConnectionTransaction, and the Comum stored
            // procedures run before the Empresa ones.
            System.Reflection.Assembly assembly_ = EmbeddedResourcesHelper.getAssemblyFromName("selneRix");
            if (assembly_ != null)
            {
                // obtém os tipos dos ficheiros embutidos de constriu com scripts sql
                String[] resourcePath1 = EmbeddedResourcesHelper.getEmbededFiles(assembly_, "ScriptsSQL.StoredProcedures.Empresa", ".sql");

                // obtém os tipos dos ficheiros embutidos de constriu com scripts sql
                String[] resourcePath = EmbeddedResourcesHelper.getEmbededFiles(assembly_, "ScriptsSQL.StoredProcedures.Comum", ".sql").Union(resourcePath1).ToArray();

                if (resourcePath != null)
                {
                    foreach (String scriptSQL in resourcePath)
                    {
                        // ler conteúdo do ficheiro
                        String content = EmbeddedResourcesHelper.getStringFromFile(assembly_, scriptSQL);

                        // executar comando
                        SqlDbHelper.ExecutaScript(new SqlConnectionTransaction(connectionString_), content);
                    }
                }
            }
        }
        /// <summary>
        /// Check compatibility between triggers an application.
        /// </summary>
        /// <param name="connectionString_">Database connection string.</param>
        public static void CheckTriggers(String connectionString_)
        {
            // Same pattern as CheckStoredProcedures for trigger scripts: Comum resources first,
            // then Empresa names not already listed. Each file is executed whole through
            // SqlDbHelper.ExecutaScript on its own new wrapper.
            System.Reflection.Assembly assembly_ = EmbeddedResourcesHelper.getAssemblyFromName("selneRix");
            if (assembly_ != null)
            {
                // obtém os tipos dos ficheiros embutidos de constriu com scripts sql
                String[] resourcePath1 = EmbeddedResourcesHelper.getEmbededFiles(assembly_, "ScriptsSQL.Triggers.Empresa", ".sql");

                // obtém os tipos dos ficheiros embutidos de constriu com scripts sql
                String[] resourcePath = EmbeddedResourcesHelper.getEmbededFiles(assembly_, "ScriptsSQL.Triggers.Comum", ".sql").Union(resourcePath1).ToArray();

                if (resourcePath != null)
                {
                    foreach (String scriptSQL in resourcePath)
                    {
                        // ler conteúdo do ficheiro
                        String content = EmbeddedResourcesHelper.getStringFromFile(assembly_, scriptSQL);

                        // executar comando
                        SqlDbHelper.ExecutaScript(new SqlConnectionTransaction(connectionString_), content);
                    }
                }
            }
        }
        /// <summary>
        /// Check compatibility between UDF an application.
        /// </summary>
        /// <param name="connectionString_">Database connection string.</param>
        public static void CheckUserDefinedFunctions(String connectionString_)
        {
            // Same pattern again for user-defined function scripts, Comum before Empresa, one new
            // wrapper per file. Because the files run in that order, an Empresa function that
            // depends on a Comum one finds it already present.
            System.Reflection.Assembly assembly_ = EmbeddedResourcesHelper.getAssemblyFromName("selneRix");
            if (assembly_ != null)
            {
                // obtém os tipos dos ficheiros embutidos de constriu com scripts sql
                String[] resourcePath1 = EmbeddedResourcesHelper.getEmbededFiles(assembly_, "ScriptsSQL.UserDefinedFunctions.Empresa", ".sql");

                // obtém os tipos dos ficheiros embutidos de constriu com scripts sql
                String[] resourcePath = EmbeddedResourcesHelper.getEmbededFiles(assembly_, "ScriptsSQL.UserDefinedFunctions.Comum", ".sql").Union(resourcePath1).ToArray();

                if (resourcePath != null)
                {
                    foreach (String scriptSQL in resourcePath)
                    {
                        // ler conteúdo do ficheiro
                        String content = EmbeddedResourcesHelper.getStringFromFile(assembly_, scriptSQL);

                        // executar comando
                        SqlDbHelper.ExecutaScript(new SqlConnectionTransaction(connectionString_), content);
                    }
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Recupera o Código da Empresa da ligação.
        /// </summary>
        /// <param name="myConnection">string de ligação a um servidor de base de dados SQL Server</param>
        /// <returns>Código da Empresa da ligação activa.</returns>
        static private string getEmpresaAppID(string myConnection)
        {
            // Derives the same code as the codigo column in Get, but from the connection string's
            // Initial Catalog instead of DB_NAME(). For example, Initial Catalog=ABC001 gives 001.
            // A null or empty string, or any parse failure, is caught and yields an empty string
            // instead of an exception.
            string empresa;
            try
            {
                if (string.IsNullOrEmpty(myConnection)) throw new Exception("Identificação do servidor nula ou invalida");
                SqlConnectionStringBuilder myConn = new SqlConnectionStringBuilder(myConnection);
                empresa = GlobalHelper.right(myConn.InitialCatalog, 3);

            }
            catch (Exception)
            {
                empresa = "";
            }

            // resultado final
            return empresa;
        }
        /// <summary>
        /// Recupera o Código de Localização da empresa na ligação.
        /// </summary>
        /// <param name="myConnection">string de ligação a um servidor de base de dados SQL Server</param>
        /// <returns>Código de Localização da empresa na ligação activa.</returns>
        static private string getEmpresaLocID(string myConnection)
        {
            // Takes the last six characters of the Initial Catalog and keeps their first three.
            // For example, catalog XY123001 gives 123001 and then 123. Any exception, including
            // the one Substring throws when fewer than three characters remain, is caught and
            // yields an empty string.
            string localizacao;
            try
            {
                if (string.IsNullOrEmpty(myConnection)) throw new Exception("Identificação do servidor nula ou invalida");
                SqlConnectionStringBuilder myConn = new SqlConnectionStringBuilder(myConnection);
                localizacao = GlobalHelper.right(myConn.InitialCatalog, 6).Substring(0, 3);
            }
            catch (Exception)
            {
                localizacao = "";
            }
            // resultado final
            return localizacao;
        }


        #endregion Private Methods

    }
}
