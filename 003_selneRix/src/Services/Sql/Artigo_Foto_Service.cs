/*
 * Maps rows of the artigosfoto table to ArtigoFoto objects and back. Reads (Get, Exists, GetList)
 * open their own SqlConnection from a connection string. Writes (Save, Insert, Update, Delete) run
 * on a SqlConnectionTransaction passed in by the caller, so several changes can share one
 * transaction that the caller commits. Save chooses Insert or Update by counting rows with the
 * object's id, and the writes reset the IsEditMode and HasChanges flags so the object matches what
 * is stored.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using selneRix.Tabelas;

using symeNex.Helpers;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Extension methods over ArtigoFoto with no fields of their own.
    /// </summary>
    public static class ArtigoFotoService
    {
        #region GET

        /// <summary>
        /// Returns the stored record for id_ or, when Get returns null (blank connection string or
        /// id_ of 0 or less), a default T.
        /// </summary>
        public static T New<T>(String connectionString_, int id_) where T : ArtigoFoto, new()
        {
            T objT = ArtigoFotoService.Get<T>(connectionString_, id_);
            if (objT == null)
            {
                objT = new T(){};
            }

            return objT;
        }

        /// <summary>
        /// Returns null only for a blank connection string or id_ &lt;= 0. Otherwise a T always
        /// comes back: when no row matches, its properties keep their defaults and IsNew is not set
        /// here.
        /// </summary>
        public static T Get<T>(String connectionString_, int id_) where T : ArtigoFoto, new()
        {
            if (String.IsNullOrWhiteSpace(connectionString_) || id_ <= 0) { return null; }

            T objT = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [artigo], [foto], [data], [ordem], [predef] FROM [artigosfoto] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);
                    using (SqlDataReader rdr = command.ExecuteReader())
                    {
                        // The object is created before any row is read, which is why a missing id
                        // still yields an object, unlike VendedorSmallService.Get.
                        objT = new T();
                        while (rdr.Read())
                        {
                            // Each NULL column becomes a default: 0 for numbers, empty string for
                            // text, null for data and false for predef.
                            objT.id = rdr.IsDBNull(rdr.GetOrdinal("id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("id"));
                            objT.artigo = rdr.IsDBNull(rdr.GetOrdinal("artigo")) ? "" : rdr.GetString(rdr.GetOrdinal("artigo"));
                            objT.foto = rdr.IsDBNull(rdr.GetOrdinal("foto")) ? "" : rdr.GetString(rdr.GetOrdinal("foto"));
                            objT.data = rdr.IsDBNull(rdr.GetOrdinal("data")) ? (DateTime?)null : rdr.GetDateTime(rdr.GetOrdinal("data"));
                            objT.ordem = rdr.IsDBNull(rdr.GetOrdinal("ordem")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("ordem"));
                            objT.predef = rdr.IsDBNull(rdr.GetOrdinal("predef")) ? false : rdr.GetBoolean(rdr.GetOrdinal("predef"));
                            // Set only when a row was read; this method leaves IsEditMode and
                            // HasChanges untouched.
                            objT.IsNew = false;
                        }
                    }
                }
            }

            return objT;
        }

        /// <summary>
        /// Existence check by row count; the arguments are not checked, so a blank connection
        /// string reaches SqlConnection as it is.
        /// </summary>
        public static Boolean Exists(String connectionString_, int id_)
        {
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT COUNT(*) FROM [artigosfoto] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);
                    return (command.ExecuteScalar().toInt() > 0);
                }
            }
        }

        #endregion

        #region DML

        /// <summary>
        /// Validation comes first, so nothing reaches the database for an object with errors. The
        /// count runs on the caller's transaction, so a row inserted earlier in that transaction
        /// counts as existing.
        /// </summary>
        public static void Save(this ArtigoFoto objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            // The caller owns the connection and its transaction; these methods open it but never
            // commit or dispose it.
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "SELECT COUNT(*) FROM [artigosfoto] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.id);
                // A count of 0 means no row has this id, for example a new object with id 0, so
                // Insert is chosen.
                objT.IsNew = (command.ExecuteScalar().toInt() <= 0);
            }
            if (objT.IsNew)
            {
                ArtigoFotoService.Insert(objT, connection_);
            }
            else
            {
                ArtigoFotoService.Update(objT, connection_);
            }
        }

        /// <summary>
        /// Inserts the five data columns and lets the database assign the id.
        /// </summary>
        public static void Insert(this ArtigoFoto objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                // SELECT @@IDENTITY in the same batch returns the new key as the scalar result,
                // which is read back into objT.id.
                command.CommandText = "INSERT INTO [artigosfoto] ([artigo], [foto], [data], [ordem], [predef]) VALUES (@partigo, @pfoto, @pdata, @pordem, @ppredef) SELECT @@IDENTITY";
                command.Parameters.AddWithValue("@pid", ((object)objT.id).toDBValue());
                command.Parameters.AddWithValue("@partigo", objT.artigo.toDBValue());
                command.Parameters.AddWithValue("@pfoto", objT.foto.toDBValue());
                // data is nullable, so it goes through toDBDateTime while the other values use
                // toDBValue.
                command.Parameters.AddWithValue("@pdata", ((object)objT.data).toDBDateTime());
                command.Parameters.AddWithValue("@pordem", ((object)objT.ordem).toDBValue());
                command.Parameters.AddWithValue("@ppredef", ((object)objT.predef).toDBValue());

                objT.id = command.ExecuteScalar().toInt();
                objT.IsNew = false;
                // After the insert the object is treated as an existing record open for editing.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Writes every column of the row matching objT.id; the affected count from ExecuteNonQuery
        /// is ignored, so zero matching rows raises nothing.
        /// </summary>
        public static void Update(this ArtigoFoto objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "UPDATE [artigosfoto] SET [artigo] = @partigo, [foto] = @pfoto, [data] = @pdata, [ordem] = @pordem, [predef] = @ppredef WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", ((object)objT.id).toDBValue());
                command.Parameters.AddWithValue("@partigo", objT.artigo.toDBValue());
                command.Parameters.AddWithValue("@pfoto", objT.foto.toDBValue());
                command.Parameters.AddWithValue("@pdata", ((object)objT.data).toDBDateTime());
                command.Parameters.AddWithValue("@pordem", ((object)objT.ordem).toDBValue());
                command.Parameters.AddWithValue("@ppredef", ((object)objT.predef).toDBValue());

                command.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Deletes by id without a HasErrors check; afterwards IsEditMode is false, but id and
        /// IsNew keep their values.
        /// </summary>
        public static void Delete(this ArtigoFoto objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "DELETE FROM [artigosfoto] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.id);

                command.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        #endregion

        #region Lists

        /// <summary>
        /// where_ and order_ are appended word for word after the base SELECT, so each must carry
        /// its own WHERE or ORDER BY keyword. Returns null, not an empty list, when no rows match.
        /// </summary>
        public static List<ArtigoFoto> GetList(String connectionString_, String where_ = null, String order_ = null)
        {
            List<ArtigoFoto> list = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [artigo], [foto], [data], [ordem], [predef] FROM [artigosfoto]";
                    if (!String.IsNullOrEmpty(where_)) { command.CommandText += " " + where_; }
                    if (!String.IsNullOrEmpty(order_)) { command.CommandText += " " + order_; }
                    using (SqlDataReader rdr = command.ExecuteReader())
                    {
                        if (rdr != null)
                        {
                            if (rdr.HasRows)
                            {
                                // The list is created only once rows are known to exist, which is
                                // why an empty result gives null.
                                list = new List<ArtigoFoto>();
                                while (rdr.Read())
                                {
                                    // Each object is marked as stored and unchanged, the same
                                    // state Insert leaves behind.
                                    ArtigoFoto objT = new ArtigoFoto(){
                                           id = rdr.IsDBNull(rdr.GetOrdinal("id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("id")),
                                           artigo = rdr.IsDBNull(rdr.GetOrdinal("artigo")) ? "" : rdr.GetString(rdr.GetOrdinal("artigo")),
                                           foto = rdr.IsDBNull(rdr.GetOrdinal("foto")) ? "" : rdr.GetString(rdr.GetOrdinal("foto")),
                                           data = rdr.IsDBNull(rdr.GetOrdinal("data")) ? (DateTime?)null : rdr.GetDateTime(rdr.GetOrdinal("data")),
                                           ordem = rdr.IsDBNull(rdr.GetOrdinal("ordem")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("ordem")),
                                           predef = rdr.IsDBNull(rdr.GetOrdinal("predef")) ? false : rdr.GetBoolean(rdr.GetOrdinal("predef")),
                                              IsNew = false,
                                              IsEditMode = true,
                                              HasChanges = false
                                       };
                                    list.Add(objT);
                                }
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
