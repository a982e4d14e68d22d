/*
 * Reads and writes rows of the obrasseccoes table, each identified by the pair obra_id and
 * seccao_id, and maps each row onto an ObraSeccao whose seccao property is filled through
 * SeccaoService.New. Get, GetList and Exists open their own connection from a connection string.
 * Save, Insert, Update and Delete run on a caller-supplied SqlConnectionTransaction, so several
 * writes can share one transaction. Save checks for a matching row inside that same transaction
 * and then calls Insert or Update. After each read or write, the object's IsNew, IsEditMode and
 * HasChanges flags are set to show whether a stored row matches it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using symeNex.Models;
using selneRix.Models;
using symeNex.Helpers;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Static helpers, several of them extension methods on ObraSeccao, for querying and changing
    /// obrasseccoes rows.
    /// </summary>
    public static class ObraSeccaoService
    {
        /// <summary>
        /// Returns the stored row when Get finds one, or else a new T with default values, so a
        /// non-null object comes back whenever no exception is thrown. For example, obra_id_ = 0
        /// makes Get return null without querying, and the caller gets new T().
        /// </summary>
        public static T New<T>(string connectionString_, Int32 obra_id_, Int32 seccao_id_) where T : ObraSeccao, new()
        {
            T objT = Get<T>(connectionString_, obra_id_, seccao_id_);
            if (objT == null)
                objT = new T();
            return objT;
        }

        /// <summary>
        /// Returns null in three cases: a blank connection string, a non-positive obra_id_, or no
        /// matching row. seccao_id_ is not checked, so a value of zero or less is still sent to the
        /// query.
        /// </summary>
        public static T Get<T>(string connectionString_, Int32 obra_id_, Int32 seccao_id_) where T : ObraSeccao, new()
        {
            if (String.IsNullOrWhiteSpace(connectionString_) || obra_id_ <= 0)
                return null;

            T objT = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = connection;
                    cmd.CommandText = "SELECT [id], [obra_id], [seccao_id], [tarefa_id], [tempo], [valor], [inicio], [conclusao], [situacao], [situacaodt], [situacaouser], [situacaomot] FROM [obrasseccoes] WHERE [obra_id] = @pobra_id AND [seccao_id] = @pseccao_id";
                    cmd.Parameters.AddWithValue("@pobra_id", obra_id_);
                    cmd.Parameters.AddWithValue("@pseccao_id", seccao_id_);
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            // The object is created only once rows are known to exist, which is
                            // why zero rows leaves the result null.
                            objT = new T();
                            // If more than one row matches the pair, each pass overwrites the same
                            // object, so the last row read is the one returned.
                            while (dr.Read())
                            {
                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                objT.obra_id = dr.IsDBNull(dr.GetOrdinal("obra_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("obra_id"));
                                // The section is loaded by id through SeccaoService.New while this
                                // reader's connection is still open, not copied from a column.
                                objT.seccao = SeccaoService.New<Seccao>(connectionString_, dr["seccao_id"].toInt());
                                objT.tarefa_id = dr.IsDBNull(dr.GetOrdinal("tarefa_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("tarefa_id"));
                                objT.tempo = dr.IsDBNull(dr.GetOrdinal("tempo")) ? 0 : dr.GetInt64(dr.GetOrdinal("tempo"));
                                objT.valor = dr.IsDBNull(dr.GetOrdinal("valor")) ? 0.0m : dr.GetDecimal(dr.GetOrdinal("valor"));
                                objT.inicio = dr.IsDBNull(dr.GetOrdinal("inicio")) ? new DateTime?() : dr.GetDateTime(dr.GetOrdinal("inicio"));
                                objT.conclusao = dr.IsDBNull(dr.GetOrdinal("conclusao")) ? new DateTime?() : dr.GetDateTime(dr.GetOrdinal("conclusao"));
                                // The three text columns go through the toString helper, while
                                // GetList maps NULL to an empty string itself. Any change to NULL
                                // handling has to be made in both places.
                                objT.situacao = dr["situacao"].toString();
                                objT.situacaodt = dr.IsDBNull(dr.GetOrdinal("situacaodt")) ? new DateTime?() : dr.GetDateTime(dr.GetOrdinal("situacaodt"));
                                objT.situacaouser = dr["situacaouser"].toString();
                                objT.situacaomot = dr["situacaomot"].toString();
                                // The flags mark the object as persisted and unchanged, so a
                                // following Save should find the row and take the Update path.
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
        /// Opens its own connection and returns true when COUNT(*) for the pair, converted with
        /// toInt, is at least one. Unlike Get, it does not guard its arguments.
        /// </summary>
        public static bool Exists(string connectionString_, Int32 obra_id_, Int32 seccao_id_)
        {
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = connection;
                    cmd.CommandText = "SELECT COUNT(*) FROM [obrasseccoes] WHERE [obra_id] = @pobra_id AND [seccao_id] = @pseccao_id";
                    cmd.Parameters.AddWithValue("@pobra_id", obra_id_);
                    cmd.Parameters.AddWithValue("@pseccao_id", seccao_id_);
                    return cmd.ExecuteScalar().toInt() > 0;
                }
            }
        }

        /// <summary>
        /// Runs the same count as Exists, but on the shared connection and transaction. Because it
        /// runs in that transaction, it sees rows inserted earlier in the same transaction that are
        /// not yet committed.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, Int32 obra_id_, Int32 seccao_id_)
        {
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) FROM [obrasseccoes] WHERE [obra_id] = @pobra_id AND [seccao_id] = @pseccao_id";
                cmd.Parameters.AddWithValue("@pobra_id", obra_id_);
                cmd.Parameters.AddWithValue("@pseccao_id", seccao_id_);
                return cmd.ExecuteScalar().toInt() > 0;
            }
        }

        /// <summary>
        /// Throws before any database work when HasErrors is set, so an invalid object never
        /// reaches Insert or Update.
        /// </summary>
        public static void Save(this ObraSeccao objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            // IsNew is worked out again from the database rather than taken from the object. The
            // key uses seccao.id, so seccao must be set. For example, if a row for obra 5 and
            // seccao 3 already exists, this object is updated; otherwise it is inserted.
            objT.IsNew = !ExistsInTransaction(connection_, objT.obra_id, objT.seccao.id);
            if (objT.IsNew)
                objT.Insert(connection_);
            else
                objT.Update(connection_);
        }

        /// <summary>
        /// Inserts every column except id, which is left to the database. objT.id is not read back
        /// afterwards, so it keeps whatever value it had before the insert.
        /// </summary>
        public static void Insert(this ObraSeccao objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "INSERT INTO [obrasseccoes] ([obra_id], [seccao_id], [tarefa_id], [tempo], [valor], [inicio], [conclusao], [situacao], [situacaodt], [situacaouser], [situacaomot]) VALUES (@pobra_id, @pseccao_id, @ptarefa_id, @ptempo, @pvalor, @pinicio, @pconclusao, @psituacao, @psituacaodt, @psituacaouser, @psituacaomot)";
                // Each value is converted by the toDBValue or toDBDateTime helper before it is
                // bound. The DateTime? fields use toDBDateTime.
                cmd.Parameters.AddWithValue("@pobra_id", objT.obra_id.toDBValue());
                cmd.Parameters.AddWithValue("@pseccao_id", objT.seccao.id.toDBValue());
                cmd.Parameters.AddWithValue("@ptarefa_id", objT.tarefa_id.toDBValue());
                cmd.Parameters.AddWithValue("@ptempo", objT.tempo.toDBValue());
                cmd.Parameters.AddWithValue("@pvalor", objT.valor.toDBValue());
                cmd.Parameters.AddWithValue("@pinicio", objT.inicio.toDBDateTime());
                cmd.Parameters.AddWithValue("@pconclusao", objT.conclusao.toDBDateTime());
                cmd.Parameters.AddWithValue("@psituacao", objT.situacao.toDBValue());
                cmd.Parameters.AddWithValue("@psituacaodt", objT.situacaodt.toDBDateTime());
                cmd.Parameters.AddWithValue("@psituacaouser", objT.situacaouser.toDBValue());
                cmd.Parameters.AddWithValue("@psituacaomot", objT.situacaomot.toDBValue());
                cmd.ExecuteNonQuery();
                // After a successful insert, the object is marked as stored and unchanged,
                // matching what Get would produce for this row.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// The row is found by obra_id and seccao.id, and neither is in the SET list. If the
        /// object's seccao has been changed since it was loaded, the update targets the row with
        /// the new key, not the one originally read.
        /// </summary>
        public static void Update(this ObraSeccao objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "UPDATE [obrasseccoes] SET [tarefa_id] = @ptarefa_id, [tempo] = @ptempo, [valor] = @pvalor, [inicio] = @pinicio, [conclusao] = @pconclusao, [situacao] = @psituacao, [situacaodt] = @psituacaodt, [situacaouser] = @psituacaouser, [situacaomot] = @psituacaomot WHERE [obra_id] = @pobra_id AND [seccao_id] = @pseccao_id";
                cmd.Parameters.AddWithValue("@pobra_id", objT.obra_id.toDBValue());
                cmd.Parameters.AddWithValue("@pseccao_id", objT.seccao.id.toDBValue());
                cmd.Parameters.AddWithValue("@ptarefa_id", objT.tarefa_id.toDBValue());
                cmd.Parameters.AddWithValue("@ptempo", objT.tempo.toDBValue());
                cmd.Parameters.AddWithValue("@pvalor", objT.valor.toDBValue());
                cmd.Parameters.AddWithValue("@pinicio", objT.inicio.toDBDateTime());
                cmd.Parameters.AddWithValue("@pconclusao", objT.conclusao.toDBDateTime());
                cmd.Parameters.AddWithValue("@psituacao", objT.situacao.toDBValue());
                cmd.Parameters.AddWithValue("@psituacaodt", objT.situacaodt.toDBDateTime());
                cmd.Parameters.AddWithValue("@psituacaouser", objT.situacaouser.toDBValue());
                cmd.Parameters.AddWithValue("@psituacaomot", objT.situacaomot.toDBValue());
                cmd.ExecuteNonQuery();
                // IsNew is left untouched here. On the Save path it has already been set to false.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Only the key pair is needed, so HasErrors is not checked. The statement succeeds even
        /// when no row matches.
        /// </summary>
        public static void Delete(this ObraSeccao objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [obrasseccoes] WHERE [obra_id] = @pobra_id AND [seccao_id] = @pseccao_id";
                cmd.Parameters.AddWithValue("@pobra_id", objT.obra_id.toDBValue());
                cmd.Parameters.AddWithValue("@pseccao_id", objT.seccao.id.toDBValue());
                cmd.ExecuteNonQuery();
                // IsEditMode is cleared after the delete, but IsNew keeps its previous value.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// where_ and order_ are appended after a single space with no keywords added, so they must
        /// carry their own clauses. For example, where_ "WHERE [obra_id] = 7" and order_ "ORDER BY
        /// [seccao_id]" produce the base SELECT followed by " WHERE [obra_id] = 7 ORDER BY
        /// [seccao_id]".
        /// </summary>
        public static List<ObraSeccao> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            // The result stays null, not an empty list, when the query returns no rows, so callers
            // must check for null before iterating.
            List<ObraSeccao> listT = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = connection;
                    cmd.CommandText = "SELECT [id], [obra_id], [seccao_id], [tarefa_id], [tempo], [valor], [inicio], [conclusao], [situacao], [situacaodt], [situacaouser], [situacaomot] FROM [obrasseccoes]";
                    if (!String.IsNullOrEmpty(where_))
                        cmd.CommandText += " " + where_;
                    if (!String.IsNullOrEmpty(order_))
                        cmd.CommandText += " " + order_;

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            listT = new List<ObraSeccao>();
                            while (dr.Read())
                            {
                                // Each row gets its own ObraSeccao, and its seccao is fetched
                                // through SeccaoService.New. That is one SeccaoService.New call
                                // per row.
                                ObraSeccao objT = new ObraSeccao();
                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                objT.obra_id = dr.IsDBNull(dr.GetOrdinal("obra_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("obra_id"));
                                objT.seccao = SeccaoService.New<Seccao>(connectionString_, dr["seccao_id"].toInt());
                                objT.tarefa_id = dr.IsDBNull(dr.GetOrdinal("tarefa_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("tarefa_id"));
                                objT.tempo = dr.IsDBNull(dr.GetOrdinal("tempo")) ? 0 : dr.GetInt64(dr.GetOrdinal("tempo"));
                                objT.valor = dr.IsDBNull(dr.GetOrdinal("valor")) ? 0.0m : dr.GetDecimal(dr.GetOrdinal("valor"));
                                objT.inicio = dr.IsDBNull(dr.GetOrdinal("inicio")) ? new DateTime?() : dr.GetDateTime(dr.GetOrdinal("inicio"));
                                objT.conclusao = dr.IsDBNull(dr.GetOrdinal("conclusao")) ? new DateTime?() : dr.GetDateTime(dr.GetOrdinal("conclusao"));
                                // NULL text columns become an empty string here, unlike Get, which
                                // leaves that to the toString helper.
                                objT.situacao = dr.IsDBNull(dr.GetOrdinal("situacao")) ? "" : dr.GetString(dr.GetOrdinal("situacao"));
                                objT.situacaodt = dr.IsDBNull(dr.GetOrdinal("situacaodt")) ? new DateTime?() : dr.GetDateTime(dr.GetOrdinal("situacaodt"));
                                objT.situacaouser = dr.IsDBNull(dr.GetOrdinal("situacaouser")) ? "" : dr.GetString(dr.GetOrdinal("situacaouser"));
                                objT.situacaomot = dr.IsDBNull(dr.GetOrdinal("situacaomot")) ? "" : dr.GetString(dr.GetOrdinal("situacaomot"));
                                // Every listed object is flagged as persisted and unchanged, in
                                // the same way Get flags a single result.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                                listT.Add(objT);
                            }
                        }
                    }
                }
            }
            return listT;
        }
    }
}
