/*
 * Reads and writes rows of a bar table whose name is the string from
 * GlobalHelper.ano(datatrabalho_, 2) followed by "artigosbar", so the datatrabalho_ passed in
 * chooses the table every statement touches. Rows are keyed by the trio artigo, barras and tipo.
 * New, Get, Exists and GetList open and dispose their own SqlConnection from a connection string.
 * The write extension methods run on the connection and transaction held by a caller's
 * SqlConnectionTransaction, and nothing here commits or rolls back. Save counts the key inside
 * that transaction to pick Insert or Update, and each write resets the IsNew, IsEditMode and
 * HasChanges flags on the object.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Static so that Save, Insert, Update and Delete can be called as extension methods on an
    /// ArtigoBarra instance.
    /// </summary>
    public static class ArtigoBarraService
    {

        #region NEW/GET/EXISTS

        /// <summary>
        /// Returns the stored row as T when Get finds one, otherwise a fresh new T(), so the result
        /// is never null. For example, a blank artigo_ makes Get return null and the caller gets an
        /// empty object with the defaults of T's constructor.
        /// </summary>
        public static T New<T>(string connectionString_, DateTime datatrabalho_, string artigo_, string barras_, byte tipo_) where T : ArtigoBarra, new()
        {
            var objT = Get<T>(connectionString_, datatrabalho_, artigo_, barras_, tipo_);
            if (objT == default(T))
                objT = new T();
            return objT;
        }

        /// <summary>
        /// Looks up one row by the full key and maps it into a new T. Returns null without touching
        /// the database when artigo_ or barras_ is null, empty or whitespace, and also returns null
        /// when no row matches.
        /// </summary>
        public static T Get<T>(string connectionString_, DateTime datatrabalho_, string artigo_, string barras_, byte tipo_) where T : ArtigoBarra, new()
        {
            if (string.IsNullOrWhiteSpace(artigo_) || string.IsNullOrWhiteSpace(barras_))
                return default(T);

            T objT = default(T);
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand commandSql = new SqlCommand())
                {
                    commandSql.Connection = connection;
                    // Only the table name is concatenated, and the key values go through
                    // parameters, so a different datatrabalho_ can read a different table for the
                    // same key.
                    commandSql.CommandText = "SELECT [artigo], [barras], [tipo], [prefixo], [quant], [preco], [prn], [peso], [serie] FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigosbar] WHERE [artigo] = @partigo AND [barras] = @pbarras AND [tipo] = @ptipo";
                    commandSql.Parameters.AddWithValue("@partigo", artigo_);
                    commandSql.Parameters.AddWithValue("@pbarras", barras_);
                    commandSql.Parameters.AddWithValue("@ptipo", tipo_);

                    using (SqlDataReader reader = commandSql.ExecuteReader())
                    {

                        // The object is created only when rows exist, so a query with no match
                        // leaves objT null. If several rows matched, each pass would overwrite the
                        // same object and the last row read would be returned.
                        if (reader != null)
                            if (reader.HasRows)
                            {
                                objT = new T();
                                while (reader.Read())
                                {
                                    // artigo, barras and prefixo pass through
                                    // GlobalHelper.toString as raw values. tipo, quant and preco
                                    // fall back to 0 on NULL, and the three flag columns fall back
                                    // to false.
                                    objT.artigo = GlobalHelper.toString(reader["artigo"]);
                                    objT.barras = GlobalHelper.toString(reader["barras"]);
                                    objT.tipo = reader.IsDBNull(reader.GetOrdinal("tipo")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("tipo"));
                                    objT.prefixo = GlobalHelper.toString(reader["prefixo"]);
                                    objT.quant = reader.IsDBNull(reader.GetOrdinal("quant")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("quant"));
                                    objT.preco = reader.IsDBNull(reader.GetOrdinal("preco")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("preco"));
                                    objT.prn = !reader.IsDBNull(reader.GetOrdinal("prn")) && reader.GetBoolean(reader.GetOrdinal("prn"));
                                    objT.peso = !reader.IsDBNull(reader.GetOrdinal("peso")) && reader.GetBoolean(reader.GetOrdinal("peso"));
                                    objT.serie = !reader.IsDBNull(reader.GetOrdinal("serie")) && reader.GetBoolean(reader.GetOrdinal("serie"));
                                    // Marks the object as loaded from the database and unchanged,
                                    // the same state Insert and GetList leave behind.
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
        /// Checks whether the barras_ and tipo_ pair appears under any artigo in the table. Unlike
        /// the other overload it ignores artigo, so a true result may come from a row of another
        /// artigo.
        /// </summary>
        public static bool Exists(string connectionString_, DateTime datatrabalho_, string barras_, byte tipo_)
        {
            using (SqlConnection cnn = new SqlConnection(connectionString_))
            {
                cnn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = "SELECT COUNT(*) FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigosbar] WHERE [barras] = @pbarras AND [tipo] = @ptipo";
                    cmd.Parameters.AddWithValue("@pbarras", barras_);
                    cmd.Parameters.AddWithValue("@ptipo", tipo_);
                    // COUNT(*) returns 0 rather than no row when nothing matches, so the result is
                    // false. Two matching rows give 2 > 0, which is true.
                    return GlobalHelper.toInt(cmd.ExecuteScalar()) > 0;
                }
            }
        }

        /// <summary>
        /// Same count on the full artigo, barras and tipo key, on a connection of its own and
        /// outside any caller's transaction. Save uses ExistsInTransaction instead.
        /// </summary>
        public static bool Exists(string connectionString_, DateTime datatrabalho_, string artigo_, string barras_, byte tipo_)
        {
            using (SqlConnection cnn = new SqlConnection(connectionString_))
            {
                cnn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = "SELECT COUNT(*) FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigosbar] WHERE [artigo] = @partigo AND [barras] = @pbarras AND [tipo] = @ptipo";
                    cmd.Parameters.AddWithValue("@partigo", artigo_);
                    cmd.Parameters.AddWithValue("@pbarras", barras_);
                    cmd.Parameters.AddWithValue("@ptipo", tipo_);
                    return GlobalHelper.toInt(cmd.ExecuteScalar()) > 0;
                }
            }
        }

        #endregion

        #region INSERT/UPDATE/SAVE/DELETE

        /// <summary>
        /// Upserts the object inside the caller's transaction. It throws when HasErrors is true,
        /// then sets IsNew from a key count and dispatches to Insert or Update, so any IsNew value
        /// the caller set is overwritten.
        /// </summary>
        public static void Save(this ArtigoBarra objT, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            // The count runs on the same connection and transaction as the write that follows, so
            // a row inserted earlier in this transaction counts as existing.
            objT.IsNew = !ExistsInTransaction(connection_, datatrabalho_, objT.artigo, objT.barras, objT.tipo);

            if (objT.IsNew)
                Insert(objT, connection_, datatrabalho_);
            else
                Update(objT, connection_, datatrabalho_);
        }

        /// <summary>
        /// Private counterpart of the three-key Exists that reuses connection_ instead of opening a
        /// new SqlConnection.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, DateTime datatrabalho_, string artigo_, string barras_, byte tipo_)
        {
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigosbar] WHERE [artigo] = @partigo AND [barras] = @pbarras AND [tipo] = @ptipo";
                cmd.Parameters.AddWithValue("@partigo", artigo_);
                cmd.Parameters.AddWithValue("@pbarras", barras_);
                cmd.Parameters.AddWithValue("@ptipo", tipo_);
                return GlobalHelper.toInt(cmd.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Writes all nine columns as a new row. Insert is public, so repeating the HasErrors check
        /// also covers direct calls that skip Save.
        /// </summary>
        public static void Insert(this ArtigoBarra objT, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "INSERT INTO [" + GlobalHelper.ano(datatrabalho_, 2) + "artigosbar] ([artigo], [barras], [tipo], [prefixo], [quant], [preco], [prn], [peso], [serie]) VALUES (@partigo, @pbarras, @ptipo, @pprefixo, @pquant, @ppreco, @pprn, @ppeso, @pserie)";
                // Each property goes through toDBValue before it becomes a parameter value,
                // whereas Delete passes the raw properties.
                cmd.Parameters.AddWithValue("@partigo", objT.artigo.toDBValue());
                cmd.Parameters.AddWithValue("@pbarras", objT.barras.toDBValue());
                cmd.Parameters.AddWithValue("@ptipo", objT.tipo.toDBValue());
                cmd.Parameters.AddWithValue("@pprefixo", objT.prefixo.toDBValue());
                cmd.Parameters.AddWithValue("@pquant", objT.quant.toDBValue());
                cmd.Parameters.AddWithValue("@ppreco", objT.preco.toDBValue());
                cmd.Parameters.AddWithValue("@pprn", objT.prn.toDBValue());
                cmd.Parameters.AddWithValue("@ppeso", objT.peso.toDBValue());
                cmd.Parameters.AddWithValue("@pserie", objT.serie.toDBValue());
                // A key collision or other SQL error throws here, before the flags below change,
                // so they keep their earlier values.
                cmd.ExecuteNonQuery();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Overwrites the six non-key columns of the row that matches artigo, barras and tipo. The
        /// key columns appear only in the WHERE clause, so changing them on the object makes the
        /// statement target a different row rather than rename this one. When no row matches, zero
        /// rows are affected and that alone raises no exception.
        /// </summary>
        public static void Update(this ArtigoBarra objT, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "UPDATE [" + GlobalHelper.ano(datatrabalho_, 2) + "artigosbar] SET [prefixo] = @pprefixo, [quant] = @pquant, [preco] = @ppreco, [prn] = @pprn, [peso] = @ppeso, [serie] = @pserie WHERE [artigo] = @partigo AND [barras] = @pbarras AND [tipo] = @ptipo";
                cmd.Parameters.AddWithValue("@partigo", objT.artigo.toDBValue());
                cmd.Parameters.AddWithValue("@pbarras", objT.barras.toDBValue());
                cmd.Parameters.AddWithValue("@ptipo", objT.tipo.toDBValue());
                cmd.Parameters.AddWithValue("@pprefixo", objT.prefixo.toDBValue());
                cmd.Parameters.AddWithValue("@pquant", objT.quant.toDBValue());
                cmd.Parameters.AddWithValue("@ppreco", objT.preco.toDBValue());
                cmd.Parameters.AddWithValue("@pprn", objT.prn.toDBValue());
                cmd.Parameters.AddWithValue("@ppeso", objT.peso.toDBValue());
                cmd.Parameters.AddWithValue("@pserie", objT.serie.toDBValue());
                cmd.ExecuteNonQuery();
                // IsNew is left as it is, since the row being updated was already in the table.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes the row with the object's key within the caller's transaction, without checking
        /// HasErrors. Afterwards IsEditMode and HasChanges are false, and IsNew keeps its value.
        /// </summary>
        public static void Delete(this ArtigoBarra objT, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigosbar] WHERE [artigo] = @partigo AND [barras] = @pbarras AND [tipo] = @ptipo";
                cmd.Parameters.AddWithValue("@partigo", objT.artigo);
                cmd.Parameters.AddWithValue("@pbarras", objT.barras);
                cmd.Parameters.AddWithValue("@ptipo", objT.tipo);
                cmd.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        #endregion

        #region SELECT/GET

        /// <summary>
        /// Returns the rows of the table as ArtigoBarra objects, or null rather than an empty list
        /// when no row is found, so callers must test for null before iterating.
        /// </summary>
        public static List<ArtigoBarra> GetList(string connectionString_, DateTime datatrabalho_, string where_ = null, string order_ = null)
        {
            List<ArtigoBarra> list = null;
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                using (SqlCommand commandSql = new SqlCommand())
                {
                    commandSql.Connection = connection;
                    commandSql.CommandText = "SELECT [artigo], [barras], [tipo], [prefixo], [quant], [preco], [prn], [peso], [serie] FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigosbar]";

                    // where_ and order_ are appended verbatim after a space, so they must carry
                    // their own keywords. For example, "WHERE [tipo] = 1" and "ORDER BY [barras]"
                    // yield "... artigosbar] WHERE [tipo] = 1 ORDER BY [barras]".
                    if (!string.IsNullOrEmpty(where_))
                        commandSql.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_))
                        commandSql.CommandText += " " + order_;

                    using (SqlDataReader reader = commandSql.ExecuteReader())
                    {

                        if (reader != null)
                            if (reader.HasRows)
                            {
                                list = new List<ArtigoBarra>();
                                while (reader.Read())
                                {
                                    // Unlike Get, text columns map NULL straight to an empty
                                    // string through IsDBNull, and the objects are plain
                                    // ArtigoBarra, not a derived T.
                                    ArtigoBarra objT = new ArtigoBarra
                                    {
                                        artigo = reader.IsDBNull(reader.GetOrdinal("artigo")) ? "" : reader.GetString(reader.GetOrdinal("artigo")),
                                        barras = reader.IsDBNull(reader.GetOrdinal("barras")) ? "" : reader.GetString(reader.GetOrdinal("barras")),
                                        tipo = reader.IsDBNull(reader.GetOrdinal("tipo")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("tipo")),
                                        prefixo = reader.IsDBNull(reader.GetOrdinal("prefixo")) ? "" : reader.GetString(reader.GetOrdinal("prefixo")),
                                        quant = reader.IsDBNull(reader.GetOrdinal("quant")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("quant")),
                                        preco = reader.IsDBNull(reader.GetOrdinal("preco")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("preco")),
                                        prn = !reader.IsDBNull(reader.GetOrdinal("prn")) && reader.GetBoolean(reader.GetOrdinal("prn")),
                                        peso = !reader.IsDBNull(reader.GetOrdinal("peso")) && reader.GetBoolean(reader.GetOrdinal("peso")),
                                        serie = !reader.IsDBNull(reader.GetOrdinal("serie")) && reader.GetBoolean(reader.GetOrdinal("serie")),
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
