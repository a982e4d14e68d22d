/*
 * Maps rows of the [desenhos] table to Desenho objects and back using ADO.NET SqlClient. The read
 * methods (Get, Exists, GetList) open and close their own connection from a connection string. The
 * write methods (Save, Insert, Update, Delete) are extension methods that run on a caller-supplied
 * SqlConnectionTransaction, attaching its connection and transaction to each command so several
 * writes can share one unit of work. Save rejects objects with HasErrors, asks the same
 * transaction whether the id exists, and then dispatches to Insert or Update. Loading and writing
 * methods set the IsNew, IsEditMode and HasChanges flags so the object reflects what was just read
 * or written.
 */
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
namespace selneRix.Services.Sql
{
    public static class DesenhoService
    {
        /// <summary>
        /// Returns the stored row when Get finds one and otherwise a freshly constructed T. The
        /// result is never null, but only the loaded case has its flags set by this class.
        /// </summary>
        public static T New<T>(string connectionString_, short id_) where T : Desenho, new()
        {
            T objT = Get<T>(connectionString_, id_);

            if (objT == null)
            {
                objT = new T();
            }

            return objT;
        }

        public static T Get<T>(string connectionString_, short id_) where T : Desenho, new()
        {
            // A blank connection string or a non-positive id skips the database and returns null.
            // For example, id_ = 0 returns null without opening a connection, and New then falls
            // back to new T().
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0)
            {
                return null;
            }

            T objT = null;

            using (SqlConnection cn = new SqlConnection(connectionString_))
            {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT [id], [nome], [modulo], [posprinter], [reportfile], [comand], [cabecalho], [corpo], [rodape], [vias] FROM [desenhos] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // objT is created only when the reader has rows, so a missing id leaves it
                        // null and the method returns null.
                        if (dr != null && dr.HasRows)
                        {
                            objT = new T();
                            // Every row read writes into the same object, so if more than one row
                            // matched, the last one read wins.
                            while (dr.Read())
                            {
                                // Numeric and bit columns fall back to 0 or false on NULL, while
                                // the string columns go through the toString helper without an
                                // explicit IsDBNull check.
                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("id"));
                                objT.nome = dr["nome"].toString();
                                objT.modulo = dr["modulo"].toString();
                                objT.posprinter = dr.IsDBNull(dr.GetOrdinal("posprinter")) ? false : dr.GetBoolean(dr.GetOrdinal("posprinter"));
                                objT.reportfile = dr["reportfile"].toString();
                                objT.comand = dr["comand"].toString();
                                objT.cabecalho = dr["cabecalho"].toString();
                                objT.corpo = dr["corpo"].toString();
                                objT.rodape = dr["rodape"].toString();
                                objT.vias = dr.IsDBNull(dr.GetOrdinal("vias")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("vias"));
                                // Marks the object as loaded from the database: not new, in edit
                                // mode, with no pending changes.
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
        /// Runs on its own connection outside any caller transaction, unlike ExistsInTransaction,
        /// which Save uses. It takes an int id where Get takes a short.
        /// </summary>
        public static bool Exists(string connectionString_, int id_)
        {
            using (SqlConnection cn = new SqlConnection(connectionString_))
            {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT COUNT(*) FROM [desenhos] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);

                    // COUNT(*) is converted with toInt, so any count of one or more gives true.
                    return cmd.ExecuteScalar().toInt() > 0;
                }
            }
        }

        /// <summary>
        /// Throws before any database work when HasErrors is set. The existence check and the write
        /// then share the caller's transaction, so a row inserted earlier in that transaction
        /// counts as existing.
        /// </summary>
        public static void Save(this Desenho objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            // IsNew is overwritten from the database, so its previous value on the object does not
            // decide between Insert and Update.
            objT.IsNew = !ExistsInTransaction(connection_, objT.id);

            if (objT.IsNew)
            {
                Insert(objT, connection_);
            }
            else
            {
                Update(objT, connection_);
            }
        }

        /// <summary>
        /// Same count query as Exists, but bound to the caller's connection and transaction so it
        /// sees the transaction's own work.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, int id_)
        {
            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) FROM [desenhos] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", id_);

                return cmd.ExecuteScalar().toInt() > 0;
            }
        }

        public static void Insert(this Desenho objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "INSERT INTO [desenhos] ([nome], [modulo], [posprinter], [reportfile], [comand], [cabecalho], [corpo], [rodape], [vias]) VALUES (@pnome, @pmodulo, @pposprinter, @preportfile, @pcomand, @pcabecalho, @pcorpo, @prodape, @pvias) SELECT @@IDENTITY";
                cmd.Parameters.AddWithValue("@pnome", objT.nome.toDBValue());
                cmd.Parameters.AddWithValue("@pmodulo", objT.modulo.toDBValue());
                cmd.Parameters.AddWithValue("@pposprinter", objT.posprinter.toDBValue());
                cmd.Parameters.AddWithValue("@preportfile", objT.reportfile.toDBValue());
                cmd.Parameters.AddWithValue("@pcomand", objT.comand.toDBValue());
                cmd.Parameters.AddWithValue("@pcabecalho", objT.cabecalho.toDBValue());
                cmd.Parameters.AddWithValue("@pcorpo", objT.corpo.toDBValue());
                cmd.Parameters.AddWithValue("@prodape", objT.rodape.toDBValue());
                cmd.Parameters.AddWithValue("@pvias", objT.vias.toDBValue());
                // Replaces whatever id the object held with the database-generated key, then marks
                // the object as saved.
                objT.id = cmd.ExecuteScalar().toInt();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Writes every non-key column of the row whose id equals objT.id. The return value of
        /// ExecuteNonQuery is ignored, so a missing row updates nothing and raises no error. IsNew
        /// is left as it was.
        /// </summary>
        public static void Update(this Desenho objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "UPDATE [desenhos] SET [nome] = @pnome, [modulo] = @pmodulo, [posprinter] = @pposprinter, [reportfile] = @preportfile, [comand] = @pcomand, [cabecalho] = @pcabecalho, [corpo] = @pcorpo, [rodape] = @prodape, [vias] = @pvias WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cmd.Parameters.AddWithValue("@pnome", objT.nome.toDBValue());
                cmd.Parameters.AddWithValue("@pmodulo", objT.modulo.toDBValue());
                cmd.Parameters.AddWithValue("@pposprinter", objT.posprinter.toDBValue());
                cmd.Parameters.AddWithValue("@preportfile", objT.reportfile.toDBValue());
                cmd.Parameters.AddWithValue("@pcomand", objT.comand.toDBValue());
                cmd.Parameters.AddWithValue("@pcabecalho", objT.cabecalho.toDBValue());
                cmd.Parameters.AddWithValue("@pcorpo", objT.corpo.toDBValue());
                cmd.Parameters.AddWithValue("@prodape", objT.rodape.toDBValue());
                cmd.Parameters.AddWithValue("@pvias", objT.vias.toDBValue());
                cmd.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Deletes by id alone, with no HasErrors check. Setting IsEditMode to false marks the
        /// object as no longer backed by a row.
        /// </summary>
        public static void Delete(this Desenho objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [desenhos] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id);
                cmd.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// where_ and order_ are appended verbatim after FROM, each preceded by a space, so they
        /// must carry their own keywords. For example, where_ = "WHERE [posprinter] = 1" with
        /// order_ = "ORDER BY [nome]" yields "... FROM [desenhos] WHERE [posprinter] = 1 ORDER BY
        /// [nome]".
        /// </summary>
        public static List<Desenho> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<Desenho> ListT = null;

            using (SqlConnection cn = new SqlConnection(connectionString_))
            {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT [id], [nome], [modulo], [posprinter], [reportfile], [comand], [cabecalho], [corpo], [rodape], [vias] FROM [desenhos]";
                    if (!string.IsNullOrEmpty(where_))
                    {
                        cmd.CommandText += " " + where_;
                    }
                    if (!string.IsNullOrEmpty(order_))
                    {
                        cmd.CommandText += " " + order_;
                    }

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // ListT is created only when rows exist, so an empty result returns null,
                        // not an empty list.
                        if (dr != null && dr.HasRows)
                        {
                            ListT = new List<Desenho>();
                            while (dr.Read())
                            {
                                // Always builds the base Desenho type, unlike the generic Get.
                                Desenho objT = new Desenho();
                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("id"));
                                // Unlike Get, string columns are checked with IsDBNull here, so a
                                // NULL value becomes "".
                                objT.nome = dr.IsDBNull(dr.GetOrdinal("nome")) ? "" : dr.GetString(dr.GetOrdinal("nome"));
                                objT.modulo = dr.IsDBNull(dr.GetOrdinal("modulo")) ? "" : dr.GetString(dr.GetOrdinal("modulo"));
                                objT.posprinter = dr.IsDBNull(dr.GetOrdinal("posprinter")) ? false : dr.GetBoolean(dr.GetOrdinal("posprinter"));
                                objT.reportfile = dr.IsDBNull(dr.GetOrdinal("reportfile")) ? "" : dr.GetString(dr.GetOrdinal("reportfile"));
                                objT.comand = dr.IsDBNull(dr.GetOrdinal("comand")) ? "" : dr.GetString(dr.GetOrdinal("comand"));
                                objT.cabecalho = dr.IsDBNull(dr.GetOrdinal("cabecalho")) ? "" : dr.GetString(dr.GetOrdinal("cabecalho"));
                                objT.corpo = dr.IsDBNull(dr.GetOrdinal("corpo")) ? "" : dr.GetString(dr.GetOrdinal("corpo"));
                                objT.rodape = dr.IsDBNull(dr.GetOrdinal("rodape")) ? "" : dr.GetString(dr.GetOrdinal("rodape"));
                                objT.vias = dr.IsDBNull(dr.GetOrdinal("vias")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("vias"));
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                                ListT.Add(objT);
                            }
                        }
                    }
                }
            }

            return ListT;
        }
    }
}
