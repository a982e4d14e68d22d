/*
 * Maps rows of the [enderecos] table to Endereco objects and writes them back through ADO.NET. The
 * read methods (New, Get, Exists, GetList and GetListEnderecos) each open their own SqlConnection
 * from a connection string. The write extension methods (Save, Insert, Update and Delete) run on
 * the connection and transaction held by a SqlConnectionTransaction that the caller passes in. New
 * wraps Get and falls back to a fresh object. Save looks up a row by entclasse_id, entidade and
 * endereco and then hands off to Insert or Update. Readers and writers set some of IsNew,
 * IsEditMode and HasChanges to record how an object stands against the table.
 */
using System;
using System.Collections.Generic;
using selneRix.Models;
using symeNex.Helpers;
using symeNex.Models;
using System.Data.SqlClient;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Holds no state: every method takes either a connection string or a SqlConnectionTransaction,
    /// so calls share nothing but the database itself.
    /// </summary>
    public static class EnderecoService
    {
        /// <summary>
        /// Returns the row with this id when Get finds one, otherwise a fresh T from its
        /// parameterless constructor. Get returns null for a blank connection string or an id of 0
        /// or less, so those inputs also give a fresh object whose flags are whatever T's
        /// constructor sets.
        /// </summary>
        public static T New<T>(string connectionString_, int id_) where T : Endereco, new()
        {
            // Identificar se já existe na Base de Dados
            T obj = Get<T>(connectionString_, id_);
            if (obj == null) obj = new T();
            return obj;
        }

        /// <summary>
        /// The Get this wraps returns a non-null object whenever its inputs are non-blank, even
        /// when no row matches. So the fallback here only applies when the connection string,
        /// entclasse_id_ or entidade_ is blank.
        /// </summary>
        public static T New<T>(string connectionString_, string entclasse_id_, string entidade_) where T : Endereco, new()
        {
            // Identificar se já existe na Base de Dados
            T obj = Get<T>(connectionString_, entclasse_id_, entidade_);
            if (obj == null) obj = new T();
            return obj;
        }

        /// <summary>
        /// Same as the previous overload but also matches on the endereco label; Get replaces a
        /// blank endereco_ with the default label, so a blank label and the default label look up
        /// the same row.
        /// </summary>
        public static T New<T>(string connectionString_, string entclasse_id_, string entidade_, string endereco_) where T : Endereco, new()
        {
            // Identificar se já existe na Base de Dados
            T obj = Get<T>(connectionString_, entclasse_id_, entidade_, endereco_);
            if (obj == null) obj = new T();
            return obj;
        }

        /// <summary>
        /// Reads one row by id and returns a populated T, or null when the inputs are rejected or
        /// no row has that id.
        /// </summary>
        public static T Get<T>(string connectionString_, int id_) where T : Endereco, new()
        {
            // A blank connection string or an id of 0 or less returns null before any connection
            // is opened.
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0) return null;
            T obj = null;
            // Construir objecto a partir da Base de Dados
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;

                    // Construir query
                    cmd.CommandText = "SELECT [id], [entclasse_id], [entidade], [entidade_id], [endereco], [predef], [rua], [porta], [andar], [morada], [codpostal], [localidade], [freguesia], [distrito], [pais], [zona], [armazem_id], [tipo_id] FROM [enderecos] WHERE [id] = @pid";
                    // The id is bound as a parameter, and AddWithValue infers an int SQL type from
                    // the C# int.
                    cmd.Parameters.AddWithValue("@pid", id_);

                    // Ler dados na base de dados e construir objecto C#
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // HasRows decides between null and an object: the object is created only
                        // when at least one row matches, which is what lets New fall back to a
                        // fresh T.
                        if (reader != null && reader.HasRows)
                        {
                            obj = new T();
                            // If several rows matched, each pass overwrites the same object, so
                            // the last row read wins.
                            while (reader.Read())
                            {
                                // Integer columns are read with GetInt32 after an IsDBNull check,
                                // so a NULL becomes 0. GetInt32 does not convert, so these columns
                                // must be SQL int.
                                obj.id = (reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id")));
                                // String columns are passed to GlobalHelper.toString as raw
                                // values, which may be DBNull, rather than being null-checked here
                                // as GetList does.
                                obj.entclasse_id = GlobalHelper.toString(reader["entclasse_id"]);
                                obj.entidade = GlobalHelper.toString(reader["entidade"]);
                                obj.entidade_id = (reader.IsDBNull(reader.GetOrdinal("entidade_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("entidade_id")));
                                obj.endereco = GlobalHelper.toString(reader["endereco"]);
                                // A NULL predef reads as false, because the && short-circuits
                                // before GetBoolean, which would throw on DBNull.
                                obj.predef = !reader.IsDBNull(reader.GetOrdinal("predef")) && reader.GetBoolean(reader.GetOrdinal("predef"));
                                obj.rua = GlobalHelper.toString(reader["rua"]);
                                obj.porta = GlobalHelper.toString(reader["porta"]);
                                obj.andar = GlobalHelper.toString(reader["andar"]);
                                obj.morada = GlobalHelper.toString(reader["morada"]);
                                obj.codpostal = GlobalHelper.toString(reader["codpostal"]);
                                obj.localidade = GlobalHelper.toString(reader["localidade"]);
                                obj.freguesia = GlobalHelper.toString(reader["freguesia"]);
                                obj.distrito = GlobalHelper.toString(reader["distrito"]);
                                obj.pais = GlobalHelper.toString(reader["pais"]);
                                obj.zona = GlobalHelper.toString(reader["zona"]);
                                obj.armazem_id = (reader.IsDBNull(reader.GetOrdinal("armazem_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("armazem_id")));
                                obj.tipo_id = (reader.IsDBNull(reader.GetOrdinal("tipo_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("tipo_id")));

                                // These flags record that the object mirrors a stored row: not
                                // new, in edit mode and with no pending changes.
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
        /// Returns the preferred address of an entity. TOP 1 with ORDER BY [predef] DESC, [id] DESC
        /// takes a row with predef set before the others, and among equals the highest id. Example:
        /// rows (id 5, predef 0), (id 7, predef 1) and (id 9, predef 0) give id 7; without the
        /// predef row it would be id 9.
        /// </summary>
        public static T Get<T>(string connectionString_, string entclasse_id_, string entidade_) where T : Endereco, new()
        {
            // Any blank argument returns null before connecting, and this is the only way this
            // overload returns null rather than an object.
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(entclasse_id_) || string.IsNullOrWhiteSpace(entidade_)) return null;
            T obj = null;
            // Construir objecto a partir da Base de Dados
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;

                    // Construir query
                    cmd.CommandText = "SELECT TOP 1 [id], [entidade_id], [entclasse_id], [entidade], [endereco], [predef], [rua], [porta], [andar], [morada], [codpostal], [localidade], [freguesia], [distrito], [pais], [zona], [armazem_id], [tipo_id] FROM [enderecos] WHERE [entclasse_id] = @pentclasse_id AND [entidade] = @pentidade ORDER BY [predef] DESC,[id] DESC";
                    // Both keys are bound as parameters, and AddWithValue infers a Unicode string
                    // type from the C# strings.
                    cmd.Parameters.AddWithValue("@pentclasse_id", entclasse_id_);
                    cmd.Parameters.AddWithValue("@pentidade", entidade_);

                    // Ler dados na base de dados e construir objecto C#
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // The object is created before reading, so when no row matches the caller
                        // gets a T with constructor defaults instead of null, and the flags below
                        // are not set.
                        obj = new T();
                        // TOP 1 limits the reader to at most one row, so this loop runs zero times
                        // or once.
                        while (reader.Read())
                        {
                            obj.id = (reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id")));
                            obj.entclasse_id = GlobalHelper.toString(reader["entclasse_id"]);
                            obj.entidade = GlobalHelper.toString(reader["entidade"]);
                            obj.entidade_id = (reader.IsDBNull(reader.GetOrdinal("entidade_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("entidade_id")));
                            obj.endereco = GlobalHelper.toString(reader["endereco"]);
                            obj.predef = !reader.IsDBNull(reader.GetOrdinal("predef")) && reader.GetBoolean(reader.GetOrdinal("predef"));
                            obj.rua = GlobalHelper.toString(reader["rua"]);
                            obj.porta = GlobalHelper.toString(reader["porta"]);
                            obj.andar = GlobalHelper.toString(reader["andar"]);
                            obj.morada = GlobalHelper.toString(reader["morada"]);
                            obj.codpostal = GlobalHelper.toString(reader["codpostal"]);
                            obj.localidade = GlobalHelper.toString(reader["localidade"]);
                            obj.freguesia = GlobalHelper.toString(reader["freguesia"]);
                            obj.distrito = GlobalHelper.toString(reader["distrito"]);
                            obj.pais = GlobalHelper.toString(reader["pais"]);
                            obj.zona = GlobalHelper.toString(reader["zona"]);
                            obj.armazem_id = (reader.IsDBNull(reader.GetOrdinal("armazem_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("armazem_id")));
                            obj.tipo_id = (reader.IsDBNull(reader.GetOrdinal("tipo_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("tipo_id")));

                            obj.IsNew = false;
                            obj.IsEditMode = true;
                            obj.HasChanges = false;
                        }
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Same lookup as the previous overload with an extra filter on [endereco]; the ORDER BY
        /// still settles ties when several rows share the three values.
        /// </summary>
        public static T Get<T>(string connectionString_, string entclasse_id_, string entidade_, string endereco_) where T : Endereco, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(entclasse_id_) || string.IsNullOrWhiteSpace(entidade_)) return null;
            // A blank label becomes the default label, the same substitution Save and Exists make
            // before their lookups, so an object saved without a label is found again here.
            if (string.IsNullOrWhiteSpace(endereco_)) endereco_ = "Geral (Faturação)";

            T obj = null;
            // Construir objecto a partir da Base de Dados
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;

                    // Construir query
                    cmd.CommandText = "SELECT TOP 1 [id], [entidade_id], [entclasse_id], [entidade], [endereco], [predef], [rua], [porta], [andar], [morada], [codpostal], [localidade], [freguesia], [distrito], [pais], [zona], [armazem_id], [tipo_id] FROM [enderecos] WHERE [entclasse_id] = @pentclasse_id AND [entidade] = @pentidade AND [endereco] = @pendereco ORDER BY [predef] DESC,[id] DESC";
                    cmd.Parameters.AddWithValue("@pentclasse_id", entclasse_id_);
                    cmd.Parameters.AddWithValue("@pentidade", entidade_);
                    // Together the three values form the same key Save and Exists use to match a
                    // row.
                    cmd.Parameters.AddWithValue("@pendereco", endereco_);

                    // Ler dados na base de dados e construir objecto C#
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // As in the previous overload, a lookup that matches nothing still returns
                        // a new T rather than null.
                        obj = new T();
                        while (reader.Read())
                        {
                            obj.id = (reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id")));
                            obj.entclasse_id = GlobalHelper.toString(reader["entclasse_id"]);
                            obj.entidade = GlobalHelper.toString(reader["entidade"]);
                            obj.entidade_id = (reader.IsDBNull(reader.GetOrdinal("entidade_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("entidade_id")));
                            obj.endereco = GlobalHelper.toString(reader["endereco"]);
                            obj.predef = !reader.IsDBNull(reader.GetOrdinal("predef")) && reader.GetBoolean(reader.GetOrdinal("predef"));
                            obj.rua = GlobalHelper.toString(reader["rua"]);
                            obj.porta = GlobalHelper.toString(reader["porta"]);
                            obj.andar = GlobalHelper.toString(reader["andar"]);
                            obj.morada = GlobalHelper.toString(reader["morada"]);
                            obj.codpostal = GlobalHelper.toString(reader["codpostal"]);
                            obj.localidade = GlobalHelper.toString(reader["localidade"]);
                            obj.freguesia = GlobalHelper.toString(reader["freguesia"]);
                            obj.distrito = GlobalHelper.toString(reader["distrito"]);
                            obj.pais = GlobalHelper.toString(reader["pais"]);
                            obj.zona = GlobalHelper.toString(reader["zona"]);
                            obj.armazem_id = (reader.IsDBNull(reader.GetOrdinal("armazem_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("armazem_id")));
                            obj.tipo_id = (reader.IsDBNull(reader.GetOrdinal("tipo_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("tipo_id")));

                            obj.IsNew = false;
                            obj.IsEditMode = true;
                            obj.HasChanges = false;
                        }
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Returns the id of a row with the same entclasse_id, entidade and endereco as the given
        /// object, passed through GlobalHelper.toInt. ExecuteScalar yields null when no row
        /// matches.
        /// </summary>
        public static int Exists(string connectionString_, Endereco endereco_)
        {
            // This writes the default label back into the caller's object, so calling Exists
            // changes endereco_ as a side effect; a null endereco_ throws NullReferenceException
            // here.
            if (string.IsNullOrWhiteSpace(endereco_.endereco)) endereco_.endereco = "Geral (Faturação)";
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;

                    // Construir query
                    cmd.CommandText = "SELECT [id] FROM [enderecos] WHERE [entclasse_id] = @pentclasse_id AND [entidade] = @pentidade AND [endereco] = @pendereco";
                    // These are the same three values that Save uses to decide between Insert and
                    // Update, so Exists predicts which one Save will choose.
                    cmd.Parameters.AddWithValue("@pentclasse_id", endereco_.entclasse_id);
                    cmd.Parameters.AddWithValue("@pentidade", endereco_.entidade);
                    cmd.Parameters.AddWithValue("@pendereco", endereco_.endereco);

                    // Ler dados na base de dados e construir objecto C#
                    return GlobalHelper.toInt(cmd.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// Checks an id directly: the scalar is the id itself from the first matching row, passed
        /// through GlobalHelper.toInt. No guard rejects ids of 0 or less, unlike Get.
        /// </summary>
        public static int Exists(string connectionString_, int id_)
        {
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;

                    // Construir query
                    cmd.CommandText = "SELECT [id] FROM [enderecos] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);

                    // Ler dados na base de dados e construir objecto C#
                    return GlobalHelper.toInt(cmd.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// An upsert keyed on (entclasse_id, entidade, endereco) rather than on objT.id. The lookup
        /// overwrites objT.id and IsNew, then control passes to Insert or Update inside the
        /// caller's transaction.
        /// </summary>
        public static void Save(this Endereco objT, SqlConnectionTransaction connection_)
        {
            // Validation comes first, so an invalid object neither queries nor writes; Insert and
            // Update repeat the same check for callers that use them directly.
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            // Setting the label before the lookup makes the lookup and the later Insert or Update
            // use the same value.
            if (string.IsNullOrWhiteSpace(objT.endereco)) objT.endereco = "Geral (Faturação)";
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                // Setting the transaction keeps this lookup inside the same transaction as the
                // write that follows, so it sees rows inserted earlier in that transaction.
                // ADO.NET also refuses to run a command on a connection with a pending local
                // transaction unless this is set.
                cmd.Transaction = connection_.Transaction;

                cmd.CommandText = "SELECT [id] FROM [enderecos] WHERE [entclasse_id] = @pentclasse_id AND [entidade] = @pentidade AND [endereco] = @pendereco";
                cmd.Parameters.AddWithValue("@pentclasse_id", objT.entclasse_id);
                cmd.Parameters.AddWithValue("@pentidade", objT.entidade);
                cmd.Parameters.AddWithValue("@pendereco", objT.endereco);

                // The assignment inside the comparison stores the found id on objT and then tests
                // it. Example: a matching row with id 42 sets objT.id to 42 and IsNew to false, so
                // Update runs against id 42. Because the match is on the three fields, changing
                // any of them on a loaded object points the lookup away from its old row: Save
                // then updates whichever row matches the new values, or inserts when none does and
                // toInt gives 0 or less.
                objT.IsNew = ((objT.id = GlobalHelper.toInt(cmd.ExecuteScalar())) <= 0);
            }

            if (objT.IsNew)
                objT.Insert(connection_);
            else
                objT.Update(connection_);
        }

        /// <summary>
        /// Inserts a new row and reads its identity back in the same round trip. It does not check
        /// for an existing matching row; Save does that before calling it.
        /// </summary>
        public static void Insert(this Endereco objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                // Construir query
                cmd.CommandText = "INSERT INTO [enderecos] ([entclasse_id], [entidade], [entidade_id], [endereco], [predef], [rua], [porta], [andar], [morada], [codpostal], [localidade], [freguesia], [distrito], [pais], [zona], [armazem_id], [tipo_id]) VALUES (@pentclasse_id, @pentidade, @pentidade_id, @pendereco, @ppredef, @prua, @pporta, @pandar, @pmorada, @pcodpostal, @plocalidade, @pfreguesia, @pdistrito, @ppais, @pzona, @parmazem_id, @ptipo_id) SELECT @@IDENTITY";
                // Every value goes through toDBValue before binding. No id is sent, because the
                // table generates it and it is read back below.
                cmd.Parameters.AddWithValue("@pentclasse_id", objT.entclasse_id.toDBValue());
                cmd.Parameters.AddWithValue("@pentidade", objT.entidade.toDBValue());
                cmd.Parameters.AddWithValue("@pentidade_id", objT.entidade_id.toDBValue());
                cmd.Parameters.AddWithValue("@pendereco", objT.endereco.toDBValue());
                cmd.Parameters.AddWithValue("@ppredef", objT.predef.toDBValue());
                cmd.Parameters.AddWithValue("@prua", objT.rua.toDBValue());
                cmd.Parameters.AddWithValue("@pporta", objT.porta.toDBValue());
                cmd.Parameters.AddWithValue("@pandar", objT.andar.toDBValue());
                cmd.Parameters.AddWithValue("@pmorada", objT.morada.toDBValue());
                cmd.Parameters.AddWithValue("@pcodpostal", objT.codpostal.toDBValue());
                cmd.Parameters.AddWithValue("@plocalidade", objT.localidade.toDBValue());
                cmd.Parameters.AddWithValue("@pfreguesia", objT.freguesia.toDBValue());
                cmd.Parameters.AddWithValue("@pdistrito", objT.distrito.toDBValue());
                cmd.Parameters.AddWithValue("@ppais", objT.pais.toDBValue());
                cmd.Parameters.AddWithValue("@pzona", objT.zona.toDBValue());
                cmd.Parameters.AddWithValue("@parmazem_id", objT.armazem_id.toDBValue());
                cmd.Parameters.AddWithValue("@ptipo_id", objT.tipo_id.toDBValue());

                // The trailing SELECT @@IDENTITY makes ExecuteScalar return the identity value
                // generated in this session. SQL Server types that value as numeric, so it is
                // converted with GlobalHelper.toInt.
                objT.id = GlobalHelper.toInt(cmd.ExecuteScalar());
                // The object now mirrors the stored row, with the same flags the readers set.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Overwrites every column of the row whose id equals objT.id and leaves IsNew unchanged.
        /// If no row has that id, ExecuteNonQuery affects nothing and no error is raised here.
        /// </summary>
        public static void Update(this Endereco objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                // Construir query
                cmd.CommandText = "UPDATE [enderecos] SET [entclasse_id] = @pentclasse_id, [entidade] = @pentidade, [entidade_id] = @pentidade_id, [endereco] = @pendereco, [predef] = @ppredef, [rua] = @prua, [porta] = @pporta, [andar] = @pandar, [morada] = @pmorada, [codpostal] = @pcodpostal, [localidade] = @plocalidade, [freguesia] = @pfreguesia, [distrito] = @pdistrito, [pais] = @ppais, [zona] = @pzona, [armazem_id] = @parmazem_id, [tipo_id] = @ptipo_id WHERE [id] = @pid";
                // The id appears only in the WHERE clause, so it chooses the row but is never
                // itself rewritten.
                cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cmd.Parameters.AddWithValue("@pentclasse_id", objT.entclasse_id.toDBValue());
                cmd.Parameters.AddWithValue("@pentidade", objT.entidade.toDBValue());
                cmd.Parameters.AddWithValue("@pentidade_id", objT.entidade_id.toDBValue());
                cmd.Parameters.AddWithValue("@pendereco", objT.endereco.toDBValue());
                cmd.Parameters.AddWithValue("@ppredef", objT.predef.toDBValue());
                cmd.Parameters.AddWithValue("@prua", objT.rua.toDBValue());
                cmd.Parameters.AddWithValue("@pporta", objT.porta.toDBValue());
                cmd.Parameters.AddWithValue("@pandar", objT.andar.toDBValue());
                cmd.Parameters.AddWithValue("@pmorada", objT.morada.toDBValue());
                cmd.Parameters.AddWithValue("@pcodpostal", objT.codpostal.toDBValue());
                cmd.Parameters.AddWithValue("@plocalidade", objT.localidade.toDBValue());
                cmd.Parameters.AddWithValue("@pfreguesia", objT.freguesia.toDBValue());
                cmd.Parameters.AddWithValue("@pdistrito", objT.distrito.toDBValue());
                cmd.Parameters.AddWithValue("@ppais", objT.pais.toDBValue());
                cmd.Parameters.AddWithValue("@pzona", objT.zona.toDBValue());
                cmd.Parameters.AddWithValue("@parmazem_id", objT.armazem_id.toDBValue());
                cmd.Parameters.AddWithValue("@ptipo_id", objT.tipo_id.toDBValue());

                // The affected-row count is discarded, so the flags below are set whether or not a
                // row was updated.
                cmd.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Deletes by objT.id alone and skips the HasErrors check, so an object with invalid fields
        /// can still be removed.
        /// </summary>
        public static void Delete(this Endereco objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                // Construir query
                cmd.CommandText = "DELETE FROM [enderecos] WHERE [id] = @pid";
                // Unlike in Update, the id is bound directly, without toDBValue.
                cmd.Parameters.AddWithValue("@pid", objT.id);

                cmd.ExecuteNonQuery();
                // IsEditMode false marks the object as no longer backed by a row. Its id and
                // fields are kept, and IsNew is not changed.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Loads rows of the whole table, optionally narrowed by SQL fragments. where_ and order_
        /// are appended verbatim after a space, so each must carry its own keyword: where_ "WHERE
        /// [predef] = 1" and order_ "ORDER BY [id]" give "... FROM [enderecos] WHERE [predef] = 1
        /// ORDER BY [id]".
        /// </summary>
        public static List<Endereco> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<Endereco> lstT = new List<Endereco>();
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;

                    // Construir query
                    cmd.CommandText = "SELECT [id], [entclasse_id], [entidade], [entidade_id], [endereco], [predef], [rua], [porta], [andar], [morada], [codpostal], [localidade], [freguesia], [distrito], [pais], [zona], [armazem_id], [tipo_id] FROM [enderecos]";

                    // IsNullOrEmpty, not IsNullOrWhiteSpace, is used here, so a whitespace-only
                    // fragment is still appended and adds only spaces to the query.
                    if (!string.IsNullOrEmpty(where_))
                        cmd.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_))
                        cmd.CommandText += " " + order_;

                    // Ler dados na base de dados e construir objecto C#
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // With no rows the loop is skipped and an empty list, not null, is
                        // returned.
                        if (reader != null && reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                // Each row becomes a separate base Endereco, not a generic T, so
                                // callers get only the base type.
                                var obj = new Endereco();
                                obj.id = (reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id")));
                                // Strings are read with GetString after an IsDBNull check, so NULL
                                // becomes an empty string. GetString does not convert, so these
                                // columns must be character types.
                                obj.entclasse_id = (reader.IsDBNull(reader.GetOrdinal("entclasse_id")) ? "" : reader.GetString(reader.GetOrdinal("entclasse_id")));
                                obj.entidade = (reader.IsDBNull(reader.GetOrdinal("entidade")) ? "" : reader.GetString(reader.GetOrdinal("entidade")));
                                obj.entidade_id = (reader.IsDBNull(reader.GetOrdinal("entidade_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("entidade_id")));
                                obj.endereco = (reader.IsDBNull(reader.GetOrdinal("endereco")) ? "" : reader.GetString(reader.GetOrdinal("endereco")));
                                obj.predef = !reader.IsDBNull(reader.GetOrdinal("predef")) && reader.GetBoolean(reader.GetOrdinal("predef"));
                                obj.rua = (reader.IsDBNull(reader.GetOrdinal("rua")) ? "" : reader.GetString(reader.GetOrdinal("rua")));
                                obj.porta = (reader.IsDBNull(reader.GetOrdinal("porta")) ? "" : reader.GetString(reader.GetOrdinal("porta")));
                                obj.andar = (reader.IsDBNull(reader.GetOrdinal("andar")) ? "" : reader.GetString(reader.GetOrdinal("andar")));
                                obj.morada = (reader.IsDBNull(reader.GetOrdinal("morada")) ? "" : reader.GetString(reader.GetOrdinal("morada")));
                                obj.codpostal = (reader.IsDBNull(reader.GetOrdinal("codpostal")) ? "" : reader.GetString(reader.GetOrdinal("codpostal")));
                                obj.localidade = (reader.IsDBNull(reader.GetOrdinal("localidade")) ? "" : reader.GetString(reader.GetOrdinal("localidade")));
                                obj.freguesia = (reader.IsDBNull(reader.GetOrdinal("freguesia")) ? "" : reader.GetString(reader.GetOrdinal("freguesia")));
                                obj.distrito = (reader.IsDBNull(reader.GetOrdinal("distrito")) ? "" : reader.GetString(reader.GetOrdinal("distrito")));
                                obj.pais = (reader.IsDBNull(reader.GetOrdinal("pais")) ? "" : reader.GetString(reader.GetOrdinal("pais")));
                                obj.zona = (reader.IsDBNull(reader.GetOrdinal("zona")) ? "" : reader.GetString(reader.GetOrdinal("zona")));
                                obj.armazem_id = (reader.IsDBNull(reader.GetOrdinal("armazem_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("armazem_id")));
                                obj.tipo_id = (reader.IsDBNull(reader.GetOrdinal("tipo_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("tipo_id")));
                                obj.IsNew = false;
                                obj.IsEditMode = true;
                                obj.HasChanges = false;
                                lstT.Add(obj);
                            }
                        }
                    }
                }
            }
            return lstT;
        }

        /// <summary>
        /// Returns every address of one entity with the same filter and ORDER BY as the
        /// three-argument Get, so the first element is the row that Get would return.
        /// </summary>
        public static List<Endereco> GetListEnderecos(string connectionString_, string entclasse_id_, string entidade_)
        {
            // Blank arguments return null, while a valid lookup with no rows returns an empty
            // list, so callers must handle both results.
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(entclasse_id_) || string.IsNullOrWhiteSpace(entidade_)) return null;
            List<Endereco> lstEnderecos = new List<Endereco>();
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;

                    // Construir query
                    cmd.CommandText = "SELECT [id], [entidade_id], [entclasse_id], [entidade], [endereco], [predef], [rua], [porta], [andar], [morada], [codpostal], [localidade], [freguesia], [distrito], [pais], [zona], [armazem_id], [tipo_id] FROM [enderecos] WHERE [entclasse_id] = @pentclasse_id AND [entidade] = @pentidade ORDER BY [predef] DESC,[id] DESC";
                    cmd.Parameters.AddWithValue("@pentclasse_id", entclasse_id_);
                    cmd.Parameters.AddWithValue("@pentidade", entidade_);

                    // Ler dados na base de dados e construir objecto C#
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Unlike the Get overloads, which reuse one object, each row read here
                        // adds a new object to the list.
                        if (reader != null && reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                Endereco obj = new Endereco();
                                obj.id = (reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id")));
                                obj.entclasse_id = (reader.IsDBNull(reader.GetOrdinal("entclasse_id")) ? "" : reader.GetString(reader.GetOrdinal("entclasse_id")));
                                obj.entidade = (reader.IsDBNull(reader.GetOrdinal("entidade")) ? "" : reader.GetString(reader.GetOrdinal("entidade")));
                                obj.entidade_id = (reader.IsDBNull(reader.GetOrdinal("entidade_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("entidade_id")));
                                obj.endereco = (reader.IsDBNull(reader.GetOrdinal("endereco")) ? "" : reader.GetString(reader.GetOrdinal("endereco")));
                                obj.predef = !reader.IsDBNull(reader.GetOrdinal("predef")) && reader.GetBoolean(reader.GetOrdinal("predef"));
                                obj.rua = (reader.IsDBNull(reader.GetOrdinal("rua")) ? "" : reader.GetString(reader.GetOrdinal("rua")));
                                obj.porta = (reader.IsDBNull(reader.GetOrdinal("porta")) ? "" : reader.GetString(reader.GetOrdinal("porta")));
                                obj.andar = (reader.IsDBNull(reader.GetOrdinal("andar")) ? "" : reader.GetString(reader.GetOrdinal("andar")));
                                obj.morada = (reader.IsDBNull(reader.GetOrdinal("morada")) ? "" : reader.GetString(reader.GetOrdinal("morada")));
                                obj.codpostal = (reader.IsDBNull(reader.GetOrdinal("codpostal")) ? "" : reader.GetString(reader.GetOrdinal("codpostal")));
                                obj.localidade = (reader.IsDBNull(reader.GetOrdinal("localidade")) ? "" : reader.GetString(reader.GetOrdinal("localidade")));
                                obj.freguesia = (reader.IsDBNull(reader.GetOrdinal("freguesia")) ? "" : reader.GetString(reader.GetOrdinal("freguesia")));
                                obj.distrito = (reader.IsDBNull(reader.GetOrdinal("distrito")) ? "" : reader.GetString(reader.GetOrdinal("distrito")));
                                obj.pais = (reader.IsDBNull(reader.GetOrdinal("pais")) ? "" : reader.GetString(reader.GetOrdinal("pais")));
                                obj.zona = (reader.IsDBNull(reader.GetOrdinal("zona")) ? "" : reader.GetString(reader.GetOrdinal("zona")));
                                obj.armazem_id = (reader.IsDBNull(reader.GetOrdinal("armazem_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("armazem_id")));
                                obj.tipo_id = (reader.IsDBNull(reader.GetOrdinal("tipo_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("tipo_id")));

                                obj.IsNew = false;
                                obj.IsEditMode = true;
                                obj.HasChanges = false;
                                lstEnderecos.Add(obj);
                            }
                        }
                    }
                }
            }
            // Each element carries the same flags the other readers set and keeps its stored id,
            // so it can be passed straight to Update or Delete.
            return lstEnderecos;
        }

    }
}
