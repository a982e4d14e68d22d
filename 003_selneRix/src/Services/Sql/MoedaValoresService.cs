/*
 * Reads and writes rows of the moedasvalores table and maps each row to a MoedaValores object
 * holding one currency denomination: its value, a paper-or-coin flag, an image name and a display
 * order. Get and GetList open their own SqlConnection from a connection string and dispose it when
 * done. Exists, Save, Insert, Update, Delete and InicialValuesEuro instead run on a
 * caller-supplied connection-and-transaction wrapper, and each command is enlisted in that
 * wrapper's transaction. Save asks Exists whether the id is already stored and then calls Insert
 * or Update, and InicialValuesEuro seeds fifteen euro denominations through Save.
 */
using selneRix.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using symeNex.Helpers;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Save, Insert, Update and Delete are extension methods on MoedaValores, so they can be called
    /// as objT.Save(connection) as well as in static form.
    /// </summary>
    public static class MoedaValoresService
    {
        /// <summary>
        ///  Obter os Valores de uma Moeda
        /// </summary>
        /// <param name="connectionString_">sql connection string</param>
        /// <param name="id_">objT id</param>
        /// <returns>objT</returns>
        public static MoedaValores Get(string connectionString_, int id_)
        {
            // A blank connection string or an id of zero or below returns null without touching
            // the database, so callers must expect null both here and when no row matches.
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0)
            {
                return null;
            }

            // Stays null unless the reader reports rows, so an id with no matching row also yields
            // null rather than an empty object.
            MoedaValores objT = null;

            using (SqlConnection SQLConnection = new SqlConnection(connectionString_))
            {
                SQLConnection.Open();

                using (SqlCommand SQLCommand = new SqlCommand())
                {
                    SQLCommand.Connection = SQLConnection;

                    SQLCommand.CommandText = "SELECT [id], [moeda], [mpag_tipo], [designacao], [valor], [moedapapel], [imagem], [ordem] FROM [moedasvalores] WHERE [id] = @pid";
                    SQLCommand.Parameters.AddWithValue("@pid", id_);

                    using (SqlDataReader dr = SQLCommand.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            // The object is created once, before the loop, and each row read
                            // writes over its fields, so the values returned are those of the last
                            // row read.
                            objT = new MoedaValores();

                            while (dr.Read())
                            {
                                // NULL columns map to defaults: id, valor and ordem become 0,
                                // designacao and imagem become an empty string, and moedapapel
                                // becomes false, while moeda and mpag_tipo go through the toString
                                // helper instead of an IsDBNull check.
                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                objT.moeda = dr["moeda"].toString();
                                objT.mpag_tipo = dr["mpag_tipo"].toString();
                                objT.designacao = dr.IsDBNull(dr.GetOrdinal("designacao")) ? "" : dr.GetString(dr.GetOrdinal("designacao"));
                                objT.valor = dr.IsDBNull(dr.GetOrdinal("valor")) ? 0 : dr.GetDecimal(dr.GetOrdinal("valor"));
                                // The && short-circuits, so GetBoolean is only called when the
                                // column is not NULL, which avoids the exception GetBoolean raises
                                // on a NULL value.
                                objT.moedapapel = !dr.IsDBNull(dr.GetOrdinal("moedapapel")) && dr.GetBoolean(dr.GetOrdinal("moedapapel"));
                                objT.imagem = dr.IsDBNull(dr.GetOrdinal("imagem")) ? "" : dr.GetString(dr.GetOrdinal("imagem"));
                                objT.ordem = dr.IsDBNull(dr.GetOrdinal("ordem")) ? 0 : dr.GetInt32(dr.GetOrdinal("ordem"));

                                // A loaded object is marked as already stored and unmodified, so
                                // it starts out matching the database row.
                                objT.IsNew = false;
                                objT.HasChanges = false;
                            }
                        }

                        dr.Close();
                    }
                }
            }

            return objT;
        }

        /// <summary>
        /// Verificar se Existe a Moeda
        /// </summary>
        /// <param name="connection_">sql connection string</param>
        /// <param name="id_">parameter</param>
        /// <returns>true, false</returns>
        public static bool Exists(symeNex.Models.SqlConnectionTransaction connection_, int id_)
        {
            // Open is called on the caller's wrapper rather than on a new connection, and nothing
            // here disposes it, so the same connection stays usable for the Insert or Update that
            // Save runs next.
            connection_.Open();
            {
                using (SqlCommand SQLCommand = new SqlCommand())
                {
                    SQLCommand.Connection = connection_.Connection;
                    // SqlClient requires a command on a connection with a pending local
                    // transaction to carry that transaction, otherwise ExecuteScalar throws; every
                    // write method in this class repeats this assignment for the same reason.
                    SQLCommand.Transaction = connection_.Transaction;

                    SQLCommand.CommandText = "SELECT COUNT(*) AS NumReg FROM [moedasvalores] WHERE [id] = @pid";
                    SQLCommand.Parameters.AddWithValue("@pid", id_);

                    // Any count above zero means the id exists. For a new object whose id is still
                    // 0, the count is 0 unless a row with id 0 is stored, so the result is false.
                    return SQLCommand.ExecuteScalar().toInt()>0;
                }
            }
        }

        /// <summary>
        /// Save Data
        /// </summary>
        /// <param name="objT">objT object</param>
        /// <param name="connection_">sql connection</param>
        public static void Save(this MoedaValores objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            // Validation comes first, so an object with HasErrors throws before any connection is
            // opened or any SQL runs.
            if (objT.HasErrors)
            {
                throw new System.Exception("Existem campos com valores nulos ou inválidos!");
            }
            // IsNew is recomputed from the database rather than trusted from the object: an id
            // that is found leads to Update, and an id that is not found, such as 0 or a row
            // deleted since loading, leads to Insert and a new id.
            objT.IsNew = !Exists(connection_, objT.id);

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
        /// Insert Data
        /// </summary>
        /// <param name="objT">objT object</param>
        /// <param name="connection_">sql connection</param>
        public static void Insert(this MoedaValores objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (SqlCommand SQLCommand = new SqlCommand())
            {
                SQLCommand.Connection = connection_.Connection;
                SQLCommand.Transaction = connection_.Transaction;

                // id is left out of the column list so the database generates it, and the trailing
                // SELECT @@IDENTITY is the batch's only result set, whose single value
                // ExecuteScalar returns.
                SQLCommand.CommandText = "INSERT INTO [moedasvalores] ([moeda], [mpag_tipo], [designacao], [valor], [moedapapel], [imagem], [ordem]) " +
                                         "VALUES (@pmoeda, @pmpag_tipo, @pdesignacao, @pvalor, @pmoedapapel, @pimagem, @pordem) " +
                                         "SELECT @@IDENTITY";

                SQLCommand.Parameters.AddWithValue("@pmoeda", objT.moeda.toDBValue());
                SQLCommand.Parameters.AddWithValue("@pmpag_tipo", objT.mpag_tipo.toDBValue());
                SQLCommand.Parameters.AddWithValue("@pdesignacao", objT.designacao.toDBValue());
                SQLCommand.Parameters.AddWithValue("@pvalor", objT.valor.toDBValue());
                SQLCommand.Parameters.AddWithValue("@pmoedapapel", objT.moedapapel.toDBValue());
                SQLCommand.Parameters.AddWithValue("@pimagem", objT.imagem.toDBValue());
                SQLCommand.Parameters.AddWithValue("@pordem", objT.ordem.toDBValue());

                // Writing the generated key back into the object means a later Save finds the row
                // through Exists and updates it instead of inserting a second copy.
                objT.id = SQLCommand.ExecuteScalar().toInt();

                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Update Data
        /// </summary>
        /// <param name="objT">objT object</param>
        /// <param name="connection_">sql connection</param>
        public static void Update(this MoedaValores objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (SqlCommand SQLCommand = new SqlCommand())
            {
                SQLCommand.Connection = connection_.Connection;
                SQLCommand.Transaction = connection_.Transaction;

                // All seven data columns are written on every call, whether or not each one
                // changed, and the row is chosen only by id.
                SQLCommand.CommandText = "UPDATE [moedasvalores] SET [moeda] = @pmoeda,  [mpag_tipo] = @pmpag_tipo, [designacao] = @pdesignacao, [valor] = @pvalor, [moedapapel] = @pmoedapapel, [imagem] = @pimagem, [ordem] = @pordem " +
                                         "WHERE [id] = @pid";

                SQLCommand.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                SQLCommand.Parameters.AddWithValue("@pmoeda", objT.moeda.toDBValue());
                SQLCommand.Parameters.AddWithValue("@pmpag_tipo", objT.mpag_tipo.toDBValue());
                SQLCommand.Parameters.AddWithValue("@pdesignacao", objT.designacao.toDBValue());
                SQLCommand.Parameters.AddWithValue("@pvalor", objT.valor.toDBValue());
                SQLCommand.Parameters.AddWithValue("@pmoedapapel", objT.moedapapel.toDBValue());
                SQLCommand.Parameters.AddWithValue("@pimagem", objT.imagem.toDBValue());
                SQLCommand.Parameters.AddWithValue("@pordem", objT.ordem.toDBValue());

                // The affected-row count is not read, so an id that matches no row changes nothing
                // and raises no error.
                SQLCommand.ExecuteNonQuery();

                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Delete Data
        /// </summary>
        /// <param name="objT">objT object</param>
        /// <param name="connection_">sql connection</param>
        public static void Delete(this MoedaValores objT, symeNex.Models.SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (SqlCommand SQLCommand = new SqlCommand())
            {
                SQLCommand.Connection = connection_.Connection;
                SQLCommand.Transaction = connection_.Transaction;

                SQLCommand.CommandText = "DELETE FROM [moedasvalores] " +
                                         "WHERE [id] = @pid";

                // The id is bound directly here, without the toDBValue helper used for the other
                // parameters in Insert and Update.
                SQLCommand.Parameters.AddWithValue("@pid", objT.id);

                SQLCommand.ExecuteNonQuery();

                // Only HasChanges is reset; the object keeps its id and fields, so a later Save
                // would find no row through Exists and insert it again under a new id.
                objT.HasChanges = false;
            }
        }


        /// <summary>
        /// Inicialização de Valores
        /// </summary>
        /// <param name="connection_"></param>
        public static void InicialValuesEuro(symeNex.Models.SqlConnectionTransaction connection_, string moeda_)
        {
            // The guard counts existing rows for the given currency code and returns early if
            // there are any, so repeated calls seed a currency only once; a currency with even one
            // row is skipped entirely.
            connection_.Open();
            {
                using (SqlCommand SQLCommand = new SqlCommand())
                {
                    SQLCommand.Connection = connection_.Connection;
                    SQLCommand.Transaction = connection_.Transaction;

                    SQLCommand.CommandText = "SELECT COUNT(*) FROM [moedasvalores] WHERE [moeda] = @pmoeda";
                    SQLCommand.Parameters.AddWithValue("@pmoeda", moeda_);

                    if (SQLCommand.ExecuteScalar().toInt() > 0)
                    {
                        return;
                    }
                }
            }

            // moedas em Euro
            Save(new MoedaValores { moeda = moeda_, mpag_tipo = "N", designacao = "Um Centimo", valor = 0.01m, moedapapel = false, imagem = "euro_1.png", ordem = 1 }, connection_);
            // The seed objects never set id, so Save's Exists check finds no row and Insert runs
            // for each one, giving ordem 1 to 15 in ascending order of value.
            Save(new MoedaValores { moeda = moeda_, mpag_tipo = "N", designacao = "Dois Centimos", valor = 0.02m, moedapapel = false, imagem = "euro_2.png", ordem = 2 }, connection_);
            Save(new MoedaValores { moeda = moeda_, mpag_tipo = "N", designacao = "Cinco Centimos", valor = 0.05m, moedapapel = false, imagem = "euro_5.png", ordem = 3 }, connection_);
            Save(new MoedaValores { moeda = moeda_, mpag_tipo = "N", designacao = "Dez Centimos", valor = 0.10m, moedapapel = false, imagem = "euro_10.png", ordem = 4 }, connection_);
            Save(new MoedaValores { moeda = moeda_, mpag_tipo = "N", designacao = "Vinte Centimos", valor = 0.20m, moedapapel = false, imagem = "euro_20.png", ordem = 5 }, connection_);
            Save(new MoedaValores { moeda = moeda_, mpag_tipo = "N", designacao = "Cinquenta Centimos", valor = 0.50m, moedapapel = false, imagem = "euro_50.png", ordem = 6 }, connection_);
            Save(new MoedaValores { moeda = moeda_, mpag_tipo = "N", designacao = "Um Euro", valor = 1.00m, moedapapel = false, imagem = "euro_100.png", ordem = 7 }, connection_);
            Save(new MoedaValores { moeda = moeda_, mpag_tipo = "N", designacao = "Dois Euros", valor = 2.00m, moedapapel = false, imagem = "euro_200.png", ordem = 8 }, connection_);
            // From 5.00 upward moedapapel is true, while the values from 0.01 to 2.00 are false;
            // each image name is the value in cents, e.g. 2.00 gives euro_200.png and 500.00 gives
            // euro_50000.png.
            Save(new MoedaValores { moeda = moeda_, mpag_tipo = "N", designacao = "Cinco Euros", valor = 5.00m, moedapapel = true, imagem = "euro_500.png", ordem = 9 }, connection_);
            Save(new MoedaValores { moeda = moeda_, mpag_tipo = "N", designacao = "Dez Euros", valor = 10.00m, moedapapel = true, imagem = "euro_1000.png", ordem = 10 }, connection_);
            Save(new MoedaValores { moeda = moeda_, mpag_tipo = "N", designacao = "Vinte Euros", valor = 20.00m, moedapapel = true, imagem = "euro_2000.png", ordem = 11 }, connection_);
            Save(new MoedaValores { moeda = moeda_, mpag_tipo = "N", designacao = "Cinquenta Euros", valor = 50.00m, moedapapel = true, imagem = "euro_5000.png", ordem = 12 }, connection_);
            Save(new MoedaValores { moeda = moeda_, mpag_tipo = "N", designacao = "Cem Euros", valor = 100.00m, moedapapel = true, imagem = "euro_10000.png", ordem = 13 }, connection_);
            Save(new MoedaValores { moeda = moeda_, mpag_tipo = "N", designacao = "Dozentos Euros", valor = 200.00m, moedapapel = true, imagem = "euro_20000.png", ordem = 14 }, connection_);
            // If any Save throws partway through, the rows inserted before it remain unless the
            // caller rolls back the shared transaction.
            Save(new MoedaValores { moeda = moeda_, mpag_tipo = "N", designacao = "Quinhentos Euros", valor = 500.00m, moedapapel = true, imagem = "euro_50000.png", ordem = 15 }, connection_);
        }

        //----------------------------------------------
        //
        // LIST 
        //
        //----------------------------------------------

        /// <summary>
        ///  Lista base de Dados
        /// </summary>
        /// <param name="connectionString_">sql connection string</param>
        /// <param name="where_">parameter</param>
        /// <param name="order_">parameter</param>
        /// <returns>List<MoedaValores></returns>
        public static List<MoedaValores> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            // An empty result gives an empty list, never null, unlike Get.
            var tList = new List<MoedaValores>();

            using (SqlConnection SQLConnection = new SqlConnection(connectionString_))
            {
                SQLConnection.Open();

                using (SqlCommand SQLCommand = new SqlCommand())
                {
                    SQLCommand.Connection = SQLConnection;

                    SQLCommand.CommandText = "SELECT [id], [moeda], [mpag_tipo], [designacao], [valor], [moedapapel], [imagem], [ordem] FROM [moedasvalores]";

                    // where_ and order_ are appended verbatim after a single space, so each must
                    // carry its own keyword, e.g. where_ "WHERE [moedapapel] = 1" and order_
                    // "ORDER BY [ordem]"; with both null or empty the whole table is returned in
                    // no specified order.
                    if (!string.IsNullOrEmpty(where_))
                    {
                        SQLCommand.CommandText += " " + where_;
                    }

                    // order_ is appended after where_, which keeps the ORDER BY after the WHERE
                    // clause in the SQL text.
                    if (!string.IsNullOrEmpty(order_))
                    {
                        SQLCommand.CommandText += " " + order_;
                    }

                    using (SqlDataReader dr = SQLCommand.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                // Unlike Get, a new object is created for each row, so every row
                                // read becomes its own list entry.
                                var objT = new MoedaValores();

                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                objT.moeda = dr["moeda"].toString();
                                objT.mpag_tipo = dr["mpag_tipo"].toString();
                                objT.designacao = dr.IsDBNull(dr.GetOrdinal("designacao")) ? "" : dr.GetString(dr.GetOrdinal("designacao"));
                                objT.valor = dr.IsDBNull(dr.GetOrdinal("valor")) ? 0 : dr.GetDecimal(dr.GetOrdinal("valor"));
                                objT.moedapapel = !dr.IsDBNull(dr.GetOrdinal("moedapapel")) && dr.GetBoolean(dr.GetOrdinal("moedapapel"));
                                objT.imagem = dr.IsDBNull(dr.GetOrdinal("imagem")) ? "" : dr.GetString(dr.GetOrdinal("imagem"));
                                objT.ordem = dr.IsDBNull(dr.GetOrdinal("ordem")) ? 0 : dr.GetInt32(dr.GetOrdinal("ordem"));

                                objT.IsNew = false;
                                objT.HasChanges = false;

                                // Each entry is mapped with the same NULL defaults as Get and is
                                // flagged as stored and unmodified before it is added.
                                tList.Add(objT);
                            }
                        }

                        dr.Close();
                    }
                }
            }

            return tList;
        }

    }
}
