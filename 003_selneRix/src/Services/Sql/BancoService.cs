using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Data access for the [bancos] table. Reads open and dispose their own connection from a
    /// connection string. Save, Insert, Update and Delete are extension methods on Banco that run
    /// on the caller's connection and transaction, so nothing here commits or rolls back.
    /// </summary>
    public static class BancoService
    {

#region "GET"
        /// <summary>
        /// Retorna o item correspondente ao id especificado.
        /// </summary>
        /// <typeparam name="T">Tipo de objeto ao qual vai ser aplicado os dados retornados.</typeparam>
        /// <param name="connectionString_">Connection string a ser usada para efetuar a pesquisa.</param>
        /// <param name="id_">ID a ser utilizado como critério da busca.</param>
        /// <returns>Retorna o objeto com os dados preenchidos.</returns>
        public static T New<T>(string connectionString_, Int32 id_) where T : Banco, new()
        {
            // Never returns null. If Get finds no row, or the connection string is blank, or the
            // id is 0 or below, the caller gets a new T with its default values. The result alone
            // cannot tell these cases apart.
            T objT = BancoService.Get<T>(connectionString_, id_);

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
        public static T Get<T>(string connectionString_, Int32 id_) where T : Banco, new()
        {
            // Ids of 0 or below count as "no record" and give null without opening a connection.
            if (String.IsNullOrWhiteSpace(connectionString_) || id_ <= 0)
            {
                return null;
            }
            
            T objBanco = null;
            
            using (SqlConnection objConn = new SqlConnection(connectionString_))
            {
                objConn.Open();
                using (SqlCommand objCmd = new SqlCommand())
                {
                    objCmd.Connection = objConn;

                    //Sql
                    objCmd.CommandText = "SELECT [id], [banco], [abrev], [nome], [agencia], [conta], [nib], [morada], [postal], [localidade], [contacto], [telefone], [fax], [email], [site], [observ] FROM [bancos] WHERE [id] = @pid";

                    //##*##//
                    objCmd.Parameters.AddWithValue("@pid", id_);

                    //Main
                    using (SqlDataReader rst = objCmd.ExecuteReader())
                    {
                        // The object is created only when the reader has rows, so null stays the
                        // not-found result for callers.
                        if (rst != null && rst.HasRows)
                        {
                            objBanco = new T();
                            // Every row read overwrites the same object. If more than one row
                            // matched, the values of the last row are kept.
                            while (rst.Read())
                            {
                                // A NULL id becomes 0 instead of making GetInt32 throw.
                                objBanco.id = rst.IsDBNull(rst.GetOrdinal("id")) ? 0 : rst.GetInt32(rst.GetOrdinal("id"));
                                objBanco.banco = GlobalHelper.toString(rst["banco"]);
                                objBanco.abrev = GlobalHelper.toString(rst["abrev"]);
                                objBanco.nome = GlobalHelper.toString(rst["nome"]);
                                objBanco.agencia = GlobalHelper.toString(rst["agencia"]);
                                objBanco.conta = GlobalHelper.toString(rst["conta"]);
                                objBanco.nib = GlobalHelper.toString(rst["nib"]);
                                objBanco.morada = GlobalHelper.toString(rst["morada"]);
                                objBanco.postal = GlobalHelper.toString(rst["postal"]);
                                objBanco.localidade = GlobalHelper.toString(rst["localidade"]);
                                objBanco.contacto = GlobalHelper.toString(rst["contacto"]);
                                objBanco.telefone = GlobalHelper.toString(rst["telefone"]);
                                objBanco.fax = GlobalHelper.toString(rst["fax"]);
                                objBanco.email = GlobalHelper.toString(rst["email"]);
                                objBanco.site = GlobalHelper.toString(rst["site"]);
                                objBanco.observ = GlobalHelper.toString(rst["observ"]);
                                // These flags mark the object as loaded from a stored row with no
                                // pending edits.
                                objBanco.IsNew = false;
                                objBanco.IsEditMode = true;
                                objBanco.HasChanges = false;
                            }
                        }
                    }
                }
            }

            return objBanco;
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
                    objCmd.CommandText = "SELECT COUNT(*) FROM [bancos] WHERE [id] = @pid";

                    //##*##//
                    objCmd.Parameters.AddWithValue("@pid", id_);

                    //Main
                    Int32 result = GlobalHelper.toInt(objCmd.ExecuteScalar());
                    // A count of 1 or more gives true, and 0 gives false.
                    return (result > 0);
                }
            }
        }
        /// <summary>
        /// Indica se já existe um registo com o id especificado, usando a conexão e transação indicadas
        /// </summary>
        private static Boolean ExistsInTransaction(SqlConnectionTransaction connection_, Int32 id_)
        {
            // The count runs on the caller's transaction, so it sees rows written earlier in that
            // same transaction.
            connection_.Open();
            using (SqlCommand objCmd = new SqlCommand())
            {
                objCmd.Connection = connection_.Connection;
                // SqlClient rejects a command on a connection with a pending local transaction
                // unless its Transaction is set to that transaction.
                objCmd.Transaction = connection_.Transaction;
                objCmd.CommandText = "SELECT COUNT(*) FROM [bancos] WHERE [id] = @pid";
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
        public static void Save(this Banco objT, SqlConnectionTransaction connection_)
        {
            // The database decides between insert and update, not the incoming IsNew flag. An id
            // with no row (for example 0 on an object never saved) is inserted and gets a new id,
            // and an existing id is updated. Validation runs first, so an invalid object issues no
            // query at all.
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
        public static void Insert(this Banco objT, SqlConnectionTransaction connection_)
        {
            // Validation is repeated because Insert is public and can be called without Save. The
            // id already on the object is not sent; the database assigns it.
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
                objCmd.CommandText = "INSERT INTO [bancos] ([banco], [abrev], [nome], [agencia], [conta], [nib], [morada], [postal], [localidade], [contacto], [telefone], [fax], [email], [site], [observ]) VALUES (@pbanco, @pabrev, @pnome, @pagencia, @pconta, @pnib, @pmorada, @ppostal, @plocalidade, @pcontacto, @ptelefone, @pfax, @pemail, @psite, @pobserv) SELECT @@IDENTITY";

                //##*##//
                objCmd.Parameters.AddWithValue("@pbanco", GlobalHelper.toDBValue(objT.banco));
                // Each parameter name must match a placeholder in the INSERT text. A placeholder
                // without a parameter makes SQL Server reject the whole batch.
                objCmd.Parameters.AddWithValue("@pabrev", GlobalHelper.toDBValue(objT.abrev));
                objCmd.Parameters.AddWithValue("@pnome", GlobalHelper.toDBValue(objT.nome));
                objCmd.Parameters.AddWithValue("@pagencia", GlobalHelper.toDBValue(objT.agencia));
                objCmd.Parameters.AddWithValue("@pconta", GlobalHelper.toDBValue(objT.conta));
                objCmd.Parameters.AddWithValue("@pnib", GlobalHelper.toDBValue(objT.nib));
                objCmd.Parameters.AddWithValue("@pmorada", GlobalHelper.toDBValue(objT.morada));
                objCmd.Parameters.AddWithValue("@ppostal", GlobalHelper.toDBValue(objT.postal));
                objCmd.Parameters.AddWithValue("@plocalidade", GlobalHelper.toDBValue(objT.localidade));
                objCmd.Parameters.AddWithValue("@pcontacto", GlobalHelper.toDBValue(objT.contacto));
                objCmd.Parameters.AddWithValue("@ptelefone", GlobalHelper.toDBValue(objT.telefone));
                objCmd.Parameters.AddWithValue("@pfax", GlobalHelper.toDBValue(objT.fax));
                objCmd.Parameters.AddWithValue("@pemail", GlobalHelper.toDBValue(objT.email));
                objCmd.Parameters.AddWithValue("@psite", GlobalHelper.toDBValue(objT.site));
                objCmd.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT.observ));

                //Main
                objT.id = GlobalHelper.toInt(objCmd.ExecuteScalar());
                // objT.id now holds the value returned by the trailing SELECT @@IDENTITY in the
                // same batch. For example, if the database assigned 42, objT.id is 42.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Atualiza o registo na base de dados.
        /// </summary>
        /// <param name="objT">Objeto a ser salvo em base de dados.</param>
        public static void Update(this Banco objT, SqlConnectionTransaction connection_)
        {
            // Validation is repeated because Update is public and can be called without Save.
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
                objCmd.CommandText = "UPDATE [bancos] SET [banco] = @pbanco, [abrev] = @pabrev, [nome] = @pnome, [agencia] = @pagencia, [conta] = @pconta, [nib] = @pnib, [morada] = @pmorada, [postal] = @ppostal, [localidade] = @plocalidade, [contacto] = @pcontacto, [telefone] = @ptelefone, [fax] = @pfax, [email] = @pemail, [site] = @psite, [observ] = @pobserv WHERE [id] = @pid";

                //##*##//
                objCmd.Parameters.AddWithValue("@pid", GlobalHelper.toDBValue(objT.id));
                // @pid, added just above, carries the object's current id for the WHERE clause. If
                // no row has that id, zero rows change and no exception is raised.
                objCmd.Parameters.AddWithValue("@pbanco", GlobalHelper.toDBValue(objT.banco));
                objCmd.Parameters.AddWithValue("@pabrev", GlobalHelper.toDBValue(objT.abrev));
                objCmd.Parameters.AddWithValue("@pnome", GlobalHelper.toDBValue(objT.nome));
                objCmd.Parameters.AddWithValue("@pagencia", GlobalHelper.toDBValue(objT.agencia));
                objCmd.Parameters.AddWithValue("@pconta", GlobalHelper.toDBValue(objT.conta));
                objCmd.Parameters.AddWithValue("@pnib", GlobalHelper.toDBValue(objT.nib));
                objCmd.Parameters.AddWithValue("@pmorada", GlobalHelper.toDBValue(objT.morada));
                objCmd.Parameters.AddWithValue("@ppostal", GlobalHelper.toDBValue(objT.postal));
                objCmd.Parameters.AddWithValue("@plocalidade", GlobalHelper.toDBValue(objT.localidade));
                objCmd.Parameters.AddWithValue("@pcontacto", GlobalHelper.toDBValue(objT.contacto));
                objCmd.Parameters.AddWithValue("@ptelefone", GlobalHelper.toDBValue(objT.telefone));
                objCmd.Parameters.AddWithValue("@pfax", GlobalHelper.toDBValue(objT.fax));
                objCmd.Parameters.AddWithValue("@pemail", GlobalHelper.toDBValue(objT.email));
                objCmd.Parameters.AddWithValue("@psite", GlobalHelper.toDBValue(objT.site));
                objCmd.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT.observ));

                //Main
                objCmd.ExecuteNonQuery();
                // IsNew is not touched here; when called from Save it has already been set to
                // false.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Elimina o registo na base de dados.
        /// </summary>
        /// <param name="objT">Objeto a ser eliminado.</param>
        public static void Delete(this Banco objT, SqlConnectionTransaction connection_)
        {
            // Delete runs no HasErrors check, and only the id is sent, so an object with invalid
            // fields can still be removed.
            connection_.Open();
            using (SqlCommand objCmd = new SqlCommand())
            {
                objCmd.Connection = connection_.Connection;
                objCmd.Transaction = connection_.Transaction;

                //Sql
                objCmd.CommandText = "DELETE FROM [bancos] WHERE [id] = @pid";

                //##*##//
                objCmd.Parameters.AddWithValue("@pid", objT.id);

                //Main
                objCmd.ExecuteNonQuery();
                // The object keeps its id and field values but is marked as no longer in edit
                // mode.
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
        public static List<Banco> GetList(String connectionString_, String where_ = null, String order_ = null)
        {
            // The list stays null when the query returns no rows, so callers get null, not an
            // empty list.
            List<Banco> list = null;

            using (SqlConnection objConn = new SqlConnection(connectionString_))
            {
                objConn.Open();
                using (SqlCommand objCmd = new SqlCommand())
                {
                    objCmd.Connection = objConn;

                    //Sql
                    objCmd.CommandText = "SELECT [id], [banco], [abrev], [nome], [agencia], [conta], [nib], [morada], [postal], [localidade], [contacto], [telefone], [fax], [email], [site], [observ] FROM [bancos]";
                    // where_ and order_ are appended as given, each after one space, filter first
                    // and ordering second. They must therefore carry their own keywords, e.g.
                    // "WHERE ..." and "ORDER BY [nome]".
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
                            list = new List<Banco>();
                            while (rst.Read())
                            {
                                Banco objT = new Banco();
                                objT.id = rst.IsDBNull(rst.GetOrdinal("id")) ? 0 : rst.GetInt32(rst.GetOrdinal("id"));
                                // NULL text columns become "" through IsDBNull. GetString requires
                                // each column to be a string type in the database.
                                objT.banco = rst.IsDBNull(rst.GetOrdinal("banco")) ? "" : rst.GetString(rst.GetOrdinal("banco"));
                                objT.abrev = rst.IsDBNull(rst.GetOrdinal("abrev")) ? "" : rst.GetString(rst.GetOrdinal("abrev"));
                                objT.nome = rst.IsDBNull(rst.GetOrdinal("nome")) ? "" : rst.GetString(rst.GetOrdinal("nome"));
                                objT.agencia = rst.IsDBNull(rst.GetOrdinal("agencia")) ? "" : rst.GetString(rst.GetOrdinal("agencia"));
                                objT.conta = rst.IsDBNull(rst.GetOrdinal("conta")) ? "" : rst.GetString(rst.GetOrdinal("conta"));
                                objT.nib = rst.IsDBNull(rst.GetOrdinal("nib")) ? "" : rst.GetString(rst.GetOrdinal("nib"));
                                objT.morada = rst.IsDBNull(rst.GetOrdinal("morada")) ? "" : rst.GetString(rst.GetOrdinal("morada"));
                                objT.postal = rst.IsDBNull(rst.GetOrdinal("postal")) ? "" : rst.GetString(rst.GetOrdinal("postal"));
                                objT.localidade = rst.IsDBNull(rst.GetOrdinal("localidade")) ? "" : rst.GetString(rst.GetOrdinal("localidade"));
                                objT.contacto = rst.IsDBNull(rst.GetOrdinal("contacto")) ? "" : rst.GetString(rst.GetOrdinal("contacto"));
                                objT.telefone = rst.IsDBNull(rst.GetOrdinal("telefone")) ? "" : rst.GetString(rst.GetOrdinal("telefone"));
                                objT.fax = rst.IsDBNull(rst.GetOrdinal("fax")) ? "" : rst.GetString(rst.GetOrdinal("fax"));
                                objT.email = rst.IsDBNull(rst.GetOrdinal("email")) ? "" : rst.GetString(rst.GetOrdinal("email"));
                                objT.site = rst.IsDBNull(rst.GetOrdinal("site")) ? "" : rst.GetString(rst.GetOrdinal("site"));
                                objT.observ = rst.IsDBNull(rst.GetOrdinal("observ")) ? "" : rst.GetString(rst.GetOrdinal("observ"));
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
