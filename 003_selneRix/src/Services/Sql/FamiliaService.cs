/*
 * Reads and writes rows of the [familias] table, keyed by the pair ano and familia, and maps each
 * row's fifteen columns to and from a Familia object. The read methods (Get, GetList, Exists) open
 * and dispose their own SqlConnection from a connection string. The write methods (Save, Insert,
 * Update, Delete) run on a caller-supplied SqlConnectionTransaction, so several changes can share
 * one transaction. Save counts matching rows inside that transaction to choose between Insert and
 * Update. Loaded and written objects get their IsNew, IsEditMode and HasChanges flags set to show
 * whether they match a stored row.
 */
using selneRix.Models;
using symeNex.Extensions;
using System;
using System.Data.SqlClient;
using selneRix.Extensions;
using System.Text;
using System.Collections.Generic;
using symeNex.Models;
using System.Data;
using selneRix.Globals;
using symeNex.Helpers;

namespace selneRix.Services.Sql
{
    public static class FamiliaService
    {
        /// <summary>
        /// Returns the stored row when Get finds one, otherwise a freshly constructed T. A blank
        /// connection string, ano or familia makes Get return null without querying, so New then
        /// also falls back to a new T.
        /// </summary>
        public static T New<T>(string connectionString_, string ano_, string familia_) where T : Familia, new()
        {
            T itemNew = Get<T>(connectionString_, ano_, familia_);
            if (itemNew == null)
            {
                itemNew = new T();
            }
            return itemNew;
        }

        /// <summary>
        /// Returns null when any argument is null, empty or whitespace, or when no row matches the
        /// key pair. Otherwise it returns one populated T flagged as stored and unchanged.
        /// </summary>
        public static T Get<T>(string connectionString_, string ano_, string familia_) where T : Familia, new()
        {
            if (String.IsNullOrWhiteSpace(connectionString_) || String.IsNullOrWhiteSpace(ano_) || String.IsNullOrWhiteSpace(familia_))
            {
                return null;
            }

            // Stays null unless the reader reports rows, which is what makes an unmatched key come
            // back as null.
            T item = null;
            using (SqlConnection cnn = new SqlConnection(connectionString_))
            {
                cnn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = "SELECT [ano], [familia], [descricao], [cliva], [cldes], [clcom], [posenabled], [website], [wssyncdt], [wsdesig], [wscollinha], [vset], [alterado], [consol], [foto] FROM [familias] WHERE [ano] = @pano AND [familia] = @pfamilia";
                    cmd.Parameters.AddWithValue("@pano", ano_);
                    cmd.Parameters.AddWithValue("@pfamilia", familia_);
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr != null)
                        {
                            if (dr.HasRows)
                            {
                                // The object is created once, before the loop. If more than one
                                // row matched the key, each row overwrites the same fields and the
                                // last row read wins.
                                item = new T();
                                while (dr.Read())
                                {
                                    // String columns go through GlobalHelper.toString. GetList
                                    // instead reads them with GetString and maps DBNull to an
                                    // empty string.
                                    item.ano = symeNex.Helpers.GlobalHelper.toString(dr["ano"]);
                                    item.familia = symeNex.Helpers.GlobalHelper.toString(dr["familia"]);
                                    item.descricao = symeNex.Helpers.GlobalHelper.toString(dr["descricao"]);
                                    item.cliva = symeNex.Helpers.GlobalHelper.toString(dr["cliva"]);
                                    item.cldes = symeNex.Helpers.GlobalHelper.toString(dr["cldes"]);
                                    item.clcom = symeNex.Helpers.GlobalHelper.toString(dr["clcom"]);
                                    // Each non-string column is checked for DBNull before its
                                    // typed getter runs, because the getter would throw on a NULL.
                                    // A NULL posenabled becomes 0, and the getter also throws
                                    // InvalidCastException if the column is not a smallint.
                                    item.posenabled = (dr.IsDBNull(dr.GetOrdinal("posenabled")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("posenabled")));
                                    item.website = (dr.IsDBNull(dr.GetOrdinal("website")) ? (byte)0 : dr.GetByte(dr.GetOrdinal("website")));
                                    // Nullable dates keep a database NULL as null instead of
                                    // substituting a default date.
                                    item.wssyncdt = (dr.IsDBNull(dr.GetOrdinal("wssyncdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("wssyncdt")));
                                    item.wsdesig = symeNex.Helpers.GlobalHelper.toString(dr["wsdesig"]);
                                    item.wscollinha = (dr.IsDBNull(dr.GetOrdinal("wscollinha")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("wscollinha")));
                                    item.vset = symeNex.Helpers.GlobalHelper.toString(dr["vset"]);
                                    item.alterado = (dr.IsDBNull(dr.GetOrdinal("alterado")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("alterado")));
                                    item.consol = (dr.IsDBNull(dr.GetOrdinal("consol")) ? 0 : dr.GetInt32(dr.GetOrdinal("consol")));
                                    item.foto = symeNex.Helpers.GlobalHelper.toString(dr["foto"]);
                                    // These flags mark the object as an existing, unmodified row,
                                    // so a later Save or Update treats it as stored.
                                    item.IsNew = false;
                                    item.IsEditMode = true;
                                    item.HasChanges = false;
                                }
                            }
                        }
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Returns true when at least one row has this ano and familia. Unlike Get, it does not
        /// check for blank arguments before opening the connection and querying.
        /// </summary>
        public static Boolean Exists(string connectionString_, string ano_, string familia_)
        {
            using (SqlConnection cnn = new SqlConnection(connectionString_))
            {
                cnn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = "SELECT COUNT(*) FROM [familias] WHERE [ano] = @pano AND [familia] = @pfamilia";
                    cmd.Parameters.AddWithValue("@pano", ano_);
                    cmd.Parameters.AddWithValue("@pfamilia", familia_);
                    return (symeNex.Helpers.GlobalHelper.toInt(cmd.ExecuteScalar()) > 0);
                }
            }
        }

        /// <summary>
        /// Runs the same count query as Exists, but on the shared connection. The command's
        /// Transaction must be assigned, because SqlClient refuses to run a command on a connection
        /// with a pending local transaction unless the command is enlisted in it. As a result, the
        /// count also sees rows inserted earlier in the same uncommitted transaction.
        /// </summary>
        private static Boolean ExistsInTransaction(SqlConnectionTransaction connection_, string ano_, string familia_)
        {
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) FROM [familias] WHERE [ano] = @pano AND [familia] = @pfamilia";
                cmd.Parameters.AddWithValue("@pano", ano_);
                cmd.Parameters.AddWithValue("@pfamilia", familia_);
                return (symeNex.Helpers.GlobalHelper.toInt(cmd.ExecuteScalar()) > 0);
            }
        }

        /// <summary>
        /// Throws when the object reports validation errors, before anything touches the database.
        /// Otherwise it inserts or updates, depending on whether the key already exists within the
        /// transaction.
        /// </summary>
        public static void Save(this Familia objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }
            // IsNew is recomputed from the database rather than trusted from the object. For
            // example, an object built by New for a missing key and then saved is inserted, while
            // saving it a second time in the same transaction updates it.
            objT.IsNew = !ExistsInTransaction(connection_, objT.ano, objT.familia);
            if (objT.IsNew)
            {
                Insert(objT, connection_);
                return;
            }
            Update(objT, connection_);
        }

        /// <summary>
        /// Writes all fifteen columns, key included. Values pass through GlobalHelper.toDBValue,
        /// and the two dates pass through toDBDateTime. The validation check is repeated here
        /// because Insert can be called directly, not only through Save.
        /// </summary>
        public static void Insert(this Familia objT, SqlConnectionTransaction connection_)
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
                // Column order and parameter names must stay paired with the AddWithValue calls
                // below. Parameters are matched by name, so a missing one makes the command fail.
                cmd.CommandText = "INSERT INTO [familias] ([ano], [familia], [descricao], [cliva], [cldes], [clcom], [posenabled], [website], [wssyncdt], [wsdesig], [wscollinha], [vset], [alterado], [consol], [foto]) VALUES (@pano, @pfamilia, @pdescricao, @pcliva, @pcldes, @pclcom, @pposenabled, @pwebsite, @pwssyncdt, @pwsdesig, @pwscollinha, @pvset, @palterado, @pconsol, @pfoto)";
                cmd.Parameters.AddWithValue("@pano", symeNex.Helpers.GlobalHelper.toDBValue(objT.ano));
                cmd.Parameters.AddWithValue("@pfamilia", symeNex.Helpers.GlobalHelper.toDBValue(objT.familia));
                cmd.Parameters.AddWithValue("@pdescricao", symeNex.Helpers.GlobalHelper.toDBValue(objT.descricao));
                cmd.Parameters.AddWithValue("@pcliva", symeNex.Helpers.GlobalHelper.toDBValue(objT.cliva));
                cmd.Parameters.AddWithValue("@pcldes", symeNex.Helpers.GlobalHelper.toDBValue(objT.cldes));
                cmd.Parameters.AddWithValue("@pclcom", symeNex.Helpers.GlobalHelper.toDBValue(objT.clcom));
                cmd.Parameters.AddWithValue("@pposenabled", symeNex.Helpers.GlobalHelper.toDBValue(objT.posenabled));
                cmd.Parameters.AddWithValue("@pwebsite", symeNex.Helpers.GlobalHelper.toDBValue(objT.website));
                cmd.Parameters.AddWithValue("@pwssyncdt", symeNex.Helpers.GlobalHelper.toDBDateTime(objT.wssyncdt));
                cmd.Parameters.AddWithValue("@pwsdesig", symeNex.Helpers.GlobalHelper.toDBValue(objT.wsdesig));
                cmd.Parameters.AddWithValue("@pwscollinha", symeNex.Helpers.GlobalHelper.toDBValue(objT.wscollinha));
                cmd.Parameters.AddWithValue("@pvset", symeNex.Helpers.GlobalHelper.toDBValue(objT.vset));
                cmd.Parameters.AddWithValue("@palterado", symeNex.Helpers.GlobalHelper.toDBDateTime(objT.alterado));
                cmd.Parameters.AddWithValue("@pconsol", symeNex.Helpers.GlobalHelper.toDBValue(objT.consol));
                cmd.Parameters.AddWithValue("@pfoto", symeNex.Helpers.GlobalHelper.toDBValue(objT.foto));
                cmd.ExecuteNonQuery();
                // Flags change only after ExecuteNonQuery returns. If the insert throws, the
                // object keeps its previous state.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// The key columns appear only in the WHERE clause, so Update cannot change ano or familia.
        /// Editing them on the object makes the statement target whichever row has the new key. The
        /// count returned by ExecuteNonQuery is not inspected, so a key that matches no row leaves
        /// the table unchanged without an error.
        /// </summary>
        public static void Update(this Familia objT, SqlConnectionTransaction connection_)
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
                // Every non-key column is overwritten with the object's current value, not just
                // those that changed.
                cmd.CommandText = "UPDATE [familias] SET [descricao] = @pdescricao, [cliva] = @pcliva, [cldes] = @pcldes, [clcom] = @pclcom, [posenabled] = @pposenabled, [website] = @pwebsite, [wssyncdt] = @pwssyncdt, [wsdesig] = @pwsdesig, [wscollinha] = @pwscollinha, [vset] = @pvset, [alterado] = @palterado, [consol] = @pconsol, [foto] = @pfoto WHERE [ano] = @pano AND [familia] = @pfamilia";
                cmd.Parameters.AddWithValue("@pano", symeNex.Helpers.GlobalHelper.toDBValue(objT.ano));
                cmd.Parameters.AddWithValue("@pfamilia", symeNex.Helpers.GlobalHelper.toDBValue(objT.familia));
                cmd.Parameters.AddWithValue("@pdescricao", symeNex.Helpers.GlobalHelper.toDBValue(objT.descricao));
                cmd.Parameters.AddWithValue("@pcliva", symeNex.Helpers.GlobalHelper.toDBValue(objT.cliva));
                cmd.Parameters.AddWithValue("@pcldes", symeNex.Helpers.GlobalHelper.toDBValue(objT.cldes));
                cmd.Parameters.AddWithValue("@pclcom", symeNex.Helpers.GlobalHelper.toDBValue(objT.clcom));
                cmd.Parameters.AddWithValue("@pposenabled", symeNex.Helpers.GlobalHelper.toDBValue(objT.posenabled));
                cmd.Parameters.AddWithValue("@pwebsite", symeNex.Helpers.GlobalHelper.toDBValue(objT.website));
                cmd.Parameters.AddWithValue("@pwssyncdt", symeNex.Helpers.GlobalHelper.toDBDateTime(objT.wssyncdt));
                cmd.Parameters.AddWithValue("@pwsdesig", symeNex.Helpers.GlobalHelper.toDBValue(objT.wsdesig));
                cmd.Parameters.AddWithValue("@pwscollinha", symeNex.Helpers.GlobalHelper.toDBValue(objT.wscollinha));
                cmd.Parameters.AddWithValue("@pvset", symeNex.Helpers.GlobalHelper.toDBValue(objT.vset));
                cmd.Parameters.AddWithValue("@palterado", symeNex.Helpers.GlobalHelper.toDBDateTime(objT.alterado));
                cmd.Parameters.AddWithValue("@pconsol", symeNex.Helpers.GlobalHelper.toDBValue(objT.consol));
                cmd.Parameters.AddWithValue("@pfoto", symeNex.Helpers.GlobalHelper.toDBValue(objT.foto));
                cmd.ExecuteNonQuery();
                // IsNew is left as it was, unlike Insert, which clears it.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes the row with the object's key. This path performs no HasErrors check, and it
        /// passes ano and familia directly instead of through toDBValue.
        /// </summary>
        public static void Delete(this Familia objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [familias] WHERE [ano] = @pano AND [familia] = @pfamilia";
                cmd.Parameters.AddWithValue("@pano", objT.ano);
                cmd.Parameters.AddWithValue("@pfamilia", objT.familia);
                cmd.ExecuteNonQuery();
                // IsEditMode is set to false so the object no longer counts as an edited stored
                // row. IsNew is not touched.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Returns the configured length for a sub-family, read as a number from the control
        /// settings through ControloService.GetNumero. A stored value of 0 falls back to 3; a
        /// stored 4 returns 4 after conversion through GlobalHelper.toInt.
        /// </summary>
        public static int GetSubFamiliaLenght(string connectionString_)
        {
            Decimal codigoControloNumero = ControloService.GetNumero(connectionString_, symeNex.Enumerators.ControloCodigo.FamiliaLengtSubFamilia_20117);
            if (codigoControloNumero == 0) { return 3; }

            return symeNex.Helpers.GlobalHelper.toInt(codigoControloNumero);
        }

        /// <summary>
        /// Returns every matching row as a plain Familia, or null rather than an empty list when
        /// nothing matches. where_ and order_ are appended verbatim after the table name, separated
        /// by a single space, so each must carry its own keyword, for example "WHERE ..." and
        /// "ORDER BY [familia]".
        /// </summary>
        public static List<Familia> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<Familia> items = null;
            using (SqlConnection cnn = new SqlConnection(connectionString_))
            {
                cnn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = "SELECT [ano], [familia], [descricao], [cliva], [cldes], [clcom], [posenabled], [website], [wssyncdt], [wsdesig], [wscollinha], [vset], [alterado], [consol], [foto] FROM [familias]";
                    // A null or empty clause is skipped, so calling with neither clause returns
                    // the whole table.
                    if (!String.IsNullOrEmpty(where_))
                    {
                        cmd.CommandText += " " + where_;
                    }
                    // The order clause is appended after the where clause, which SQL requires.
                    // Passing an ORDER BY in where_ and a WHERE in order_ would produce invalid
                    // SQL.
                    if (!String.IsNullOrEmpty(order_))
                    {
                        cmd.CommandText += " " + order_;
                    }
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr != null)
                        {
                            if (dr.HasRows)
                            {
                                items = new List<Familia>();
                                while (dr.Read())
                                {
                                    // A new object is created for each row, and it is always the
                                    // base Familia type rather than a generic subtype as in Get.
                                    Familia item = new Familia();
                                    // GetString throws InvalidCastException if a column is not a
                                    // string type. Here a NULL string becomes an empty string,
                                    // whereas Get relies on GlobalHelper.toString.
                                    item.ano = (dr.IsDBNull(dr.GetOrdinal("ano")) ? "" : dr.GetString(dr.GetOrdinal("ano")));
                                    item.familia = (dr.IsDBNull(dr.GetOrdinal("familia")) ? "" : dr.GetString(dr.GetOrdinal("familia")));
                                    item.descricao = (dr.IsDBNull(dr.GetOrdinal("descricao")) ? "" : dr.GetString(dr.GetOrdinal("descricao")));
                                    item.cliva = (dr.IsDBNull(dr.GetOrdinal("cliva")) ? "" : dr.GetString(dr.GetOrdinal("cliva")));
                                    item.cldes = (dr.IsDBNull(dr.GetOrdinal("cldes")) ? "" : dr.GetString(dr.GetOrdinal("cldes")));
                                    item.clcom = (dr.IsDBNull(dr.GetOrdinal("clcom")) ? "" : dr.GetString(dr.GetOrdinal("clcom")));
                                    item.posenabled = (dr.IsDBNull(dr.GetOrdinal("posenabled")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("posenabled")));
                                    item.website = (dr.IsDBNull(dr.GetOrdinal("website")) ? (byte)0 : dr.GetByte(dr.GetOrdinal("website")));
                                    item.wssyncdt = (dr.IsDBNull(dr.GetOrdinal("wssyncdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("wssyncdt")));
                                    item.wsdesig = (dr.IsDBNull(dr.GetOrdinal("wsdesig")) ? "" : dr.GetString(dr.GetOrdinal("wsdesig")));
                                    item.wscollinha = (dr.IsDBNull(dr.GetOrdinal("wscollinha")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("wscollinha")));
                                    item.vset = (dr.IsDBNull(dr.GetOrdinal("vset")) ? "" : dr.GetString(dr.GetOrdinal("vset")));
                                    item.alterado = (dr.IsDBNull(dr.GetOrdinal("alterado")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("alterado")));
                                    item.consol = (dr.IsDBNull(dr.GetOrdinal("consol")) ? 0 : dr.GetInt32(dr.GetOrdinal("consol")));
                                    item.foto = (dr.IsDBNull(dr.GetOrdinal("foto")) ? "" : dr.GetString(dr.GetOrdinal("foto")));
                                    // Listed items get the same stored and unchanged flags as Get,
                                    // so any of them can be passed straight to Update or Delete.
                                    item.IsNew = false;
                                    item.IsEditMode = true;
                                    item.HasChanges = false;
                                    items.Add(item);
                                }
                            }
                        }
                    }
                }
            }
            return items;
        }
    }
}
