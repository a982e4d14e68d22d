/*
 * Loads and stores rows of the [vendedorespos] table, one per vendedor_id, as VendedorPos objects
 * that hold boolean flags, two decimal limits and the linremove string. Get, New, Exists and
 * GetList each open and dispose their own SqlConnection from a connection string. Save, Insert,
 * Update and Delete instead run on a caller-supplied SqlConnectionTransaction, so several writes
 * can share one connection and transaction. Save first counts the matching rows and then calls
 * Insert or Update. Loads and writes finish by setting IsEditMode and HasChanges, and loads and
 * inserts also set IsNew, to record whether the object matches a stored row.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using symeNex.Helpers;
using selneRix.Models;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// The class is static and its write methods are extension methods on VendedorPos, so they can
    /// be called as obj.Save(connection).
    /// </summary>
    public static class VendedorPosService
    {
        #region " Métodos "

        /// <summary>
        /// Returns the stored settings for vendedor_id_ when Get finds them, otherwise a fresh T
        /// carrying only the id. Get also returns null for a blank connection string or an id of 0
        /// or less. So New("", 5) yields an unsaved T with vendedor_id 5 without touching the
        /// database, and callers cannot tell a missing row from rejected input.
        /// </summary>
        public static T New<T>(string connectionString_, int vendedor_id_)
            where T : VendedorPos, new()
        {
            var vendedorpos = Get<T>(connectionString_, vendedor_id_);

            if (vendedorpos == null)
            {
                // The other fields and the state flags keep whatever T's parameterless constructor
                // gives them; nothing here marks the object as new.
                vendedorpos = new T();

                vendedorpos.vendedor_id = vendedor_id_;
            }

            return vendedorpos;
        }

        /// <summary>
        /// Reads one row by vendedor_id into a new T, or returns null when the arguments are
        /// rejected or no row matches. T is constrained to VendedorPos with a parameterless
        /// constructor, so derived types are loaded with the same column mapping.
        /// </summary>
        public static T Get<T>(string connectionString_, int vendedor_id_)
            where T : VendedorPos, new()
        {
            // Whitespace-only connection strings and ids of 0 or below return null before any
            // connection is opened.
            if (string.IsNullOrWhiteSpace(connectionString_) || vendedor_id_ <= 0)
            {
                return null;
            }

            T vendedorpos = null;

            // The connection lives only for this call; the reader and the command are disposed
            // before the connection closes.
            using (var conn = new SqlConnection(connectionString_))
            {
                conn.Open();

                using (var cmd = new SqlCommand())
                {
                    cmd.Connection = conn;

                    cmd.CommandText = "SELECT [vendedor_id], [administrador], [formacao], [pwdsempre], [docanula], [docreprint], " +
                                      "[doccompras], [docdescmax], [consultaprint], [precoaltera], [precozero], " +
                                      "[linremove], [lindescmax], [mapasprint], " +
                                      "[cxabre], [cxfecha], [cxfechagaveta], [cxcontagens], [contasfecha], [mesasfecha], [cartoesfecha], " +
                                      "[tabelaedita], [gavetadefault], [gavetaabre] " +
                                      "FROM [vendedorespos] WHERE [vendedor_id] = @pvendedor_id";

                    // The id is sent as a parameter rather than placed in the SQL text;
                    // AddWithValue infers the SQL type from the int.
                    cmd.Parameters.AddWithValue("@pvendedor_id", vendedor_id_);

                    using (var reader = cmd.ExecuteReader())
                    {
                        // T is created only when the reader reports rows, so an id with no row
                        // leaves vendedorpos null.
                        if ((reader != null) && reader.HasRows)
                        {
                            vendedorpos = new T();

                            // The same object is reused on every Read, so if more than one row
                            // matched, the values of the last row read remain.
                            while (reader.Read())
                            {
                                // NULL columns fall back to defaults: 0 for the id, false for each
                                // flag and 0.0M for the two decimal limits. For the flags, the
                                // short-circuit && means GetBoolean is never reached on a NULL.
                                // Ordinals are looked up by name, so the mapping does not depend
                                // on column order in the SELECT.
                                vendedorpos.vendedor_id                 = reader.IsDBNull(reader.GetOrdinal("vendedor_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("vendedor_id"));
                                vendedorpos.administrador               = !reader.IsDBNull(reader.GetOrdinal("administrador")) && reader.GetBoolean(reader.GetOrdinal("administrador"));
                                vendedorpos.formacao					= !reader.IsDBNull(reader.GetOrdinal("formacao")) && reader.GetBoolean(reader.GetOrdinal("formacao"));
                                vendedorpos.pwdsempre					= !reader.IsDBNull(reader.GetOrdinal("pwdsempre")) && reader.GetBoolean(reader.GetOrdinal("pwdsempre"));
                                vendedorpos.docanula					= !reader.IsDBNull(reader.GetOrdinal("docanula")) && reader.GetBoolean(reader.GetOrdinal("docanula"));
                                vendedorpos.docreprint					= !reader.IsDBNull(reader.GetOrdinal("docreprint")) && reader.GetBoolean(reader.GetOrdinal("docreprint"));
                                vendedorpos.doccompras					= !reader.IsDBNull(reader.GetOrdinal("doccompras")) && reader.GetBoolean(reader.GetOrdinal("doccompras"));
                                vendedorpos.docdescmax					= reader.IsDBNull(reader.GetOrdinal("docdescmax")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("docdescmax"));
                                vendedorpos.consultaprint				= !reader.IsDBNull(reader.GetOrdinal("consultaprint")) && reader.GetBoolean(reader.GetOrdinal("consultaprint"));
                                vendedorpos.precoaltera					= !reader.IsDBNull(reader.GetOrdinal("precoaltera")) && reader.GetBoolean(reader.GetOrdinal("precoaltera"));
                                vendedorpos.precozero					= !reader.IsDBNull(reader.GetOrdinal("precozero")) && reader.GetBoolean(reader.GetOrdinal("precozero"));
                                // linremove is the only string column, and here it is read through
                                // the toString helper on the indexer value instead of the
                                // IsDBNull/GetString pair that GetList uses.
                                vendedorpos.linremove                   = reader["linremove"].toString();
                                vendedorpos.lindescmax					= reader.IsDBNull(reader.GetOrdinal("lindescmax")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("lindescmax"));
                                vendedorpos.mapasprint					= !reader.IsDBNull(reader.GetOrdinal("mapasprint")) && reader.GetBoolean(reader.GetOrdinal("mapasprint"));
                                vendedorpos.cxabre                      = !reader.IsDBNull(reader.GetOrdinal("cxabre")) && reader.GetBoolean(reader.GetOrdinal("cxabre"));
                                vendedorpos.cxfecha                     = !reader.IsDBNull(reader.GetOrdinal("cxfecha")) && reader.GetBoolean(reader.GetOrdinal("cxfecha"));
                                vendedorpos.cxfechagaveta               = !reader.IsDBNull(reader.GetOrdinal("cxfechagaveta")) && reader.GetBoolean(reader.GetOrdinal("cxfechagaveta"));
                                vendedorpos.cxcontagens					= !reader.IsDBNull(reader.GetOrdinal("cxcontagens")) && reader.GetBoolean(reader.GetOrdinal("cxcontagens"));
                                vendedorpos.contasfecha					= !reader.IsDBNull(reader.GetOrdinal("contasfecha")) && reader.GetBoolean(reader.GetOrdinal("contasfecha"));
                                vendedorpos.mesasfecha					= !reader.IsDBNull(reader.GetOrdinal("mesasfecha")) && reader.GetBoolean(reader.GetOrdinal("mesasfecha"));
                                vendedorpos.cartoesfecha                = !reader.IsDBNull(reader.GetOrdinal("cartoesfecha")) && reader.GetBoolean(reader.GetOrdinal("cartoesfecha"));
                                vendedorpos.tabelaedita					= !reader.IsDBNull(reader.GetOrdinal("tabelaedita")) && reader.GetBoolean(reader.GetOrdinal("tabelaedita"));
                                vendedorpos.gavetadefault				= !reader.IsDBNull(reader.GetOrdinal("gavetadefault")) && reader.GetBoolean(reader.GetOrdinal("gavetadefault"));
                                vendedorpos.gavetaabre                  = !reader.IsDBNull(reader.GetOrdinal("gavetaabre")) && reader.GetBoolean(reader.GetOrdinal("gavetaabre"));
                                // Marks the object as loaded from a stored row with no pending
                                // edits; Save recomputes IsNew from the database anyway before
                                // writing.
                                vendedorpos.IsNew = false;
                                vendedorpos.IsEditMode = true;
                                vendedorpos.HasChanges = false;
                            }
                        }
                    }
                }
            }

            return vendedorpos;
        }

        /// <summary>
        /// Counts the rows for the id and returns true when at least one exists. Unlike Get it has
        /// no argument guard: a blank connection string reaches Open, which throws, and an id of 0
        /// or below is queried like any other.
        /// </summary>
        public static bool Exists(string connectionString_, int vendedor_id_)
        {
            using (var conn = new SqlConnection(connectionString_))
            {
                conn.Open();

                using (var cmd = new SqlCommand())
                {
                    cmd.Connection = conn;

                    cmd.CommandText = "SELECT COUNT(*) FROM [vendedorespos] WHERE [vendedor_id] = @pvendedor_id";

                    cmd.Parameters.AddWithValue("@pvendedor_id", vendedor_id_);

                    // ExecuteScalar returns the COUNT(*) as a boxed int, and toInt converts it for
                    // the greater-than-zero test.
                    return (cmd.ExecuteScalar().toInt() > 0);
                }
            }
        }

        #region " Save / Insert / Update / Delete"

        /// <summary>
        /// Rejects objects whose HasErrors is true, then checks within the caller's connection and
        /// transaction whether the id is stored, and calls Insert or Update accordingly. The caller
        /// owns connection_ and any commit or rollback; Save only calls Open on it.
        /// </summary>
        public static void Save(this VendedorPos objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                // The exception is thrown before any database work, so a failed validation leaves
                // both the object's flags and the database untouched.
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();

            using (var cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                // Enlisting the command in the transaction lets the count see rows inserted
                // earlier in the same transaction. SqlClient also refuses to run a command on a
                // connection with a pending local transaction unless the command carries that
                // transaction.
                cmd.Transaction = connection_.Transaction;

                cmd.CommandText = "SELECT COUNT(*) FROM [vendedorespos] WHERE [vendedor_id] = @pvendedor_id";

                cmd.Parameters.AddWithValue("@pvendedor_id", objT.vendedor_id);

                // IsNew is recomputed from the database rather than taken from the object. A count
                // of 0 leads to Insert and 1 or more leads to Update, so a loaded object whose row
                // was deleted in the meantime is inserted again.
                objT.IsNew = (cmd.ExecuteScalar().toInt() <= 0);
            }

            // Insert and Update repeat the HasErrors check and the Open call because they can also
            // be called directly, skipping this existence check.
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
        /// Writes all 24 columns, including vendedor_id, as a new row on the caller's connection
        /// and transaction.
        /// </summary>
        public static void Insert(this VendedorPos objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();

            using (var cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                // The column list and the VALUES list must stay in the same order, and each
                // placeholder needs a matching AddWithValue below. Adding a column means changing
                // both SELECTs, both reader mappings, this statement and Update together.
                cmd.CommandText = "INSERT INTO [vendedorespos] ([vendedor_id], [administrador], [formacao], [pwdsempre], [docanula], [docreprint], [doccompras], [docdescmax], [consultaprint], [precoaltera], [precozero], [linremove], [lindescmax], [mapasprint], [cxabre], [cxfecha], [cxfechagaveta], [cxcontagens], [contasfecha], [mesasfecha], [cartoesfecha], [tabelaedita], [gavetadefault], [gavetaabre]) " +
                                  "VALUES (@pvendedor_id, @padministrador, @pformacao, @ppwdsempre, @pdocanula, @pdocreprint, @pdoccompras, @pdocdescmax, @pconsultaprint, @pprecoaltera, @pprecozero, @plinremove, @plindescmax, @pmapasprint, @pcxabre, @pcxfecha, @pcxfechagaveta, @pcxcontagens, @pcontasfecha, @pmesasfecha, @pcartoesfecha, @ptabelaedita, @pgavetadefault, @pgavetaabre)";

                // Each value passes through the toDBValue helper before AddWithValue, so the
                // parameter type is inferred from whatever that helper returns.
                cmd.Parameters.AddWithValue("@pvendedor_id", objT.vendedor_id.toDBValue());
                cmd.Parameters.AddWithValue("@padministrador", objT.administrador.toDBValue());
                cmd.Parameters.AddWithValue("@pformacao", objT.formacao.toDBValue());
                cmd.Parameters.AddWithValue("@ppwdsempre", objT.pwdsempre.toDBValue());
                cmd.Parameters.AddWithValue("@pdocanula", objT.docanula.toDBValue());
                cmd.Parameters.AddWithValue("@pdocreprint", objT.docreprint.toDBValue());
                cmd.Parameters.AddWithValue("@pdoccompras", objT.doccompras.toDBValue());
                cmd.Parameters.AddWithValue("@pdocdescmax", objT.docdescmax.toDBValue());
                cmd.Parameters.AddWithValue("@pconsultaprint", objT.consultaprint.toDBValue());
                cmd.Parameters.AddWithValue("@pprecoaltera", objT.precoaltera.toDBValue());
                cmd.Parameters.AddWithValue("@pprecozero", objT.precozero.toDBValue());
                cmd.Parameters.AddWithValue("@plinremove", objT.linremove.toDBValue());
                cmd.Parameters.AddWithValue("@plindescmax", objT.lindescmax.toDBValue());
                cmd.Parameters.AddWithValue("@pmapasprint", objT.mapasprint.toDBValue());
                cmd.Parameters.AddWithValue("@pcxabre", objT.cxabre.toDBValue());
                cmd.Parameters.AddWithValue("@pcxfecha", objT.cxfecha.toDBValue());
                cmd.Parameters.AddWithValue("@pcxfechagaveta", objT.cxfechagaveta.toDBValue());
                cmd.Parameters.AddWithValue("@pcxcontagens", objT.cxcontagens.toDBValue());
                cmd.Parameters.AddWithValue("@pcontasfecha", objT.contasfecha.toDBValue());
                cmd.Parameters.AddWithValue("@pmesasfecha", objT.mesasfecha.toDBValue());
                cmd.Parameters.AddWithValue("@pcartoesfecha", objT.cartoesfecha.toDBValue());
                cmd.Parameters.AddWithValue("@ptabelaedita", objT.tabelaedita.toDBValue());
                cmd.Parameters.AddWithValue("@pgavetadefault", objT.gavetadefault.toDBValue());
                cmd.Parameters.AddWithValue("@pgavetaabre", objT.gavetaabre.toDBValue());

                // If ExecuteNonQuery throws, the flag updates below are skipped and the object
                // keeps its previous state.
                cmd.ExecuteNonQuery();

                // After a successful insert the object counts as stored: not new, in edit mode,
                // with no pending changes, so a later Save routes it to Update.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Overwrites every column except vendedor_id, which only selects the row in the WHERE
        /// clause, so the key of a stored row cannot be changed through this method.
        /// </summary>
        public static void Update(this VendedorPos objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();

            using (var cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                cmd.CommandText = "UPDATE [vendedorespos] SET [administrador] = @padministrador, [formacao] = @pformacao, [pwdsempre] = @ppwdsempre, [docanula] = @pdocanula, [docreprint] = @pdocreprint, [doccompras] = @pdoccompras, [docdescmax] = @pdocdescmax, [consultaprint] = @pconsultaprint, [precoaltera] = @pprecoaltera, [precozero] = @pprecozero, [linremove] = @plinremove, [lindescmax] = @plindescmax, [mapasprint] = @pmapasprint, [cxabre] = @pcxabre, [cxfecha] = @pcxfecha, [cxfechagaveta] = @pcxfechagaveta, [cxcontagens] = @pcxcontagens, [contasfecha] = @pcontasfecha, [mesasfecha] = @pmesasfecha, [cartoesfecha] = @pcartoesfecha, [tabelaedita] = @ptabelaedita, [gavetadefault] = @pgavetadefault, [gavetaabre] = @pgavetaabre " +
                                  "WHERE [vendedor_id] = @pvendedor_id";

                // @pvendedor_id is added first, but SqlClient binds parameters by name, so its
                // position in the collection does not matter.
                cmd.Parameters.AddWithValue("@pvendedor_id", objT.vendedor_id.toDBValue());
                cmd.Parameters.AddWithValue("@padministrador", objT.administrador.toDBValue());
                cmd.Parameters.AddWithValue("@pformacao", objT.formacao.toDBValue());
                cmd.Parameters.AddWithValue("@ppwdsempre", objT.pwdsempre.toDBValue());
                cmd.Parameters.AddWithValue("@pdocanula", objT.docanula.toDBValue());
                cmd.Parameters.AddWithValue("@pdocreprint", objT.docreprint.toDBValue());
                cmd.Parameters.AddWithValue("@pdoccompras", objT.doccompras.toDBValue());
                cmd.Parameters.AddWithValue("@pdocdescmax", objT.docdescmax.toDBValue());
                cmd.Parameters.AddWithValue("@pconsultaprint", objT.consultaprint.toDBValue());
                cmd.Parameters.AddWithValue("@pprecoaltera", objT.precoaltera.toDBValue());
                cmd.Parameters.AddWithValue("@pprecozero", objT.precozero.toDBValue());
                cmd.Parameters.AddWithValue("@plinremove", objT.linremove.toDBValue());
                cmd.Parameters.AddWithValue("@plindescmax", objT.lindescmax.toDBValue());
                cmd.Parameters.AddWithValue("@pmapasprint", objT.mapasprint.toDBValue());
                cmd.Parameters.AddWithValue("@pcxabre", objT.cxabre.toDBValue());
                cmd.Parameters.AddWithValue("@pcxfecha", objT.cxfecha.toDBValue());
                cmd.Parameters.AddWithValue("@pcxfechagaveta", objT.cxfechagaveta.toDBValue());
                cmd.Parameters.AddWithValue("@pcxcontagens", objT.cxcontagens.toDBValue());
                cmd.Parameters.AddWithValue("@pcontasfecha", objT.contasfecha.toDBValue());
                cmd.Parameters.AddWithValue("@pmesasfecha", objT.mesasfecha.toDBValue());
                cmd.Parameters.AddWithValue("@pcartoesfecha", objT.cartoesfecha.toDBValue());
                cmd.Parameters.AddWithValue("@ptabelaedita", objT.tabelaedita.toDBValue());
                cmd.Parameters.AddWithValue("@pgavetadefault", objT.gavetadefault.toDBValue());
                cmd.Parameters.AddWithValue("@pgavetaabre", objT.gavetaabre.toDBValue());

                // The affected-row count is not checked: updating an id that has no row changes
                // nothing and still clears HasChanges below.
                cmd.ExecuteNonQuery();

                // IsNew is left as it is; when Update is reached through Save, Save has already
                // set it to false.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes the row for the object's id. It has no HasErrors check and passes vendedor_id
        /// without toDBValue, so it also runs for objects that would fail validation.
        /// </summary>
        public static void Delete(this VendedorPos objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (var cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                cmd.CommandText = "DELETE FROM [vendedorespos] WHERE [vendedor_id] = @pvendedor_id";

                cmd.Parameters.AddWithValue("@pvendedor_id", objT.vendedor_id);

                cmd.ExecuteNonQuery();

                // With IsEditMode false and HasChanges false the object no longer stands for a
                // stored row. IsNew is not touched, but a later Save recomputes it and would
                // insert the row again.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        #endregion " Save / Insert / Update / Delete "

        /// <summary>
        /// Loads every row, optionally filtered and ordered, as plain VendedorPos objects rather
        /// than a generic T as Get does. It returns null, not an empty list, when no row matches,
        /// so callers must check for null before iterating.
        /// </summary>
        public static List<VendedorPos> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<VendedorPos> listSQL = null;

            using (var conn = new SqlConnection(connectionString_))
            {
                conn.Open();

                using (var cmd = new SqlCommand())
                {
                    cmd.Connection = conn;

                    cmd.CommandText = "SELECT [vendedor_id], [administrador], [formacao], [pwdsempre], [docanula], [docreprint], " +
                                      "[doccompras], [docdescmax], [consultaprint], [precoaltera], [precozero], " +
                                      "[linremove], [lindescmax], [mapasprint], " +
                                      "[cxabre], [cxfecha], [cxfechagaveta], [cxcontagens], [contasfecha], [mesasfecha], [cartoesfecha], " +
                                      "[tabelaedita], [gavetadefault], [gavetaabre] " +
                                      "FROM [vendedorespos]";
                    // where_ and order_ are appended as given after a space, so they must carry
                    // their own keywords. For example, where_ "WHERE [administrador] = 1" and
                    // order_ "ORDER BY [vendedor_id]" give "... FROM [vendedorespos] WHERE
                    // [administrador] = 1 ORDER BY [vendedor_id]". Any values in them are part of
                    // the SQL text, not parameters.
                    if (!string.IsNullOrEmpty(where_))
                    {
                        cmd.CommandText += " " + where_;
                    }

                    // order_ is appended after where_, so the ordering clause follows the filter
                    // as SQL requires.
                    if (!string.IsNullOrEmpty(order_))
                    {
                        cmd.CommandText += " " + order_;
                    }

                    using (var reader = cmd.ExecuteReader())
                    {
                        if ((reader != null) && reader.HasRows)
                        {
                            // The list is created only when the reader has rows; otherwise listSQL
                            // stays null.
                            listSQL = new List<VendedorPos>();

                            while (reader.Read())
                            {
                                // A fresh object is created for each row, unlike in Get, so every
                                // row becomes its own list entry.
                                var vendedorpos = new VendedorPos();

                                vendedorpos.vendedor_id                 = reader.IsDBNull(reader.GetOrdinal("vendedor_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("vendedor_id"));
                                vendedorpos.administrador               = !reader.IsDBNull(reader.GetOrdinal("administrador")) && reader.GetBoolean(reader.GetOrdinal("administrador"));
                                vendedorpos.formacao					= !reader.IsDBNull(reader.GetOrdinal("formacao")) && reader.GetBoolean(reader.GetOrdinal("formacao"));
                                vendedorpos.pwdsempre					= !reader.IsDBNull(reader.GetOrdinal("pwdsempre")) && reader.GetBoolean(reader.GetOrdinal("pwdsempre"));
                                vendedorpos.docanula					= !reader.IsDBNull(reader.GetOrdinal("docanula")) && reader.GetBoolean(reader.GetOrdinal("docanula"));
                                vendedorpos.docreprint					= !reader.IsDBNull(reader.GetOrdinal("docreprint")) && reader.GetBoolean(reader.GetOrdinal("docreprint"));
                                vendedorpos.doccompras					= !reader.IsDBNull(reader.GetOrdinal("doccompras")) && reader.GetBoolean(reader.GetOrdinal("doccompras"));
                                vendedorpos.docdescmax					= reader.IsDBNull(reader.GetOrdinal("docdescmax")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("docdescmax"));
                                vendedorpos.consultaprint				= !reader.IsDBNull(reader.GetOrdinal("consultaprint")) && reader.GetBoolean(reader.GetOrdinal("consultaprint"));
                                vendedorpos.precoaltera					= !reader.IsDBNull(reader.GetOrdinal("precoaltera")) && reader.GetBoolean(reader.GetOrdinal("precoaltera"));
                                vendedorpos.precozero					= !reader.IsDBNull(reader.GetOrdinal("precozero")) && reader.GetBoolean(reader.GetOrdinal("precozero"));
                                // Here a NULL linremove becomes the empty string.
                                vendedorpos.linremove                   = reader.IsDBNull(reader.GetOrdinal("linremove")) ? "" : reader.GetString(reader.GetOrdinal("linremove"));
                                vendedorpos.lindescmax					= reader.IsDBNull(reader.GetOrdinal("lindescmax")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("lindescmax"));
                                vendedorpos.mapasprint					= !reader.IsDBNull(reader.GetOrdinal("mapasprint")) && reader.GetBoolean(reader.GetOrdinal("mapasprint"));
                                vendedorpos.cxabre                      = !reader.IsDBNull(reader.GetOrdinal("cxabre")) && reader.GetBoolean(reader.GetOrdinal("cxabre"));
                                vendedorpos.cxfecha                     = !reader.IsDBNull(reader.GetOrdinal("cxfecha")) && reader.GetBoolean(reader.GetOrdinal("cxfecha"));
                                vendedorpos.cxfechagaveta               = !reader.IsDBNull(reader.GetOrdinal("cxfechagaveta")) && reader.GetBoolean(reader.GetOrdinal("cxfechagaveta"));
                                vendedorpos.cxcontagens					= !reader.IsDBNull(reader.GetOrdinal("cxcontagens")) && reader.GetBoolean(reader.GetOrdinal("cxcontagens"));
                                vendedorpos.contasfecha					= !reader.IsDBNull(reader.GetOrdinal("contasfecha")) && reader.GetBoolean(reader.GetOrdinal("contasfecha"));
                                vendedorpos.mesasfecha					= !reader.IsDBNull(reader.GetOrdinal("mesasfecha")) && reader.GetBoolean(reader.GetOrdinal("mesasfecha"));
                                vendedorpos.cartoesfecha                = !reader.IsDBNull(reader.GetOrdinal("cartoesfecha")) && reader.GetBoolean(reader.GetOrdinal("cartoesfecha"));
                                vendedorpos.tabelaedita					= !reader.IsDBNull(reader.GetOrdinal("tabelaedita")) && reader.GetBoolean(reader.GetOrdinal("tabelaedita"));
                                vendedorpos.gavetadefault				= !reader.IsDBNull(reader.GetOrdinal("gavetadefault")) && reader.GetBoolean(reader.GetOrdinal("gavetadefault"));
                                vendedorpos.gavetaabre                  = !reader.IsDBNull(reader.GetOrdinal("gavetaabre")) && reader.GetBoolean(reader.GetOrdinal("gavetaabre"));
                                // Each entry is marked as stored and unchanged, the same state
                                // that Get leaves.
                                vendedorpos.IsNew = false;
                                vendedorpos.IsEditMode = true;
                                vendedorpos.HasChanges = false;

                                listSQL.Add(vendedorpos);
                            }
                        }
                    }
                }
            }

            return listSQL;
        }

        #endregion " Métodos "
    }
}
