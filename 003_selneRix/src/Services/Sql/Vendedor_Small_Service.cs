/*
 * Maps rows of the vendedores table to VendedorSmall objects, with the same Get, Save, Insert,
 * Update, Delete and GetList shape as ArtigoFotoService. Reads open a connection of their own;
 * writes run on the caller's SqlConnectionTransaction and leave the commit to the caller. Get
 * returns null when no row matches, and GetList returns an empty list rather than null.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using selneRix.Models;

using symeNex.Helpers;

namespace selneRix.Services.Sql
{
    public static class VendedorSmallService
    {
        #region GET

        /// <summary>
        /// Returns the stored seller or, when Get yields null (blank connection string, id_ &lt;= 0
        /// or no matching row), a default T whose flags are whatever VendedorSmall's constructor
        /// sets.
        /// </summary>
        public static T New<T>(String connectionString_, int id_) where T : VendedorSmall, new()
        {
            T objT = VendedorSmallService.Get<T>(connectionString_, id_);
            if (objT == null)
            {
                objT = new T(){};
            }

            return objT;
        }

        /// <summary>
        /// T is created only after HasRows confirms a match, so a missing id returns null.
        /// </summary>
        public static T Get<T>(String connectionString_, int id_) where T : VendedorSmall, new()
        {
            if (String.IsNullOrWhiteSpace(connectionString_) || id_ <= 0) { return null; }

            T objT = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [vendedor], [nome], [abrev], [contrib], [pwd], [utilizador], [nivel] FROM [vendedores] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);
                    using (SqlDataReader rdr = command.ExecuteReader())
                    {
                        if (rdr != null)
                        {
                            if (rdr.HasRows)
                            {
                                objT = new T();
                                while (rdr.Read())
                                {
                                    objT.id = rdr.IsDBNull(rdr.GetOrdinal("id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("id"));
                                    // Text columns go through the toString helper on the indexer
                                    // value instead of IsDBNull checks; GetList reads the same
                                    // columns with explicit NULL-to-empty handling.
                                    objT.vendedor = rdr["vendedor"].toString();
                                    objT.nome = rdr["nome"].toString();
                                    objT.abrev = rdr["abrev"].toString();
                                    objT.contrib = rdr["contrib"].toString();
                                    objT.pwd = rdr["pwd"].toString();
                                    objT.utilizador = rdr["utilizador"].toString();
                                    // nivel is read with GetByte, so the column must be a tinyint;
                                    // NULL becomes 0.
                                    objT.nivel = rdr.IsDBNull(rdr.GetOrdinal("nivel")) ? (byte)0 : rdr.GetByte(rdr.GetOrdinal("nivel"));
                                    // The flags mark the object as a stored, unchanged record
                                    // ready for editing.
                                    objT.IsNew = false;
                                    objT.IsEditMode = true;
                                    objT.HasChanges = false;
                                }
                            }
                        }
                    }
                }
            }

            return objT;
        }

        /// <summary>
        /// Counts rows with this id; unlike Get, it does not check id_ or the connection string.
        /// </summary>
        public static Boolean Exists(String connectionString_, int id_)
        {
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT COUNT(*) FROM [vendedores] WHERE [id] = @pid";
                    command.Parameters.AddWithValue("@pid", id_);
                    return (command.ExecuteScalar().toInt() > 0);
                }
            }
        }

        #endregion

        #region DML

        /// <summary>
        /// Validation comes first; the existence count runs on the caller's transaction, so rows
        /// inserted earlier in it are seen.
        /// </summary>
        public static void Save(this VendedorSmall objT, symeNex.Models.SqlConnectionTransaction connection_)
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
                command.CommandText = "SELECT COUNT(*) FROM [vendedores] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.id);
                // No row with this id, for example id 0 for a fresh object, makes IsNew true and
                // routes to Insert.
                objT.IsNew = !(command.ExecuteScalar().toInt() > 0);
            }
            if (objT.IsNew)
            {
                VendedorSmallService.Insert(objT, connection_);
            }
            else
            {
                VendedorSmallService.Update(objT, connection_);
            }
        }

        /// <summary>
        /// Inserts the seven data columns and lets the database assign the id.
        /// </summary>
        public static void Insert(this VendedorSmall objT, symeNex.Models.SqlConnectionTransaction connection_)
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
                // SELECT @@IDENTITY in the same batch returns the generated key, which replaces
                // objT.id.
                command.CommandText = "INSERT INTO [vendedores] ([vendedor], [nome], [abrev], [contrib], [pwd], [utilizador], [nivel]) VALUES (@pvendedor, @pnome, @pabrev, @pcontrib, @ppwd, @putilizador, @pnivel) SELECT @@IDENTITY";
                command.Parameters.AddWithValue("@pvendedor", objT.vendedor.toDBValue());
                command.Parameters.AddWithValue("@pnome", objT.nome.toDBValue());
                command.Parameters.AddWithValue("@pabrev", objT.abrev.toDBValue());
                command.Parameters.AddWithValue("@pcontrib", objT.contrib.toDBValue());
                command.Parameters.AddWithValue("@ppwd", objT.pwd.toDBValue());
                command.Parameters.AddWithValue("@putilizador", objT.utilizador.toDBValue());
                // nivel is boxed to object so it can use the same toDBValue extension as the
                // strings.
                command.Parameters.AddWithValue("@pnivel", ((object)objT.nivel).toDBValue());

                objT.id = command.ExecuteScalar().toInt();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Overwrites every column of the row whose id matches, pwd included; the affected count is
        /// not checked, so a missing row raises nothing.
        /// </summary>
        public static void Update(this VendedorSmall objT, symeNex.Models.SqlConnectionTransaction connection_)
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
                command.CommandText = "UPDATE [vendedores] SET [vendedor] = @pvendedor, [nome] = @pnome, [abrev] = @pabrev, [contrib] = @pcontrib, [pwd] = @ppwd, [utilizador] = @putilizador, [nivel] = @pnivel WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", ((object)objT.id).toDBValue());
                command.Parameters.AddWithValue("@pvendedor", objT.vendedor.toDBValue());
                command.Parameters.AddWithValue("@pnome", objT.nome.toDBValue());
                command.Parameters.AddWithValue("@pabrev", objT.abrev.toDBValue());
                command.Parameters.AddWithValue("@pcontrib", objT.contrib.toDBValue());
                command.Parameters.AddWithValue("@ppwd", objT.pwd.toDBValue());
                command.Parameters.AddWithValue("@putilizador", objT.utilizador.toDBValue());
                command.Parameters.AddWithValue("@pnivel", ((object)objT.nivel).toDBValue());

                command.ExecuteNonQuery();
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes the row by id without checking HasErrors; id and IsNew keep their values
        /// afterwards.
        /// </summary>
        public static void Delete(this VendedorSmall objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "DELETE FROM [vendedores] WHERE [id] = @pid";
                command.Parameters.AddWithValue("@pid", objT.id);

                command.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        #endregion

        #region Lists

        /// <summary>
        /// where_ and order_ are appended word for word, so each must carry its own WHERE or ORDER
        /// BY keyword. The list is created up front, so no matches gives an empty list, never null.
        /// </summary>
        public static List<VendedorSmall> GetList(String connectionString_, String where_ = null, String order_ = null)
        {
            List<VendedorSmall> list = new List<VendedorSmall>();
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [id], [vendedor], [nome], [abrev], [contrib], [pwd], [utilizador], [nivel] FROM [vendedores]";
                    if (!String.IsNullOrEmpty(where_)) { command.CommandText += " " + where_; }
                    if (!String.IsNullOrEmpty(order_)) { command.CommandText += " " + order_; }
                    using (SqlDataReader rdr = command.ExecuteReader())
                    {
                        if (rdr != null)
                        {
                            if (rdr.HasRows)
                            {
                                while (rdr.Read())
                                {
                                    // Each NULL column becomes an empty string or 0, and the
                                    // object is flagged as stored and unchanged.
                                    VendedorSmall objT = new VendedorSmall(){
                                           id = rdr.IsDBNull(rdr.GetOrdinal("id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("id")),
                                           vendedor = rdr.IsDBNull(rdr.GetOrdinal("vendedor")) ? "" : rdr.GetString(rdr.GetOrdinal("vendedor")),
                                           nome = rdr.IsDBNull(rdr.GetOrdinal("nome")) ? "" : rdr.GetString(rdr.GetOrdinal("nome")),
                                           abrev = rdr.IsDBNull(rdr.GetOrdinal("abrev")) ? "" : rdr.GetString(rdr.GetOrdinal("abrev")),
                                           contrib = rdr.IsDBNull(rdr.GetOrdinal("contrib")) ? "" : rdr.GetString(rdr.GetOrdinal("contrib")),
                                           pwd = rdr.IsDBNull(rdr.GetOrdinal("pwd")) ? "" : rdr.GetString(rdr.GetOrdinal("pwd")),
                                           utilizador = rdr.IsDBNull(rdr.GetOrdinal("utilizador")) ? "" : rdr.GetString(rdr.GetOrdinal("utilizador")),
                                           nivel = rdr.IsDBNull(rdr.GetOrdinal("nivel")) ? (byte)0 : rdr.GetByte(rdr.GetOrdinal("nivel")),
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
