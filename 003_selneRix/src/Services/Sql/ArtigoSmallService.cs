/*
 * Loads, resolves and saves article records and their barcode lists, in tables named from
 * GlobalHelper.ano of the working date. Lookups (GetFromCodigo, GetArtigoFromBarras, GetList,
 * GetProductCategory) each open a fresh SqlConnection from the connection string. Exists, Insert,
 * Update, Delete and AddBarra instead call Open on the SqlConnectionTransaction and use its shared
 * Connection and Transaction. Get resolves a code as an article code and, failing that, as a
 * barcode through artigosbar. Save calls Exists to choose between Insert and Update. The barcode
 * helpers fill and save barraslist through ArtigoBarraService.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;

using symeNex.Enumerators;
using symeNex.Helpers;
using symeNex.Models;

namespace selneRix.Services.Sql
{
    public static class ArtigoSmallService
    {
        /// <summary>
        /// Accepts either an article code or a barcode. The value is first looked up as an article
        /// code, and only if that finds nothing is it treated as a barcode. Throws on a null
        /// connection or blank input, and returns null when neither lookup matches.
        /// </summary>
        public static T Get<T>(SqlConnectionTransaction connection_, DateTime datatrabalho_, string artigo_or_barras_) where T : ArtigoSmall, new()
        {
            if (connection_ == null || String.IsNullOrWhiteSpace(artigo_or_barras_))
            {
                throw new Exception("Parametro nulo ou inválido.");
            }

            T tbl = GetFromCodigo<T>(connection_, datatrabalho_, artigo_or_barras_);
            if (tbl == null)
            {
                ArrayList arr = GetArtigoFromBarras(connection_, datatrabalho_, artigo_or_barras_);
                // When a barcode maps to several articles, only the first code read is used. arr
                // is null, never empty, when nothing matched, so arr[0] is reached only when there
                // is at least one entry.
                artigo_or_barras_ = arr != null ? GlobalHelper.toString(arr[0]) : null;
                if (artigo_or_barras_ != null) {
                    tbl = GetFromCodigo<T>(connection_, datatrabalho_, artigo_or_barras_);
                }
            }

            return tbl;
        }

        /// <summary>
        /// Here the caller states what kind of code is given. A barcode is resolved to an article
        /// code first and is never tried as an article code, while any other ProdutoCodigoTipo goes
        /// straight to GetFromCodigo.
        /// </summary>
        public static T Get<T>(SqlConnectionTransaction connection_, DateTime datatrabalho_, ProdutoCodigoTipo codigotipo_, string codigo_) where T : ArtigoSmall, new()
        {
            if (connection_ == null || String.IsNullOrWhiteSpace(codigo_))
            {
                throw new Exception("Parametro nulo ou inválido.");
            }

            if (codigotipo_ == ProdutoCodigoTipo.Barras)
            {
                ArrayList arr = GetArtigoFromBarras(connection_, datatrabalho_, codigo_);
                codigo_ = arr != null ? GlobalHelper.toString(arr[0]) : null;
                // An unknown barcode returns null here without querying the artigos table.
                if (codigo_ == null)
                {
                    return null;
                }
            }

            return GetFromCodigo<T>(connection_, datatrabalho_, codigo_);
        }

        /// <summary>
        /// Returns null when no row matches, because the object is created only after the reader
        /// reports rows.
        /// </summary>
        public static T GetFromCodigo<T>(SqlConnectionTransaction connection_, DateTime datatrabalho_, string codigo_) where T : ArtigoSmall, new()
        {
            if (connection_ == null || String.IsNullOrWhiteSpace(codigo_))
            {
                throw new Exception("Parametro nulo ou inválido.");
            }

            T tbl = null;

            // Opens a new connection from connection_.ConnectionString rather than using
            // connection_'s shared Connection or Transaction.
            using (SqlConnection conn = new SqlConnection(connection_.ConnectionString))
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    // The table name is the value of GlobalHelper.ano(datatrabalho_, 2) followed
                    // by artigos. The same value, quoted by plicas, filters artigostipo by ano.
                    // The correlated subquery takes the first productcategory whose tipo equals
                    // the article's tipo and yields NULL when none exists, which becomes an empty
                    // string below. Only the article code is bound as a parameter.
                    cmd.CommandText = "SELECT [id], [artigo], [desig1], [desig2], [pv1], [pv1nome], [pv2], [pv2nome], [pv3], [pv3nome], [pv4], [pv4nome], [puc], [pucliq], [cliva], [unimed], [granel], [barras], [tipo], [etqt], [observ],(SELECT TOP 1 [productcategory] FROM [artigostipo] T1 WHERE T1.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(datatrabalho_, 2)) + " AND T1.[tipo]=[" + GlobalHelper.ano(datatrabalho_, 2) + "artigos].[tipo]) AS productcategory,[familia] FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigos] WHERE [artigo] = @partigo";
                    cmd.Parameters.AddWithValue("@partigo", codigo_);

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            tbl = new T();

                            // If several rows share the code, each Read overwrites the same
                            // object, so the values of the last row read are returned.
                            while (dr.Read())
                            {
                                tbl.artigo = dr.IsDBNull(dr.GetOrdinal("artigo")) ? "" : dr.GetString(dr.GetOrdinal("artigo"));
                                tbl.desig1 = dr.IsDBNull(dr.GetOrdinal("desig1")) ? "" : dr.GetString(dr.GetOrdinal("desig1"));
                                tbl.desig2 = dr.IsDBNull(dr.GetOrdinal("desig2")) ? "" : dr.GetString(dr.GetOrdinal("desig2"));
                                tbl.pv1 = dr.IsDBNull(dr.GetOrdinal("pv1")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("pv1"));
                                tbl.pv1nome = dr.IsDBNull(dr.GetOrdinal("pv1nome")) ? "" : dr.GetString(dr.GetOrdinal("pv1nome"));
                                tbl.pv2 = dr.IsDBNull(dr.GetOrdinal("pv2")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("pv2"));
                                tbl.pv2nome = dr.IsDBNull(dr.GetOrdinal("pv2nome")) ? "" : dr.GetString(dr.GetOrdinal("pv2nome"));
                                tbl.pv3 = dr.IsDBNull(dr.GetOrdinal("pv3")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("pv3"));
                                tbl.pv3nome = dr.IsDBNull(dr.GetOrdinal("pv3nome")) ? "" : dr.GetString(dr.GetOrdinal("pv3nome"));
                                tbl.pv4 = dr.IsDBNull(dr.GetOrdinal("pv4")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("pv4"));
                                tbl.pv4nome = dr.IsDBNull(dr.GetOrdinal("pv4nome")) ? "" : dr.GetString(dr.GetOrdinal("pv4nome"));
                                tbl.puc = dr.IsDBNull(dr.GetOrdinal("puc")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("puc"));
                                tbl.pucliq = dr.IsDBNull(dr.GetOrdinal("pucliq")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("pucliq"));
                                tbl.cliva = dr.IsDBNull(dr.GetOrdinal("cliva")) ? "" : dr.GetString(dr.GetOrdinal("cliva"));
                                tbl.unimed = dr.IsDBNull(dr.GetOrdinal("unimed")) ? "" : dr.GetString(dr.GetOrdinal("unimed"));
                                // granel goes through GlobalHelper.toShort instead of a typed
                                // getter. tipo below uses GetInt16, which needs the column to be a
                                // smallint.
                                tbl.granel = GlobalHelper.toShort(dr["granel"]);
                                tbl.barras = dr.IsDBNull(dr.GetOrdinal("barras")) ? "" : dr.GetString(dr.GetOrdinal("barras"));
                                tbl.tipo = dr.IsDBNull(dr.GetOrdinal("tipo")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("tipo"));
                                tbl.productcategory = dr.IsDBNull(dr.GetOrdinal("productcategory")) ? "" : dr.GetString(dr.GetOrdinal("productcategory"));
                                tbl.familia = dr.IsDBNull(dr.GetOrdinal("familia")) ? "" : dr.GetString(dr.GetOrdinal("familia"));
                                tbl.etqt = dr.IsDBNull(dr.GetOrdinal("etqt")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("etqt"));
                                tbl.observ = dr.IsDBNull(dr.GetOrdinal("observ")) ? "" : dr.GetString(dr.GetOrdinal("observ"));

                                tbl.IsNew = false;
                            }
                        }
                    }
                }
            }

            return tbl;
        }

        /// <summary>
        /// Returns every non-blank article code linked to the barcode in the working date's
        /// artigosbar table, in reader order. The list is created only on the first non-blank code,
        /// so the result is null, not an empty list, when there is no match or every match is
        /// blank.
        /// </summary>
        public static ArrayList GetArtigoFromBarras(SqlConnectionTransaction connection_, DateTime datatrabalho_, string codigo_)
        {
            ArrayList arr = null;

            using (SqlConnection conn = new SqlConnection(connection_.ConnectionString))
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT [artigo] FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigosbar] WHERE [barras]= @pcodigo";
                    cmd.Parameters.AddWithValue("@pcodigo", codigo_);

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                string codigonovo = GlobalHelper.toString(dr["artigo"]);
                                if (!String.IsNullOrWhiteSpace(codigonovo))
                                {
                                    if (arr == null)
                                    {
                                        arr = new ArrayList();
                                    }
                                    arr.Add(codigonovo);
                                }
                            }
                        }
                    }
                }
            }

            return arr;
        }

        /// <summary>
        /// Reads productcategory from artigostipo for the given article type and the working date's
        /// ano value, the same lookup GetFromCodigo performs inline. The ExecuteScalar result, null
        /// when no row matches, is passed through GlobalHelper.toString.
        /// </summary>
        public static string GetProductCategory(SqlConnectionTransaction connection_, DateTime datatrabalho_, short artigotipo_)
        {
            using (SqlConnection conn = new SqlConnection(connection_.ConnectionString))
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT [productcategory] FROM [artigostipo] WHERE [ano]=" + GlobalHelper.plicas(GlobalHelper.ano(datatrabalho_, 2)) + " AND [tipo]=" + GlobalHelper.toString(artigotipo_);
                    cmd.Parameters.AddWithValue("@partigo", artigotipo_);

                    return GlobalHelper.toString(cmd.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// Counts matching rows on the shared connection and inside its transaction, so rows
        /// inserted earlier in that same transaction are counted. Returns true for one or more
        /// matches.
        /// </summary>
        public static bool Exists(SqlConnectionTransaction connection_, DateTime datatrabalho_, string artigo_)
        {
            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "SELECT COUNT(*) FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigos] WHERE [artigo] = @partigo";
                cmd.Parameters.AddWithValue("@partigo", artigo_);

                return (GlobalHelper.toInt(cmd.ExecuteScalar()) > 0);
            }
        }

        /// <summary>
        /// Refuses to write when HasErrors is set. IsNew is recomputed from the database instead of
        /// being trusted, so a locally created object whose code already exists is updated rather
        /// than inserted. Exists, Insert and Update all run on connection_'s transaction.
        /// </summary>
        public static void Save(this ArtigoSmall objT, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            objT.IsNew = !Exists(connection_, datatrabalho_, objT.artigo);

            if (objT.IsNew)
            {
                objT.Insert(connection_, datatrabalho_);
            }
            else
            {
                objT.Update(connection_, datatrabalho_);
            }
        }

        /// <summary>
        /// Writes every mapped column except id, etqt and productcategory, which GetFromCodigo
        /// reads but which are not part of this insert. Each value is passed through toDBValue
        /// before being bound.
        /// </summary>
        public static void Insert(this ArtigoSmall objT, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "INSERT INTO [" + GlobalHelper.ano(datatrabalho_, 2) + "artigos] ([artigo], [desig1], [desig2], [pv1], [pv1nome], [pv2], [pv2nome], [pv3], [pv3nome], [pv4], [pv4nome], [puc], [pucliq], [cliva], [unimed], [granel], [familia], [barras], [tipo], [observ]) VALUES (@partigo, @pdesig1, @pdesig2, @ppv1, @ppv1nome, @ppv2, @ppv2nome, @ppv3, @ppv3nome, @ppv4, @ppv4nome, @ppuc, @ppucliq, @pcliva, @punimed, @pgranel, @pfamilia, @pbarras, @ptipo, @pobserv) SELECT @@IDENTITY";
                cmd.Parameters.AddWithValue("@partigo", objT.artigo.toDBValue());
                cmd.Parameters.AddWithValue("@pdesig1", objT.desig1.toDBValue());
                cmd.Parameters.AddWithValue("@pdesig2", objT.desig2.toDBValue());
                cmd.Parameters.AddWithValue("@ppv1", objT.pv1.toDBValue());
                cmd.Parameters.AddWithValue("@ppv1nome", objT.pv1nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppv2", objT.pv2.toDBValue());
                cmd.Parameters.AddWithValue("@ppv2nome", objT.pv2nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppv3", objT.pv3.toDBValue());
                cmd.Parameters.AddWithValue("@ppv3nome", objT.pv3nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppv4", objT.pv4.toDBValue());
                cmd.Parameters.AddWithValue("@ppv4nome", objT.pv4nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppuc", objT.puc.toDBValue());
                cmd.Parameters.AddWithValue("@ppucliq", objT.pucliq.toDBValue());
                cmd.Parameters.AddWithValue("@pcliva", objT.cliva.toDBValue());
                cmd.Parameters.AddWithValue("@punimed", objT.unimed.toDBValue());
                cmd.Parameters.AddWithValue("@pgranel", objT.granel.toDBValue());
                cmd.Parameters.AddWithValue("@pfamilia", objT.familia.toDBValue());
                cmd.Parameters.AddWithValue("@pbarras", objT.barras.toDBValue());
                cmd.Parameters.AddWithValue("@ptipo", objT.tipo.toDBValue());
                cmd.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());

                // HasChanges is cleared only when execution returns without throwing.
                GlobalHelper.toInt(cmd.ExecuteScalar());
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// The row is matched on artigo, so this method cannot change the article code itself. When
        /// no row has that code, the statement affects nothing and this method raises no exception.
        /// </summary>
        public static void Update(this ArtigoSmall objT, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "UPDATE [" + GlobalHelper.ano(datatrabalho_, 2) + "artigos] SET [desig1] = @pdesig1, [desig2] = @pdesig2, [pv1] = @ppv1, [pv1nome] = @ppv1nome, [pv2] = @ppv2, [pv2nome] = @ppv2nome, [pv3] = @ppv3, [pv3nome] = @ppv3nome, [pv4] = @ppv4, [pv4nome] = @ppv4nome, [puc] = @ppuc, [pucliq] = @ppucliq, [cliva] = @pcliva, [unimed] = @punimed, [granel] = @pgranel, [familia] = @pfamilia, [barras] = @pbarras, [tipo] = @ptipo, [observ] = @pobserv WHERE [artigo] = @partigo";
                cmd.Parameters.AddWithValue("@partigo", objT.artigo.toDBValue());
                cmd.Parameters.AddWithValue("@pdesig1", objT.desig1.toDBValue());
                cmd.Parameters.AddWithValue("@pdesig2", objT.desig2.toDBValue());
                cmd.Parameters.AddWithValue("@ppv1", objT.pv1.toDBValue());
                cmd.Parameters.AddWithValue("@ppv1nome", objT.pv1nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppv2", objT.pv2.toDBValue());
                cmd.Parameters.AddWithValue("@ppv2nome", objT.pv2nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppv3", objT.pv3.toDBValue());
                cmd.Parameters.AddWithValue("@ppv3nome", objT.pv3nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppv4", objT.pv4.toDBValue());
                cmd.Parameters.AddWithValue("@ppv4nome", objT.pv4nome.toDBValue());
                cmd.Parameters.AddWithValue("@ppuc", objT.puc.toDBValue());
                cmd.Parameters.AddWithValue("@ppucliq", objT.pucliq.toDBValue());
                cmd.Parameters.AddWithValue("@pcliva", objT.cliva.toDBValue());
                cmd.Parameters.AddWithValue("@punimed", objT.unimed.toDBValue());
                cmd.Parameters.AddWithValue("@pgranel", objT.granel.toDBValue());
                cmd.Parameters.AddWithValue("@pfamilia", objT.familia.toDBValue());
                cmd.Parameters.AddWithValue("@pbarras", objT.barras.toDBValue());
                cmd.Parameters.AddWithValue("@ptipo", objT.tipo.toDBValue());
                cmd.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());

                cmd.ExecuteNonQuery();
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes every row with objT.artigo as its code from the working date's artigos table and
        /// clears HasChanges. The object keeps its field values.
        /// </summary>
        public static void Delete(this ArtigoSmall objT, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigos] WHERE [artigo] = @partigo";
                cmd.Parameters.AddWithValue("@partigo", objT.artigo);

                cmd.ExecuteNonQuery();
                objT.HasChanges = false;
            }
        }

        // Barras
        public static void AddBarra<T>(this T objT, SqlConnectionTransaction connection_, DateTime datatrabalho_) where T : ArtigoSmall
        {
            // Skips an article with no code, the "*" code, or a barcode already set, so an
            // existing barras value is never replaced.
            if (String.IsNullOrEmpty(objT.artigo) || objT.artigo == "*" || !String.IsNullOrEmpty(objT.barras))
            {
                return ;
            }

            connection_.Open();

            // This constructor binds the shared Connection and Transaction, so the procedure runs
            // inside the caller's transaction.
            using (SqlCommand cmd = new SqlCommand("izSP_STOARTBAR", connection_.Connection, connection_.Transaction))
            {
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@tDataTrab", datatrabalho_);

                // @cArtigo is both input and output. It sends the article code in, and after
                // execution its value, capped at 20 characters by the parameter size, is copied
                // into barras.
                SqlParameter param = new SqlParameter("@cArtigo", System.Data.SqlDbType.NVarChar, 20);
                param.Value = objT.artigo;
                param.Direction = System.Data.ParameterDirection.InputOutput;
                cmd.Parameters.Add(param);

                cmd.ExecuteNonQuery();

                objT.barras = GlobalHelper.toString(cmd.Parameters["@cArtigo"].Value);
            }
        }

        public static void FillBarrasList<T>(this T objT, SqlConnectionTransaction connection_, DateTime datatrabalho_) where T : ArtigoSmall
        {
            // The article code is quoted with plicas, and the clause carries its own WHERE
            // keyword.
            string where = "WHERE [artigo]=" + objT.artigo.plicas();

            // A null from GetList becomes an empty list, so barraslist is a non-null
            // ObservableCollection after this call. Any previous collection is replaced, not
            // merged.
            objT.barraslist = new System.Collections.ObjectModel.ObservableCollection<System.Object>(ArtigoBarraService.GetList(connection_.ConnectionString, datatrabalho_, where) ?? new List<selneRix.Models.ArtigoBarra>());
        }

        public static void SaveBarrasList<T>(this T objT, SqlConnectionTransaction connection_, DateTime datatrabalho_) where T : ArtigoSmall
        {
            if (objT.barraslist == null)
            {
                return;
            }

            // Every item must be a Models.ArtigoBarra. Any other object makes the cast throw
            // InvalidCastException, which stops the loop after the earlier items have already been
            // saved.
            foreach (Object obj in objT.barraslist)
            {
                Models.ArtigoBarra tbl = (Models.ArtigoBarra) obj;

                ArtigoBarraService.Save(tbl, connection_, datatrabalho_);
            }
        }

        /// <summary>
        /// Reads a light projection of the working date's artigos table. Only the code, the two
        /// descriptions, the four prices with their names and etqt are filled; the other
        /// ArtigoSmall fields keep their defaults. where_ and order_ are appended after a space and
        /// must include their own WHERE and ORDER BY keywords.
        /// </summary>
        public static List<ArtigoSmall> GetList(string connectionString_, DateTime datatrabalho_, string where_ = null, string order_ = null)
        {
            List<ArtigoSmall> lst = new List<ArtigoSmall>();

            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT [id], [artigo], [desig1], [desig2], [pv1], [pv1nome], [pv2], [pv2nome], [pv3], [pv3nome], [pv4], [pv4nome], [etqt] FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigos]";

                    if (!String.IsNullOrEmpty(where_))
                    {
                        cmd.CommandText += " " + where_;
                    }

                    if (!String.IsNullOrEmpty(order_))
                    {
                        cmd.CommandText += " " + order_;
                    }

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // No HasRows check is needed, because Read returns false at once on an
                        // empty result, which leaves an empty list.
                        while (dr.Read())
                        {
                            ArtigoSmall tbl = new ArtigoSmall();
                            tbl.IsNew = false;

                            tbl.artigo = dr.IsDBNull(dr.GetOrdinal("artigo")) ? "" : dr.GetString(dr.GetOrdinal("artigo"));
                            tbl.desig1 = dr.IsDBNull(dr.GetOrdinal("desig1")) ? "" : dr.GetString(dr.GetOrdinal("desig1"));
                            tbl.desig2 = dr.IsDBNull(dr.GetOrdinal("desig2")) ? "" : dr.GetString(dr.GetOrdinal("desig2"));
                            tbl.pv1 = dr.IsDBNull(dr.GetOrdinal("pv1")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("pv1"));
                            tbl.pv1nome = dr.IsDBNull(dr.GetOrdinal("pv1nome")) ? "" : dr.GetString(dr.GetOrdinal("pv1nome"));
                            tbl.pv2 = dr.IsDBNull(dr.GetOrdinal("pv2")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("pv2"));
                            tbl.pv2nome = dr.IsDBNull(dr.GetOrdinal("pv2nome")) ? "" : dr.GetString(dr.GetOrdinal("pv2nome"));
                            tbl.pv3 = dr.IsDBNull(dr.GetOrdinal("pv3")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("pv3"));
                            tbl.pv3nome = dr.IsDBNull(dr.GetOrdinal("pv3nome")) ? "" : dr.GetString(dr.GetOrdinal("pv3nome"));
                            tbl.pv4 = dr.IsDBNull(dr.GetOrdinal("pv4")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("pv4"));
                            tbl.pv4nome = dr.IsDBNull(dr.GetOrdinal("pv4nome")) ? "" : dr.GetString(dr.GetOrdinal("pv4nome"));
                            tbl.etqt = dr.IsDBNull(dr.GetOrdinal("etqt")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("etqt"));

                            lst.Add(tbl);
                        }
                    }
                }
            }

            return lst;
        }
    }
}
