/*
 * Reads and writes rows of the meiospagamento table and maps them onto MeioPagamento objects. The
 * read methods Get, GetTrocoDefault, GetList and Exists by id each open their own short-lived
 * connection. Exists by code, Insert, Update and Delete run on the connection and transaction held
 * by a SqlConnectionTransaction, so several writes can share one transaction. Save is the write
 * entry point that routes a record to Insert or Update according to whether its codigo and moeda
 * pair is already stored. Loaded and inserted objects end with IsNew false, IsEditMode true and
 * HasChanges false; Update resets only the last two, and Delete clears IsEditMode.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using symeNex.Models;
using symeNex.Helpers;
using selneRix.Models;

namespace selneRix.Services.Sql
{
    public static class MeioPagamentoService
    {
        #region static instance methods

        /// <summary>
        /// Returns the stored record for id_ when one exists, otherwise a fresh T from its
        /// parameterless constructor, so the caller never gets null. A blank connection string or
        /// an id of zero or below makes Get return null without querying, so those inputs always
        /// yield a fresh instance.
        /// </summary>
        public static T New<T>(string connectionString_, int id_) where T : MeioPagamento, new()
        {
            T objT = Get<T>(connectionString_, id_);
            if (objT == null)
                objT = new T();

            return objT;
        }

        /// <summary>
        /// Same load-or-create rule keyed by codigo_ and moeda_. A blank moeda_ is turned into
        /// "EUR" inside Get, so New&lt;T&gt;(cs, "X", "") and New&lt;T&gt;(cs, "X", "EUR") look up
        /// the same row.
        /// </summary>
        public static T New<T>(string connectionString_, string codigo_, string moeda_) where T : MeioPagamento, new()
        {
            T objT = Get<T>(connectionString_, codigo_, moeda_);
            if (objT == null)
                objT = new T();

            return objT;
        }

        /// <summary>
        /// Loads one record by primary key and returns null when the inputs are rejected or no row
        /// matches. T only needs to derive from MeioPagamento, so callers can get a subclass filled
        /// with the base fields.
        /// </summary>
        public static T Get<T>(string connectionString_, int id_) where T : MeioPagamento, new()
        {
            // Guard clause: no connection is opened for these inputs, so an id of 0 or -1 returns
            // null at once.
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0)
                return null;

            T objT = null;

            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();

                using (SqlCommand comm = new SqlCommand())
                {
                    comm.Connection = conn;

                    // The column list is the same in every SELECT in this class; adding a column
                    // means changing each query and each mapping block together.
                    comm.CommandText = "SELECT [id], [codigo], [moeda], [descricao], [tipo], [cheque], [troco], [trocodocs], [caixa], [soma], [taxa], [iddocbanco], [icon], [ordem] FROM [meiospagamento] WHERE [id] = @pid";
                    comm.Parameters.AddWithValue("@pid", id_);

                    using (SqlDataReader reader = comm.ExecuteReader())
                    {
                        // The object is only created once rows are known to exist, which is what
                        // lets a no-match lookup return null instead of an empty record.
                        if (reader != null && reader.HasRows)
                        {
                            objT = new T();

                            // Each row read overwrites every field, so if more than one row
                            // matched, the object ends up holding the last row the reader
                            // returned.
                            while (reader.Read())
                            {
                                objT.Id = reader["id"].toInt();
                                objT.Codigo = reader["codigo"].toString();
                                objT.Moeda = reader["moeda"].toString();
                                objT.Descricao = reader["descricao"].toString();
                                objT.Tipo = reader["tipo"].toString();
                                objT.Cheque = reader["cheque"].toString();
                                objT.Troco = reader["troco"].toString();
                                objT.Trocodocs = reader["trocodocs"].toString();
                                // A NULL caixa is read as false rather than raising an error from
                                // GetBoolean.
                                objT.Caixa = !reader.IsDBNull(reader.GetOrdinal("caixa")) && reader.GetBoolean(reader.GetOrdinal("caixa"));
                                objT.Soma = reader["soma"].toString();
                                // A NULL taxa becomes 0.0m and a NULL ordem below becomes 0, so
                                // numeric fields always hold a value after loading.
                                objT.Taxa = reader.IsDBNull(reader.GetOrdinal("taxa")) ? 0.0m : reader.GetDecimal(reader.GetOrdinal("taxa"));
                                // The Identifica property is filled from the iddocbanco column,
                                // and Insert and Update write it back to that same column.
                                objT.Identifica = !reader.IsDBNull(reader.GetOrdinal("iddocbanco")) && reader.GetBoolean(reader.GetOrdinal("iddocbanco"));
                                objT.Icon = reader["icon"].toString();
                                objT.Ordem = reader.IsDBNull(reader.GetOrdinal("ordem")) ? 0 : reader.GetInt32(reader.GetOrdinal("ordem"));

                                // Marks the object as a stored record that has not been edited
                                // since it was read, the same state Insert leaves behind.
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
        /// Loads one record by its codigo and moeda pair, the same pair Save, Exists and Update use
        /// to identify a row. A blank codigo_ or connection string returns null without touching
        /// the database.
        /// </summary>
        public static T Get<T>(string connectionString_, string codigo_, string moeda_ = "EUR") where T : MeioPagamento, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(codigo_))
                return null;

            // Both the default argument and this line yield "EUR", so null, "" and "  " all query
            // for moeda = 'EUR'.
            moeda_ = string.IsNullOrWhiteSpace(moeda_) ? "EUR" : moeda_;

            T objT = null;

            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();

                using (SqlCommand comm = new SqlCommand())
                {
                    comm.Connection = conn;

                    comm.CommandText = "SELECT [id], [codigo], [moeda], [descricao], [tipo], [cheque], [troco], [trocodocs], [caixa], [soma], [taxa], [iddocbanco], [icon], [ordem] FROM [meiospagamento] WHERE [codigo] = @pcodigo AND [moeda] = @pmoeda";
                    comm.Parameters.AddWithValue("@pcodigo", codigo_);
                    comm.Parameters.AddWithValue("@pmoeda", moeda_);

                    using (SqlDataReader reader = comm.ExecuteReader())
                    {
                        if (reader != null && reader.HasRows)
                        {
                            objT = new T();

                            while (reader.Read())
                            {
                                objT.Id = reader["id"].toInt();
                                objT.Codigo = reader["codigo"].toString();
                                objT.Moeda = reader["moeda"].toString();
                                objT.Descricao = reader["descricao"].toString();
                                objT.Tipo = reader["tipo"].toString();
                                objT.Cheque = reader["cheque"].toString();
                                objT.Troco = reader["troco"].toString();
                                objT.Trocodocs = reader["trocodocs"].toString();
                                objT.Caixa = !reader.IsDBNull(reader.GetOrdinal("caixa")) && reader.GetBoolean(reader.GetOrdinal("caixa"));
                                objT.Soma = reader["soma"].toString();
                                objT.Taxa = reader.IsDBNull(reader.GetOrdinal("taxa")) ? 0.0m : reader.GetDecimal(reader.GetOrdinal("taxa"));
                                objT.Identifica = !reader.IsDBNull(reader.GetOrdinal("iddocbanco")) && reader.GetBoolean(reader.GetOrdinal("iddocbanco"));
                                objT.Icon = reader["icon"].toString();
                                objT.Ordem = reader.IsDBNull(reader.GetOrdinal("ordem")) ? 0 : reader.GetInt32(reader.GetOrdinal("ordem"));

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
        /// Picks one record in the given currency whose troco column is anything other than 'N' and
        /// returns null when none qualifies. A blank moeda_ is replaced by "EUR" as in Get.
        /// </summary>
        public static T GetTrocoDefault<T>(string connectionString_, string moeda_ = "EUR") where T : MeioPagamento, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_))
                return null;

            moeda_ = string.IsNullOrWhiteSpace(moeda_) ? "EUR" : moeda_;

            T objT = null;

            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();

                using (SqlCommand comm = new SqlCommand())
                {
                    comm.Connection = conn;

                    // Rows with a NULL troco are not matched, because comparing NULL with <> is
                    // never true. Ordering by troco and then id makes the pick deterministic: with
                    // rows (id 9, troco 'D') and (id 5, troco 'S'), 'D' sorts first under the
                    // column's collation, so id 9 is returned even though id 5 is lower.
                    comm.CommandText = "SELECT TOP 1 [id], [codigo], [moeda], [descricao], [tipo], [cheque], [troco], [trocodocs], [caixa], [soma], [taxa], [iddocbanco], [icon], [ordem] FROM [meiospagamento] WHERE [troco]<>'N' AND [moeda] = @pmoeda ORDER BY [troco], [id]";
                    comm.Parameters.AddWithValue("@pmoeda", moeda_);

                    using (SqlDataReader reader = comm.ExecuteReader())
                    {
                        if (reader != null && reader.HasRows)
                        {
                            objT = new T();

                            while (reader.Read())
                            {
                                objT.Id = reader["id"].toInt();
                                objT.Codigo = reader["codigo"].toString();
                                objT.Moeda = reader["moeda"].toString();
                                objT.Descricao = reader["descricao"].toString();
                                objT.Tipo = reader["tipo"].toString();
                                objT.Cheque = reader["cheque"].toString();
                                objT.Troco = reader["troco"].toString();
                                objT.Trocodocs = reader["trocodocs"].toString();
                                objT.Caixa = !reader.IsDBNull(reader.GetOrdinal("caixa")) && reader.GetBoolean(reader.GetOrdinal("caixa"));
                                objT.Soma = reader["soma"].toString();
                                objT.Taxa = reader.IsDBNull(reader.GetOrdinal("taxa")) ? 0.0m : reader.GetDecimal(reader.GetOrdinal("taxa"));
                                objT.Identifica = !reader.IsDBNull(reader.GetOrdinal("iddocbanco")) && reader.GetBoolean(reader.GetOrdinal("iddocbanco"));
                                objT.Icon = reader["icon"].toString();
                                objT.Ordem = reader.IsDBNull(reader.GetOrdinal("ordem")) ? 0 : reader.GetInt32(reader.GetOrdinal("ordem"));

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
        /// Counts rows with the given id and reports whether at least one exists.
        /// </summary>
        public static bool Exists(SqlConnectionTransaction connection_, int id_)
        {
            // Only the connection string is taken from connection_; this query runs on a separate
            // connection that is not enlisted in connection_'s transaction.
            using (SqlConnection conn = new SqlConnection(connection_.ConnectionString))
            {
                conn.Open();

                using (SqlCommand comm = new SqlCommand())
                {
                    comm.Connection = conn;

                    comm.CommandText = "SELECT COUNT(*) FROM [meiospagamento] WHERE [id] = @pid";
                    comm.Parameters.AddWithValue("@pid", id_);

                    return comm.ExecuteScalar().toInt() > 0;
                }
            }
        }

        /// <summary>
        /// Counts rows with the given codigo and moeda on connection_'s own connection and
        /// transaction. Because it shares the transaction, rows inserted earlier in that
        /// transaction are counted, which Save relies on when several records are saved in one
        /// batch.
        /// </summary>
        public static bool Exists(SqlConnectionTransaction connection_, string codigo_, string moeda_)
        {
            connection_.Open();

            using (SqlCommand comm = new SqlCommand())
            {
                comm.Connection = connection_.Connection;
                comm.Transaction = connection_.Transaction;

                comm.CommandText = "SELECT COUNT(*) FROM [meiospagamento] WHERE [codigo] = @pcodigo AND [moeda] = @pmoeda";
                comm.Parameters.AddWithValue("@pcodigo", codigo_);
                comm.Parameters.AddWithValue("@pmoeda", moeda_);

                return comm.ExecuteScalar().toInt() > 0;
            }
        }

        /// <summary>
        /// Validates the object, then inserts or updates it inside connection_'s transaction.
        /// Whatever IsNew held on entry is discarded and recomputed from the database, so a record
        /// loaded elsewhere with a codigo and moeda not yet stored is inserted, and a new object
        /// whose pair already exists updates that row.
        /// </summary>
        public static void Save(this MeioPagamento objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            // The key used here is codigo plus moeda, not Id. This matches the WHERE clause in
            // Update, so the Id on the object plays no part in choosing the path.
            objT.IsNew = !Exists(connection_, objT.Codigo, objT.Moeda);

            if (objT.IsNew)
                Insert(objT, connection_);
            else
                Update(objT, connection_);
        }

        /// <summary>
        /// Adds the record as a new row and copies the generated identity back into Id. HasErrors
        /// is checked first, so nothing is written for an object that fails validation, and the
        /// exception leaves connection_ and its transaction untouched.
        /// </summary>
        public static void Insert(this MeioPagamento objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();

            using (SqlCommand comm = new SqlCommand())
            {
                comm.Connection = connection_.Connection;
                comm.Transaction = connection_.Transaction;

                // The trailing SELECT @@IDENTITY makes the batch return the identity value
                // produced by the insert. ExecuteScalar reads the first column of the first row of
                // the first result set, and the INSERT itself produces none, so that value is what
                // comes back.
                comm.CommandText = "INSERT INTO [meiospagamento] ([codigo], [moeda], [descricao], [tipo], [cheque], [troco], [trocodocs], [caixa], [soma], [taxa], [iddocbanco], [icon], [ordem]) VALUES (@pcodigo, @pmoeda, @pdescricao, @ptipo, @pcheque, @ptroco, @ptrocodocs, @pcaixa, @psoma, @ptaxa, @piddocbanco, @picon, @pordem) SELECT @@IDENTITY";
                comm.Parameters.AddWithValue("@pcodigo", objT.Codigo.toDBValue());
                comm.Parameters.AddWithValue("@pmoeda", objT.Moeda.toDBValue());
                comm.Parameters.AddWithValue("@pdescricao", objT.Descricao.toDBValue());
                comm.Parameters.AddWithValue("@ptipo", objT.Tipo.toDBValue());
                comm.Parameters.AddWithValue("@pcheque", objT.Cheque.toDBValue());
                comm.Parameters.AddWithValue("@ptroco", objT.Troco.toDBValue());
                comm.Parameters.AddWithValue("@ptrocodocs", objT.Trocodocs.toDBValue());
                comm.Parameters.AddWithValue("@pcaixa", ((object)objT.Caixa).toDBValue());
                comm.Parameters.AddWithValue("@psoma", objT.Soma.toDBValue());
                comm.Parameters.AddWithValue("@ptaxa", ((object)objT.Taxa).toDBValue());
                comm.Parameters.AddWithValue("@piddocbanco", ((object)objT.Identifica).toDBValue());
                comm.Parameters.AddWithValue("@picon", objT.Icon.toDBValue());
                comm.Parameters.AddWithValue("@pordem", ((object)objT.Ordem).toDBValue());

                // Storing the new Id is what later lets Delete, which matches on id, remove this
                // same row.
                objT.Id = comm.ExecuteScalar().toInt();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Writes every descriptive column of the row identified by the object's codigo and moeda.
        /// The object's state flags are reset only after the statement has run, so a failing
        /// statement leaves HasChanges as it was.
        /// </summary>
        public static void Update(this MeioPagamento objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();

            using (SqlCommand comm = new SqlCommand())
            {
                comm.Connection = connection_.Connection;
                comm.Transaction = connection_.Transaction;

                // codigo and moeda select the row and are never changed by this statement. If no
                // row matches, ExecuteNonQuery affects zero rows, its result is not checked, and
                // the method returns normally.
                comm.CommandText = "UPDATE [meiospagamento] SET [descricao] = @pdescricao, [tipo] = @ptipo, [cheque] = @pcheque, [troco] = @ptroco, [trocodocs] = @ptrocodocs, [caixa] = @pcaixa, [soma] = @psoma, [taxa] = @ptaxa, [iddocbanco] = @piddocbanco, [icon] = @picon, [ordem] = @pordem WHERE [codigo] = @pcodigo AND [moeda] = @pmoeda";
                comm.Parameters.AddWithValue("@pid", ((object)objT.Id).toDBValue());
                comm.Parameters.AddWithValue("@pcodigo", objT.Codigo.toDBValue());
                comm.Parameters.AddWithValue("@pmoeda", objT.Moeda.toDBValue());
                comm.Parameters.AddWithValue("@pdescricao", objT.Descricao.toDBValue());
                comm.Parameters.AddWithValue("@ptipo", objT.Tipo.toDBValue());
                comm.Parameters.AddWithValue("@pcheque", objT.Cheque.toDBValue());
                comm.Parameters.AddWithValue("@ptroco", objT.Troco.toDBValue());
                comm.Parameters.AddWithValue("@ptrocodocs", objT.Trocodocs.toDBValue());
                comm.Parameters.AddWithValue("@pcaixa", ((object)objT.Caixa).toDBValue());
                comm.Parameters.AddWithValue("@psoma", objT.Soma.toDBValue());
                comm.Parameters.AddWithValue("@ptaxa", ((object)objT.Taxa).toDBValue());
                comm.Parameters.AddWithValue("@piddocbanco", ((object)objT.Identifica).toDBValue());
                comm.Parameters.AddWithValue("@picon", objT.Icon.toDBValue());
                comm.Parameters.AddWithValue("@pordem", ((object)objT.Ordem).toDBValue());

                comm.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes the row whose id equals the object's Id, using connection_'s transaction. The
        /// object itself keeps its fields and Id afterwards, with IsEditMode set to false and
        /// HasChanges cleared.
        /// </summary>
        public static void Delete(this MeioPagamento objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (SqlCommand comm = new SqlCommand())
            {
                comm.Connection = connection_.Connection;
                comm.Transaction = connection_.Transaction;

                // Unlike Update, the row is matched by id here, so an object must carry the Id
                // from a load or an Insert for this to remove anything.
                comm.CommandText = "DELETE FROM [meiospagamento] WHERE [id] = @pid";
                comm.Parameters.AddWithValue("@pid", objT.Id);

                comm.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Returns every matching row as a plain MeioPagamento rather than a generic T, and an
        /// empty list, never null, when nothing matches.
        /// </summary>
        public static List<MeioPagamento> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<MeioPagamento> list = new List<MeioPagamento>();

            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();

                using (SqlCommand comm = new SqlCommand())
                {
                    comm.Connection = conn;

                    comm.CommandText = "SELECT [id], [codigo], [moeda], [descricao], [tipo], [cheque], [troco], [trocodocs], [caixa], [soma], [taxa], [iddocbanco], [icon], [ordem] FROM [meiospagamento]";
                    // where_ and order_ are appended verbatim after a single space, so they must
                    // carry their own keywords, for example "WHERE [moeda] = 'EUR'" and "ORDER BY
                    // [ordem]". Passing them in the opposite order, or omitting the keyword,
                    // produces invalid SQL.
                    if (!string.IsNullOrEmpty(where_))
                        comm.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_))
                        comm.CommandText += " " + order_;

                    using (SqlDataReader reader = comm.ExecuteReader())
                    {
                        if (reader != null && reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                // A new object is built per row, so each list entry is
                                // independent, unlike the single-object loaders that reuse one
                                // instance across rows.
                                MeioPagamento MeioPagamento = new MeioPagamento();

                                MeioPagamento.Id = reader["id"].toInt();
                                // In this method NULL text columns are read as empty strings
                                // directly through the reader, instead of through the conversion
                                // helper the single-record loaders use.
                                MeioPagamento.Codigo = reader.IsDBNull(reader.GetOrdinal("codigo")) ? "" : reader.GetString(reader.GetOrdinal("codigo"));
                                MeioPagamento.Moeda = reader.IsDBNull(reader.GetOrdinal("moeda")) ? "" : reader.GetString(reader.GetOrdinal("moeda"));
                                MeioPagamento.Descricao = reader.IsDBNull(reader.GetOrdinal("descricao")) ? "" : reader.GetString(reader.GetOrdinal("descricao"));
                                MeioPagamento.Tipo = reader.IsDBNull(reader.GetOrdinal("tipo")) ? "" : reader.GetString(reader.GetOrdinal("tipo"));
                                MeioPagamento.Cheque = reader.IsDBNull(reader.GetOrdinal("cheque")) ? "" : reader.GetString(reader.GetOrdinal("cheque"));
                                MeioPagamento.Troco = reader.IsDBNull(reader.GetOrdinal("troco")) ? "" : reader.GetString(reader.GetOrdinal("troco"));
                                MeioPagamento.Trocodocs = reader.IsDBNull(reader.GetOrdinal("trocodocs")) ? "" : reader.GetString(reader.GetOrdinal("trocodocs"));
                                MeioPagamento.Caixa = !reader.IsDBNull(reader.GetOrdinal("caixa")) && reader.GetBoolean(reader.GetOrdinal("caixa"));
                                MeioPagamento.Soma = reader.IsDBNull(reader.GetOrdinal("soma")) ? "" : reader.GetString(reader.GetOrdinal("soma"));
                                MeioPagamento.Taxa = reader.IsDBNull(reader.GetOrdinal("taxa")) ? 0.0m : reader.GetDecimal(reader.GetOrdinal("taxa"));
                                MeioPagamento.Identifica = !reader.IsDBNull(reader.GetOrdinal("iddocbanco")) && reader.GetBoolean(reader.GetOrdinal("iddocbanco"));
                                MeioPagamento.Icon = reader.IsDBNull(reader.GetOrdinal("icon")) ? "" : reader.GetString(reader.GetOrdinal("icon"));
                                MeioPagamento.Ordem = reader.IsDBNull(reader.GetOrdinal("ordem")) ? 0 : reader.GetInt32(reader.GetOrdinal("ordem"));

                                MeioPagamento.IsNew = false;
                                MeioPagamento.IsEditMode = true;
                                MeioPagamento.HasChanges = false;

                                list.Add(MeioPagamento);
                            }
                        }
                    }
                }
            }

            // The connection and reader are already disposed by the using blocks at this point,
            // and the list holds fully materialised objects that stay usable afterwards.
            return list;
        }
        #endregion
    }
}
