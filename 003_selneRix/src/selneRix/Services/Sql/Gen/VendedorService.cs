/*
 * Reads and writes rows of the [vendedores] table and maps them onto Vendedor objects and their
 * status flags IsNew, IsEditMode and HasChanges. Lookups by numeric id or by the [vendedor] code
 * open a short-lived connection of their own from a connection string. Save, Insert, Update and
 * Delete instead run on the caller's SqlConnectionTransaction, so several writes can share one
 * connection and transaction. Save is the entry point that checks HasErrors, decides between
 * Insert and Update by looking for the id inside that transaction, and leaves the object marked as
 * stored and unchanged. GetList builds a SELECT from caller-supplied WHERE and ORDER text.
 */
using System;
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Static class so the write methods can be extension methods on Vendedor. Methods taking a
    /// plain connection string open and dispose a connection per call and never join a transaction;
    /// methods taking a SqlConnectionTransaction bind their command to its Connection and
    /// Transaction.
    /// </summary>
    public static class VendedorService
    {
        // Gen_Service
        public static T New<T>(string connectionString_, int id_) where T : Vendedor, new()
        {
            // Never returns null: when Get yields nothing, because the arguments failed its guard
            // or no row matched, a plain new T() is returned with whatever defaults its
            // constructor sets, and its status flags are not touched here.
            T obj = Get<T>(connectionString_, id_);
            if (obj == null)
            {
                obj = new T();
            }
            return obj;
        }

        /// <summary>
        /// Same fallback as the id overload, but keyed on the [vendedor] code, so a blank code or
        /// an unknown code both give a new T().
        /// </summary>
        public static T New<T>(string connectionString_, string vendedor_) where T : Vendedor, new()
        {
            T obj = Get<T>(connectionString_, vendedor_);
            if (obj == null)
            {
                obj = new T();
            }
            return obj;
        }

        public static T Get<T>(string connectionString_, int id_) where T : Vendedor, new()
        {
            // Guard runs before any connection is opened: an id of 0 or below, or a blank
            // connection string, returns null at once with no database work.
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0)
            {
                return null;
            }
            T obj = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = connection;
                    cmd.CommandText = "SELECT [id], [vendedor], [nome], [abrev], [contrib], [zona], [armazem], [seccao], [clcom], [altpreco], [pwd], [utilizador], [nivel], [observ], [consol], [morada1], [morada2], [postal], [local], [fax], [telefone], [mail], [telemovel], [moeda], [pssword] FROM [vendedores] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // obj is created only when the query returned at least one row, so a
                        // missing id leaves obj null, which is what New relies on to build a fresh
                        // object.
                        if (reader != null && reader.HasRows)
                        {
                            obj = new T();
                            // Each row read overwrites the same obj, so if more than one row
                            // matched, the values of the last row read are the ones returned.
                            while (reader.Read())
                            {
                                // Nullable numeric columns map NULL to 0. GetInt32 expects the
                                // column to be an int; a different SQL type makes the reader throw
                                // rather than convert.
                                obj.id = reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id"));
                                obj.vendedor = GlobalHelper.toString(reader["vendedor"]);
                                obj.nome = GlobalHelper.toString(reader["nome"]);
                                obj.abrev = GlobalHelper.toString(reader["abrev"]);
                                obj.contrib = GlobalHelper.toString(reader["contrib"]);
                                obj.zona = GlobalHelper.toString(reader["zona"]);
                                obj.armazem = GlobalHelper.toString(reader["armazem"]);
                                obj.seccao = reader.IsDBNull(reader.GetOrdinal("seccao")) ? 0 : reader.GetInt32(reader.GetOrdinal("seccao"));
                                obj.clcom = GlobalHelper.toString(reader["clcom"]);
                                // A NULL [altpreco] reads as false; the short-circuit keeps
                                // GetBoolean from being called on a NULL value, which would throw.
                                obj.altpreco = !reader.IsDBNull(reader.GetOrdinal("altpreco")) && reader.GetBoolean(reader.GetOrdinal("altpreco"));
                                obj.pwd = GlobalHelper.toString(reader["pwd"]);
                                obj.utilizador = GlobalHelper.toString(reader["utilizador"]);
                                // GetByte requires [nivel] to come back as a one-byte type; the
                                // cast on 0 keeps both branches of the conditional typed as byte.
                                obj.nivel = reader.IsDBNull(reader.GetOrdinal("nivel")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("nivel"));
                                obj.observ = GlobalHelper.toString(reader["observ"]);
                                obj.consol = reader.IsDBNull(reader.GetOrdinal("consol")) ? 0 : reader.GetInt32(reader.GetOrdinal("consol"));
                                // Flags are set after all field assignments, so the object ends up
                                // marked as stored, in edit mode and unchanged, whatever the
                                // assignments above did to HasChanges.
                                obj.IsNew = false;
                                obj.IsEditMode = true;
                                obj.HasChanges = false;
                            }
                        }
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Same mapping as the id overload, but the row is located by the [vendedor] code instead
        /// of the numeric key.
        /// </summary>
        public static T Get<T>(string connectionString_, string vendedor_) where T : Vendedor, new()
        {
            // A blank or whitespace-only code returns null before connecting, just as an id of 0
            // or below does in the id overload.
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(vendedor_))
            {
                return null;
            }
            T obj = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = connection;
                    cmd.CommandText = "SELECT [id], [vendedor], [nome], [abrev], [contrib], [zona], [armazem], [seccao], [clcom], [altpreco], [pwd], [utilizador], [nivel], [observ], [consol], [morada1], [morada2], [postal], [local], [fax], [telefone], [mail], [telemovel], [moeda], [pssword] FROM [vendedores] WHERE [vendedor] = @pvendedor";
                    cmd.Parameters.AddWithValue("@pvendedor", vendedor_);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader != null && reader.HasRows)
                        {
                            obj = new T();
                            // The code is not the key, so several rows may match; the loop keeps
                            // only the last one read, and its id is the one the object carries
                            // into a later Save.
                            while (reader.Read())
                            {
                                obj.id = reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id"));
                                obj.vendedor = GlobalHelper.toString(reader["vendedor"]);
                                obj.nome = GlobalHelper.toString(reader["nome"]);
                                obj.abrev = GlobalHelper.toString(reader["abrev"]);
                                obj.contrib = GlobalHelper.toString(reader["contrib"]);
                                obj.zona = GlobalHelper.toString(reader["zona"]);
                                obj.armazem = GlobalHelper.toString(reader["armazem"]);
                                obj.seccao = reader.IsDBNull(reader.GetOrdinal("seccao")) ? 0 : reader.GetInt32(reader.GetOrdinal("seccao"));
                                obj.clcom = GlobalHelper.toString(reader["clcom"]);
                                obj.altpreco = !reader.IsDBNull(reader.GetOrdinal("altpreco")) && reader.GetBoolean(reader.GetOrdinal("altpreco"));
                                obj.pwd = GlobalHelper.toString(reader["pwd"]);
                                obj.utilizador = GlobalHelper.toString(reader["utilizador"]);
                                obj.nivel = reader.IsDBNull(reader.GetOrdinal("nivel")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("nivel"));
                                obj.observ = GlobalHelper.toString(reader["observ"]);
                                obj.consol = reader.IsDBNull(reader.GetOrdinal("consol")) ? 0 : reader.GetInt32(reader.GetOrdinal("consol"));
                                obj.IsNew = false;
                                obj.IsEditMode = true;
                                obj.HasChanges = false;
                            }
                        }
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Has no argument guard and uses its own connection outside any transaction, so rows
        /// written but not yet committed by a caller's SqlConnectionTransaction are not reliably
        /// visible here; Save uses ExistsInTransaction for that reason.
        /// </summary>
        public static bool Exists(string connectionString_, int id_)
        {
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = connection;
                    cmd.CommandText = "SELECT COUNT(*) FROM [vendedores] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);
                    // COUNT(*) always yields one row, so ExecuteScalar returns the count; any
                    // count of 1 or more, including duplicates, gives true.
                    return GlobalHelper.toInt(cmd.ExecuteScalar()) > 0;
                }
            }
        }

        /// <summary>
        /// Existence test by the [vendedor] code, with the same connection handling and count rule
        /// as the id overload.
        /// </summary>
        public static bool Exists(string connectionString_, string vendedor_)
        {
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = connection;
                    cmd.CommandText = "SELECT COUNT(*) FROM [vendedores] WHERE [vendedor] = @pvendedor";
                    cmd.Parameters.AddWithValue("@pvendedor", vendedor_);
                    return GlobalHelper.toInt(cmd.ExecuteScalar()) > 0;
                }
            }
        }

        /// <summary>
        /// Chooses the write by what the database holds, not by the object's own IsNew: if no row
        /// has objT.id the object is inserted and gets a new id, otherwise the row with that id is
        /// updated.
        /// </summary>
        public static void Save(this Vendedor objT, SqlConnectionTransaction connection_)
        {
            // Validation comes first so an invalid object causes no database access at all; the
            // exception aborts the save and leaves rollback to whoever owns the transaction.
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }
            // IsNew is overwritten with the lookup result; Insert later sets it back to false once
            // the row exists.
            objT.IsNew = !ExistsInTransaction(connection_, objT.id);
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
        /// Runs the count inside the caller's transaction so a row inserted earlier in the same
        /// transaction is found and a second Save updates it instead of inserting again.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, int id_)
        {
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                // ADO.NET rejects a command on a connection that has a pending local transaction
                // unless Transaction is set on the command, so every command on connection_
                // assigns both properties.
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) FROM [vendedores] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", id_);
                return GlobalHelper.toInt(cmd.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Inserts unconditionally, with no existence check, so calling it on an object already
        /// stored adds another row; Save is the method that makes that choice.
        /// </summary>
        public static void Insert(this Vendedor objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }
            // Open on the wrapper is called before its Connection is handed to the command.
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // [id] is left out of the column list so the database assigns it; the trailing
                // SELECT @@IDENTITY is the batch's only result set, so ExecuteScalar returns the
                // new key.
                cmd.CommandText = "INSERT INTO [vendedores] ([vendedor], [nome], [abrev], [contrib], [zona], [armazem], [seccao], [clcom], [altpreco], [pwd], [utilizador], [nivel], [observ], [consol]) VALUES (@pvendedor, @pnome, @pabrev, @pcontrib, @pzona, @parmazem, @pseccao, @pclcom, @paltpreco, @ppwd, @putilizador, @pnivel, @pobserv, @pconsol) SELECT @@IDENTITY";
                cmd.Parameters.AddWithValue("@pvendedor", GlobalHelper.toDBValue(objT.vendedor));
                cmd.Parameters.AddWithValue("@pnome", GlobalHelper.toDBValue(objT.nome));
                cmd.Parameters.AddWithValue("@pabrev", GlobalHelper.toDBValue(objT.abrev));
                cmd.Parameters.AddWithValue("@pcontrib", GlobalHelper.toDBValue(objT.contrib));
                cmd.Parameters.AddWithValue("@pzona", GlobalHelper.toDBValue(objT.zona));
                cmd.Parameters.AddWithValue("@parmazem", GlobalHelper.toDBValue(objT.armazem));
                cmd.Parameters.AddWithValue("@pseccao", GlobalHelper.toDBValue(objT.seccao));
                cmd.Parameters.AddWithValue("@pclcom", GlobalHelper.toDBValue(objT.clcom));
                cmd.Parameters.AddWithValue("@paltpreco", GlobalHelper.toDBValue(objT.altpreco));
                cmd.Parameters.AddWithValue("@ppwd", GlobalHelper.toDBValue(objT.pwd));
                cmd.Parameters.AddWithValue("@putilizador", GlobalHelper.toDBValue(objT.utilizador));
                cmd.Parameters.AddWithValue("@pnivel", GlobalHelper.toDBValue(objT.nivel));
                cmd.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT.observ));
                cmd.Parameters.AddWithValue("@pconsol", GlobalHelper.toDBValue(objT.consol));
                // The generated key replaces whatever id the object held, so after insertion the
                // object can be updated or deleted by id.
                objT.id = GlobalHelper.toInt(cmd.ExecuteScalar());
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Writes every mapped column of the row whose [id] equals objT.id; if no row has that id
        /// the statement changes nothing and no error is raised here.
        /// </summary>
        public static void Update(this Vendedor objT, SqlConnectionTransaction connection_)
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
                cmd.CommandText = "UPDATE [vendedores] SET [vendedor] = @pvendedor, [nome] = @pnome, [abrev] = @pabrev, [contrib] = @pcontrib, [zona] = @pzona, [armazem] = @parmazem, [seccao] = @pseccao, [clcom] = @pclcom, [altpreco] = @paltpreco, [pwd] = @ppwd, [utilizador] = @putilizador, [nivel] = @pnivel, [observ] = @pobserv, [consol] = @pconsol WHERE [id] = @pid";
                // The id is used only in the WHERE clause, never in SET, so the key itself cannot
                // be changed through Update.
                cmd.Parameters.AddWithValue("@pid", GlobalHelper.toDBValue(objT.id));
                cmd.Parameters.AddWithValue("@pvendedor", GlobalHelper.toDBValue(objT.vendedor));
                cmd.Parameters.AddWithValue("@pnome", GlobalHelper.toDBValue(objT.nome));
                cmd.Parameters.AddWithValue("@pabrev", GlobalHelper.toDBValue(objT.abrev));
                cmd.Parameters.AddWithValue("@pcontrib", GlobalHelper.toDBValue(objT.contrib));
                cmd.Parameters.AddWithValue("@pzona", GlobalHelper.toDBValue(objT.zona));
                cmd.Parameters.AddWithValue("@parmazem", GlobalHelper.toDBValue(objT.armazem));
                cmd.Parameters.AddWithValue("@pseccao", GlobalHelper.toDBValue(objT.seccao));
                cmd.Parameters.AddWithValue("@pclcom", GlobalHelper.toDBValue(objT.clcom));
                cmd.Parameters.AddWithValue("@paltpreco", GlobalHelper.toDBValue(objT.altpreco));
                cmd.Parameters.AddWithValue("@ppwd", GlobalHelper.toDBValue(objT.pwd));
                cmd.Parameters.AddWithValue("@putilizador", GlobalHelper.toDBValue(objT.utilizador));
                cmd.Parameters.AddWithValue("@pnivel", GlobalHelper.toDBValue(objT.nivel));
                cmd.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT.observ));
                cmd.Parameters.AddWithValue("@pconsol", GlobalHelper.toDBValue(objT.consol));
                // The affected row count is discarded. IsNew is left as it was, while the object
                // is marked as in edit mode and unchanged.
                cmd.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Unlike the other write methods there is no HasErrors check, since only the id is sent to
        /// the database.
        /// </summary>
        public static void Delete(this Vendedor objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [vendedores] WHERE [id] = @pid";
                // The id is passed as is, without toDBValue, and an id that matches no row deletes
                // nothing.
                cmd.Parameters.AddWithValue("@pid", objT.id);
                cmd.ExecuteNonQuery();
                // The object keeps its id and field values, but IsEditMode becomes false.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }
        // Gen_Service

        // Service_Info
        public static string GetPassword(SqlConnectionTransaction connection_, int id_)
        {
            // Only the ConnectionString of connection_ is used: a new, separate connection is
            // opened, so the read runs outside the wrapper's transaction. A null wrapper or an id
            // of 0 or below returns null.
            if (connection_ != null && id_ > 0)
            {
                using (SqlConnection connection = new SqlConnection(connection_.ConnectionString))
                {
                    connection.Open();

                    using (SqlCommand cmd = new SqlCommand())
                    {
                        cmd.Connection = connection;
                        cmd.CommandText = "SELECT [pwd] FROM [vendedores] WHERE [id] = @pid";
                        cmd.Parameters.AddWithValue("@pid", id_);
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader != null && reader.HasRows)
                            {
                                // Returns on the first row read, so at most one value comes back;
                                // when no row matches, control falls through to the final return
                                // null.
                                while (reader.Read())
                                {
                                    return GlobalHelper.toString(reader["pwd"]);
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves the seller through a session row: the [sessoes] row with the given id supplies
        /// [origem_id], which is then looked up as a [vendedores] id.
        /// </summary>
        public static string GetPasswordFromSessao(SqlConnectionTransaction connection_, int sessao_id_)
        {
            if (connection_ != null && sessao_id_ > 0)
            {
                using (SqlConnection connection = new SqlConnection(connection_.ConnectionString))
                {
                    connection.Open();

                    using (SqlCommand cmd = new SqlCommand())
                    {
                        cmd.Connection = connection;
                        // If no [sessoes] row has that id the subquery is NULL, the comparison
                        // matches nothing, and the method returns null.
                        cmd.CommandText = "SELECT [pwd] FROM [vendedores] WHERE [id] = (SELECT [origem_id] FROM [sessoes] WHERE [id] = @pid)";
                        cmd.Parameters.AddWithValue("@pid", sessao_id_);
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader != null && reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    return GlobalHelper.toString(reader["pwd"]);
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Loads the related VendedorPos by objT.id, so the object's id must already be set, for
        /// example by Get or Insert, before this is called.
        /// </summary>
        public static void FillVendedorPos(this Vendedor objT, string connectionString_)
        {
            objT.pos = VendedorPosService.New<VendedorPos>(connectionString_, objT.id);
        }
        // Service_Info

        // Service_Query
        public static List<Vendedor> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            // Stays null when the query returns no rows, so callers receive null rather than an
            // empty list.
            List<Vendedor> listaObjT = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = connection;
                    cmd.CommandText = "SELECT [id], [vendedor], [nome], [abrev], [contrib], [zona], [armazem], [seccao], [clcom], [altpreco], [pwd], [utilizador], [nivel], [observ], [consol], [morada1], [morada2], [postal], [local], [fax], [telefone], [mail], [telemovel], [moeda], [pssword] FROM [vendedores]";
                    // where_ and order_ are appended verbatim after a space, so they must carry
                    // their own keywords: where_ "WHERE [nivel] > 1" and order_ "ORDER BY [nome]"
                    // yield "... FROM [vendedores] WHERE [nivel] > 1 ORDER BY [nome]". Null or
                    // empty values are skipped.
                    if (!string.IsNullOrEmpty(where_))
                    {
                        cmd.CommandText += " " + where_;
                    }
                    if (!string.IsNullOrEmpty(order_))
                    {
                        cmd.CommandText += " " + order_;
                    }
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader != null && reader.HasRows)
                        {
                            listaObjT = new List<Vendedor>();
                            while (reader.Read())
                            {
                                // Always builds the base Vendedor type, never a derived one, since
                                // this method is not generic.
                                Vendedor obj = new Vendedor();
                                obj.id = reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id"));
                                // String columns are read with IsDBNull and GetString, so NULL
                                // becomes "", whereas Get maps them through GlobalHelper.toString.
                                obj.vendedor = reader.IsDBNull(reader.GetOrdinal("vendedor")) ? "" : reader.GetString(reader.GetOrdinal("vendedor"));
                                obj.nome = reader.IsDBNull(reader.GetOrdinal("nome")) ? "" : reader.GetString(reader.GetOrdinal("nome"));
                                obj.abrev = reader.IsDBNull(reader.GetOrdinal("abrev")) ? "" : reader.GetString(reader.GetOrdinal("abrev"));
                                obj.contrib = reader.IsDBNull(reader.GetOrdinal("contrib")) ? "" : reader.GetString(reader.GetOrdinal("contrib"));
                                obj.zona = reader.IsDBNull(reader.GetOrdinal("zona")) ? "" : reader.GetString(reader.GetOrdinal("zona"));
                                obj.armazem = reader.IsDBNull(reader.GetOrdinal("armazem")) ? "" : reader.GetString(reader.GetOrdinal("armazem"));
                                obj.seccao = reader.IsDBNull(reader.GetOrdinal("seccao")) ? 0 : reader.GetInt32(reader.GetOrdinal("seccao"));
                                obj.clcom = reader.IsDBNull(reader.GetOrdinal("clcom")) ? "" : reader.GetString(reader.GetOrdinal("clcom"));
                                obj.altpreco = !reader.IsDBNull(reader.GetOrdinal("altpreco")) && reader.GetBoolean(reader.GetOrdinal("altpreco"));
                                obj.pwd = reader.IsDBNull(reader.GetOrdinal("pwd")) ? "" : reader.GetString(reader.GetOrdinal("pwd"));
                                obj.utilizador = reader.IsDBNull(reader.GetOrdinal("utilizador")) ? "" : reader.GetString(reader.GetOrdinal("utilizador"));
                                obj.nivel = reader.IsDBNull(reader.GetOrdinal("nivel")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("nivel"));
                                obj.observ = reader.IsDBNull(reader.GetOrdinal("observ")) ? "" : reader.GetString(reader.GetOrdinal("observ"));
                                obj.consol = reader.IsDBNull(reader.GetOrdinal("consol")) ? 0 : reader.GetInt32(reader.GetOrdinal("consol"));
                                // Each listed object gets the same flags as one loaded by Get:
                                // stored, in edit mode and unchanged.
                                obj.IsNew = false;
                                obj.IsEditMode = true;
                                obj.HasChanges = false;
                                listaObjT.Add(obj);
                            }
                        }
                    }
                }
            }
            // Holds one object per row in the order the reader returned them, which is fixed only
            // when order_ is supplied.
            return listaObjT;
        }
        // Service_Query
    }
}
