/*
 * Reads and writes discount-class rows in the cldescontos table, each identified by a year value
 * that GlobalHelper.ano derives from the working date, plus a customer code and an article code.
 * The lookups open their own SqlConnection from a connection string. Save, Insert, Update and
 * Delete instead run on a caller-supplied SqlConnectionTransaction, calling its Open and attaching
 * its Connection and Transaction to every command. The five-argument Get first resolves the
 * article's and the entity's discount classes and then reads the matching row. Save checks for an
 * existing row inside the same transaction to choose between Insert and Update, and each write
 * resets the object's state flags afterwards.
 */
using symeNex.Classes;
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace selneRix.Services.Sql
{
    public static class ClasseDescontoService
    {
        /// <summary>
        /// Never returns null. When Get finds no row, or returns null because an input is blank, a
        /// fresh default T is returned instead, so callers cannot tell "not found" from "bad input"
        /// here.
        /// </summary>
        public static T New<T>(string connectionString_, DateTime datatrabalho_, string artclasse_, string entclasse_) where T : ClasseDesconto, new()
        {
            T t = Get<T>(connectionString_, datatrabalho_, artclasse_, entclasse_);
            if (t == null)
            {
                t = new T();
            }
            return t;
        }

        /// <summary>
        /// Same fallback as the other New overload, but it takes the combined class code, which Get
        /// splits into its two halves.
        /// </summary>
        public static T New<T>(string connectionString_, DateTime datatrabalho_, string classedesconto_) where T : ClasseDesconto, new()
        {
            T t = Get<T>(connectionString_, datatrabalho_, classedesconto_);
            if (t == null)
            {
                t = new T();
            }
            return t;
        }

        /// <summary>
        /// The combined code is split with GlobalHelper.left(…, 2) for the article class and
        /// GlobalHelper.right(…, 2) for the customer class. The two halves are then handed to the
        /// four-argument Get.
        /// </summary>
        public static T Get<T>(string connectionString_, DateTime datatrabalho_, string classedesconto_) where T : ClasseDesconto, new()
        {
            // A whitespace-only connection string is rejected here. The class code is only tested
            // for null or empty, so a code made of spaces still goes on to be split.
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrEmpty(classedesconto_))
            {
                return null;
            }

            return Get<T>(connectionString_, datatrabalho_, GlobalHelper.left(classedesconto_, 2), GlobalHelper.right(classedesconto_, 2));
        }

        /// <summary>
        /// Returns null when any input is blank or when no row matches the year, article class and
        /// customer class. Otherwise it returns a T loaded from the row.
        /// </summary>
        public static T Get<T>(string connectionString_, DateTime datatrabalho_, string artclasse_, string entclasse_) where T : ClasseDesconto, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrEmpty(artclasse_) || string.IsNullOrEmpty(entclasse_))
            {
                return null;
            }

            T t = null;

            //Build conection
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                //Open connection
                conn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    //Set connection
                    cmd.Connection = conn;

                    //Set command
                    cmd.CommandText = "SELECT [ano], [cliente], [clientedesig], [artigo], [artigodesig], [tx1], [tx2], [tx3]" +
                                      " FROM [cldescontos]" +
                                      " WHERE" +
                                      " [ano]=@pano" +
                                      " AND [artigo]=@partigo" +
                                      " AND [cliente]=@pcliente";

                    //Set parameters
                    cmd.Parameters.AddWithValue("@pano", GlobalHelper.ano(datatrabalho_, 2));
                    // In this lookup the artigo column is matched against the article class and
                    // the cliente column against the entity class. Those are the same columns that
                    // Save and Exists fill from the object's cliente and artigo.
                    cmd.Parameters.AddWithValue("@partigo", artclasse_);
                    cmd.Parameters.AddWithValue("@pcliente", entclasse_);

                    //Execute commmand
                    using (SqlDataReader cmdreader = cmd.ExecuteReader())
                    {
                        //Check if code has LinhasReader
                        if (cmdreader != null && cmdreader.HasRows)
                        {
                            // T is created only when the reader has rows, so a null result from
                            // this method means that no row matched.
                            t = new T();

                            // When several rows match, each pass overwrites the same object, so
                            // the values from the last row read are the ones returned.
                            while (cmdreader.Read())
                            {
                                // Marks the object as loaded from the database, which New relies
                                // on to hand back an existing record instead of a blank one.
                                t.IsNew = false;

                                // Database NULLs become empty strings for the text fields and 0
                                // for the rates, so a loaded object never carries null in these
                                // members.
                                t.ano = cmdreader.IsDBNull(cmdreader.GetOrdinal("ano")) ? "" : cmdreader.GetString(cmdreader.GetOrdinal("ano"));
                                t.cliente = cmdreader.IsDBNull(cmdreader.GetOrdinal("cliente")) ? "" : cmdreader.GetString(cmdreader.GetOrdinal("cliente"));
                                t.clientedesig = cmdreader.IsDBNull(cmdreader.GetOrdinal("clientedesig")) ? "" : cmdreader.GetString(cmdreader.GetOrdinal("clientedesig"));
                                t.artigo = cmdreader.IsDBNull(cmdreader.GetOrdinal("artigo")) ? "" : cmdreader.GetString(cmdreader.GetOrdinal("artigo"));
                                t.artigodesig = cmdreader.IsDBNull(cmdreader.GetOrdinal("artigodesig")) ? "" : cmdreader.GetString(cmdreader.GetOrdinal("artigodesig"));
                                // GetDecimal requires a decimal column. Any other SQL type in tx1,
                                // tx2 or tx3 makes the reader throw InvalidCastException.
                                t.tx1 = cmdreader.IsDBNull(cmdreader.GetOrdinal("tx1")) ? 0.0M : cmdreader.GetDecimal(cmdreader.GetOrdinal("tx1"));
                                t.tx2 = cmdreader.IsDBNull(cmdreader.GetOrdinal("tx2")) ? 0.0M : cmdreader.GetDecimal(cmdreader.GetOrdinal("tx2"));
                                t.tx3 = cmdreader.IsDBNull(cmdreader.GetOrdinal("tx3")) ? 0.0M : cmdreader.GetDecimal(cmdreader.GetOrdinal("tx3"));
                            }
                        }
                    }
                }
            }

            return t;
        }

        /// <summary>
        /// Resolves both discount classes and then delegates to the four-argument Get. The
        /// article's cldesconto is read from a table whose name is the ano value followed by
        /// "artigos". The entity's cldes is read from clientes for "C", from fornecedores for "F",
        /// and is fixed at "00" for any other id. Each class is padded with '00' and cut to its
        /// rightmost two characters: a cldesconto of 3 becomes '003' and then '03', and NULL
        /// becomes '00'.
        /// </summary>
        public static T Get<T>(string connectionString_, DateTime datatrabalho_, string artcodigo_, string entcodigo_, string entclasse_id_) where T : ClasseDesconto, new()
        {
            // entcodigo_ is not checked here. A null value is sent as an empty string, which
            // matches no customer or supplier, so the entity class falls back to '00'.
            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrEmpty(artcodigo_) || string.IsNullOrEmpty(entclasse_id_))
            {
                return null;
            }

            string cmdstr = "";

            // The comparison is exact and case-sensitive, so "c" takes the final branch and gets
            // the fixed '00' entity class.
            if (entclasse_id_ == "C")
            {
                //Command
                cmdstr = "SELECT ISNULL( RIGHT('00' + LTRIM(T1.[cldesconto]),2), '00') AS DescClArt,ISNULL( (SELECT RIGHT('00' + LTRIM([cldes]),2) FROM [clientes] WHERE [cliente]=@pentidade), '00') AS DescClEnt" +
                         " FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigos] T1" +
                         " WHERE T1.[artigo]=@partigo";
            }
            else if (entclasse_id_ == "F")
            {
                //Command
                cmdstr = "SELECT ISNULL( RIGHT('00' + LTRIM(T1.[cldesconto]),2), '00') AS DescClArt,ISNULL( (SELECT RIGHT('00' + LTRIM([cldes]),2) FROM [fornecedores] WHERE [fornecedor]=@pentidade), '00') AS DescClEnt" +
                         " FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigos] T1" +
                         " WHERE T1.[artigo]=@partigo";
            }
            else
            {
                //Command
                cmdstr = "SELECT ISNULL( RIGHT('00' + LTRIM(T1.[cldesconto]),2), '00') AS DescClArt,'00' AS DescClEnt" +
                         " FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigos] T1" +
                         " WHERE T1.[artigo]=@partigo";
            }

            // When the article is not found, the loop never runs and both classes stay empty. The
            // four-argument Get then returns null because of its empty-argument check.
            string artclasse = "";
            string entclasse = "";

            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                //Open connection
                conn.Open();

                using (SqlCommand cmd = new SqlCommand(cmdstr, conn))
                {
                    //Set parameters
                    cmd.Parameters.AddWithValue("@pentidade", entcodigo_ ?? "");
                    cmd.Parameters.AddWithValue("@partigo", artcodigo_);

                    using (SqlDataReader cmdreader = cmd.ExecuteReader())
                    {
                        // The query filters on a single article code. If it still yields several
                        // rows, the last one read supplies the classes.
                        while (cmdreader.Read())
                        {
                            artclasse = GlobalHelper.toString(cmdreader["DescClArt"]);
                            entclasse = GlobalHelper.toString(cmdreader["DescClEnt"]);
                        }
                    }
                }
            }

            return Get<T>(connectionString_, datatrabalho_, artclasse, entclasse);
        }

        /// <summary>
        /// Returns true when COUNT(*) for the year, customer and article is above zero. Unlike Get,
        /// it does not pre-check its arguments before opening the connection.
        /// </summary>
        public static bool Exists(string connectionString_, DateTime datatrabalho_, string cliente_, string artigo_)
        {
            bool exists = false;

            //Build conection
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                //Open connection
                conn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    //Set connection
                    cmd.Connection = conn;

                    //Set command
                    cmd.CommandText = "SELECT COUNT(*) FROM [cldescontos] WHERE [ano] = @pano AND [cliente] = @pcliente AND [artigo] = @partigo";
                    cmd.Parameters.AddWithValue("@pano", GlobalHelper.ano(datatrabalho_, 2));
                    cmd.Parameters.AddWithValue("@pcliente", cliente_);
                    cmd.Parameters.AddWithValue("@partigo", artigo_);

                    //Execute commmand
                    exists = GlobalHelper.toInt(cmd.ExecuteScalar()) > 0;
                }
            }

            return exists;
        }

        /// <summary>
        /// Runs the same count as Exists, but on the caller's connection and transaction. That way
        /// Save sees rows written earlier in that transaction and does not open a second
        /// connection.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, DateTime datatrabalho_, string cliente_, string artigo_)
        {
            //Open connection
            connection_.Open();

            using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM [cldescontos] WHERE [ano] = @pano AND [cliente] = @pcliente AND [artigo] = @partigo", connection_.Connection, connection_.Transaction))
            {
                cmd.Parameters.AddWithValue("@pano", GlobalHelper.ano(datatrabalho_, 2));
                cmd.Parameters.AddWithValue("@pcliente", cliente_);
                cmd.Parameters.AddWithValue("@partigo", artigo_);

                return GlobalHelper.toInt(cmd.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Requires a SqlConnectionTransaction and throws before touching the database if the
        /// object reports errors. IsNew is recomputed from the database rather than trusted from
        /// the object, so an object returned by New is still inserted or updated correctly.
        /// </summary>
        public static void Save(this ClasseDesconto objT_, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            //Check for errors
            if (objT_.HasErrors)
            {
                // This same message is thrown by Save, Insert and Update whenever HasErrors is
                // set.
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            //Get if Is New
            objT_.IsNew = !ExistsInTransaction(connection_, datatrabalho_, objT_.cliente, objT_.artigo);

            //Save by IsNew
            if (objT_.IsNew)
                Insert(objT_, connection_, datatrabalho_);
            else
                Update(objT_, connection_, datatrabalho_);
        }

        /// <summary>
        /// Insert does not look for an existing row itself; Save performs that check before
        /// choosing it. It can be called directly, and it repeats the HasErrors check because of
        /// that.
        /// </summary>
        public static void Insert(this ClasseDesconto objT, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            //Check for errors
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            //Open connection
            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                //Set connection
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                //Set command
                cmd.CommandText = "INSERT INTO [cldescontos] ([ano], [cliente], [clientedesig], [artigo], [artigodesig], [tx1], [tx2], [tx3])" +
                                  " VALUES (@pano, @pcliente, @pclientedesig, @partigo, @partigodesig, @ptx1, @ptx2, @ptx3)";

                //Set parameters
                cmd.Parameters.AddWithValue("@pano", GlobalHelper.toDBValue(GlobalHelper.ano(datatrabalho_, 2)));
                // Every inserted value passes through GlobalHelper.toDBValue. Delete, by contrast,
                // passes its raw values to AddWithValue.
                cmd.Parameters.AddWithValue("@pcliente", GlobalHelper.toDBValue(objT.cliente));
                cmd.Parameters.AddWithValue("@pclientedesig", GlobalHelper.toDBValue(objT.clientedesig));
                cmd.Parameters.AddWithValue("@partigo", GlobalHelper.toDBValue(objT.artigo));
                cmd.Parameters.AddWithValue("@partigodesig", GlobalHelper.toDBValue(objT.artigodesig));
                cmd.Parameters.AddWithValue("@ptx1", GlobalHelper.toDBValue(objT.tx1));
                cmd.Parameters.AddWithValue("@ptx2", GlobalHelper.toDBValue(objT.tx2));
                cmd.Parameters.AddWithValue("@ptx3", GlobalHelper.toDBValue(objT.tx3));

                //Execute command
                cmd.ExecuteNonQuery();

                //Update object
                objT.IsNew = false;
                // After a successful insert the flags match those GetList sets on loaded rows: the
                // object is no longer new, stays editable and has no pending changes.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Updates only the description and rate columns, using the year, cliente and artigo as the
        /// key. If cliente or artigo was changed on the object, the statement targets the row with
        /// the new key and leaves the old row untouched. The affected-row count is not read.
        /// </summary>
        public static void Update(this ClasseDesconto objT, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            //Check for errors
            if (objT.HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }

            //Open connection
            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                //Set connection
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                //Set command
                cmd.CommandText = "UPDATE [cldescontos]" +
                                  " SET [clientedesig] = @pclientedesig, [artigodesig] = @partigodesig, [tx1] = @ptx1, [tx2] = @ptx2, [tx3] = @ptx3" +
                                  " WHERE [ano] = @pano AND [cliente] = @pcliente AND [artigo] = @partigo";

                //Set parameters
                cmd.Parameters.AddWithValue("@pano", GlobalHelper.toDBValue(GlobalHelper.ano(datatrabalho_, 2)));
                cmd.Parameters.AddWithValue("@pcliente", GlobalHelper.toDBValue(objT.cliente));
                cmd.Parameters.AddWithValue("@pclientedesig", GlobalHelper.toDBValue(objT.clientedesig));
                cmd.Parameters.AddWithValue("@partigo", GlobalHelper.toDBValue(objT.artigo));
                cmd.Parameters.AddWithValue("@partigodesig", GlobalHelper.toDBValue(objT.artigodesig));
                cmd.Parameters.AddWithValue("@ptx1", GlobalHelper.toDBValue(objT.tx1));
                cmd.Parameters.AddWithValue("@ptx2", GlobalHelper.toDBValue(objT.tx2));
                cmd.Parameters.AddWithValue("@ptx3", GlobalHelper.toDBValue(objT.tx3));

                //Execute command
                cmd.ExecuteNonQuery();

                //Update object
                objT.IsEditMode = true;
                // IsNew is left as it was. Save has already set it to false before calling Update.
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Unlike the other writes, Delete performs no HasErrors check. It removes the row matching
        /// the working year and the object's cliente and artigo, then turns off edit mode.
        /// </summary>
        public static void Delete(this ClasseDesconto objT, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            //Open connection
            connection_.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                //Set connection
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                //Set command
                cmd.CommandText = "DELETE FROM [cldescontos] WHERE [ano] = @pano AND [cliente] = @pcliente AND [artigo] = @partigo";

                //Set parameters
                cmd.Parameters.AddWithValue("@pano", GlobalHelper.ano(datatrabalho_, 2));
                cmd.Parameters.AddWithValue("@pcliente", objT.cliente);
                cmd.Parameters.AddWithValue("@partigo", objT.artigo);

                //Execute command
                cmd.ExecuteNonQuery();

                //Update object
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        public static List<ClasseDesconto> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<ClasseDesconto> objTList = null;

            //Build conection
            using (SqlConnection conn = new SqlConnection(connectionString_))
            {
                //Open connection
                conn.Open();

                //Build command
                using (SqlCommand comand = new SqlCommand())
                {
                    //Set connection
                    comand.Connection = conn;

                    //Set command
                    comand.CommandText = "SELECT [ano], [cliente], [clientedesig], [artigo], [artigodesig], [tx1], [tx2], [tx3]" +
                                         " FROM [cldescontos]";

                    //Where
                    if (!string.IsNullOrEmpty(where_))
                    {
                        comand.CommandText = comand.CommandText + " " + where_;
                    }
                    //Order by
                    if (!string.IsNullOrEmpty(order_))
                    {
                        comand.CommandText = comand.CommandText + " " + order_;
                    }

                    //Execute commmand
                    using (SqlDataReader cmdrender = comand.ExecuteReader())
                    {
                        // The list is created only when rows exist, so an empty result is returned
                        // as null rather than as an empty list.
                        if (cmdrender != null && cmdrender.HasRows)
                        {
                            objTList = new List<ClasseDesconto>();

                            while (cmdrender.Read())
                            {
                                // Items are always plain ClasseDesconto instances, unlike Get and
                                // New, which can build any subtype T.
                                ClasseDesconto aux = new ClasseDesconto()
                                {
                                    ano = cmdrender.IsDBNull(cmdrender.GetOrdinal("ano")) ? "" : cmdrender.GetString(cmdrender.GetOrdinal("ano")),
                                    cliente = cmdrender.IsDBNull(cmdrender.GetOrdinal("cliente")) ? "" : cmdrender.GetString(cmdrender.GetOrdinal("cliente")),
                                    clientedesig = cmdrender.IsDBNull(cmdrender.GetOrdinal("clientedesig")) ? "" : cmdrender.GetString(cmdrender.GetOrdinal("clientedesig")),
                                    artigo = cmdrender.IsDBNull(cmdrender.GetOrdinal("artigo")) ? "" : cmdrender.GetString(cmdrender.GetOrdinal("artigo")),
                                    artigodesig = cmdrender.IsDBNull(cmdrender.GetOrdinal("artigodesig")) ? "" : cmdrender.GetString(cmdrender.GetOrdinal("artigodesig")),
                                    tx1 = cmdrender.IsDBNull(cmdrender.GetOrdinal("tx1")) ? 0.0M : cmdrender.GetDecimal(cmdrender.GetOrdinal("tx1")),
                                    tx2 = cmdrender.IsDBNull(cmdrender.GetOrdinal("tx2")) ? 0.0M : cmdrender.GetDecimal(cmdrender.GetOrdinal("tx2")),
                                    tx3 = cmdrender.IsDBNull(cmdrender.GetOrdinal("tx3")) ? 0.0M : cmdrender.GetDecimal(cmdrender.GetOrdinal("tx3")),
                                    //Set object state
                                    IsNew = false,
                                    IsEditMode = true,
                                    HasChanges = false
                                };

                                objTList.Add(aux);
                            }
                        }
                    }
                }
            }

            return objTList;
        }
    }
}
