/*
 * Reads and writes rows of the mpagmov table and maps them to MPagMov objects. Read methods (Get,
 * Exists, GetList, GetListFromCxMovimento) open and close their own connection from a connection
 * string. Write methods (Save, Insert, Update, Delete, SaveValores) run on the caller's
 * SqlConnectionTransaction, so the caller decides when the work commits. Save checks whether the
 * row exists and then calls Insert or Update. Each loaded or saved object gets its Descricao from
 * the meiospagamento table through GetMPagDescricao, and the list reads also fill ListaValores
 * through MPagMovValorService.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Holds no state; every method takes its connection or connection string as a parameter, and
    /// the write methods are extension methods on MPagMov.
    /// </summary>
    public static class MPagMovService
    {
        /// <summary>
        /// Never returns null. It returns the stored row when Get finds one; otherwise, including
        /// when the connection string is blank or id_ &lt;= 0, it returns a default-constructed T
        /// whose flags are left as the constructor sets them.
        /// </summary>
        public static T New<T>(string connectionString_, int id_) where T : MPagMov, new()
        {
            var objT = Get<T>(connectionString_, id_);
            if (objT == null)
                objT = new T();
            return objT;
        }

        /// <summary>
        /// Returns null without touching the database when the connection string is blank or id_
        /// &lt;= 0, and also when no row matches. It does not fill ListaValores; only the two list
        /// readers load child values.
        /// </summary>
        public static T Get<T>(string connectionString_, int id_) where T : MPagMov, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0)
                return null;
            T objT = null;
            using (var connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [ano], [origem], [origem_id], [mpag_cod], [valor], [trocovalor], [troconum], [observ] FROM [mpagmov] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);
                    using (var dataReader = command.ExecuteReader())
                    {
                        // T is created only when a row exists, which is how callers can tell "not
                        // found" (null) from "found".
                        if (dataReader != null && dataReader.HasRows)
                        {
                            objT = new T();
                            // Each row read overwrites the same object, so if more than one row
                            // were returned the last one would win.
                            while (dataReader.Read())
                            {
                                objT.id = dataReader.IsDBNull(dataReader.GetOrdinal("id")) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("id"));
                                objT.ano = GlobalHelper.toString(dataReader["ano"]);
                                objT.origem = GlobalHelper.toString(dataReader["origem"]);
                                objT.origem_id = dataReader.IsDBNull(dataReader.GetOrdinal("origem_id")) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("origem_id"));
                                objT.mpag_cod = GlobalHelper.toString(dataReader["mpag_cod"]);
                                // This must come after mpag_cod is assigned, because
                                // GetMPagDescricao looks up by that field. It opens its own second
                                // connection, so it can run while this reader is still open.
                                objT.Descricao = objT.GetMPagDescricao(connectionString_);
                                objT.valor = dataReader.IsDBNull(dataReader.GetOrdinal("valor")) ? 0.0M : dataReader.GetDecimal(dataReader.GetOrdinal("valor"));
                                objT.trocovalor = dataReader.IsDBNull(dataReader.GetOrdinal("trocovalor")) ? 0.0M : dataReader.GetDecimal(dataReader.GetOrdinal("trocovalor"));
                                objT.troconum = GlobalHelper.toString(dataReader["troconum"]);
                                objT.observ = GlobalHelper.toString(dataReader["observ"]);
                                // Marks the object as loaded from storage, in edit mode and with
                                // no pending changes, the same state Insert leaves behind.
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
        /// Unlike Get, this has no guard on a blank connection string or a non-positive id; the
        /// query simply runs. The result is true when COUNT(*) is at least 1.
        /// </summary>
        public static bool Exists(string connectionString_, int id_)
        {
            using (var connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT COUNT(*) FROM [mpagmov] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);
                    return GlobalHelper.toInt(command.ExecuteScalar()) > 0;
                }
            }
        }

        /// <summary>
        /// Acts as an upsert. The object's own IsNew flag is ignored and replaced by a fresh COUNT
        /// on its id inside the caller's transaction. An id that matches no row leads to Insert,
        /// and any match leads to Update.
        /// </summary>
        public static void Save(this MPagMov objT, SqlConnectionTransaction connection_)
        {
            // Validation runs before any database work. Insert and Update repeat the same check,
            // so calling them directly is validated too.
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (var command = new SqlCommand())
            {
                // Binding both the connection and the transaction keeps this existence check in
                // the same transaction as the write that follows.
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "SELECT COUNT(*) FROM [mpagmov] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.id);
                objT.IsNew = GlobalHelper.toInt(command.ExecuteScalar()) <= 0;
            }
            if (objT.IsNew)
                Insert(objT, connection_);
            else
                Update(objT, connection_);
        }

        public static void Insert(this MPagMov objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (var command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                // The INSERT and SELECT @@IDENTITY run as one batch, so ExecuteScalar returns the
                // last identity value produced in the session, and that value becomes the object's
                // id. The id column itself is not inserted.
                command.CommandText = "INSERT INTO [mpagmov] ([ano], [origem], [origem_id], [mpag_cod], [valor], [trocovalor], [troconum], [observ]) VALUES (@pano, @porigem, @porigem_id, @pmpag_cod, @pvalor, @ptrocovalor, @ptroconum, @pobserv) SELECT @@IDENTITY";
                command.Parameters.AddWithValue("@pano", GlobalHelper.toDBValue(objT.ano));
                command.Parameters.AddWithValue("@porigem", GlobalHelper.toDBValue(objT.origem));
                command.Parameters.AddWithValue("@porigem_id", GlobalHelper.toDBValue(objT.origem_id));
                command.Parameters.AddWithValue("@pmpag_cod", GlobalHelper.toDBValue(objT.mpag_cod));
                command.Parameters.AddWithValue("@pvalor", GlobalHelper.toDBValue(objT.valor));
                command.Parameters.AddWithValue("@ptrocovalor", GlobalHelper.toDBValue(objT.trocovalor));
                command.Parameters.AddWithValue("@ptroconum", GlobalHelper.toDBValue(objT.troconum));
                command.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT.observ));
                // After this line the object carries its new database id. SaveValores depends on
                // it to link child rows, so it must be called after this point.
                objT.id = GlobalHelper.toInt(command.ExecuteScalar());
                // The description lookup uses the wrapper's connection string on a separate
                // connection, outside the transaction. It reads only meiospagamento, not the row
                // just inserted.
                objT.Descricao = objT.GetMPagDescricao(connection_.ConnectionString);
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Rewrites every column except id for the row whose id matches. IsNew is left untouched,
        /// and the description is refreshed in case mpag_cod changed.
        /// </summary>
        public static void Update(this MPagMov objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (var command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "UPDATE [mpagmov] SET [ano] = @pano, [origem] = @porigem, [origem_id] = @porigem_id, [mpag_cod] = @pmpag_cod, [valor] = @pvalor, [trocovalor] = @ptrocovalor, [troconum] = @ptroconum, [observ] = @pobserv WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", GlobalHelper.toDBValue(objT.id));
                command.Parameters.AddWithValue("@pano", GlobalHelper.toDBValue(objT.ano));
                command.Parameters.AddWithValue("@porigem", GlobalHelper.toDBValue(objT.origem));
                command.Parameters.AddWithValue("@porigem_id", GlobalHelper.toDBValue(objT.origem_id));
                command.Parameters.AddWithValue("@pmpag_cod", GlobalHelper.toDBValue(objT.mpag_cod));
                command.Parameters.AddWithValue("@pvalor", GlobalHelper.toDBValue(objT.valor));
                command.Parameters.AddWithValue("@ptrocovalor", GlobalHelper.toDBValue(objT.trocovalor));
                command.Parameters.AddWithValue("@ptroconum", GlobalHelper.toDBValue(objT.troconum));
                command.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT.observ));
                command.ExecuteNonQuery();
                objT.Descricao = objT.GetMPagDescricao(connection_.ConnectionString);
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes only the mpagmov row with this id and runs no HasErrors check. The object keeps
        /// its id and field values, and only the edit and change flags are reset.
        /// </summary>
        public static void Delete(this MPagMov objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (var command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "DELETE FROM [mpagmov] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.id);
                command.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// where_ and order_ are appended as raw SQL, each after a single space, so they must
        /// include their keywords and any quoting. For example, "WHERE [origem] = 'CX'" and "ORDER
        /// BY [id]" produce "... FROM [mpagmov] WHERE [origem] = 'CX' ORDER BY [id]". Returns an
        /// empty list, never null, when nothing matches.
        /// </summary>
        public static List<MPagMov> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            var list = new List<MPagMov>();
            using (var connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [ano], [origem], [origem_id], [mpag_cod], [valor], [trocovalor], [troconum], [observ] FROM [mpagmov]";
                    if (!string.IsNullOrEmpty(where_))
                        command.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_))
                        command.CommandText += " " + order_;
                    using (var dataReader = command.ExecuteReader())
                    {
                        if (dataReader != null && dataReader.HasRows)
                        {
                            while (dataReader.Read())
                            {
                                var objT = new MPagMov();
                                objT.id = dataReader.IsDBNull(dataReader.GetOrdinal("id")) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("id"));
                                // Unlike Get, null text columns are mapped explicitly to "", and
                                // GetString requires these columns to be string-typed in the
                                // database.
                                objT.ano = dataReader.IsDBNull(dataReader.GetOrdinal("ano")) ? "" : dataReader.GetString(dataReader.GetOrdinal("ano"));
                                objT.origem = dataReader.IsDBNull(dataReader.GetOrdinal("origem")) ? "" : dataReader.GetString(dataReader.GetOrdinal("origem"));
                                objT.origem_id = dataReader.IsDBNull(dataReader.GetOrdinal("origem_id")) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("origem_id"));
                                objT.mpag_cod = dataReader.IsDBNull(dataReader.GetOrdinal("mpag_cod")) ? "" : dataReader.GetString(dataReader.GetOrdinal("mpag_cod"));
                                // Each row costs one extra connection and query for the
                                // description and another round of queries for its child values.
                                objT.Descricao = objT.GetMPagDescricao(connectionString_);
                                objT.valor = dataReader.IsDBNull(dataReader.GetOrdinal("valor")) ? 0.0M : dataReader.GetDecimal(dataReader.GetOrdinal("valor"));
                                objT.trocovalor = dataReader.IsDBNull(dataReader.GetOrdinal("trocovalor")) ? 0.0M : dataReader.GetDecimal(dataReader.GetOrdinal("trocovalor"));
                                objT.troconum = dataReader.IsDBNull(dataReader.GetOrdinal("troconum")) ? "" : dataReader.GetString(dataReader.GetOrdinal("troconum"));
                                objT.observ = dataReader.IsDBNull(dataReader.GetOrdinal("observ")) ? "" : dataReader.GetString(dataReader.GetOrdinal("observ"));
                                // Child values are matched on both the parent's ano and its id and
                                // are ordered by their own id. The ano value passes through
                                // GlobalHelper.plicas before it goes into the filter text.
                                objT.ListaValores = MPagMovValorService.GetList(connectionString_, "WHERE [ano]=" + GlobalHelper.plicas(objT.ano) + " AND [mpagmov_id]=" + GlobalHelper.toString(objT.id), "ORDER BY [id]");
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                                list.Add(objT);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the mpagmov rows with origem 'CX' whose origem_id equals the id of one cxmov
        /// row, the one with origem 'CX', the given tipo and cxsessao_id = cxmovimento_. TOP 1
        /// means only one cxmov row is used even if several match. If none matches, the subquery
        /// yields NULL, the equality is never true, and the list comes back empty.
        /// </summary>
        public static List<MPagMov> GetListFromCxMovimento(string connectionString_, int cxmovimento_, symeNex.Enumerators.CaixaMovimentoTipo tipo_)
        {
            var list = new List<MPagMov>();
            using (var connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [ano], [origem], [origem_id], [mpag_cod], [valor], [trocovalor], [troconum], [observ] FROM [mpagmov] WHERE [origem] = 'CX' AND [origem_id] = (SELECT TOP 1 [id] FROM [cxmov] WHERE [origem] = 'CX' AND [tipo] = @ptipo AND [cxsessao_id] = @pcxmovimneto)";
                    command.Parameters.AddWithValue("@pcxmovimneto", cxmovimento_);
                    // The enum is turned into text with GlobalHelper.toString, so the tipo column
                    // is compared with that string form.
                    command.Parameters.AddWithValue("@ptipo", GlobalHelper.toString(tipo_));
                    using (var dataReader = command.ExecuteReader())
                    {
                        if (dataReader != null && dataReader.HasRows)
                        {
                            while (dataReader.Read())
                            {
                                var objT = new MPagMov();
                                objT.id = dataReader.IsDBNull(dataReader.GetOrdinal("id")) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("id"));
                                objT.ano = dataReader.IsDBNull(dataReader.GetOrdinal("ano")) ? "" : dataReader.GetString(dataReader.GetOrdinal("ano"));
                                objT.origem = dataReader.IsDBNull(dataReader.GetOrdinal("origem")) ? "" : dataReader.GetString(dataReader.GetOrdinal("origem"));
                                objT.origem_id = dataReader.IsDBNull(dataReader.GetOrdinal("origem_id")) ? 0 : dataReader.GetInt32(dataReader.GetOrdinal("origem_id"));
                                objT.mpag_cod = dataReader.IsDBNull(dataReader.GetOrdinal("mpag_cod")) ? "" : dataReader.GetString(dataReader.GetOrdinal("mpag_cod"));
                                objT.Descricao = objT.GetMPagDescricao(connectionString_);
                                objT.valor = dataReader.IsDBNull(dataReader.GetOrdinal("valor")) ? 0.0M : dataReader.GetDecimal(dataReader.GetOrdinal("valor"));
                                objT.trocovalor = dataReader.IsDBNull(dataReader.GetOrdinal("trocovalor")) ? 0.0M : dataReader.GetDecimal(dataReader.GetOrdinal("trocovalor"));
                                objT.troconum = dataReader.IsDBNull(dataReader.GetOrdinal("troconum")) ? "" : dataReader.GetString(dataReader.GetOrdinal("troconum"));
                                objT.observ = dataReader.IsDBNull(dataReader.GetOrdinal("observ")) ? "" : dataReader.GetString(dataReader.GetOrdinal("observ"));
                                // The same child loading as GetList, so objects from both list
                                // methods have ListaValores filled.
                                objT.ListaValores = MPagMovValorService.GetList(connectionString_, "WHERE [ano]=" + GlobalHelper.plicas(objT.ano) + " AND [mpagmov_id]=" + GlobalHelper.toString(objT.id), "ORDER BY [id]");
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                                list.Add(objT);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Opens its own connection, which is why the readers can call it mid-read. ExecuteScalar
        /// takes the first column of the first row, and when no code matches it returns null, which
        /// is passed to GlobalHelper.toString.
        /// </summary>
        public static string GetMPagDescricao(this MPagMov objT, string connectionString_)
        {
            using (var connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [descricao] FROM [meiospagamento] WHERE [codigo] = @pmpag_cod";
                    command.Parameters.AddWithValue("@pmpag_cod", objT.mpag_cod);
                    return GlobalHelper.toString(command.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// A null ListaValores is skipped and an empty one does nothing. Each child is given the
        /// parent's current id and mpag_cod before it is saved in the same transaction, so this
        /// should follow Save or Insert on a new parent; otherwise the children are linked to
        /// whatever id the object held before.
        /// </summary>
        public static void SaveValores(this MPagMov objT_, SqlConnectionTransaction connection_)
        {
            if (objT_.ListaValores != null)
            {
                foreach (var objTc in objT_.ListaValores)
                {
                    objTc.mpagmov_id = objT_.id;
                    objTc.mpag_cod = objT_.mpag_cod;
                    MPagMovValorService.Save(objTc, connection_);
                }
            }
        }
    }
}
