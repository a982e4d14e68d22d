/*
 * Reads and writes rows of the ficheiros table for Ficheiro objects using ADO.NET commands. The
 * writing methods take a SqlConnectionTransaction, so several calls can share one connection and
 * transaction. Save asks Exists whether the id is already stored and then routes to Insert or
 * Update; each of those clears HasChanges after its command runs. Get and GetList open their own
 * SqlConnection instead, so they read outside any transaction the caller holds. Loaded objects
 * come back with IsNew and HasChanges cleared, and NULL columns become 0 or empty strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using symeNex.Helpers;
using selneRix.Models;
using symeNex.Models;


namespace selneRix.Tabelas.Services.Sql
{
    public static class FicheiroService
    {

        /// <summary>
        /// Loads one row by id into a new T. It returns null for a blank connection string, a
        /// negative id, or when no row matches, so callers must check for null.
        /// </summary>
        public static T Get<T>(string connectionString_, int id_) where T : Ficheiro, new()
        {
            if (String.IsNullOrWhiteSpace(connectionString_) || id_ < 0)
            {
                return null;
            }
            T ret = null;
            using (SqlConnection sqlConnection_ = new SqlConnection(connectionString_))
            {
                sqlConnection_.Open();
                using (var sqlCmd = new SqlCommand())
                {
                    sqlCmd.Connection = sqlConnection_;
                    sqlCmd.CommandText = "SELECT [id], [designacao], [url], [name] FROM [ficheiros] WHERE [id] = @pid";
                    sqlCmd.Parameters.AddWithValue("@pid", id_);
                    using (SqlDataReader rowData = sqlCmd.ExecuteReader())
                    {
                        if (rowData != null && rowData.HasRows)
                        {
                            // The object is created only once the reader reports rows; the loop
                            // then copies the row's columns into it.
                            ret = new T();
                            while (rowData.Read())
                            {
                                ret.id = (rowData.IsDBNull(rowData.GetOrdinal("id")) ? 0 : rowData.GetInt32(rowData.GetOrdinal("id")));
                                ret.designacao = (rowData.IsDBNull(rowData.GetOrdinal("designacao")) ? "" : rowData.GetString(rowData.GetOrdinal("designacao")));
                                ret.url = (rowData.IsDBNull(rowData.GetOrdinal("url")) ? "" : rowData.GetString(rowData.GetOrdinal("url")));
                                ret.name = (rowData.IsDBNull(rowData.GetOrdinal("name")) ? "" : rowData.GetString(rowData.GetOrdinal("name")));
                                // Marks the object as loaded from the table and unmodified.
                                ret.IsNew = false;
                                ret.HasChanges = false;
                            }
                        }

                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Counts rows with this id inside the caller's transaction, so a row inserted earlier in
        /// that same transaction is counted.
        /// </summary>
        public static bool Exists(SqlConnectionTransaction connection_, int id_)
        {
            connection_.Open();
            using (var sqlCmd = new SqlCommand())
            {
                sqlCmd.Connection = connection_.Connection;
                sqlCmd.Transaction = connection_.Transaction;
                sqlCmd.CommandText = "SELECT COUNT(*) FROM [ficheiros] WHERE [id] = @pid";
                sqlCmd.Parameters.AddWithValue("@pid", id_);
                return (symeNex.Helpers.GlobalHelper.toInt(sqlCmd.ExecuteScalar()) > 0);
            }
        }

        /// <summary>
        /// Validation runs first. IsNew is then recomputed from the database rather than taken from
        /// the object, so an id with no stored row is inserted and receives a new id, and any other
        /// is updated.
        /// </summary>
        public static void Save(this Ficheiro objT_, SqlConnectionTransaction connection_)
        {
            if (objT_.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }
            objT_.IsNew = !Exists(connection_, objT_.id);
            if (objT_.IsNew)
            {
                Insert(objT_, connection_);
            }
            else
            {
                Update(objT_, connection_);
            }
        }

        public static void Insert(this Ficheiro objT_, SqlConnectionTransaction connection_)
        {
            if (objT_.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }
            // CopyMoveTo runs before the command, so if it throws, no row is inserted.
            objT_.CopyMoveTo();

            connection_.Open();
            using (var sqlCmd = new SqlCommand())
            {
                sqlCmd.Connection = connection_.Connection;
                sqlCmd.Transaction = connection_.Transaction;
                // SELECT @@IDENTITY returns the identity value generated by the insert.
                // ExecuteScalar reads it back and it becomes the object's id.
                sqlCmd.CommandText = "INSERT INTO [ficheiros] ([designacao], [url], [name]) VALUES (@pdesignacao, @purl, @pname) " +
                                        "SELECT @@IDENTITY";
                sqlCmd.Parameters.AddWithValue("@pid", symeNex.Helpers.GlobalHelper.toDBValue(objT_.id));
                sqlCmd.Parameters.AddWithValue("@pdesignacao", symeNex.Helpers.GlobalHelper.toDBValue(objT_.designacao));
                sqlCmd.Parameters.AddWithValue("@purl", symeNex.Helpers.GlobalHelper.toDBValue(objT_.url));
                sqlCmd.Parameters.AddWithValue("@pname", symeNex.Helpers.GlobalHelper.toDBValue(objT_.name));

                objT_.id = symeNex.Helpers.GlobalHelper.toInt(sqlCmd.ExecuteScalar());
            }
            objT_.HasChanges = false;
        }

        public static void Update(this Ficheiro objT_, SqlConnectionTransaction connection_)
        {
            if (objT_.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }
            objT_.CopyMoveTo();

            connection_.Open();
            using (var sqlCmd = new SqlCommand())
            {
                sqlCmd.Connection = connection_.Connection;
                sqlCmd.Transaction = connection_.Transaction;
                // Updates by id. If no row has this id, the command affects nothing and raises no
                // error.
                sqlCmd.CommandText = "UPDATE [ficheiros] SET [designacao] = @pdesignacao, [url] = @purl, [name] = @pname WHERE [id] = @pid";
                sqlCmd.Parameters.AddWithValue("@pid", symeNex.Helpers.GlobalHelper.toDBValue(objT_.id));
                sqlCmd.Parameters.AddWithValue("@pdesignacao", symeNex.Helpers.GlobalHelper.toDBValue(objT_.designacao));
                sqlCmd.Parameters.AddWithValue("@purl", symeNex.Helpers.GlobalHelper.toDBValue(objT_.url));
                sqlCmd.Parameters.AddWithValue("@pname", symeNex.Helpers.GlobalHelper.toDBValue(objT_.name));
                sqlCmd.ExecuteNonQuery();
                objT_.HasChanges = false;
            }
        }

        public static void Delete(this Ficheiro objT_, SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (var sqlCmd = new SqlCommand())
            {
                sqlCmd.Connection = connection_.Connection;
                sqlCmd.Transaction = connection_.Transaction;
                // The row is removed only if no ficheirosrel row refers to it. Otherwise zero rows
                // are affected, no exception is raised and the object is still marked unchanged,
                // so callers cannot tell from this method whether the delete happened.
                sqlCmd.CommandText = "DELETE FROM [ficheiros] WHERE [id] = @pid AND NOT EXISTS(SELECT 1 FROM [ficheirosrel] WHERE [ficheiro_id] = @pid)";
                sqlCmd.Parameters.AddWithValue("@pid", objT_.id);
                sqlCmd.ExecuteNonQuery();
                objT_.HasChanges = false;
            }
        }

        /// <summary>
        /// Returns every matching row as a Ficheiro, or an empty list when none match.
        /// </summary>
        public static List<Ficheiro> GetList(SqlConnectionTransaction connection_, string default_url_, string where_ = null, string order_ = null)
        {
            List<Ficheiro> list = new List<Ficheiro>();
            // Only the connection string is taken from connection_, so this query runs on a fresh
            // connection outside its transaction.
            using (SqlConnection sqlConnection_ = new SqlConnection(connection_.ConnectionString))
            {
                sqlConnection_.Open();
                using (var sqlCmd = new SqlCommand())
                {
                    sqlCmd.Connection = sqlConnection_;
                    sqlCmd.CommandText = "SELECT [id], [designacao], [url], [name] FROM [ficheiros]";
                    // where_ and order_ are appended as given after a single space, so each must
                    // carry its own keyword, for example ORDER BY [designacao].
                    if (!string.IsNullOrEmpty(where_))
                    {
                        sqlCmd.CommandText += " " + where_;
                    }
                    if (!string.IsNullOrEmpty(order_))
                    {
                        sqlCmd.CommandText += " " + order_;
                    }
                    using (SqlDataReader rowData = sqlCmd.ExecuteReader())
                    {
                        if (rowData != null && rowData.HasRows)
                        {
                            while (rowData.Read())
                            {
                                Ficheiro obj = new Ficheiro();
                                obj.id = rowData.IsDBNull(rowData.GetOrdinal("id")) ? 0 : rowData.GetInt32(rowData.GetOrdinal("id"));
                                obj.designacao = (rowData.IsDBNull(rowData.GetOrdinal("designacao")) ? "" : rowData.GetString(rowData.GetOrdinal("designacao")));
                                // Unlike Get, this passes the url through whenEmpty with
                                // default_url_. That happens after a NULL url has already become
                                // an empty string.
                                obj.url = (rowData.IsDBNull(rowData.GetOrdinal("url")) ? "" : rowData.GetString(rowData.GetOrdinal("url"))).whenEmpty(default_url_);
                                obj.name = (rowData.IsDBNull(rowData.GetOrdinal("name")) ? "" : rowData.GetString(rowData.GetOrdinal("name")));
                                obj.IsNew = false;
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
}
