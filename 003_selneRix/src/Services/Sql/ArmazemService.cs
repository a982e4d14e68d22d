/*
 * Reads warehouse data from SQL Server into model lists. GetStocksMinimoMaximo runs a stored
 * procedure for one article and working date and maps each returned row to an ArmazemStockArtigo.
 * GetSmallList runs a plain SELECT over the armazens table, with optional clauses from the caller,
 * and maps each row to an ArmazemBasic. Both methods open and dispose their own connection on
 * every call and share no state. When no rows come back, each returns an empty list rather than
 * null.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using symeNex.Helpers;

using selneRix.Models;

namespace selneRix.Services.Sql
{
    public class ArmazemService
    {
        /// <summary>
        /// A blank connection string or a blank article skips the database entirely and returns an
        /// empty list. Callers therefore cannot tell that case apart from an article whose
        /// procedure call returns no rows.
        /// </summary>
        public static List<ArmazemStockArtigo> GetStocksMinimoMaximo(string connectionString_, DateTime datatrabalho_, string artigo_)
        {
            List<ArmazemStockArtigo> lst = new List<ArmazemStockArtigo>();
            
            if (!String.IsNullOrWhiteSpace(connectionString_) && !String.IsNullOrWhiteSpace(artigo_))
            {
                using (SqlConnection conn = new SqlConnection(connectionString_))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        cmd.Connection = conn;
                        // The command is a stored procedure, so the two parameter names added
                        // below must match the procedure's own parameter names exactly.
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.CommandText = "izSP_STOARTTAMQTARM";
                        cmd.Parameters.AddWithValue("@tData", datatrabalho_);
                        cmd.Parameters.AddWithValue("@cArtigo", artigo_);

                        conn.Open();

                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            if (dr != null && dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    // Columns are read by name, so a renamed or missing column in
                                    // the procedure's result raises an error here. Each loaded
                                    // line is marked as existing, in edit mode and without pending
                                    // changes.
                                    lst.Add(new ArmazemStockArtigo()
                                    {
                                        Armazem = GlobalHelper.toString(dr["armazem"]),
                                        Artigo = GlobalHelper.toString(dr["artigo"]),
                                        Tamanho = GlobalHelper.toString(dr["tamanho"]),
                                        Nome = GlobalHelper.toString(dr["descricao"]),
                                        StockInicial = GlobalHelper.toDecimal(dr["ein"]),
                                        StockAtual = GlobalHelper.toDecimal(dr["quant"]),
                                        StockSuspenso = GlobalHelper.toDecimal(dr["susp"]),
                                        StockEncForn = GlobalHelper.toDecimal(dr["encfor"]),
                                        StockEncCli = GlobalHelper.toDecimal(dr["enccli"]),
                                        StockMinimo = GlobalHelper.toDecimal(dr["stomin"]),
                                        StockMaximo = GlobalHelper.toDecimal(dr["stomax"]),
                                        IsNew = false,
                                        IsEditMode = true,
                                        HasChanges = false,
                                    });
                                }
                            }
                        }
                    }
                }
            }

            return lst;
        }

        /// <summary>
        /// where_ and order_ are appended verbatim after a single space, so each must carry its own
        /// keyword. For example, where_ "WHERE [id]=3" and order_ "ORDER BY [armazem]" give "...
        /// FROM [armazens] WHERE [id]=3 ORDER BY [armazem]". There is no guard on the connection
        /// string here, unlike GetStocksMinimoMaximo.
        /// </summary>
        public static List<ArmazemBasic> GetSmallList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<ArmazemBasic> lst = new List<ArmazemBasic>();
            
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                conn.Open();
                
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT [id], [armazem], [abrev], [descricao], [icon], [logo] FROM [armazens]";
                    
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
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                ArmazemBasic tbl = new ArmazemBasic();
                                // Each column is checked for DBNull first. A NULL id becomes 0 and
                                // each NULL text column becomes an empty string, so none of these
                                // six fields is left null.
                                tbl.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                tbl.armazem = dr.IsDBNull(dr.GetOrdinal("armazem")) ? "" : dr.GetString(dr.GetOrdinal("armazem"));
                                tbl.abrev = dr.IsDBNull(dr.GetOrdinal("abrev")) ? "" : dr.GetString(dr.GetOrdinal("abrev"));
                                tbl.descricao = dr.IsDBNull(dr.GetOrdinal("descricao")) ? "" : dr.GetString(dr.GetOrdinal("descricao"));
                                tbl.icon = dr.IsDBNull(dr.GetOrdinal("icon")) ? "" : dr.GetString(dr.GetOrdinal("icon"));
                                tbl.logo = dr.IsDBNull(dr.GetOrdinal("logo")) ? "" : dr.GetString(dr.GetOrdinal("logo"));

                                // These flags mark the item as loaded from the database with no
                                // pending edits.
                                tbl.IsNew = false;
                                tbl.HasChanges = false;

                                lst.Add(tbl);
                            }
                        }
                    }
                }
            }

            return lst;
        }
    }
}
