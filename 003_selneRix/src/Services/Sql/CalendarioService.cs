using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Data access for the [calendarios] table, split the same way as BancoService. Reads use their
    /// own connection from a connection string, and writes are Calendario extension methods on the
    /// caller's connection and transaction.
    /// </summary>
    public static class CalendarioService
    {

#region "GET"
        /// <summary>
        /// Retorna o item correspondente ao id especificado.
        /// </summary>
        /// <typeparam name="T">Tipo de objeto ao qual vai ser aplicado os dados retornados.</typeparam>
        /// <param name="connectionString_">Connection string a ser usada para efetuar a pesquisa.</param>
        /// <param name="id_">ID a ser utilizado como critério da busca.</param>
        /// <returns>Retorna o objeto com os dados preenchidos.</returns>
        public static T New<T>(string connectionString_, Int32 id_) where T : Calendario, new()
        {
            // Never null. When Get finds nothing, the connection string is blank, or the id is 0
            // or below, a new T with its default values is returned instead.
            T objT = CalendarioService.Get<T>(connectionString_, id_);

            if (objT == null)
                objT = new T();

            return objT;
        }
        /// <summary>
        /// Retorna o item correspondente ao id especificado.
        /// </summary>
        /// <typeparam name="T">Tipo de objeto ao qual vai ser aplicado os dados retornados.</typeparam>
        /// <param name="connectionString_">Connection string a ser usada para efetuar a pesquisa.</param>
        /// <param name="id_">ID a ser utilizado como critério da busca.</param>
        /// <returns>Retorna o objeto com os dados preenchidos ou null quando não encontrado.</returns>
        public static T Get<T>(string connectionString_, Int32 id_) where T : Calendario, new()
        {
            // Non-positive ids return null without opening a connection.
            if (String.IsNullOrWhiteSpace(connectionString_) || id_ <= 0)
            {
                return null;
            }
            
            T objCalendario = null;
            
            using (SqlConnection objConn = new SqlConnection(connectionString_))
            {
                objConn.Open();
                using (SqlCommand objCmd = new SqlCommand())
                {
                    objCmd.Connection = objConn;

                    //Sql
                    objCmd.CommandText = "SELECT [id], [nome] FROM [calendarios] WHERE [id] = @pid";

                    //##*##//
                    objCmd.Parameters.AddWithValue("@pid", id_);

                    //Main
                    using (SqlDataReader rst = objCmd.ExecuteReader())
                    {
                        // T is created only when rows came back, which keeps null as the not-found
                        // result.
                        if (rst != null && rst.HasRows)
                        {
                            objCalendario = new T();
                            // Each row read overwrites the same object, so with several matches
                            // the last row wins.
                            while (rst.Read())
                            {
                                // A NULL id becomes 0 instead of making GetInt32 throw.
                                objCalendario.id = rst.IsDBNull(rst.GetOrdinal("id")) ? 0 : rst.GetInt32(rst.GetOrdinal("id"));
                                objCalendario.nome = GlobalHelper.toString(rst["nome"]);
                                objCalendario.IsNew = false;
                                objCalendario.IsEditMode = true;
                                objCalendario.HasChanges = false;
                            }
                        }
                    }
                }
            }

            return objCalendario;
        }
        /// <summary>
        /// Indica se já existe um registo com o id especificado
        /// </summary>
        /// <param name="connectionString_">Connection string a ser usada para efetuar a pesquisa.</param>
        /// <param name="id_">ID a ser utilizado como critério da busca.</param>
        /// <returns>Retorna 'true' se existir registo na base de dados com o id especificado</returns>
        public static Boolean Exists(String connectionString_, Int32 id_)
        {
            using (SqlConnection objConn = new SqlConnection(connectionString_))
            {
                objConn.Open();
                using (SqlCommand objCmd = new SqlCommand())
                {
                    objCmd.Connection = objConn;

                    //Sql
                    objCmd.CommandText = "SELECT COUNT(*) FROM [calendarios] WHERE [id] = @pid";

                    //##*##//
                    objCmd.Parameters.AddWithValue("@pid", id_);

                    //Main
                    Int32 result = GlobalHelper.toInt(objCmd.ExecuteScalar());
                    return (result > 0);
                }
            }
        }
        /// <summary>
        /// Indica se já existe um registo com o id especificado, usando a conexão e transação indicadas
        /// </summary>
        private static Boolean ExistsInTransaction(SqlConnectionTransaction connection_, Int32 id_)
        {
            // Uses the caller's transaction, so the count includes rows inserted earlier in it.
            connection_.Open();
            using (SqlCommand objCmd = new SqlCommand())
            {
                objCmd.Connection = connection_.Connection;
                objCmd.Transaction = connection_.Transaction;
                objCmd.CommandText = "SELECT COUNT(*) FROM [calendarios] WHERE [id] = @pid";
                objCmd.Parameters.AddWithValue("@pid", id_);
                return (GlobalHelper.toInt(objCmd.ExecuteScalar()) > 0);
            }
        }
#endregion

#region "SAVE"
        /// <summary>
        /// Insere o registo na base de dados.
        /// </summary>
        /// <param name="objT">Objeto a ser salvo em base de dados.</param>
        /// <param name="connection_">Conexão usada para guardar o registo em base de dados.</param>
        public static void Save(this Calendario objT, SqlConnectionTransaction connection_)
        {
            // Insert or update is chosen by whether the id exists in the database within this
            // transaction, not by the incoming IsNew. Validation runs first, so an invalid object
            // issues no query.
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            //Verifica se o id já existe e seta o novo comportamento
            objT.IsNew = !ExistsInTransaction(connection_, objT.id);

            //Grava na base de dados
            if (objT.IsNew)
            {
                //Chama o código para Inserir
                Insert(objT, connection_);
            }
            else
            {
                //Chama o código para Atualizar
                Update(objT, connection_);
            }
        }
        /// <summary>
        /// Insere o registo na base de dados.
        /// </summary>
        /// <param name="objT">Objeto a ser salvo em base de dados.</param>
        /// <param name="connection_">Conexão usada para guardar o registo em base de dados.</param>
        public static void Insert(this Calendario objT, SqlConnectionTransaction connection_)
        {
            // Validation is repeated because Insert is public. The stored id comes from the
            // database, not from objT.id.
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }
            
            connection_.Open();
            using (SqlCommand objCmd = new SqlCommand())
            {
                objCmd.Connection = connection_.Connection;
                objCmd.Transaction = connection_.Transaction;

                //Sql
                objCmd.CommandText = "INSERT INTO [calendarios] ([nome]) VALUES (@pnome) SELECT @@IDENTITY";

                //##*##//
                objCmd.Parameters.AddWithValue("@pid", GlobalHelper.toDBValue(objT.id));
                objCmd.Parameters.AddWithValue("@pnome", GlobalHelper.toDBValue(objT.nome));

                //Main
                objT.id = GlobalHelper.toInt(objCmd.ExecuteScalar());
                // objT.id now holds the identity value returned by SELECT @@IDENTITY at the end of
                // the insert batch.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Atualiza o registo na base de dados.
        /// </summary>
        /// <param name="objT">Objeto a ser salvo em base de dados.</param>
        public static void Update(this Calendario objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }
            
            connection_.Open();
            using (SqlCommand objCmd = new SqlCommand())
            {
                objCmd.Connection = connection_.Connection;
                // SqlClient refuses commands on a connection with a pending local transaction
                // unless Transaction is set on each one.
                objCmd.Transaction = connection_.Transaction;

                //Sql
                objCmd.CommandText = "UPDATE [calendarios] SET [nome] = @pnome WHERE [id] = @pid";

                //##*##//
                objCmd.Parameters.AddWithValue("@pid", GlobalHelper.toDBValue(objT.id));
                objCmd.Parameters.AddWithValue("@pnome", GlobalHelper.toDBValue(objT.nome));

                //Main
                objCmd.ExecuteNonQuery();
                // An id with no row updates nothing and raises no error. IsNew is left as it was.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Elimina o registo na base de dados.
        /// </summary>
        /// <param name="objT">Objeto a ser eliminado.</param>
        public static void Delete(this Calendario objT, SqlConnectionTransaction connection_)
        {
            // No validation runs before deleting; only the id is used.
            connection_.Open();
            using (SqlCommand objCmd = new SqlCommand())
            {
                objCmd.Connection = connection_.Connection;
                objCmd.Transaction = connection_.Transaction;

                //Sql
                objCmd.CommandText = "DELETE FROM [calendarios] WHERE [id] = @pid";

                //##*##//
                objCmd.Parameters.AddWithValue("@pid", objT.id);

                //Main
                objCmd.ExecuteNonQuery();
                // The object keeps its id and name but is marked as no longer in edit mode.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }
#endregion

#region "LIST"
        /// <summary>
        /// Retorna uma lista com os registos obtidos na base de dados.
        /// </summary>
        /// <param name="connectionString_">Connection string a ser usada para consultar a base de dados.</param>
        /// <param name="where_">A condição do filtro a obter da lista.</param>
        /// <param name="order_">A orgenação do filtro a obter da lista.</param>
        /// <returns>Retorna uma lista de objetos.</returns>
        public static List<Calendario> GetList(String connectionString_, String where_ = null, String order_ = null)
        {
            // Stays null when nothing matches, rather than becoming an empty list.
            List<Calendario> list = null;

            using (SqlConnection objConn = new SqlConnection(connectionString_))
            {
                objConn.Open();
                using (SqlCommand objCmd = new SqlCommand())
                {
                    objCmd.Connection = objConn;

                    //Sql
                    objCmd.CommandText = "SELECT [id], [nome] FROM [calendarios]";
                    // where_ and order_ are appended verbatim, each after one space and in that
                    // order, so they must include WHERE and ORDER BY themselves.
                    if (!String.IsNullOrEmpty(where_))
                    {
                        objCmd.CommandText += " " + where_;
                    }
                    if (!String.IsNullOrEmpty(order_))
                    {
                        objCmd.CommandText += " " + order_;
                    }

                    //Main
                    using (SqlDataReader rst = objCmd.ExecuteReader())
                    {
                        if (rst != null && rst.HasRows)
                        {
                            list = new List<Calendario>();
                            while (rst.Read())
                            {
                                Calendario objT = new Calendario();
                                objT.id = rst.IsDBNull(rst.GetOrdinal("id")) ? 0 : rst.GetInt32(rst.GetOrdinal("id"));
                                // A NULL name becomes "".
                                objT.nome = rst.IsDBNull(rst.GetOrdinal("nome")) ? "" : rst.GetString(rst.GetOrdinal("nome"));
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
#endregion


    }
}
