/*
 * Reads and writes rows of the [veiculos] table as VeiculoMatricula objects, found either by the
 * integer [id] (held in veiculo_id) or by the [matricula] text. The read methods New, Get, Exists
 * and GetList each open and dispose their own SqlConnection built from a connection string. Save,
 * Insert, Update and Delete instead run on a caller-supplied SqlConnectionTransaction, attaching
 * its connection and transaction and leaving commit and closing to the caller. Save picks Insert
 * or Update by counting rows with the object's id. Every successful load or write leaves the
 * object flagged as not new, in edit mode and without changes, except Delete, which turns edit
 * mode off.
 */
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace selneRix.Services.Sql
{
    public static class VeiculoMatriculaService
    {
        #region New, Get, Exists

        /// <summary>
        /// Returns the stored vehicle when Get finds one and a freshly constructed T otherwise, so
        /// the caller never gets null. A blank connection string or an id of 0 or less also yields
        /// the fresh T, because Get returns null for those without querying.
        /// </summary>
        public static T New<T>(string connectionString_, int veiculo_id_) where T : VeiculoMatricula, new()
        {
            T objT = Get<T>(connectionString_, veiculo_id_);
            if (objT == null) objT = new T();
            return objT;
        }

        /// <summary>
        /// Same fallback as the id overload, but the lookup is by matricula; a blank or whitespace
        /// matricula_ yields a new T without touching the database.
        /// </summary>
        public static T New<T>(string connectionString_, string matricula_) where T : VeiculoMatricula, new()
        {
            T objT = Get<T>(connectionString_, matricula_);
            if (objT == null) objT = new T();
            return objT;
        }

        /// <summary>
        /// Returns null without querying when the connection string is blank or the id is not
        /// positive, and also when no row matches; otherwise it fills one T from the result.
        /// </summary>
        public static T Get<T>(string connectionString_, int veiculo_id_) where T : VeiculoMatricula, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || veiculo_id_ <= 0) return null;
            T objT = null;
            using (var connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [matricula], [matriculadt], [id], [marca], [modelo] FROM [veiculos] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", veiculo_id_);

                    using (var r = command.ExecuteReader())
                    {
                        if (r != null && r.HasRows)
                        {
                            // The object is created only once rows are known to exist, which is
                            // what lets New tell a hit from a miss by its null check.
                            objT = new T();
                            // If more than one row is returned, each pass overwrites the same
                            // object, so the values of the last row read are the ones kept.
                            while (r.Read())
                            {
                                objT.matricula = r["matricula"].toString();
                                // A NULL date becomes an empty DateTime? rather than
                                // DateTime.MinValue, and a NULL id becomes 0.
                                objT.matriculadt = r.IsDBNull(r.GetOrdinal("matriculadt")) ? new DateTime?() : r.GetDateTime(r.GetOrdinal("matriculadt"));
                                objT.veiculo_id = r.IsDBNull(r.GetOrdinal("id")) ? 0 : r.GetInt32(r.GetOrdinal("id"));
                                objT.marca = r["marca"].toString();
                                objT.modelo = r["modelo"].toString();
                                // These three flags mark a loaded, existing record with nothing
                                // pending, the same state that Insert and GetList leave behind.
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
        /// Matricula counterpart of the id lookup; a blank matricula_ returns null. [matricula] is
        /// matched by equality and nothing here enforces one match, so several matching rows leave
        /// the values of the last one read.
        /// </summary>
        public static T Get<T>(string connectionString_, string matricula_) where T : VeiculoMatricula, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(matricula_)) return null;
            T objT = null;
            using (var connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [matricula], [matriculadt], [id], [marca], [modelo] FROM [veiculos] WHERE [matricula] = @pmatricula";
                    command.Parameters.AddWithValue("@pmatricula", matricula_);

                    using (var r = command.ExecuteReader())
                    {
                        if (r != null && r.HasRows)
                        {
                            objT = new T();
                            while (r.Read())
                            {
                                objT.matricula = r["matricula"].toString();
                                objT.matriculadt = r.IsDBNull(r.GetOrdinal("matriculadt")) ? new DateTime?() : r.GetDateTime(r.GetOrdinal("matriculadt"));
                                objT.veiculo_id = r.IsDBNull(r.GetOrdinal("id")) ? 0 : r.GetInt32(r.GetOrdinal("id"));
                                objT.marca = r["marca"].toString();
                                objT.modelo = r["modelo"].toString();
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
        /// Counts the rows with the given id and returns true for one or more. Unlike Get there is
        /// no guard, so an id of 0 still runs the query.
        /// </summary>
        public static bool Exists(string connectionString_, int veiculo_id_)
        {
            using (var connection_ = new SqlConnection(connectionString_))
            {
                connection_.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection_;
                    command.CommandText = "SELECT COUNT(*) FROM [veiculos] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", veiculo_id_);
                    return command.ExecuteScalar().toInt() > 0;
                }
            }
        }

        /// <summary>
        /// Same count check keyed on matricula; the text is bound as a parameter, so it is compared
        /// as a value and not spliced into the SQL.
        /// </summary>
        public static bool Exists(string connectionString_, string matricula_)
        {
            using (var connection_ = new SqlConnection(connectionString_))
            {
                connection_.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection_;
                    command.CommandText = "SELECT COUNT(*) FROM [veiculos] WHERE [matricula] = @pmatricula";
                    command.Parameters.AddWithValue("@pmatricula", matricula_);
                    return command.ExecuteScalar().toInt() > 0;
                }
            }
        }

        #endregion

        #region Save, Insert, Update, Delete

        /// <summary>
        /// Rejects an object whose HasErrors is set before any SQL runs, then counts rows with
        /// objT.veiculo_id inside the caller's transaction. A count of 0 routes to Insert and
        /// anything higher to Update. For example, a fresh object whose veiculo_id has no row gets
        /// IsNew = true and is inserted, while a loaded object with veiculo_id 12 whose row still
        /// exists is updated.
        /// </summary>
        public static void Save(this VeiculoMatricula objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (var command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                // The command has to join the caller's transaction; SqlClient refuses to run a
                // command on a connection that has an open transaction when the command's
                // Transaction is not set.
                command.Transaction = connection_.Transaction;
                command.CommandText = "SELECT COUNT(*) FROM [veiculos] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.veiculo_id);
                objT.IsNew = command.ExecuteScalar().toInt() <= 0;
            }
            // IsNew was just overwritten by the count above, so any value the caller set
            // beforehand has no effect on this choice.
            if (objT.IsNew)
                Insert(objT, connection_);
            else
                Update(objT, connection_);
        }

        public static void Insert(this VeiculoMatricula objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (var command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "INSERT INTO [veiculos] ([matricula], [matriculadt], [marca], [modelo]) " +
                                      "VALUES (@pmatricula, @pmatriculadt, @pmarca, @pmodelo) SELECT @@IDENTITY";
                command.Parameters.AddWithValue("@pmatricula", objT.matricula.toDBValue());
                command.Parameters.AddWithValue("@pmatriculadt", objT.matriculadt.toDBDateTime());
                command.Parameters.AddWithValue("@pid", objT.veiculo_id.toDBValue());
                command.Parameters.AddWithValue("@pmarca", objT.marca.toDBValue());
                command.Parameters.AddWithValue("@pmodelo", objT.modelo.toDBValue());
                // ExecuteScalar returns the single value produced by the trailing SELECT
                // @@IDENTITY; toInt turns it into the new veiculo_id before the flags mark the
                // object as saved.
                objT.veiculo_id = command.ExecuteScalar().toInt();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Rewrites the four data columns of the row whose [id] equals veiculo_id. The affected-row
        /// count is not read, so when no row has that id no error is raised here. IsNew is left
        /// unchanged, and after Save it is already false.
        /// </summary>
        public static void Update(this VeiculoMatricula objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (var command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "UPDATE [veiculos] SET [matricula] = @pmatricula, [matriculadt] = @pmatriculadt, [marca] = @pmarca, [modelo] = @pmodelo WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pmatricula", objT.matricula.toDBValue());
                command.Parameters.AddWithValue("@pmatriculadt", objT.matriculadt.toDBDateTime());
                command.Parameters.AddWithValue("@pid", objT.veiculo_id.toDBValue());
                command.Parameters.AddWithValue("@pmarca", objT.marca.toDBValue());
                command.Parameters.AddWithValue("@pmodelo", objT.modelo.toDBValue());
                command.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Deletes by veiculo_id without the HasErrors check, so an object that fails validation
        /// can still be removed. Afterwards IsEditMode is turned off, while IsNew keeps its
        /// previous value.
        /// </summary>
        public static void Delete(this VeiculoMatricula objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (var command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "DELETE FROM [veiculos] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.veiculo_id);
                command.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        #endregion

        #region GetList

        /// <summary>
        /// Runs one SELECT over [veiculos] and appends where_ and order_ verbatim, each after a
        /// space, so where_ must carry its own WHERE keyword. For example, where_ "WHERE [modelo]
        /// LIKE 'A%'" with the default order gives "... FROM [veiculos] WHERE [modelo] LIKE 'A%'
        /// ORDER BY [matricula]". Passing null or an empty order_ drops the sorting.
        /// </summary>
        public static List<VeiculoMatricula> GetList(string connectionString_, string where_ = null, string order_ = "ORDER BY [matricula]")
        {
            // Stays null when the query returns no rows, because the list is created only inside
            // the HasRows branch; callers get null rather than an empty list.
            List<VeiculoMatricula> lista = null;
            using (var connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (var command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [matricula], [matriculadt], [id], [marca], [modelo] FROM [veiculos]";
                    if (!string.IsNullOrEmpty(where_)) command.CommandText += $" {where_}";
                    if (!string.IsNullOrEmpty(order_)) command.CommandText += $" {order_}";
                    using (var r = command.ExecuteReader())
                    {
                        if (r != null && r.HasRows)
                        {
                            lista = new List<VeiculoMatricula>();
                            while (r.Read())
                            {
                                // Unlike Get, NULL text columns are mapped explicitly to empty
                                // strings here, and each row gets its own object.
                                var objT = new VeiculoMatricula()
                                {
                                    matricula = r.IsDBNull(r.GetOrdinal("matricula")) ? "" : r.GetString(r.GetOrdinal("matricula")),
                                    matriculadt = r.IsDBNull(r.GetOrdinal("matriculadt")) ? new DateTime?() : r.GetDateTime(r.GetOrdinal("matriculadt")),
                                    veiculo_id = r.IsDBNull(r.GetOrdinal("id")) ? 0 : r.GetInt32(r.GetOrdinal("id")),
                                    marca = r.IsDBNull(r.GetOrdinal("marca")) ? "" : r.GetString(r.GetOrdinal("marca")),
                                    modelo = r.IsDBNull(r.GetOrdinal("modelo")) ? "" : r.GetString(r.GetOrdinal("modelo")),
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
