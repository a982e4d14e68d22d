using symeNex.Models;
using selneRix.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using symeNex.Helpers;

namespace selneRix.Services.Sql
{

        #region Database
    /// <summary>
    /// Classe de Acesso aos dados para Base de dados disponíveis.
    /// </summary>
    public static class DatabaseService
    {

        /// <summary>
        /// Cria uma instancia de Database na ligação a dados.
        /// </summary>
        /// <typeparam name="T">Tipo de classe de Base de dados disponíveis.</typeparam>
        /// <param name="id_">Código/chave de Base de dados disponíveis.</param>
        /// <returns>Instancia do tipo.</returns>
        public static T New<T>(string connectionString_, int id_)
            where T : Database, new()
        {
            T obj = Get<T>(connectionString_, id_);
            // When no row exists, a blank T is returned without being saved, unlike
            // ControloService.New. Saving it later goes through Insert because its id is not
            // found.
            if (obj == null)
            {
                obj = new T();
            }
            return obj;
        }

        /// <summary>
        /// Obtem uma instancia de Database na ligação a dados, podendo ser nula se o registo não existir.
        /// </summary>
        /// <typeparam name="T">Tipo de classe de Base de dados disponíveis.</typeparam>
        /// <param name="connectionString_">Ligação a dados.</param>
        /// <param name="id_">Código/chave de Base de dados disponíveis.</param>
        /// <returns>Instancia do tipo ou null, caso não exista.</returns>
        public static T Get<T>(string connectionString_, int id_)
            where T : Database, new()
        {
            // A blank connection string or an id of 0 or less returns null without querying. This
            // differs from ControloService.Get, which throws.
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0)
            {
                return null;
            }


            T obj = null;

            using (SqlConnection cn = new SqlConnection(connectionString_))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;

                    cmd.CommandText = "SELECT [id], [nome], [dbnome], [dbpath], [ui] ";
                        cmd.CommandText += " FROM [iz_databases] WHERE [id] = @pid";

                    cmd.Parameters.AddWithValue("@pid", id_);

                    using (SqlDataReader rd = cmd.ExecuteReader())
                    {
                        if (rd != null && rd.HasRows)
                        {
                            obj = new T();

                            while (rd.Read())
                            {
                                        obj.id = rd.IsDBNull(rd.GetOrdinal("id")) ? 0 : rd.GetInt32(rd.GetOrdinal("id"));
        obj.nome = rd["nome"].toString();
        obj.dbnome = rd["dbnome"].toString();
        obj.dbpath = rd["dbpath"].toString();
        // ui is read without a DBNull check, so the column must hold a value for every row.
        obj.ui = rd.GetGuid(rd.GetOrdinal("ui"));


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
        /// Verifica existência do registo na base de dados, mediante a sua chave.
        /// </summary>
        /// <param name="connectionString_">Ligação de dados.</param>
        /// <param name="id_">Código/chave de Base de dados disponíveis.</param>
        /// <returns>Verdadeiro se o registo existir, falso se não existir.</returns>
        public static bool Exists(string connectionString_, int id_)
        {
            using (SqlConnection cn = new SqlConnection(connectionString_))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;

                    cmd.CommandText = "SELECT COUNT(*) FROM [iz_databases] WHERE [id] = @pid";

                    cmd.Parameters.AddWithValue("@pid", id_);

                    return cmd.ExecuteScalar().toInt() > 0;
                }
            }
        }

        /// <summary>
        /// Grava o objeto na ligação dada. Esta operação automaticamente escolhe se deve
        /// realizar um INSERT ou um UPDATE conforme a existência do registo.
        /// </summary>
        /// <param name="objT">Objeto de Base de dados disponíveis.</param>
        /// <param name="connection_">Ligação/transação.</param>
        public static void Save(this Database objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new System.Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                cmd.CommandText = "SELECT COUNT(*) FROM [iz_databases] WHERE [id] = @pid";

                cmd.Parameters.AddWithValue("@pid", objT.id);

                // An object with id 0 never matches a row and always goes to Insert.
                objT.IsNew = !(cmd.ExecuteScalar().toInt() > 0);
            }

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
        /// Realiza INSERT ao objeto na ligação dada.
        /// </summary>
        /// <param name="objT">Objeto de Base de dados disponíveis.</param>
        /// <param name="connection_">Ligação/transação.</param>
        public static void Insert(this Database objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new System.Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                cmd.CommandText = "INSERT INTO [iz_databases] ";
                cmd.CommandText += " ([nome], [dbnome], [dbpath], [ui]) ";
                cmd.CommandText += " VALUES ";
                cmd.CommandText += " (@pnome, @pdbnome, @pdbpath, @pui)";
                // Both statements run in one batch. INSERT returns no result set, so ExecuteScalar
                // yields the identity value generated for this row.
                cmd.CommandText += " SELECT @@IDENTITY";

                cmd.Parameters.AddWithValue("@pnome", objT.nome.toDBValue());
                cmd.Parameters.AddWithValue("@pdbnome", objT.dbnome.toDBValue());
                cmd.Parameters.AddWithValue("@pdbpath", objT.dbpath.toDBValue());
                cmd.Parameters.AddWithValue("@pui", objT.ui.toDBValue());

                // The caller's id is replaced with the generated one. Any id set before Insert is
                // ignored, since the column list leaves id out.
                objT.id = cmd.ExecuteScalar().toInt() ;

                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Realiza UPDATE ao objeto na ligação dada.
        /// </summary>
        /// <param name="objT">Objeto de Base de dados disponíveis.</param>
        /// <param name="connection_">Ligação/transação.</param>
        public static void Update(this Database objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new System.Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                cmd.CommandText = "UPDATE [iz_databases] SET ";
                // Every non-key column is overwritten, including ui. Fields left unset on the
                // object are written as they are.
                cmd.CommandText += " [nome] = @pnome, [dbnome] = @pdbnome, [dbpath] = @pdbpath, [ui] = @pui ";
                cmd.CommandText += " WHERE [id] = @pid";

                cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cmd.Parameters.AddWithValue("@pnome", objT.nome.toDBValue());
                cmd.Parameters.AddWithValue("@pdbnome", objT.dbnome.toDBValue());
                cmd.Parameters.AddWithValue("@pdbpath", objT.dbpath.toDBValue());
                cmd.Parameters.AddWithValue("@pui", objT.ui.toDBValue());

                cmd.ExecuteNonQuery();

                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Realiza DELETE do objeto na ligação dada.
        /// </summary>
        /// <param name="objT">Objeto de Base de dados disponíveis.</param>
        /// <param name="connection_">Ligação/transação.</param>
        public static void Delete(this Database objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                cmd.CommandText = "DELETE FROM [iz_databases] WHERE [id] = @pid";

                cmd.Parameters.AddWithValue("@pid", objT.id);

                cmd.ExecuteNonQuery();

                // IsNew is left untouched. IsEditMode false marks the object as no longer backed
                // by a row.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Obtem uma lista de Database na ligação a dados, podendo ser nula se não encontrar registo.
        /// </summary>
        /// <param name="connectionString_">Ligação a dados.</param>
        /// <param name="where_">(Opcional): Cláusula WHERE.</param>
        /// <param name="order_">(Opcional): Cláusula ORDER BY.</param>
        /// <returns>Lista do tipo ou null, caso não existam registos.</returns>
        public static List<Database> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<Database> list = null;

            using (SqlConnection cn = new SqlConnection(connectionString_))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;

                    cmd.CommandText = "SELECT ";
                    cmd.CommandText += " [id], [nome], [dbnome], [dbpath], [ui]";
                    cmd.CommandText += " FROM [iz_databases]";

                    // where_ is appended verbatim after FROM, so it must include the WHERE keyword
                    // itself.
                    if (!string.IsNullOrEmpty(where_))
                    {
                        cmd.CommandText += " " + where_;
                    }

                    // order_ is appended verbatim, so it must include ORDER BY itself.
                    if (!string.IsNullOrEmpty(order_))
                    {
                        cmd.CommandText += " " + order_;
                    }

                    using (SqlDataReader rd = cmd.ExecuteReader())
                    {
                        // Returns null, not an empty list, when no row matches.
                        if (rd != null && rd.HasRows)
                        {
                            list = new List<Database>();

                            while (rd.Read())
                            {
                                var obj = new Database();
                                        obj.id = rd.IsDBNull(rd.GetOrdinal("id")) ? 0 : rd.GetInt32(rd.GetOrdinal("id"));
        // NULL text columns become "" here, whereas Get goes through toString.
        obj.nome = rd.IsDBNull(rd.GetOrdinal("nome")) ? "" : rd.GetString(rd.GetOrdinal("nome"));
        obj.dbnome = rd.IsDBNull(rd.GetOrdinal("dbnome")) ? "" : rd.GetString(rd.GetOrdinal("dbnome"));
        obj.dbpath = rd.IsDBNull(rd.GetOrdinal("dbpath")) ? "" : rd.GetString(rd.GetOrdinal("dbpath"));
        // ui is read without a DBNull check, so the column must hold a value for every row.
        obj.ui = rd.GetGuid(rd.GetOrdinal("ui"));


                                obj.IsNew = false;
                                obj.IsEditMode = true;
                                obj.HasChanges = false;

                                list.Add(obj);

                            }
                        }
                    }
                }
            }

            return list;
        }
    }
        #endregion
}
