/*
 * Maps rows of the [familias] table, keyed by the pair (ano, familia), to FamiliaBasic objects
 * with the same split as the drawing service. Reads open their own connection from a connection
 * string, while Save, Insert, Update and Delete run on a caller-supplied SqlConnectionTransaction.
 * Save inlines the existence count on that transaction and then calls Insert or Update. Both key
 * parts come from the object itself, so nothing is read back after an insert.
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
    public static class FamiliaBasicService
    {
        /// <summary>
        /// Returns the stored family for the key pair when found, otherwise a freshly constructed T
        /// that never came from the database.
        /// </summary>
        public static T New<T>(string connectionString_, string ano_, string familia_) where T : FamiliaBasic, new()
        {
            T objT = Get<T>(connectionString_, ano_, familia_);

            if (objT == null)
            {
                objT = new T();
            }

            return objT;
        }

        public static T Get<T>(string connectionString_, string ano_, string familia_) where T : FamiliaBasic, new()
        {
            // If any of the three inputs is blank, the method returns null without opening a
            // connection.
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(ano_) || string.IsNullOrWhiteSpace(familia_))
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
                    // Both key parts must match; the same familia under a different ano is a
                    // different row.
                    cmd.CommandText = "SELECT [ano], [familia], [descricao] FROM [familias] WHERE [ano] = @pano AND [familia] = @pfamilia";
                    cmd.Parameters.AddWithValue("@pano", ano_);
                    cmd.Parameters.AddWithValue("@pfamilia", familia_);

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            objT = new T();
                            // Each row read overwrites the same object, so if several rows
                            // matched, the last one wins.
                            while (dr.Read())
                            {
                                ((FamiliaBasic)objT).ano = dr["ano"].toString();
                                ((FamiliaBasic)objT).familia = dr["familia"].toString();
                                ((FamiliaBasic)objT).descricao = dr["descricao"].toString();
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
        /// Has no blank-input guard, unlike Get; the values are passed to the query as given.
        /// </summary>
        public static bool Exists(string connectionString_, string ano_, string familia_)
        {
            using (SqlConnection cn = new SqlConnection(connectionString_))
            {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT COUNT(*) FROM [familias] WHERE [ano] = @pano AND [familia] = @pfamilia";
                    cmd.Parameters.AddWithValue("@pano", ano_);
                    cmd.Parameters.AddWithValue("@pfamilia", familia_);

                    return cmd.ExecuteScalar().toInt() > 0;
                }
            }
        }

        /// <summary>
        /// Throws on HasErrors before touching the database. The existence count runs inline on the
        /// caller's transaction, so rows added earlier in it are seen.
        /// </summary>
        public static void Save(this FamiliaBasic objT, SqlConnectionTransaction connection_)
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
                cmd.CommandText = "SELECT COUNT(*) FROM [familias] WHERE [ano] = @pano AND [familia] = @pfamilia";
                cmd.Parameters.AddWithValue("@pano", objT.ano);
                cmd.Parameters.AddWithValue("@pfamilia", objT.familia);
                // A count of zero makes IsNew true and sends the object to Insert; any positive
                // count sends it to Update.
                objT.IsNew = !(cmd.ExecuteScalar().toInt() > 0);
            }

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
        /// The key values are written from the object and nothing is read back, so after the insert
        /// ano and familia stay as they were and only the flags change.
        /// </summary>
        public static void Insert(this FamiliaBasic objT, SqlConnectionTransaction connection_)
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
                cmd.CommandText = "INSERT INTO [familias] ([ano], [familia], [descricao]) VALUES (@pano, @pfamilia, @pdescricao)";
                cmd.Parameters.AddWithValue("@pano", ((FamiliaBasic)objT).ano.toDBValue());
                cmd.Parameters.AddWithValue("@pfamilia", ((FamiliaBasic)objT).familia.toDBValue());
                cmd.Parameters.AddWithValue("@pdescricao", ((FamiliaBasic)objT).descricao.toDBValue());
                cmd.ExecuteNonQuery();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// ano and familia appear only in the WHERE clause, so changing them on the object targets
        /// a different row rather than renaming the key. Only descricao is written, and a missing
        /// row updates nothing without error.
        /// </summary>
        public static void Update(this FamiliaBasic objT, SqlConnectionTransaction connection_)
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
                cmd.CommandText = "UPDATE [familias] SET [descricao] = @pdescricao WHERE [ano] = @pano AND [familia] = @pfamilia";
                cmd.Parameters.AddWithValue("@pano", ((FamiliaBasic)objT).ano.toDBValue());
                cmd.Parameters.AddWithValue("@pfamilia", ((FamiliaBasic)objT).familia.toDBValue());
                cmd.Parameters.AddWithValue("@pdescricao", ((FamiliaBasic)objT).descricao.toDBValue());
                cmd.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes the row matching the object's key pair without a HasErrors check, then clears
        /// IsEditMode to show the object is no longer stored.
        /// </summary>
        public static void Delete(this FamiliaBasic objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [familias] WHERE [ano] = @pano AND [familia] = @pfamilia";
                cmd.Parameters.AddWithValue("@pano", ((FamiliaBasic)objT).ano);
                cmd.Parameters.AddWithValue("@pfamilia", ((FamiliaBasic)objT).familia);
                cmd.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// where_ and order_ are appended verbatim with a leading space, e.g. where_ = "WHERE [ano]
        /// = '1'" and order_ = "ORDER BY [familia]".
        /// </summary>
        public static List<FamiliaBasic> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<FamiliaBasic> ListT = null;

            using (SqlConnection cn = new SqlConnection(connectionString_))
            {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT [ano], [familia], [descricao] FROM [familias]";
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
                        // Returns null rather than an empty list when no rows match.
                        if (dr != null && dr.HasRows)
                        {
                            ListT = new List<FamiliaBasic>();
                            while (dr.Read())
                            {
                                FamiliaBasic objT = new FamiliaBasic();
                                // Each string column checks IsDBNull, so a NULL becomes "" instead
                                // of being passed through the toString helper as Get does.
                                objT.ano = dr.IsDBNull(dr.GetOrdinal("ano")) ? "" : dr.GetString(dr.GetOrdinal("ano"));
                                objT.familia = dr.IsDBNull(dr.GetOrdinal("familia")) ? "" : dr.GetString(dr.GetOrdinal("familia"));
                                objT.descricao = dr.IsDBNull(dr.GetOrdinal("descricao")) ? "" : dr.GetString(dr.GetOrdinal("descricao"));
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
