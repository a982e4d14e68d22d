/*
 * Maps rows of the [veiculosfic] table to VeiculoFicheiro objects keyed by [id], each row also
 * carrying a veiculo_id. Get, Exists and GetList open and dispose their own SqlConnection. Save,
 * Insert, Update and Delete run inside a caller-supplied SqlConnectionTransaction, and commit and
 * closing stay with the caller. Save counts rows with the object's id to choose between Insert and
 * Update. Insert writes the id the object already holds instead of reading back a generated one,
 * so the caller supplies the key.
 */
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace selneRix.Services.Sql
{
    public static class VeiculoFicheiroService
    {
        #region New, Get, Exists

        /// <summary>
        /// Returns the stored record when Get finds one and a freshly constructed T otherwise,
        /// including when the connection string is blank or id_ is 0 or less.
        /// </summary>
        public static T New<T>(string connectionString_, int id_) where T : VeiculoFicheiro, new()
        {
            T objT = Get<T>(connectionString_, id_);
            if (objT == null) objT = new T();
            return objT;
        }

        /// <summary>
        /// Returns null for a blank connection string, a non-positive id_ or no matching row. The
        /// object is created only after HasRows confirms a match, and if several rows come back the
        /// last one read supplies the values.
        /// </summary>
        public static T Get<T>(string connectionString_, int id_) where T : VeiculoFicheiro, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0) return null;
            T objT = null;
            using (var connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [veiculo_id], [data], [descricao], [ficheiro], [utilizador] FROM [veiculosfic] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);

                    using (var r = command.ExecuteReader())
                    {
                        if (r != null && r.HasRows)
                        {
                            objT = new T();
                            while (r.Read())
                            {
                                objT.id = r.IsDBNull(r.GetOrdinal("id")) ? 0 : r.GetInt32(r.GetOrdinal("id"));
                                objT.veiculo_id = r.IsDBNull(r.GetOrdinal("veiculo_id")) ? 0 : r.GetInt32(r.GetOrdinal("veiculo_id"));
                                // A NULL [data] becomes an empty DateTime?, and NULL integer
                                // columns become 0.
                                objT.data = r.IsDBNull(r.GetOrdinal("data")) ? new DateTime?() : r.GetDateTime(r.GetOrdinal("data"));
                                objT.descricao = r["descricao"].toString();
                                objT.ficheiro = r["ficheiro"].toString();
                                objT.utilizador = r["utilizador"].toString();
                                // Marks the loaded record as existing, in edit mode and unchanged,
                                // the same state that Insert and GetList produce.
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
        /// Returns true when at least one row has the id. There is no guard, so 0 or a negative id
        /// still runs the query.
        /// </summary>
        public static bool Exists(string connectionString_, int id_)
        {
            using (var connection_ = new SqlConnection(connectionString_))
            {
                connection_.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection_;
                    command.CommandText = "SELECT COUNT(*) FROM [veiculosfic] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);
                    return command.ExecuteScalar().toInt() > 0;
                }
            }
        }

        #endregion

        #region Save, Insert, Update, Delete

        /// <summary>
        /// Fails before any SQL when HasErrors is set, then counts rows with objT.id inside the
        /// caller's transaction. A count of 0 sets IsNew and inserts; anything higher updates. For
        /// example, an object with id 5 is inserted with key 5 when no row 5 exists, and overwrites
        /// the columns of row 5 when it does.
        /// </summary>
        public static void Save(this VeiculoFicheiro objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (var command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                // Binding the caller's transaction is required for the command to run on a
                // connection that has one open.
                command.Transaction = connection_.Transaction;
                command.CommandText = "SELECT COUNT(*) FROM [veiculosfic] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.id);
                objT.IsNew = command.ExecuteScalar().toInt() <= 0;
            }
            if (objT.IsNew)
                Insert(objT, connection_);
            else
                Update(objT, connection_);
        }

        /// <summary>
        /// Inserts all six columns including [id], so unlike VeiculoMatriculaService.Insert no
        /// identity value is read back and the row's key is exactly objT.id. Nothing here checks
        /// whether that id is already present in the table.
        /// </summary>
        public static void Insert(this VeiculoFicheiro objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (var command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "INSERT INTO [veiculosfic] ([id], [veiculo_id], [data], [descricao], [ficheiro], [utilizador]) " +
                                      "VALUES (@pid, @pveiculo_id, @pdata, @pdescricao, @pficheiro, @putilizador)";
                command.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                command.Parameters.AddWithValue("@pveiculo_id", objT.veiculo_id.toDBValue());
                command.Parameters.AddWithValue("@pdata", objT.data.toDBDateTime());
                command.Parameters.AddWithValue("@pdescricao", objT.descricao.toDBValue());
                command.Parameters.AddWithValue("@pficheiro", objT.ficheiro.toDBValue());
                command.Parameters.AddWithValue("@putilizador", objT.utilizador.toDBValue());
                command.ExecuteNonQuery();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Overwrites every column except [id] for the row whose [id] equals objT.id. The
        /// affected-row count is not read, so a missing row raises no error here, and IsNew keeps
        /// its value.
        /// </summary>
        public static void Update(this VeiculoFicheiro objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (var command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "UPDATE [veiculosfic] SET [veiculo_id] = @pveiculo_id, [data] = @pdata, [descricao] = @pdescricao, [ficheiro] = @pficheiro, [utilizador] = @putilizador WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                command.Parameters.AddWithValue("@pveiculo_id", objT.veiculo_id.toDBValue());
                command.Parameters.AddWithValue("@pdata", objT.data.toDBDateTime());
                command.Parameters.AddWithValue("@pdescricao", objT.descricao.toDBValue());
                command.Parameters.AddWithValue("@pficheiro", objT.ficheiro.toDBValue());
                command.Parameters.AddWithValue("@putilizador", objT.utilizador.toDBValue());
                command.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Deletes by id without consulting HasErrors. Afterwards IsEditMode is cleared and
        /// HasChanges is reset, while IsNew is left as it was.
        /// </summary>
        public static void Delete(this VeiculoFicheiro objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (var command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "DELETE FROM [veiculosfic] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.id);
                command.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        #endregion

        #region GetList

        /// <summary>
        /// Appends where_ and order_ as raw SQL text, each after a single space, so where_ needs
        /// its own WHERE keyword and order_ its own ORDER BY. With order_ left null, no ORDER BY is
        /// added and the query imposes no row order.
        /// </summary>
        public static List<VeiculoFicheiro> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            // Created up front, so an empty result gives an empty list, not null as in
            // VeiculoMatriculaService.GetList.
            var lista = new List<VeiculoFicheiro>();
            using (var connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [veiculo_id], [data], [descricao], [ficheiro], [utilizador] FROM [veiculosfic]";
                    if (!string.IsNullOrEmpty(where_)) command.CommandText += $" {where_}";
                    if (!string.IsNullOrEmpty(order_)) command.CommandText += $" {order_}";
                    using (var r = command.ExecuteReader())
                    {
                        if (r != null && r.HasRows)
                        {
                            while (r.Read())
                            {
                                // NULL text columns become empty strings and NULL integers become
                                // 0, and a new object is built for each row.
                                var objT = new VeiculoFicheiro()
                                {
                                    id = r.IsDBNull(r.GetOrdinal("id")) ? 0 : r.GetInt32(r.GetOrdinal("id")),
                                    veiculo_id = r.IsDBNull(r.GetOrdinal("veiculo_id")) ? 0 : r.GetInt32(r.GetOrdinal("veiculo_id")),
                                    data = r.IsDBNull(r.GetOrdinal("data")) ? new DateTime?() : r.GetDateTime(r.GetOrdinal("data")),
                                    descricao = r.IsDBNull(r.GetOrdinal("descricao")) ? "" : r.GetString(r.GetOrdinal("descricao")),
                                    ficheiro = r.IsDBNull(r.GetOrdinal("ficheiro")) ? "" : r.GetString(r.GetOrdinal("ficheiro")),
                                    utilizador = r.IsDBNull(r.GetOrdinal("utilizador")) ? "" : r.GetString(r.GetOrdinal("utilizador")),
                                    IsNew = false,
                                    IsEditMode = true,
                                    HasChanges = false
                                };
                                lista.Add(objT);
                            }
                        }
                    }
                }
            }
            return lista;
        }

        #endregion
    }
}
