/*
 * Loads, checks and saves rows of the [contatos] table as Contato objects through ADO.NET
 * SqlClient commands. Reads (Get, GetList, both Exists overloads) each open and dispose their own
 * SqlConnection from a connection string. Writes (Save, Insert, Update, Delete) run on a
 * caller-supplied SqlConnectionTransaction, so several of them can share one transaction. Save
 * looks the contact up by entclasse_id, entidade and contato rather than by id, then chooses
 * Insert or Update. After each load or write, the object's IsNew, IsEditMode and HasChanges flags
 * are set to match its stored state.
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
    public static class ContatoService
    {
        /// <summary>
        /// Returns the stored contact for id_ when Get finds one, otherwise a freshly constructed T
        /// whose flags are whatever T's constructor leaves them.
        /// </summary>
        public static T New<T>(string connectionString_, int id_) where T : Contato, new()
        {
            T objT = Get<T>(connectionString_, id_);
            
            // Get returns null for a blank connection string, for an id of zero or less, and for
            // an id with no row, so all three cases end here.
            if (objT == null)
            {
                objT = new T();
            }
            
            return objT;
        }

        /// <summary>
        /// Builds a T from the row whose [id] equals id_, or returns null when there is no such row
        /// or the arguments are rejected.
        /// </summary>
        public static T Get<T>(string connectionString_, int id_) where T : Contato, new()
        {
            // Rejects bad input before any connection is opened. For example, id_ = 0 or a
            // whitespace-only connection string returns null with no database call.
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0)
            {
                return null;
            }

            T objT = null;

            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [entclasse_id], [entidade], [entidade_id], [endereco_id]," +
                        " [contatotipo_id], [nomecontato], [contato], [cargo], [predef] FROM [contatos] WHERE" +
                        " [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // The object is created only when rows exist, so a missing id leaves objT
                        // null rather than an empty instance.
                        if (reader != null && reader.HasRows)
                        {
                            objT = new T();
                            
                            // Each row read overwrites every field of the same objT, so if several
                            // rows came back, the last one read would be kept.
                            while (reader.Read())
                            {
                                // Integer columns map DBNull to 0, so a stored NULL and a stored 0
                                // look the same to callers.
                                objT.id = (reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id")));
                                // String columns go through GlobalHelper.toString here, while
                                // GetList reads the same columns with GetString and maps DBNull to
                                // "".
                                objT.entclasse_id = GlobalHelper.toString(reader["entclasse_id"]);
                                objT.entidade = GlobalHelper.toString(reader["entidade"]);
                                objT.entidade_id = (reader.IsDBNull(reader.GetOrdinal("entidade_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("entidade_id")));
                                objT.endereco_id = (reader.IsDBNull(reader.GetOrdinal("endereco_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("endereco_id")));
                                objT.contatotipo_id = (reader.IsDBNull(reader.GetOrdinal("contatotipo_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("contatotipo_id")));
                                objT.nomecontato = GlobalHelper.toString(reader["nomecontato"]);
                                objT.contato = GlobalHelper.toString(reader["contato"]);
                                objT.cargo = GlobalHelper.toString(reader["cargo"]);
                                // Null-safe boolean: a NULL predef becomes false, and GetBoolean
                                // is only reached when the value is present.
                                objT.predef = (!reader.IsDBNull(reader.GetOrdinal("predef")) && reader.GetBoolean(reader.GetOrdinal("predef")));

                                // Marks the object as an existing, unmodified record loaded from
                                // the database.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                            }
                        }
                    }
                }
            }

            return objT;
        }

        /// <summary>
        /// Returns the [id] of the row with this id, converted by toInt. ExecuteScalar gives null
        /// when no row matches, so the result for a missing id depends on toInt.
        /// </summary>
        public static int Exists(string connectionString_, int id_)
        {
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id] FROM [contatos] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);
                    
                    return command.ExecuteScalar().toInt();
                }
            }
        }

        /// <summary>
        /// Looks the contact up by entclasse_id, entidade and contato, ignoring contato_.id. If
        /// several rows match, ExecuteScalar returns the id from the first row the server returns.
        /// </summary>
        public static int Exists(string connectionString_, Contato contato_)
        {
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id] FROM [contatos] WHERE [entclasse_id] =" +
                        " @pentclasse_id AND [entidade] = @pentidade AND [contato] = @pcontato";
                    command.Parameters.AddWithValue("@pentclasse_id", contato_.entclasse_id);
                    command.Parameters.AddWithValue("@pentidade", contato_.entidade);
                    command.Parameters.AddWithValue("@pcontato", contato_.contato);

                    return command.ExecuteScalar().toInt();
                }
            }
        }
        
        /// <summary>
        /// Same lookup as the Contato overload of Exists, but on the shared connection and inside
        /// its transaction. This lets Save see rows inserted earlier in the same uncommitted
        /// transaction.
        /// </summary>
        internal static int ExistsInTransaction(SqlConnectionTransaction connection_, Contato contato_)
        {
            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                // SqlClient rejects a command that has no Transaction when its connection has a
                // pending local transaction, so every command on connection_ sets both properties.
                command.Transaction = connection_.Transaction;
                command.CommandText = "SELECT [id] FROM [contatos] WHERE [entclasse_id] =" +
                    " @pentclasse_id AND [entidade] = @pentidade AND [contato] = @pcontato";
                command.Parameters.AddWithValue("@pentclasse_id", contato_.entclasse_id);
                command.Parameters.AddWithValue("@pentidade", contato_.entidade);
                command.Parameters.AddWithValue("@pcontato", contato_.contato);

                return command.ExecuteScalar().toInt();
            }
        }

        /// <summary>
        /// Upserts by natural key. The contact is matched on entclasse_id, entidade and contato
        /// inside the transaction, then inserted or updated. Committing or rolling back is left to
        /// the owner of connection_.
        /// </summary>
        public static void Save(this Contato objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            // Overwrites objT.id with the matched row's id before choosing the path. For example,
            // an object holding id 7 whose key matches row 12 gets id 12 and updates row 12. With
            // no match, the id becomes whatever toInt returns, and a value of zero or less sends
            // it to Insert.
            objT.IsNew = ((objT.id = ExistsInTransaction(connection_, objT)) <= 0);
            
            if (objT.IsNew)
            {
                objT.Insert(connection_);
            }
            else
            {
                objT.Update(connection_);
            }
        }

        /// <summary>
        /// Inserts all columns except [id] and stores the new identity in objT.id. It can also be
        /// called directly, which skips the natural-key check that Save performs.
        /// </summary>
        public static void Insert(this Contato objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                // The trailing SELECT @@IDENTITY runs in the same batch, so ExecuteScalar returns
                // the last identity value generated in this session.
                command.CommandText = "INSERT INTO [contatos] ([entclasse_id], [entidade], [entidade_id], [endereco_id], [contatotipo_id]," +
                    " [nomecontato], [contato], [cargo], [predef]) VALUES (@pentclasse_id, @pentidade, @pentidade_id, @pendereco_id," +
                    " @pcontatotipo_id, @pnomecontato, @pcontato, @pcargo, @ppredef) SELECT @@IDENTITY";
                command.Parameters.AddWithValue("@pentclasse_id", objT.entclasse_id.toDBValue());
                command.Parameters.AddWithValue("@pentidade", objT.entidade.toDBValue());
                command.Parameters.AddWithValue("@pentidade_id", objT.entidade_id.toDBValue());
                command.Parameters.AddWithValue("@pendereco_id", objT.endereco_id.toDBValue());
                command.Parameters.AddWithValue("@pcontatotipo_id", objT.contatotipo_id.toDBValue());
                command.Parameters.AddWithValue("@pnomecontato", objT.nomecontato.toDBValue());
                command.Parameters.AddWithValue("@pcontato", objT.contato.toDBValue());
                command.Parameters.AddWithValue("@pcargo", objT.cargo.toDBValue());
                command.Parameters.AddWithValue("@ppredef", objT.predef.toDBValue());
                // After this point the object counts as stored: IsNew is cleared, and later saves
                // go through Update.
                objT.id = command.ExecuteScalar().toInt();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Writes every column to the row whose [id] equals objT.id. The row is chosen by id alone,
        /// so objT.id must already be set, which Save does before calling this.
        /// </summary>
        public static void Update(this Contato objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "UPDATE [contatos] SET [entclasse_id] = @pentclasse_id, [entidade] = @pentidade," +
                    " [entidade_id] = @pentidade_id, [endereco_id] = @pendereco_id, [contatotipo_id] = @pcontatotipo_id," +
                    " [nomecontato] = @pnomecontato, [contato] = @pcontato, [cargo] = @pcargo, [predef] = @ppredef WHERE [id]" +
                    " = @pid";
                command.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                command.Parameters.AddWithValue("@pentclasse_id", objT.entclasse_id.toDBValue());
                command.Parameters.AddWithValue("@pentidade", objT.entidade.toDBValue());
                command.Parameters.AddWithValue("@pentidade_id", objT.entidade_id.toDBValue());
                command.Parameters.AddWithValue("@pendereco_id", objT.endereco_id.toDBValue());
                command.Parameters.AddWithValue("@pcontatotipo_id", objT.contatotipo_id.toDBValue());
                command.Parameters.AddWithValue("@pnomecontato", objT.nomecontato.toDBValue());
                command.Parameters.AddWithValue("@pcontato", objT.contato.toDBValue());
                command.Parameters.AddWithValue("@pcargo", objT.cargo.toDBValue());
                command.Parameters.AddWithValue("@ppredef", objT.predef.toDBValue());
                // The affected-row count is not read, so the flags below are set whether or not a
                // row with that id existed.
                command.ExecuteNonQuery();
                // IsNew is left unchanged; Save has already cleared it before reaching this path.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Deletes the row by objT.id without checking HasErrors. It clears IsEditMode and
        /// HasChanges but leaves id and IsNew as they were.
        /// </summary>
        public static void Delete(this Contato objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "DELETE FROM [contatos] WHERE [id] = @pid";
                // Unlike Insert and Update, the id is passed directly rather than through
                // toDBValue.
                command.Parameters.AddWithValue("@pid", objT.id);
                command.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Returns every matching contact as a base Contato, or null rather than an empty list when
        /// no rows come back.
        /// </summary>
        public static List<Contato> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<Contato> objTList = null;

            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [entclasse_id], [entidade], [entidade_id], [endereco_id]," +
                        " [contatotipo_id], [nomecontato], [contato], [cargo], [predef] FROM [contatos]";
                    
                    // where_ and order_ are appended verbatim after a single space, so each must
                    // carry its own keyword. For example, "WHERE [entidade_id] = 5" and "ORDER BY
                    // [nomecontato]" produce "... FROM [contatos] WHERE [entidade_id] = 5 ORDER BY
                    // [nomecontato]".
                    if (!string.IsNullOrEmpty(where_))
                    {
                        command.CommandText += " " + where_;
                    }
                    
                    if (!string.IsNullOrEmpty(order_))
                    {
                        command.CommandText += " " + order_;
                    }

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader != null && reader.HasRows)
                        {
                            objTList = new List<Contato>();
                        
                            while (reader.Read())
                            {
                                // Always builds the base Contato type, since this method, unlike
                                // Get, has no type parameter.
                                Contato objT = new Contato();
                                objT.id = (reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id")));
                                // GetString requires the column's value to be a string, and DBNull
                                // is turned into "" before that call is reached.
                                objT.entclasse_id = (reader.IsDBNull(reader.GetOrdinal("entclasse_id")) ? "" : reader.GetString(reader.GetOrdinal("entclasse_id")));
                                objT.entidade = (reader.IsDBNull(reader.GetOrdinal("entidade")) ? "" : reader.GetString(reader.GetOrdinal("entidade")));
                                objT.entidade_id = (reader.IsDBNull(reader.GetOrdinal("entidade_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("entidade_id")));
                                objT.endereco_id = (reader.IsDBNull(reader.GetOrdinal("endereco_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("endereco_id")));
                                objT.contatotipo_id = (reader.IsDBNull(reader.GetOrdinal("contatotipo_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("contatotipo_id")));
                                objT.nomecontato = (reader.IsDBNull(reader.GetOrdinal("nomecontato")) ? "" : reader.GetString(reader.GetOrdinal("nomecontato")));
                                objT.contato = (reader.IsDBNull(reader.GetOrdinal("contato")) ? "" : reader.GetString(reader.GetOrdinal("contato")));
                                objT.cargo = (reader.IsDBNull(reader.GetOrdinal("cargo")) ? "" : reader.GetString(reader.GetOrdinal("cargo")));
                                objT.predef = (!reader.IsDBNull(reader.GetOrdinal("predef")) && reader.GetBoolean(reader.GetOrdinal("predef")));

                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;

                                objTList.Add(objT);
                            }
                        }
                    }
                }
            }

            return objTList;
        }
    }
}
