/*
 * Loads, checks, saves, deletes and lists rows of the mpagmovvalores table as MPagMovValor
 * objects, with one static extension class over ADO.NET SQL Server commands. Reads open and close
 * their own SqlConnection from a connection string. Writes run on a caller-supplied
 * SqlConnectionTransaction, so several writes can share one transaction. Save asks the database
 * whether the id exists in that transaction and then calls Insert or Update. Every load path fills
 * the object's columns and sets IsNew false, IsEditMode true and HasChanges false, marking it as a
 * persisted, unmodified record.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using symeNex.Helpers;
using selneRix.Models;
using symeNex.Models;
using symeNex.Enumerators;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Classe que contém as operações com SELECT, UPDATE, DELETE para dados do Tipo MPagMovValor
    /// </summary>
    public static class MPagMovValorService
    {
        /// <summary>
        /// Carregar um MPagMovValor a partir da CHAVE PRIMÁRIA
        /// </summary>
        /// <param name="connectionString_">connection string com a string de conecção para SQL Server</param>
        /// <param name="id_">inteiro como valor da CHAVE PRIMÁRIA</param>
        public static T New<T>(string connectionString_, int id_) where T : MPagMovValor, new()
        {
            // Get returns null when the connection string is blank, when the id is zero or
            // negative, or when no row matches. In each of these cases a freshly constructed T is
            // returned instead, so the caller never receives null. For example, New<T>(cs, 0)
            // never touches the database and yields new T().
            var objT = Get<T>(connectionString_, id_);            
            if (objT == null)   // Caso queira-se criar um novo objeto se não encontrar um correspondente
            {
                objT = new T();
            }

            return objT;
        }
        /// <summary>
        /// Loads one row by primary key into a new T, or returns null when nothing is found.
        /// </summary>
        public static T Get<T>(string connectionString_, int id_) where T : MPagMovValor, new()
        {
            // Ids of 0 or below are rejected before any connection is opened, so unsaved objects
            // with the default id 0 are never queried.
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0)
                return null;

            T objT = null;

            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = @"SELECT [id], [ano], [mpagmov_id], [moedavalor_id], [mpag_cod], [desig], [numero], [data], [quant], [valor], [total] FROM [mpagmovvalores] WHERE [id] = @pid";

                    cmd.Parameters.AddWithValue("@pid", id_);

                    using (SqlDataReader sdr = cmd.ExecuteReader())
                    {
                        if (sdr != null && sdr.HasRows)
                        {
                            // The object is only created once the reader reports rows, so an empty
                            // result leaves objT null for the caller.
                            objT = new T();
                            // If several rows came back, each pass overwrites the same object and
                            // the last row's values remain.
                            while (sdr.Read())
                            {
                                objT.id = sdr.IsDBNull(sdr.GetOrdinal("id")) ? 0 : sdr.GetInt32(sdr.GetOrdinal("id"));
                                // The string columns here go through the toString helper, while
                                // GetList reads the same columns with an IsDBNull check and
                                // GetString.
                                objT.ano = sdr["ano"].toString();
                                objT.mpagmov_id = sdr.IsDBNull(sdr.GetOrdinal("mpagmov_id")) ? 0 : sdr.GetInt32(sdr.GetOrdinal("mpagmov_id"));
                                objT.moedavalor_id = sdr.IsDBNull(sdr.GetOrdinal("moedavalor_id")) ? 0 : sdr.GetInt32(sdr.GetOrdinal("moedavalor_id"));
                                objT.mpag_cod = sdr["mpag_cod"].toString();
                                objT.desig = sdr["desig"].toString();
                                objT.numero = sdr["numero"].toString();
                                // A NULL date becomes a null DateTime?, whereas NULL numbers below
                                // become 0 or 0.0m and are not told apart from stored zeros.
                                objT.data = sdr.IsDBNull(sdr.GetOrdinal("data")) ? null : (DateTime?)sdr.GetDateTime(sdr.GetOrdinal("data"));
                                objT.quant = sdr.IsDBNull(sdr.GetOrdinal("quant")) ? 0.0m : sdr.GetDecimal(sdr.GetOrdinal("quant"));
                                objT.valor = sdr.IsDBNull(sdr.GetOrdinal("valor")) ? 0.0m : sdr.GetDecimal(sdr.GetOrdinal("valor"));
                                objT.total = sdr.IsDBNull(sdr.GetOrdinal("total")) ? 0.0m : sdr.GetDecimal(sdr.GetOrdinal("total"));
                                // These flags mark the object as an existing record with no
                                // pending edits; Save does not trust IsNew and recomputes it.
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
        // Retorna True se encontrar um registo no SQL com um valor de CHAVE PRIMÁRIA = 'id_'
        public static bool Exists(string connectionString_, int id_)
        {
            // Uses its own connection outside any transaction, so it does not see rows inserted by
            // an uncommitted SqlConnectionTransaction. Unlike Get, there is no guard on a blank
            // connection string or a non-positive id.
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = @"SELECT COUNT(*) FROM [mpagmovvalores] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);

                    // COUNT(*) is converted with toInt, and any count above zero counts as found.
                    return cmd.ExecuteScalar().toInt() > 0;
                }
            }
        }
        

        // Cria ou atualiza um novo registo na tabela SQL com base no valor da propriedade 'IsNew'
        public static void Save(this MPagMovValor objT, SqlConnectionTransaction connection_)
        {
            // Validation runs before any database work, so an object with errors never reaches the
            // connection.
            if(objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            // The connection is opened here, and Insert and Update call Open again on the same
            // SqlConnectionTransaction.
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The existence check runs on the caller's connection and transaction, so rows
                // inserted earlier in the same transaction are counted.
                cmd.CommandText = @"SELECT COUNT(*) FROM [mpagmovvalores] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id);

                // IsNew is overwritten from the database, replacing whatever the caller set. For
                // example, id 0 gives count 0, so IsNew is true and Insert runs; an id already
                // present gives IsNew false and Update runs.
                objT.IsNew = cmd.ExecuteScalar().toInt() <= 0;
            }

            if (objT.IsNew)     // INSERT
            {
                objT.Insert(connection_);
            }
            else    // UPDATE
            {
                objT.Update(connection_);
            }
        }

        // INSERT INTO ..
        public static void Insert(this MPagMovValor objT, SqlConnectionTransaction connection_)
        {
            // Repeats the validation because Insert can be called directly without going through
            // Save.
            if(objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();

            using(SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The id column is left out of the column list, so the server assigns it. SELECT
                // @@IDENTITY runs in the same batch and returns the value just generated on this
                // connection.
                cmd.CommandText = @"INSERT INTO [mpagmovvalores] ([ano], [mpagmov_id], [moedavalor_id], [mpag_cod], [desig], [numero], [data], [quant], [valor], [total]) VALUES (@pano, @pmpagmov_id, @pmoedavalor_id, @pmpag_cod, @pdesig, @pnumero, @pdata, @pquant, @pvalor, @ptotal) SELECT @@IDENTITY";

                cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cmd.Parameters.AddWithValue("@pano", objT.ano.toDBValue());
                cmd.Parameters.AddWithValue("@pmpagmov_id", objT.mpagmov_id.toDBValue());
                cmd.Parameters.AddWithValue("@pmoedavalor_id", objT.moedavalor_id.toDBValue());
                cmd.Parameters.AddWithValue("@pmpag_cod", objT.mpag_cod.toDBValue());
                cmd.Parameters.AddWithValue("@pdesig", objT.desig.toDBValue());
                cmd.Parameters.AddWithValue("@pnumero", objT.numero.toDBValue());
                // The date goes through toDBDateTime, while every other field goes through
                // toDBValue.
                cmd.Parameters.AddWithValue("@pdata", objT.data.toDBDateTime());
                cmd.Parameters.AddWithValue("@pquant", objT.quant.toDBValue());
                cmd.Parameters.AddWithValue("@pvalor", objT.valor.toDBValue());
                cmd.Parameters.AddWithValue("@ptotal", objT.total.toDBValue());


                // ExecuteScalar returns the single value produced by SELECT @@IDENTITY. If the
                // server assigns 57, objT.id changes from its previous value, such as 0, to 57.
                objT.id = cmd.ExecuteScalar().toInt(); // @@IDENITY retorna o ID do que foi inserido no SQL Server
                // After the insert the object is in the same state as one loaded by Get: not new,
                // in edit mode, with no changes.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        // UPDATE [table] SET ...
        public static void Update(this MPagMovValor objT, SqlConnectionTransaction connection_)
        {
            if(objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // All ten non-key columns are overwritten from the object, and the row is matched
                // by id, so the id itself can never be changed through Update.
                cmd.CommandText = @"UPDATE [mpagmovvalores] SET [ano] = @pano, [mpagmov_id] = @pmpagmov_id, [moedavalor_id] = @pmoedavalor_id, [mpag_cod] = @pmpag_cod, [desig] = @pdesig, [numero] = @pnumero, [data] = @pdata, [quant] = @pquant, [valor] = @pvalor, [total] = @ptotal WHERE [id] = @pid";

                cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cmd.Parameters.AddWithValue("@pano", objT.ano.toDBValue());
                cmd.Parameters.AddWithValue("@pmpagmov_id", objT.mpagmov_id.toDBValue());
                cmd.Parameters.AddWithValue("@pmoedavalor_id", objT.moedavalor_id.toDBValue());
                cmd.Parameters.AddWithValue("@pmpag_cod", objT.mpag_cod.toDBValue());
                cmd.Parameters.AddWithValue("@pdesig", objT.desig.toDBValue());
                cmd.Parameters.AddWithValue("@pnumero", objT.numero.toDBValue());
                cmd.Parameters.AddWithValue("@pdata", objT.data.toDBDateTime());
                cmd.Parameters.AddWithValue("@pquant", objT.quant.toDBValue());
                cmd.Parameters.AddWithValue("@pvalor", objT.valor.toDBValue());
                cmd.Parameters.AddWithValue("@ptotal", objT.total.toDBValue());

                cmd.ExecuteNonQuery();
                // IsNew is left as it was; Save has already set it to false before calling here.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        // DELETE FROM [table] WHERE ...
        public static void Delete(this MPagMovValor objT, SqlConnectionTransaction connection_)
        {
            // There is no HasErrors check here, so an object with invalid fields can still be
            // deleted by its id.
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = @"DELETE FROM [mpagmovvalores] WHERE [id] = @pid";
                // The raw id is passed without toDBValue, unlike in Insert and Update.
                cmd.Parameters.AddWithValue("@pid", objT.id);
                cmd.ExecuteNonQuery();//Anula as propriedades
                // Only the flags change, and the id and field values stay on the object. A later
                // Save would find no row with that id and insert it again, receiving a new
                // identity value.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Criar uma lista de um determinado "MPagMovValor" que correspondem aos CLAUSULAS utilizadas como. O 'connectionString_' deve ser passada como argumento. Os parãmetros 'where_' e 'order_' são opcionais.
        /// </summary>
        /// <param name="connectionString_">connection string para SQL</param>
        /// <param name="where_">exemplo: "WHERE ID=2"</param>
        /// <param name="order_">exemplo: "ORDER BY id ASC"</param>
        /// <returns></returns>
        public static List<MPagMovValor> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            // Stays null when the query returns no rows, so callers get null rather than an empty
            // list.
            List<MPagMovValor> objTList = null;

            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = @"SELECT [id], [ano], [mpagmov_id], [moedavalor_id], [mpag_cod], [desig], [numero], [data], [quant], [valor], [total] FROM [mpagmovvalores]";

                    // where_ and order_ are appended verbatim after a space and must carry their
                    // own keywords. For example, where_ = "WHERE ID=2" and order_ = "ORDER BY id
                    // ASC" produce "... FROM [mpagmovvalores] WHERE ID=2 ORDER BY id ASC".
                    if (!string.IsNullOrEmpty(where_))
                        cmd.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_))
                        cmd.CommandText += " " + order_;

                    using (SqlDataReader sdr = cmd.ExecuteReader())
                    {
                        if (sdr != null && sdr.HasRows)
                        {
                            objTList = new List<MPagMovValor>();
                            while (sdr.Read())
                            {
                                // Always creates the base MPagMovValor type; unlike Get<T>, this
                                // method has no generic parameter.
                                MPagMovValor objT = new MPagMovValor();
                                objT.id = sdr.IsDBNull(sdr.GetOrdinal("id")) ? 0 : sdr.GetInt32(sdr.GetOrdinal("id"));
                                // A NULL string column becomes "" rather than null.
                                objT.ano = sdr.IsDBNull(sdr.GetOrdinal("ano")) ? "" : sdr.GetString(sdr.GetOrdinal("ano"));
                                objT.mpagmov_id = sdr.IsDBNull(sdr.GetOrdinal("mpagmov_id")) ? 0 : sdr.GetInt32(sdr.GetOrdinal("mpagmov_id"));
                                objT.moedavalor_id = sdr.IsDBNull(sdr.GetOrdinal("moedavalor_id")) ? 0 : sdr.GetInt32(sdr.GetOrdinal("moedavalor_id"));
                                objT.mpag_cod = sdr.IsDBNull(sdr.GetOrdinal("mpag_cod")) ? "" : sdr.GetString(sdr.GetOrdinal("mpag_cod"));
                                objT.desig = sdr.IsDBNull(sdr.GetOrdinal("desig")) ? "" : sdr.GetString(sdr.GetOrdinal("desig"));
                                objT.numero = sdr.IsDBNull(sdr.GetOrdinal("numero")) ? "" : sdr.GetString(sdr.GetOrdinal("numero"));
                                objT.data = sdr.IsDBNull(sdr.GetOrdinal("data")) ? null : (DateTime?)sdr.GetDateTime(sdr.GetOrdinal("data"));
                                objT.quant = sdr.IsDBNull(sdr.GetOrdinal("quant")) ? 0.0m : sdr.GetDecimal(sdr.GetOrdinal("quant"));
                                objT.valor = sdr.IsDBNull(sdr.GetOrdinal("valor")) ? 0.0m : sdr.GetDecimal(sdr.GetOrdinal("valor"));
                                objT.total = sdr.IsDBNull(sdr.GetOrdinal("total")) ? 0.0m : sdr.GetDecimal(sdr.GetOrdinal("total"));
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
        
        /// <summary>
        /// Collects the value rows linked to one cash session's movement of the given type. The
        /// chain goes from cxmov to mpagmov to mpagmovvalores.
        /// </summary>
        public static List<MPagMovValor> GetListFromSessao(string connectionString_, int cxsessao_id_, CaixaMovimentoTipo cxmovTipo_)
        {
            // Starts as an empty list, so a session with no matching rows returns an empty list,
            // not null as GetList does.
            List<MPagMovValor> objTList = new List<MPagMovValor>() { };

            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    // The innermost query takes a single cxmov id (TOP 1) of origin 'CX' for the
                    // session and type. The middle query finds the mpagmov rows of origin 'CX'
                    // pointing to that id, and the outer query returns their value rows. The
                    // column order differs from the other SELECTs, but fields are read by name, so
                    // the order does not matter.
                    cmd.CommandText = @"SELECT [id], [ano], [mpagmov_id], [mpag_cod], [moedavalor_id], [data], [numero], [desig], [quant], [valor], [total] FROM [mpagmovvalores] WHERE [mpagmov_id] IN (
    SELECT [id] FROM [mpagmov] WHERE [origem] = 'CX' AND [origem_id] = (
        SELECT TOP 1 [id] FROM [cxmov] WHERE [origem] = 'CX' AND [tipo] = @paberturafecho AND [cxsessao_id] = @pcxsessao_id
        )
    )";
                    cmd.Parameters.AddWithValue("@pcxsessao_id", cxsessao_id_);
                    // The enum is sent as its member name, not its numeric value, and is compared
                    // against the text column [tipo].
                    cmd.Parameters.AddWithValue("@paberturafecho", cxmovTipo_.ToString());

                    using (SqlDataReader sdr = cmd.ExecuteReader())
                    {
                        if (sdr != null && sdr.HasRows)
                        {
                            while (sdr.Read())
                            {
                                // Filled in the same way as in GetList, with "" for NULL strings
                                // and 0 for NULL numbers.
                                MPagMovValor objT = new MPagMovValor();
                                objT.id = sdr.IsDBNull(sdr.GetOrdinal("id")) ? 0 : sdr.GetInt32(sdr.GetOrdinal("id"));
                                objT.ano = sdr.IsDBNull(sdr.GetOrdinal("ano")) ? "" : sdr.GetString(sdr.GetOrdinal("ano"));
                                objT.mpagmov_id = sdr.IsDBNull(sdr.GetOrdinal("mpagmov_id")) ? 0 : sdr.GetInt32(sdr.GetOrdinal("mpagmov_id"));
                                objT.moedavalor_id = sdr.IsDBNull(sdr.GetOrdinal("moedavalor_id")) ? 0 : sdr.GetInt32(sdr.GetOrdinal("moedavalor_id"));
                                objT.mpag_cod = sdr.IsDBNull(sdr.GetOrdinal("mpag_cod")) ? "" : sdr.GetString(sdr.GetOrdinal("mpag_cod"));
                                objT.desig = sdr.IsDBNull(sdr.GetOrdinal("desig")) ? "" : sdr.GetString(sdr.GetOrdinal("desig"));
                                objT.numero = sdr.IsDBNull(sdr.GetOrdinal("numero")) ? "" : sdr.GetString(sdr.GetOrdinal("numero"));
                                objT.data = sdr.IsDBNull(sdr.GetOrdinal("data")) ? null : (DateTime?)sdr.GetDateTime(sdr.GetOrdinal("data"));
                                objT.quant = sdr.IsDBNull(sdr.GetOrdinal("quant")) ? 0.0m : sdr.GetDecimal(sdr.GetOrdinal("quant"));
                                objT.valor = sdr.IsDBNull(sdr.GetOrdinal("valor")) ? 0.0m : sdr.GetDecimal(sdr.GetOrdinal("valor"));
                                objT.total = sdr.IsDBNull(sdr.GetOrdinal("total")) ? 0.0m : sdr.GetDecimal(sdr.GetOrdinal("total"));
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
