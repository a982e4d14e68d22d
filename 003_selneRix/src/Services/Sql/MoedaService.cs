/*
 * Reads the currency table [moedas], which has a fixed name and holds its period in an [ano]
 * column. GetList maps rows into Moeda objects marked as loaded and unchanged. GetMoedaDefault
 * returns the [codigo] of the row with [padrao]=1 for the period value derived from datatrabalho_.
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
    /// Holds only static members, so no instance is needed to call them.
    /// </summary>
    public class MoedaService
    {

        #region SELECT/GET

        /// <summary>
        /// Only connection_.ConnectionString is used, so the query runs on a new SqlConnection of
        /// its own, outside whatever transaction connection_ holds. Returns null, not an empty
        /// list, when no row is found.
        /// </summary>
        public static List<Moeda> GetList(SqlConnectionTransaction connection_, string where_ = null, string order_ = null)
        {
            List<Moeda> list = null;
            using (SqlConnection connection = new SqlConnection(connection_.ConnectionString))
            {
                connection.Open();
                using (SqlCommand commandSql = new SqlCommand())
                {
                    commandSql.Connection = connection;
                    commandSql.CommandText = "SELECT [ano], [codigo], [descricao], [decimais], [simbolo], [arred], [padrao], [cambio] FROM [moedas]";
                    // where_ and order_ are appended verbatim after a space and must include WHERE
                    // and ORDER BY themselves. For example, "WHERE [padrao] = 1" and "ORDER BY
                    // [codigo]" give "... FROM [moedas] WHERE [padrao] = 1 ORDER BY [codigo]".
                    if (!string.IsNullOrEmpty(where_))
                        commandSql.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_))
                        commandSql.CommandText += " " + order_;

                    using (SqlDataReader reader = commandSql.ExecuteReader())
                    {

                        if (reader != null)
                            if (reader.HasRows)
                            {
                                list = new List<Moeda>();
                                while (reader.Read())
                                {
                                    Moeda objT = new Moeda
                                    {
                                        Ano = reader.IsDBNull(reader.GetOrdinal("ano")) ? "" : reader.GetString(reader.GetOrdinal("ano")),
                                        Codigo = reader.IsDBNull(reader.GetOrdinal("codigo")) ? "" : reader.GetString(reader.GetOrdinal("codigo")),
                                        Descricao = reader.IsDBNull(reader.GetOrdinal("descricao")) ? "" : reader.GetString(reader.GetOrdinal("descricao")),
                                        Decimais = reader.IsDBNull(reader.GetOrdinal("decimais")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("decimais")),
                                        Simbolo = reader.IsDBNull(reader.GetOrdinal("simbolo")) ? "" : reader.GetString(reader.GetOrdinal("simbolo")),
                                        Arred = reader.IsDBNull(reader.GetOrdinal("arred")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("arred")),
                                        Padrao = reader.IsDBNull(reader.GetOrdinal("padrao")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("padrao")),
                                        Cambio = reader.IsDBNull(reader.GetOrdinal("cambio")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("cambio")),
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

        public static string GetMoedaDefault(string connectionString_, DateTime datatrabalho_)
        {
            // The period value from GlobalHelper.ano is put into the SQL text through
            // GlobalHelper.plicas rather than bound as a parameter, and only rows whose [padrao]
            // equals 1 qualify.
            string sql_ = "SELECT [codigo] FROM [moedas] WHERE [ano]=" + GlobalHelper.plicas(GlobalHelper.ano(datatrabalho_, 2)) + " AND [padrao]=1";
            using (SqlConnection cnn = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                cnn.Open();
                using (SqlCommand cmd = new SqlCommand(sql_, cnn))
                {
                    // ExecuteScalar yields the first column of the first row, so if several rows
                    // carry [padrao]=1, one of them is returned without error. The raw scalar,
                    // which is null when nothing matches, is passed to GlobalHelper.toString.
                    return GlobalHelper.toString(cmd.ExecuteScalar());
                }
            }

        }

        #endregion
    }
}
