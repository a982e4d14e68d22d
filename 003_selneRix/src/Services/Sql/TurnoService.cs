/*
 * Loads and stores rows of the [turnos] table, each identified by an integer [id] that the
 * database assigns on insert. New, Get, Exists and GetList each open and dispose their own
 * SqlConnection. Save, Insert, Update and Delete are extension methods that run on the connection
 * and transaction held by a SqlConnectionTransaction, leaving commit or rollback to the caller.
 * Save counts the id inside that transaction to choose Insert or Update, and Insert writes the new
 * id back onto the object. After each load or write, the IsNew, IsEditMode and HasChanges flags
 * record whether the object mirrors a stored row.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;

using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Static so that the write methods work as extension methods on Turno.
    /// </summary>
    public static class TurnoService
    {

        #region NEW/GET/EXISTS

        /// <summary>
        /// Returns the stored row as T or, when Get yields null, a fresh new T(). For example, id_
        /// 0 never reaches the database and gives an empty object.
        /// </summary>
        public static T New<T>(string connectionString_, int id_) where T : Turno, new()
        {
            var objT = Get<T>(connectionString_, id_);
            if (objT == default(T))
                objT = new T();
            return objT;
        }

        /// <summary>
        /// Returns null without querying when the connection string is blank or id_ is zero or
        /// negative, and also returns null when no row has that id.
        /// </summary>
        public static T Get<T>(string connectionString_, int id_) where T : Turno, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || id_<=0)
                return default(T);

            T objT = default(T);
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand commandSql = new SqlCommand())
                {
                    commandSql.Connection = connection;
                    commandSql.CommandText = "SELECT [id], [cxsessao_id], [abertura], [aberturautil], [aberturavend], [fecho], [fechoutil], [fechovend] FROM [turnos] WHERE [id] = @pid";
                    commandSql.Parameters.AddWithValue("@pid", id_);

                    using (SqlDataReader reader = commandSql.ExecuteReader())
                    {

                        if (reader != null)
                            if (reader.HasRows)
                            {
                                // Created only when the reader has rows. If several rows matched,
                                // each pass would overwrite the object and the last one read would
                                // be returned.
                                objT = new T();
                                while (reader.Read())
                                {
                                    objT.id = reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id"));
                                    objT.cxsessao_id = reader.IsDBNull(reader.GetOrdinal("cxsessao_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("cxsessao_id"));
                                    // abertura and fecho stay null when the column is NULL, while
                                    // the four text columns pass through GlobalHelper.toString as
                                    // raw values.
                                    objT.abertura = reader.IsDBNull(reader.GetOrdinal("abertura")) ? (System.DateTime?) null : reader.GetDateTime(reader.GetOrdinal("abertura"));
                                    objT.aberturautil = GlobalHelper.toString(reader["aberturautil"]);
                                    objT.aberturavend = GlobalHelper.toString(reader["aberturavend"]);
                                    objT.fecho = reader.IsDBNull(reader.GetOrdinal("fecho")) ? (System.DateTime?) null : reader.GetDateTime(reader.GetOrdinal("fecho"));
                                    objT.fechoutil = GlobalHelper.toString(reader["fechoutil"]);
                                    objT.fechovend = GlobalHelper.toString(reader["fechovend"]);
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
        /// Counts rows with id_ on a separate connection. Unlike Get, it does not reject an id_ of
        /// zero or less and simply runs the query.
        /// </summary>
        public static bool Exists(string connectionString_, int id_)
        {
            using (SqlConnection cnn = new SqlConnection(connectionString_))
            {
                cnn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = "SELECT COUNT(*) FROM [turnos] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);
                    return GlobalHelper.toInt(cmd.ExecuteScalar()) > 0;
                }
            }
        }

        #endregion

        #region INSERT/UPDATE/SAVE/DELETE

        /// <summary>
        /// Throws when HasErrors is true, then counts objT.id within the caller's transaction. A
        /// count of zero sets IsNew and goes to Insert, and any other count goes to Update. For
        /// example, an object still holding id 0 is inserted and gets its new id, unless a row with
        /// id 0 exists.
        /// </summary>
        public static void Save(this Turno objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) FROM [turnos] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id);
                // Any IsNew value the caller set is overwritten by this count, so the database,
                // not the object, decides the branch.
                objT.IsNew = GlobalHelper.toInt(cmd.ExecuteScalar()) <= 0;
            }

            if (objT.IsNew)
                Insert(objT, connection_);
            else
                Update(objT, connection_);
        }

        /// <summary>
        /// Inserts every column except id and reads back the new identity in the same round trip.
        /// </summary>
        public static void Insert(this Turno objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The trailing SELECT @@IDENTITY makes the batch return the last identity value
                // created in this session, which is why ExecuteScalar is used instead of
                // ExecuteNonQuery.
                cmd.CommandText = "INSERT INTO [turnos] ([cxsessao_id], [abertura], [aberturautil], [aberturavend], [fecho], [fechoutil], [fechovend]) VALUES (@pcxsessao_id, @pabertura, @paberturautil, @paberturavend, @pfecho, @pfechoutil, @pfechovend) SELECT @@IDENTITY";
                cmd.Parameters.AddWithValue("@pcxsessao_id", objT.cxsessao_id.toDBValue());
                // The nullable abertura and fecho go through toDBDateTime, while the other fields
                // use toDBValue.
                cmd.Parameters.AddWithValue("@pabertura", objT.abertura.toDBDateTime());
                cmd.Parameters.AddWithValue("@paberturautil", objT.aberturautil.toDBValue());
                cmd.Parameters.AddWithValue("@paberturavend", objT.aberturavend.toDBValue());
                cmd.Parameters.AddWithValue("@pfecho", objT.fecho.toDBDateTime());
                cmd.Parameters.AddWithValue("@pfechoutil", objT.fechoutil.toDBValue());
                cmd.Parameters.AddWithValue("@pfechovend", objT.fechovend.toDBValue());
                // The scalar is converted with toInt and stored as objT.id, so after Insert the
                // object carries the key that Update and Delete filter on.
                objT.id = cmd.ExecuteScalar().toInt();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Rewrites all seven non-key columns of the row whose id equals objT.id. With no matching
        /// id, zero rows are affected and that alone raises no exception.
        /// </summary>
        public static void Update(this Turno objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "UPDATE [turnos] SET [cxsessao_id] = @pcxsessao_id, [abertura] = @pabertura, [aberturautil] = @paberturautil, [aberturavend] = @paberturavend, [fecho] = @pfecho, [fechoutil] = @pfechoutil, [fechovend] = @pfechovend WHERE [id] = @pid";
                // id is bound only for the WHERE clause and is not in the SET list, so Update
                // cannot change a row's id.
                cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cmd.Parameters.AddWithValue("@pcxsessao_id", objT.cxsessao_id.toDBValue());
                cmd.Parameters.AddWithValue("@pabertura", objT.abertura.toDBDateTime());
                cmd.Parameters.AddWithValue("@paberturautil", objT.aberturautil.toDBValue());
                cmd.Parameters.AddWithValue("@paberturavend", objT.aberturavend.toDBValue());
                cmd.Parameters.AddWithValue("@pfecho", objT.fecho.toDBDateTime());
                cmd.Parameters.AddWithValue("@pfechoutil", objT.fechoutil.toDBValue());
                cmd.Parameters.AddWithValue("@pfechovend", objT.fechovend.toDBValue());
                cmd.ExecuteNonQuery();
                // IsNew is not touched, since the row already existed.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Deletes by id within the caller's transaction without checking HasErrors. Afterwards
        /// IsEditMode and HasChanges are false, while id and IsNew keep their values.
        /// </summary>
        public static void Delete(this Turno objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [turnos] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT.id);
                cmd.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        #endregion

        #region SELECT/GET

        /// <summary>
        /// Returns the matching [turnos] rows as Turno objects, or null instead of an empty list
        /// when none are found.
        /// </summary>
        public static List<Turno> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<Turno> list = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand commandSql = new SqlCommand())
                {
                    commandSql.Connection = connection;
                    commandSql.CommandText = "SELECT [id], [cxsessao_id], [abertura], [aberturautil], [aberturavend], [fecho], [fechoutil], [fechovend] FROM [turnos]";
                    // where_ and order_ are appended verbatim after a space, so each must include
                    // its keyword. For example, "WHERE [cxsessao_id] = 5" and "ORDER BY [id]" give
                    // "... FROM [turnos] WHERE [cxsessao_id] = 5 ORDER BY [id]".
                    if (!string.IsNullOrEmpty(where_))
                        commandSql.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_))
                        commandSql.CommandText += " " + order_;

                    using (SqlDataReader reader = commandSql.ExecuteReader())
                    {

                        if (reader != null)
                            if (reader.HasRows)
                            {
                                list = new List<Turno>();
                                while (reader.Read())
                                {
                                    // Here the text columns map NULL to an empty string, the two
                                    // dates map it to null, and id and cxsessao_id fall back to 0.
                                    Turno objT = new Turno
                                    {
                                        id = reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id")),
                                        cxsessao_id = reader.IsDBNull(reader.GetOrdinal("cxsessao_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("cxsessao_id")),
                                        abertura = reader.IsDBNull(reader.GetOrdinal("abertura")) ? (System.DateTime?) null : reader.GetDateTime(reader.GetOrdinal("abertura")),
                                        aberturautil = reader.IsDBNull(reader.GetOrdinal("aberturautil")) ? "" : reader.GetString(reader.GetOrdinal("aberturautil")),
                                        aberturavend = reader.IsDBNull(reader.GetOrdinal("aberturavend")) ? "" : reader.GetString(reader.GetOrdinal("aberturavend")),
                                        fecho = reader.IsDBNull(reader.GetOrdinal("fecho")) ? (System.DateTime?) null : reader.GetDateTime(reader.GetOrdinal("fecho")),
                                        fechoutil = reader.IsDBNull(reader.GetOrdinal("fechoutil")) ? "" : reader.GetString(reader.GetOrdinal("fechoutil")),
                                        fechovend = reader.IsDBNull(reader.GetOrdinal("fechovend")) ? "" : reader.GetString(reader.GetOrdinal("fechovend")),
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
            return list;
        }

        #endregion
    }
}
