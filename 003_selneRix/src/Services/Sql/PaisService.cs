/*
 * Maps rows of the paises table to Pais objects, keyed by a string id supplied by the caller
 * rather than generated by the server. Reads use their own SqlConnection. Writes use a
 * caller-supplied SqlConnectionTransaction. Save checks existence inside that same transaction
 * through a private helper and then calls Insert or Update. Loaded and saved objects end with
 * IsNew false, IsEditMode true and HasChanges false.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using symeNex.Helpers;
using selneRix.Models;
using symeNex.Models;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Classe que contém as operações com SELECT, UPDATE, DELETE para dados do Tipo Pais
    /// </summary>
    public static class PaisService
    {
        /// <summary>
        /// Carregar um Pais a partir da CHAVE PRIMÁRIA
        /// </summary>
        /// <param name="connectionString_">connection string com a string de conecção para SQL Server</param>
        /// <param name="id_">string como valor da CHAVE PRIMÁRIA</param>
        public static T New<T>(string connectionString_, string id_) where T : Pais, new()
        {
            // Falls back to a new T whenever Get returns null, that is on a blank connection
            // string, a blank id or no matching row.
            var objT = Get<T>(connectionString_, id_);            
            if (objT == null)   // Caso queira-se criar um novo objeto se não encontrar um correspondente
            {
                objT = new T();
            }

            return objT;
        }
        public static T Get<T>(string connectionString_, string id_) where T : Pais, new()
        {
            // A null, empty or whitespace-only id is rejected before connecting.
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(id_))
                return null;

            T objT = null;

            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = @"SELECT [id], [pais], [region], [prefriti], [prefimp] FROM [paises] WHERE [id] = @pid";

                    cmd.Parameters.AddWithValue("@pid", id_);

                    using (SqlDataReader sdr = cmd.ExecuteReader())
                    {
                        if (sdr != null && sdr.HasRows)
                        {
                            // Created only when rows exist, so an unknown id returns null.
                            objT = new T();
                            while (sdr.Read())
                            {
                                // Values go through the toString helper, while GetList uses an
                                // IsDBNull check and GetString.
                                objT.id = sdr["id"].toString();
                                objT.pais = sdr["pais"].toString();
                                objT.region = sdr["region"].toString();
                                objT.prefriti = sdr["prefriti"].toString();
                                objT.prefimp = sdr["prefimp"].toString();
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
        public static bool Exists(string connectionString_, string id_)
        {
            // Runs outside any transaction on a new connection, so it does not see uncommitted
            // inserts made through a SqlConnectionTransaction.
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = @"SELECT COUNT(*) FROM [paises] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);

                    return cmd.ExecuteScalar().toInt() > 0;
                }
            }
        }

        // Verifica a existência do registo na mesma ligação e transação usadas para gravar
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, string id_)
        {
            // Uses the caller's connection and transaction, so a country inserted earlier in the
            // same transaction is found before commit.
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = @"SELECT COUNT(*) FROM [paises] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", id_);

                return cmd.ExecuteScalar().toInt() > 0;
            }
        }
        

        // Cria ou atualiza um novo registo na tabela SQL com base no valor da propriedade 'IsNew'
        public static void Save(this Pais objT, SqlConnectionTransaction connection_)
        {
            // Validation comes first, so nothing is queried for an object with errors.
            if(objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            // IsNew is recomputed from the database, ignoring the value the caller set. For
            // example, a new code gives count 0, so IsNew is true and the row is inserted.
            objT.IsNew = !ExistsInTransaction(connection_, objT.id);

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
        public static void Insert(this Pais objT, SqlConnectionTransaction connection_)
        {
            if(objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();

            using(SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The id is part of the INSERT because the key comes from the object, so objT.id
                // is not changed after the insert.
                cmd.CommandText = @"INSERT INTO [paises] ([id], [pais], [region], [prefriti], [prefimp]) VALUES (@pid, @ppais, @pregion, @pprefriti, @pprefimp)";

                cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cmd.Parameters.AddWithValue("@ppais", objT.pais.toDBValue());
                cmd.Parameters.AddWithValue("@pregion", objT.region.toDBValue());
                cmd.Parameters.AddWithValue("@pprefriti", objT.prefriti.toDBValue());
                cmd.Parameters.AddWithValue("@pprefimp", objT.prefimp.toDBValue());

                // There is no identity to read back, so ExecuteNonQuery is enough.
                cmd.ExecuteNonQuery();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        // UPDATE [table] SET ...
        public static void Update(this Pais objT, SqlConnectionTransaction connection_)
        {
            if(objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // Only the four descriptive columns are set, and the id is used only in WHERE, so
                // a country code cannot be renamed here.
                cmd.CommandText = @"UPDATE [paises] SET [pais] = @ppais, [region] = @pregion, [prefriti] = @pprefriti, [prefimp] = @pprefimp WHERE [id] = @pid";

                cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cmd.Parameters.AddWithValue("@ppais", objT.pais.toDBValue());
                cmd.Parameters.AddWithValue("@pregion", objT.region.toDBValue());
                cmd.Parameters.AddWithValue("@pprefriti", objT.prefriti.toDBValue());
                cmd.Parameters.AddWithValue("@pprefimp", objT.prefimp.toDBValue());

                cmd.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        // DELETE FROM [table] WHERE ...
        public static void Delete(this Pais objT, SqlConnectionTransaction connection_)
        {
            // There is no HasErrors check. Afterwards only IsEditMode and HasChanges change, and
            // the object keeps its id and values.
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = @"DELETE FROM [paises] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id);
                cmd.ExecuteNonQuery();//Anula as propriedades
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Criar uma lista de um determinado "Pais" que correspondem aos CLAUSULAS utilizadas como. O 'connectionString_' deve ser passada como argumento. Os parãmetros 'where_' e 'order_' são opcionais.
        /// </summary>
        /// <param name="connectionString_">connection string para SQL</param>
        /// <param name="where_">exemplo: "WHERE ID=2"</param>
        /// <param name="order_">exemplo: "ORDER BY id ASC"</param>
        /// <returns></returns>
        public static List<Pais> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            // Remains null when the query returns no rows.
            List<Pais> objTList = null;

            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = @"SELECT [id], [pais], [region], [prefriti], [prefimp] FROM [paises]";

                    // where_ and order_ are appended as raw SQL after a space. For example, where_
                    // = "WHERE region='X'" filters by that region.
                    if (!string.IsNullOrEmpty(where_))
                        cmd.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_))
                        cmd.CommandText += " " + order_;

                    using (SqlDataReader sdr = cmd.ExecuteReader())
                    {
                        if (sdr != null && sdr.HasRows)
                        {
                            objTList = new List<Pais>();
                            while (sdr.Read())
                            {
                                Pais objT = new Pais();
                                // NULL columns become "", so a NULL id is read as an empty string.
                                objT.id = sdr.IsDBNull(sdr.GetOrdinal("id")) ? "" : sdr.GetString(sdr.GetOrdinal("id"));
                                objT.pais = sdr.IsDBNull(sdr.GetOrdinal("pais")) ? "" : sdr.GetString(sdr.GetOrdinal("pais"));
                                objT.region = sdr.IsDBNull(sdr.GetOrdinal("region")) ? "" : sdr.GetString(sdr.GetOrdinal("region"));
                                objT.prefriti = sdr.IsDBNull(sdr.GetOrdinal("prefriti")) ? "" : sdr.GetString(sdr.GetOrdinal("prefriti"));
                                objT.prefimp = sdr.IsDBNull(sdr.GetOrdinal("prefimp")) ? "" : sdr.GetString(sdr.GetOrdinal("prefimp"));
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
