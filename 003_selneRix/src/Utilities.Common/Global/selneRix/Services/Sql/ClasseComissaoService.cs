/*
 * Reads and writes commission rates in the clcomissoes table, keyed by a year value that
 * GlobalHelper.ano derives from a work date, plus a vendedor code and an artigo code. On the
 * entity, artcl maps to the artigo column and entcl to the vendedor column. One Get overload takes
 * a combined code and splits it into those two keys. The other overload first looks up an
 * article's and a seller's two-character commission classes, joins them into that combined code
 * and calls the first. Writes run on a caller-supplied SqlConnectionTransaction, where Save uses
 * ExistsInTransaction to choose between Insert and Update. Reads open their own connections.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using selneRix.Models;
using symeNex.Helpers;
using symeNex.Models;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// The class holds no state, so each key part has to be passed on every call.
    /// </summary>
    public static class ClasseComissaoService
    {
        /// <summary>
        /// Falls back to a blank T when no rate exists for the year and code pair, so callers get
        /// an object either way.
        /// </summary>
        public static T New<T>(string connectionString_, DateTime datatrabalho_, string artclentcl_) where T : ClasseComissao, new()
        {
            T classecomissao = Get<T>(connectionString_, datatrabalho_, artclentcl_);
            if (classecomissao == null)
                classecomissao = new T();
            return classecomissao;
        }

        /// <summary>
        /// The work date contributes only its year value. GlobalHelper.left supplies the artigo key
        /// and GlobalHelper.right the vendedor key. The overload below builds the code as article
        /// class followed by seller class, for example "03" + "05" gives "0305".
        /// </summary>
        public static T Get<T>(string connectionString_, DateTime datatrabalho_, string artclentcl_) where T : ClasseComissao, new()
        {
            if (!string.IsNullOrWhiteSpace(connectionString_))
            {
                T classecomissao = null;

                using (SqlConnection connection = new SqlConnection(connectionString_))
                {
                    connection.Open();

                    using (SqlCommand command = new SqlCommand())
                    {
                        command.Connection = connection;

                        command.CommandText = "SELECT [ano], [vendedor], [artigo], [taxa] " +
                                              "FROM [clcomissoes] " +
                                              "WHERE ano = @pano AND artigo = @partigo AND vendedor = @pvendedor";

                        command.Parameters.AddWithValue("@pano", GlobalHelper.ano(datatrabalho_, 2));
                        command.Parameters.AddWithValue("@partigo", GlobalHelper.left(artclentcl_, 2, 0));
                        command.Parameters.AddWithValue("@pvendedor", GlobalHelper.right(artclentcl_, 2, 0));

                        using (SqlDataReader dataReader = command.ExecuteReader())
                        {
                            if ((dataReader != null) && (dataReader.HasRows))
                            {
                                classecomissao = new T();

                                while (dataReader.Read())
                                {
                                    // Here only IsNew is set. IsEditMode and HasChanges keep their
                                    // constructor values, unlike in GetList.
                                    classecomissao.IsNew = false;
                                    classecomissao.ano = (dataReader.IsDBNull(dataReader.GetOrdinal("ano"))) ? "" : dataReader.GetString(dataReader.GetOrdinal("ano"));
                                    classecomissao.entcl = (dataReader.IsDBNull(dataReader.GetOrdinal("vendedor"))) ? "" : dataReader.GetString(dataReader.GetOrdinal("vendedor"));
                                    classecomissao.artcl = (dataReader.IsDBNull(dataReader.GetOrdinal("artigo"))) ? "" : dataReader.GetString(dataReader.GetOrdinal("artigo"));
                                    // Text columns map NULL to an empty string, and a NULL taxa
                                    // maps to 0.
                                    classecomissao.taxa = (dataReader.IsDBNull(dataReader.GetOrdinal("taxa"))) ? 0.0M : dataReader.GetDecimal(dataReader.GetOrdinal("taxa"));
                                }
                            }
                        }
                    }
                }

                return classecomissao;
            }

            return null;
        }

        /// <summary>
        /// Resolves the two commission classes first, then delegates to the three-argument Get with
        /// the combined code.
        /// </summary>
        public static T Get<T>(string connectionString_, DateTime datatrabalho_, string artigocodigo_, string entidadecodigo_) where T : ClasseComissao, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_))
                return null;

            string artcl = "";
            string entcl = "";

            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;

                    // Each class is left-trimmed, prefixed with "00" and cut to its right two
                    // characters, so a class of 3 becomes "03" and a NULL class becomes "00". The
                    // seller subquery also yields "00" when the seller is not found. The articles
                    // table name is built from the year value, so each year reads its own articles
                    // table.
                    command.CommandText = "SELECT ISNULL( RIGHT('00' + LTRIM(T1.[clcomissao]),2), '00') AS ComClArt," +
                                          "ISNULL( (SELECT RIGHT('00' + LTRIM([clcom]),2) FROM [vendedores] WHERE [vendedor]=@pvendedor), '00') AS ComClEnt " +
                                          "FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "artigos] T1 " +
                                          "WHERE T1.[artigo]=@partigo";

                    // A null code is sent as DBNull. A null artigo then matches no article row,
                    // and a null vendedor makes the seller subquery fall back to "00".
                    command.Parameters.AddWithValue("@pvendedor", (object)entidadecodigo_ ?? DBNull.Value);
                    command.Parameters.AddWithValue("@partigo", (object)artigocodigo_ ?? DBNull.Value);

                    // If the article is missing, no row is read and artcl and entcl stay empty.
                    // PadLeft then turns each into "00", so the lookup uses "0000".
                    using (SqlDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            artcl = GlobalHelper.toString(dataReader["ComClArt"]);
                            entcl = GlobalHelper.toString(dataReader["ComClEnt"]);
                        }
                    }
                }
            }

            return Get<T>(connectionString_, datatrabalho_, artcl.PadLeft(2, '0') + entcl.PadLeft(2, '0'));
        }

        /// <summary>
        /// Runs on its own connection, outside any caller transaction. Save uses the private
        /// transactional version instead, so the check shares the transaction of the write that
        /// follows it.
        /// </summary>
        public static bool Exists(string connectionString_, DateTime datatrabalho_, string vendedor_, string artigo_)
        {
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;

                    command.CommandText = "SELECT COUNT(*) " +
                                          "FROM [clcomissoes] " +
                                          "WHERE [ano] = @pano AND [vendedor] = @pvendedor AND [artigo] = @partigo";

                    command.Parameters.AddWithValue("@pano", GlobalHelper.ano(datatrabalho_, 2));
                    command.Parameters.AddWithValue("@pvendedor", vendedor_);
                    command.Parameters.AddWithValue("@partigo", artigo_);

                    return (GlobalHelper.toInt(command.ExecuteScalar()) > 0);
                }
            }
        }

        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, DateTime datatrabalho_, string vendedor_, string artigo_)
        {
            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                command.CommandText = "SELECT COUNT(*) " +
                                      "FROM [clcomissoes] " +
                                      "WHERE [ano] = @pano AND [vendedor] = @pvendedor AND [artigo] = @partigo";

                command.Parameters.AddWithValue("@pano", GlobalHelper.ano(datatrabalho_, 2));
                command.Parameters.AddWithValue("@pvendedor", vendedor_);
                command.Parameters.AddWithValue("@partigo", artigo_);

                return (GlobalHelper.toInt(command.ExecuteScalar()) > 0);
            }
        }

        /// <summary>
        /// The year comes from datatrabalho_, not from objT_.ano. The existence check keys on entcl
        /// and artcl, so changing either field before saving leads to an insert of a new row rather
        /// than an update of the old one.
        /// </summary>
        public static void Save(this ClasseComissao objT_, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            if (objT_.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            objT_.IsNew = !ExistsInTransaction(connection_, datatrabalho_, objT_.entcl, objT_.artcl);

            if (objT_.IsNew)
            {
                Insert(objT_, connection_, datatrabalho_);
            }
            else
            {
                Update(objT_, connection_, datatrabalho_);
            }
        }

        /// <summary>
        /// Writes the three key columns and taxa, taking the year value from the work date, then
        /// marks the object as stored and unchanged.
        /// </summary>
        public static void Insert(this ClasseComissao objT_, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            if (objT_.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                command.CommandText = "INSERT INTO [clcomissoes] " +
                                      "([ano], [vendedor], [artigo], [taxa]) " +
                                      "VALUES (@pano, @pvendedor, @partigo, @ptaxa)";

                command.Parameters.AddWithValue("@pano", GlobalHelper.toDBValue(GlobalHelper.ano(datatrabalho_, 2)));
                command.Parameters.AddWithValue("@pvendedor", GlobalHelper.toDBValue(objT_.entcl));
                command.Parameters.AddWithValue("@partigo", GlobalHelper.toDBValue(objT_.artcl));
                command.Parameters.AddWithValue("@ptaxa", GlobalHelper.toDBValue(objT_.taxa));

                command.ExecuteNonQuery();

                objT_.IsNew = false;
                objT_.IsEditMode = true;
                objT_.HasChanges = false;
            }
        }

        /// <summary>
        /// Only taxa is updated, because year, vendedor and artigo identify the row. If no row
        /// matches, nothing changes and no error is raised.
        /// </summary>
        public static void Update(this ClasseComissao objT_, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            if (objT_.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                command.CommandText = "UPDATE [clcomissoes] SET [taxa] = @ptaxa " +
                                      "WHERE [ano] = @pano AND [vendedor] = @pvendedor AND [artigo] = @partigo";

                command.Parameters.AddWithValue("@pano", GlobalHelper.toDBValue(GlobalHelper.ano(datatrabalho_, 2)));
                command.Parameters.AddWithValue("@pvendedor", GlobalHelper.toDBValue(objT_.entcl));
                command.Parameters.AddWithValue("@partigo", GlobalHelper.toDBValue(objT_.artcl));
                command.Parameters.AddWithValue("@ptaxa", GlobalHelper.toDBValue(objT_.taxa));

                command.ExecuteNonQuery();

                objT_.IsEditMode = true;
                objT_.HasChanges = false;
            }
        }

        /// <summary>
        /// Matches on the ano value stored on the object, so datatrabalho_ plays no part here. No
        /// HasErrors check is made before deleting.
        /// </summary>
        public static void Delete(this ClasseComissao objT_, SqlConnectionTransaction connection_, DateTime datatrabalho_)
        {
            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                command.CommandText = "DELETE FROM [clcomissoes] " +
                                      "WHERE [ano] = @pano AND [vendedor] = @pvendedor AND [artigo] = @partigo";

                command.Parameters.AddWithValue("@pano", objT_.ano);
                command.Parameters.AddWithValue("@pvendedor", objT_.entcl);
                command.Parameters.AddWithValue("@partigo", objT_.artcl);

                command.ExecuteNonQuery();

                objT_.IsEditMode = false;
                objT_.HasChanges = false;
            }
        }

        /// <summary>
        /// where_ and order_ are appended verbatim after the FROM clause and must include their own
        /// WHERE or ORDER BY keywords. The method returns null when no rows come back.
        /// </summary>
        public static List<ClasseComissao> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<ClasseComissao> classecomissoes = null;

            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;

                    command.CommandText = "SELECT [ano], [vendedor], [artigo], [taxa] " +
                                          "FROM [clcomissoes]";

                    if (!string.IsNullOrEmpty(where_))
                        command.CommandText = command.CommandText + " " + where_;

                    if (!string.IsNullOrEmpty(order_))
                        command.CommandText = command.CommandText + " " + order_;

                    using (SqlDataReader dataReader = command.ExecuteReader())
                    {
                        if ((dataReader != null) && (dataReader.HasRows))
                        {
                            classecomissoes = new List<ClasseComissao>();

                            while (dataReader.Read())
                            {
                                ClasseComissao classecomissao = new ClasseComissao();

                                classecomissao.ano = (dataReader.IsDBNull(dataReader.GetOrdinal("ano"))) ? "" : dataReader.GetString(dataReader.GetOrdinal("ano"));
                                classecomissao.entcl = (dataReader.IsDBNull(dataReader.GetOrdinal("vendedor"))) ? "" : dataReader.GetString(dataReader.GetOrdinal("vendedor"));
                                classecomissao.artcl = (dataReader.IsDBNull(dataReader.GetOrdinal("artigo"))) ? "" : dataReader.GetString(dataReader.GetOrdinal("artigo"));
                                classecomissao.taxa = (dataReader.IsDBNull(dataReader.GetOrdinal("taxa"))) ? 0.0M : dataReader.GetDecimal(dataReader.GetOrdinal("taxa"));

                                // Listed rows are marked as stored, editable and unchanged, so a
                                // Save right away takes the Update path as long as the keys are
                                // untouched.
                                classecomissao.IsNew = false;
                                classecomissao.IsEditMode = true;
                                classecomissao.HasChanges = false;

                                classecomissoes.Add(classecomissao);
                            }
                        }
                    }
                }
            }

            return classecomissoes;
        }
    }
}
