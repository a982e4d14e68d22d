/*
 * Reads and writes rows of the marcas table for Marca objects through ADO.NET commands with
 * parameters. Reads (Get, Exists, GetList) each open and dispose their own SqlConnection from a
 * connection string. Writes (Save, Insert, Update, Delete) run on the connection and transaction
 * held by a SqlConnectionTransaction passed in by the caller. Save chooses between Insert and
 * Update by counting matching ids inside that transaction. Every method that builds an object from
 * a row or writes one sets the IsNew, IsEditMode and HasChanges flags afterwards, so the object's
 * state matches what the database now holds.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using symeNex.Helpers;
using symeNex.Models;

using selneRix.Models;

namespace selneRix.Services.Sql
{
    public static class MarcaService
    {
        #region [ Methods ]

        #region [ New ]

        /// <summary>
        /// Never returns null. When Get yields null, because the arguments fail its checks or no
        /// row has this id, a fresh T from its parameterless constructor is returned instead, with
        /// whatever flags that constructor leaves.
        /// </summary>
        public static T New<T>(string connectionString_, int id_)
            where T : Marca, new()
        {
            var objT = MarcaService.Get<T>(connectionString_, id_);
            if (objT == null)
            {
                objT = new T();
            }

            return objT;
        }

        /// <summary>
        /// Same fallback as the id overload, but the lookup goes through Get by codigo. A blank
        /// codigo skips the database and yields a new T.
        /// </summary>
        public static T New<T>(string connectionString_, string codigo_)
            where T : Marca, new()
        {
            var objT = MarcaService.Get<T>(connectionString_, codigo_);
            if (objT == null)
            {
                objT = new T();
            }

            return objT;
        }

        #endregion
        #region [ Get ]

        /// <summary>
        /// Returns null (default of a class type T) without touching the database when the
        /// connection string is blank or id_ is not positive. It also returns null when no row
        /// matches; otherwise it returns a T filled from the row.
        /// </summary>
        public static T Get<T>(string connectionString_, int id_)
            where T : Marca, new()
        {
            // Validations
            if (string.IsNullOrWhiteSpace(connectionString_) || (id_ <= 0))
            {
                // For example, id_ = 0 lands here, so New(cs, 0) hands back a brand-new T.
                return default(T);
            }

            // Method result variable
            T mr;
            mr = default(T);

            // Opens connection
            using (var cn = new SqlConnection(connectionString_))
            {
                // This connection is separate from any SqlConnectionTransaction, so the read takes
                // no part in a caller's pending transaction.
                cn.Open();

                // Creates command
                using (var cmd = new SqlCommand())
                {
                    // Setup command
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT [id], [codigo], [descricao], [vset], [consol] " +
                        "FROM [marcas] " +
                        "WHERE [id] = @pid";
                    // The id is sent as a parameter rather than pasted into the SQL text.
                    cmd.Parameters.AddWithValue("@pid", id_);

                    // Executes command
                    using (var dr = cmd.ExecuteReader())
                    {
                        if ((dr != null) && (dr.HasRows))
                        {
                            // The object is created only when the reader reports rows, which is
                            // why an id with no match leaves mr null.
                            mr = new T();

                            // If more than one row matched, each pass overwrites the same object,
                            // so the last row read wins.
                            while (dr.Read())
                            {
                                // Properties
                                mr.id = (dr.IsDBNull(dr.GetOrdinal("id")) ? (0) : (dr.GetInt32(dr.GetOrdinal("id"))));
                                // Text columns go through GlobalHelper.toString here, while
                                // GetList reads the same columns with IsDBNull checks and uses ""
                                // for null.
                                mr.codigo = GlobalHelper.toString(dr["codigo"]);
                                mr.descricao = GlobalHelper.toString(dr["descricao"]);
                                mr.vset = GlobalHelper.toString(dr["vset"]);
                                mr.consol = GlobalHelper.toString(dr["consol"]);

                                // Sets flags
                                mr.IsNew = false;
                                // Together with the lines around it, this marks the object as
                                // loaded: not new, in edit mode, no pending changes.
                                mr.IsEditMode = true;
                                mr.HasChanges = false;
                            }
                        }
                    }
                }
            }

            // Returns method result
            return mr;
        }

        /// <summary>
        /// Rejects a blank connection string or codigo before connecting. Nothing here enforces
        /// that codigo is unique, so with duplicates the loop below keeps the last row.
        /// </summary>
        public static T Get<T>(string connectionString_, string codigo_)
            where T : Marca, new()
        {
            // Validations
            if (string.IsNullOrWhiteSpace(connectionString_) ||
                string.IsNullOrWhiteSpace(codigo_))
            {
                return default(T);
            }

            // Method result variable
            T mr;
            mr = default(T);

            // Opens connection
            using (var cn = new SqlConnection(connectionString_))
            {
                cn.Open();

                // Creates command
                using (var cmd = new SqlCommand())
                {
                    // Setup command
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT [id], [codigo], [descricao], [vset], [consol] " +
                        "FROM [marcas] " +
                        "WHERE [codigo] = @pcodigo";
                    // The codigo is matched exactly as given, through a parameter.
                    cmd.Parameters.AddWithValue("@pcodigo", codigo_);

                    // Executes command
                    using (var dr = cmd.ExecuteReader())
                    {
                        if ((dr != null) && (dr.HasRows))
                        {
                            mr = new T();

                            while (dr.Read())
                            {
                                // Properties
                                mr.id = (dr.IsDBNull(dr.GetOrdinal("id")) ? (0) : (dr.GetInt32(dr.GetOrdinal("id"))));
                                mr.codigo = GlobalHelper.toString(dr["codigo"]);
                                mr.descricao = GlobalHelper.toString(dr["descricao"]);
                                mr.vset = GlobalHelper.toString(dr["vset"]);
                                mr.consol = GlobalHelper.toString(dr["consol"]);

                                // Sets flags
                                mr.IsNew = false;
                                mr.IsEditMode = true;
                                mr.HasChanges = false;
                            }
                        }
                    }
                }
            }

            // Returns method result
            return mr;
        }

        /// <summary>
        /// Unlike Get, the arguments are not checked before opening the connection. A count above
        /// zero means at least one row has this id.
        /// </summary>
        public static bool Exists(string connectionString_, int id_)
        {
            // Opens connection
            using (var cn = new SqlConnection(connectionString_))
            {
                cn.Open();

                // Creates command
                using (var cmd = new SqlCommand())
                {
                    // Setup command
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT COUNT(*) " +
                        "FROM [marcas] " +
                        "WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);

                    // Executes command
                    var mr = GlobalHelper.toInt(cmd.ExecuteScalar());

                    // Returns method result
                    return (mr > 0);
                }
            }
        }

        #endregion
        #region [ Save ]

        /// <summary>
        /// Checks HasErrors first, so invalid data throws before any SQL runs. It then ignores the
        /// IsNew flag the caller had and recomputes it from the database. For example, an object
        /// with id 0 counts as new when no row has id 0, so it is inserted and receives a generated
        /// id. Otherwise the existing row is updated.
        /// </summary>
        public static void Save(this Marca objT, SqlConnectionTransaction connection_)
        {
            // Validations
            if (objT.HasErrors)
            {
                // Insert and Update repeat this same check, so calling them directly is guarded
                // too.
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            // Prepares object
            objT.IsNew = !MarcaService.ExistsInTransaction(connection_, objT.id);

            // Saves object
            if (objT.IsNew)
            {
                MarcaService.Insert(objT, connection_);
            }
            else
            {
                MarcaService.Update(objT, connection_);
            }
        }

        /// <summary>
        /// Runs the count on the caller's connection and transaction. A row inserted earlier in the
        /// same uncommitted transaction is therefore found, and a second Save updates it instead of
        /// inserting it again.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, int id_)
        {
            connection_.Open();
            using (var cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) FROM [marcas] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", id_);
                return (GlobalHelper.toInt(cmd.ExecuteScalar()) > 0);
            }
        }

        #endregion
        #region [ CRUD ]

        /// <summary>
        /// The id column is left out of the insert. The database supplies the new id, and it is
        /// read back into objT.id. The object's flags are then set to match a saved row.
        /// </summary>
        public static void Insert(this Marca objT, SqlConnectionTransaction connection_)
        {
            // Validations
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            // Connection open
            connection_.Open();

            // Creates command
            using (var cmd = new SqlCommand())
            {
                // Setup command
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The INSERT and a SELECT @@IDENTITY run as one batch. ExecuteScalar returns the
                // first column of the first row of the first result set. The INSERT produces no
                // rows, so that value is the identity generated on this session.
                cmd.CommandText = "INSERT INTO [marcas] " +
                    "([codigo], [descricao], [vset], [consol]) " +
                    "VALUES " +
                    "(@pcodigo, @pdescricao, @pvset, @pconsol) " +
                    "SELECT @@IDENTITY";
                cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cmd.Parameters.AddWithValue("@pcodigo", objT.codigo.toDBValue());
                cmd.Parameters.AddWithValue("@pdescricao", objT.descricao.toDBValue());
                cmd.Parameters.AddWithValue("@pvset", objT.vset.toDBValue());
                cmd.Parameters.AddWithValue("@pconsol", objT.consol.toDBValue());

                // Executes command
                objT.id = GlobalHelper.toInt(cmd.ExecuteScalar());

                // Sets flags
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Writes all four editable columns of the row whose id equals objT.id. If no row has that
        /// id, the statement affects nothing and no error is raised here.
        /// </summary>
        public static void Update(this Marca objT, SqlConnectionTransaction connection_)
        {
            // Validations
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            // Connection open
            connection_.Open();

            // Creates command
            using (var cmd = new SqlCommand())
            {
                // Setup command
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "UPDATE [marcas] " +
               "SET " +
                    "[codigo] = @pcodigo, " +
                    "[descricao] = @pdescricao, " +
                    "[vset] = @pvset, " +
                    "[consol] = @pconsol " +
                    "WHERE [id] = @pid";
                // The WHERE clause uses @pid, so the id must already be the one stored in the
                // database.
                cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cmd.Parameters.AddWithValue("@pcodigo", objT.codigo.toDBValue());
                cmd.Parameters.AddWithValue("@pdescricao", objT.descricao.toDBValue());
                cmd.Parameters.AddWithValue("@pvset", objT.vset.toDBValue());
                cmd.Parameters.AddWithValue("@pconsol", objT.consol.toDBValue());

                // Executes command
                cmd.ExecuteNonQuery();

                // Sets flags
                objT.IsEditMode = true;
                // IsNew is not touched here. When reached through Save it is already false.
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Does not check HasErrors, so an object with invalid fields can still be deleted by id.
        /// </summary>
        public static void Delete(this Marca objT, SqlConnectionTransaction connection_)
        {
            // Connection open
            connection_.Open();

            // Creates command
            using (var cmd = new SqlCommand())
            {
                // Setup command
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [marcas] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id);

                // Executes command
                cmd.ExecuteNonQuery();

                // Sets flags
                objT.IsEditMode = false;
                // The object keeps its field values after the row is gone. Only the edit-mode and
                // change flags are cleared.
                objT.HasChanges = false;
            }
        }

        #endregion
        #region [ Other ]

        /// <summary>
        /// Loads every matching row as a plain Marca, not a generic T. When no rows come back, the
        /// list gets one placeholder entry with codigo "000" and a "not defined" description, so
        /// the result is never empty. That placeholder is not read from the database and keeps
        /// whatever id and flags Marca's constructor gives it.
        /// </summary>
        public static List<Marca> GetList(string connectionString_,
            string where_ = null, string order_ = null)
        {
            // Method result variable
            var mr = new List<Marca>();

            // Opens connection
            using (var cn = new SqlConnection(connectionString_))
            {
                cn.Open();

                // Creates command
                using (var cmd = new SqlCommand())
                {
                    // Setup command
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT [id], [codigo], [descricao], [vset], [consol] " +
                        "FROM [marcas]";
                    // where_ is appended verbatim after a space, so it must carry its own WHERE
                    // keyword. It is placed before order_, which must carry its own ORDER BY.
                    if (!string.IsNullOrEmpty(where_))
                    {
                        cmd.CommandText += " " + where_;
                    }
                    if (!string.IsNullOrEmpty(order_))
                    {
                        cmd.CommandText += " " + order_;
                    }

                    // Executes command
                    using (var dr = cmd.ExecuteReader())
                    {
                        // With no rows the loop is skipped and the list stays empty until the
                        // placeholder step below.
                        if ((dr != null) && (dr.HasRows))
                        {
                            while (dr.Read())
                            {
                                var objT = new Marca();

                                // Properties
                                objT.id = (dr.IsDBNull(dr.GetOrdinal("id")) ? (0) : (dr.GetInt32(dr.GetOrdinal("id"))));
                                // Null text columns become "" here, so list entries never carry
                                // null strings from the database.
                                objT.codigo = (dr.IsDBNull(dr.GetOrdinal("codigo")) ? ("") : (dr.GetString(dr.GetOrdinal("codigo"))));
                                objT.descricao = (dr.IsDBNull(dr.GetOrdinal("descricao")) ? ("") : (dr.GetString(dr.GetOrdinal("descricao"))));
                                objT.vset = (dr.IsDBNull(dr.GetOrdinal("vset")) ? ("") : (dr.GetString(dr.GetOrdinal("vset"))));
                                objT.consol = (dr.IsDBNull(dr.GetOrdinal("consol")) ? ("") : (dr.GetString(dr.GetOrdinal("consol"))));

                                // Sets flags
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;

                                // Rows are added in the order the reader returns them, which is
                                // set only by order_.
                                mr.Add(objT);
                            }
                        }
                    }
                }
            }

            // Prepares method result
            if (mr.Count == 0)
            {
                // Adds default object
                mr.Add(new Marca { codigo = "000", descricao = "(Não definida)" });
            }

            // Returns method result
            return mr;
        }

        #endregion

        #endregion
    }
}
