/*
 * Reads, checks, inserts and deletes rows of the ficheirosrel table, each linking a file id to a
 * row identified by a table name and a row id. Get opens its own connection from a connection
 * string. The second Exists overload, Save and Delete instead call Open on a shared
 * SqlConnectionTransaction and enlist every command in its transaction, so they can join a larger
 * unit of work. Save and Delete are extension methods on FicheiroRelacao that reset its IsNew and
 * HasChanges flags once the write has run.
 */
using System;
using System.Data.SqlClient;
using symeNex.Helpers;
using selneRix.Models;
using symeNex.Models;


namespace selneRix.Tabelas.Services.Sql
{
    public static class FicheiroRelacaoService
    {

        /// <summary>
        /// Returns null when no row matches. If several rows match, the loop overwrites ret, so the
        /// last row read is returned. The generic T lets a caller get a derived type filled with
        /// these four base columns.
        /// </summary>
        public static T Get<T>(string connectionString_, int ficheiro_id_, string tabela_, int tabela_id_) where T : FicheiroRelacao, new()
        {
            T ret = null;
            using (SqlConnection sqlConnection_ = new SqlConnection(connectionString_))
            {
                sqlConnection_.Open();
                using (var sqlCmd = new SqlCommand())
                {
                    sqlCmd.Connection = sqlConnection_;
                    sqlCmd.CommandText = "SELECT [id], [ficheiro_id], [tabela], [tabela_id] FROM [ficheirosrel] WHERE [ficheiro_id] = @pficheiro_id AND [tabela] = @ptabela AND [tabela_id] = @ptabela_id";
                    sqlCmd.Parameters.AddWithValue("@pficheiro_id", ficheiro_id_);
                    sqlCmd.Parameters.AddWithValue("@ptabela", tabela_.toDBValue());
                    sqlCmd.Parameters.AddWithValue("@ptabela_id", tabela_id_);
                    using (SqlDataReader rowData = sqlCmd.ExecuteReader())
                    {
                        while (rowData.Read())
                        {
                            ret = new T();
                            ret.id = rowData.GetInt32(rowData.GetOrdinal("id"));
                            ret.ficheiro_id = rowData.GetInt32(rowData.GetOrdinal("ficheiro_id"));
                            ret.tabela = rowData["tabela"].toString();
                            ret.tabela_id = rowData.GetInt32(rowData.GetOrdinal("tabela_id"));
                            // Marks the loaded object as already stored and unchanged.
                            ret.IsNew = false;
                            ret.HasChanges = false;
                        }
                    }
                }
            }
            return ret;
        }

        public static bool Exists(string connectionString_, int ficheiro_id_, string tabela_, int tabela_id_)
        {
            // Goes through Get, so this check opens a new connection outside any transaction.
            return Get<FicheiroRelacao>(connectionString_, ficheiro_id_, tabela_, tabela_id_) != null;
        }

        public static bool Exists(SqlConnectionTransaction connection_, int ficheiro_id_, string tabela_, int tabela_id_)
        {
            connection_.Open();
            using (var sqlCmd = new SqlCommand())
            {
                sqlCmd.Connection = connection_.Connection;
                sqlCmd.Transaction = connection_.Transaction;
                sqlCmd.CommandText = "SELECT [id], [ficheiro_id], [tabela], [tabela_id] FROM [ficheirosrel] WHERE [ficheiro_id] = @pficheiro_id AND [tabela] = @ptabela AND [tabela_id] = @ptabela_id";
                sqlCmd.Parameters.AddWithValue("@pficheiro_id", ficheiro_id_);
                sqlCmd.Parameters.AddWithValue("@ptabela", tabela_.toDBValue());
                sqlCmd.Parameters.AddWithValue("@ptabela_id", tabela_id_);
                // ExecuteScalar gives the first column of the first row, or null when no row
                // matches, so any match returns true.
                return sqlCmd.ExecuteScalar() != null;
            }
        }

        public static void Save(this FicheiroRelacao objT_, SqlConnectionTransaction connection_, bool isNew_, bool hasChanges_)
        {
            // Only an object that is both new and changed is written, and only by INSERT. Every
            // other case returns without touching the database or the flags.
            if (!isNew_ || !hasChanges_)
            {
                return;
            }
            connection_.Open();
            using (var sqlCmd = new SqlCommand())
            {
                sqlCmd.Connection = connection_.Connection;
                sqlCmd.Transaction = connection_.Transaction;
                // The appended SELECT @@IDENTITY runs in the same batch and returns the identity
                // generated by the insert; that value becomes objT_.id.
                sqlCmd.CommandText = "INSERT INTO [ficheirosrel] ([ficheiro_id], [tabela], [tabela_id]) VALUES (@pficheiro_id, @ptabela, @ptabela_id) " +
                                        "SELECT @@IDENTITY";
                sqlCmd.Parameters.AddWithValue("@pficheiro_id", objT_.ficheiro_id);
                sqlCmd.Parameters.AddWithValue("@ptabela", objT_.tabela.toDBValue());
                sqlCmd.Parameters.AddWithValue("@ptabela_id", objT_.tabela_id);
                objT_.id = sqlCmd.ExecuteScalar().toInt();
            }
            objT_.IsNew = false;
            objT_.HasChanges = false;
        }

        public static void Delete(this FicheiroRelacao objT_, SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (var sqlCmd = new SqlCommand())
            {
                sqlCmd.Connection = connection_.Connection;
                sqlCmd.Transaction = connection_.Transaction;
                // Deletes by id alone, so the object must carry the id it got from Get or Save.
                sqlCmd.CommandText = "DELETE FROM [ficheirosrel] WHERE [id] = @pid";
                sqlCmd.Parameters.AddWithValue("@pid", objT_.id);
                sqlCmd.ExecuteNonQuery();
                objT_.HasChanges = false;
            }
        }

    }
}
