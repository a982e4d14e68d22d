/*
 * Manages a SQL Server database from outside it. It applies embedded SQL scripts through DbUp,
 * attaches or detaches database files with the system stored procedures, and queries
 * sys.master_files or a primary file header to find names and check registration. Every method
 * opens its own SqlConnection from the given connection string and disposes it before returning.
 * AttachDatabase works out the database name through GetDatabaseNameFromFile, then calls Exists on
 * a second, separate connection before attaching.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using symeNex.Helpers;

namespace selneRix.Helpers
{
    /// <summary>
    /// Classe Estática DatabaseHelper que permite atualizar a estrutura da Base de Dados
    /// </summary>
    public static class DatabaseHelper
    {
       /// <summary>
       /// Returns 0 when the upgrade succeeds and -1 when it fails. It writes the outcome to the
       /// console in green or red and never throws for a failed script, so callers must check the
       /// return value.
       /// </summary>
       public static int Create(string connectionString_)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var assemblyCaller = Assembly.GetCallingAssembly();

            // Six filters select embedded resources by name prefix from this assembly: tables,
            // functions and procedures under Master and under Comum. ANO is set from
            // GlobalHelper.ano applied to the current date and 2, for scripts that refer to that
            // variable. WithTransaction runs all pending scripts in one transaction, so a failing
            // script rolls back the ones before it. DbUp's journal makes scripts it has already
            // recorded as run be skipped on later calls.
            var upgrader = DbUp.DeployChanges.To
               .SqlDatabase(connectionString_)
               .WithScriptsEmbeddedInAssembly(Assembly.GetExecutingAssembly(), s => s.StartsWith("selneRix.ScriptsSQL.Base.Master.izTAB_"))
               .WithScriptsEmbeddedInAssembly(Assembly.GetExecutingAssembly(), s => s.StartsWith("selneRix.ScriptsSQL.Base.Master.izUDF_"))
               .WithScriptsEmbeddedInAssembly(Assembly.GetExecutingAssembly(), s => s.StartsWith("selneRix.ScriptsSQL.Base.Master.izSP_"))
               .WithScriptsEmbeddedInAssembly(Assembly.GetExecutingAssembly(), s => s.StartsWith("selneRix.ScriptsSQL.Base.Comum.izTAB_"))
               .WithScriptsEmbeddedInAssembly(Assembly.GetExecutingAssembly(), s => s.StartsWith("selneRix.ScriptsSQL.Base.Comum.izUDF_"))
               .WithScriptsEmbeddedInAssembly(Assembly.GetExecutingAssembly(), s => s.StartsWith("selneRix.ScriptsSQL.Base.Comum.izSP_"))
               .WithVariable("ANO", symeNex.Helpers.GlobalHelper.ano(DateTime.Now, 2))
               .LogToConsole()
               .WithTransaction()
               .Build();

            // Only the result's Error is shown on failure; the exception is not rethrown.
            var result = upgrader.PerformUpgrade();
            if (!result.Successful)
            {
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine(result.Error);
                Console.ResetColor();
                return -1;
            }

            Console.ForegroundColor = ConsoleColor.Green;

            Console.WriteLine("Success!");

            Console.ResetColor();

            return 0;
        }


        public static void AttachDatabase(string connectionString_, string databaseFileName_, string databaseName_ = "")
        {
            if (String.IsNullOrWhiteSpace(databaseName_))
            {
                databaseName_ = GetDatabaseNameFromFile(connectionString_, databaseFileName_);
            }

            // Second fallback, used when the file header gave no name: the file name without its
            // extension. For example, D:\dados\loja.mdf gives "loja".
            if (String.IsNullOrWhiteSpace(databaseName_))
            {
                databaseName_ = Path.GetFileNameWithoutExtension(databaseFileName_);
            }

            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                conn.Open();

                // Exists opens a second connection of its own, so two connections are open at this
                // point. The check matches the exact physical_name string, so the same file
                // written with a different path spelling is not recognised.
                if (!Exists(connectionString_, databaseFileName_))
                {
                    using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand("sp_attach_db"))
                    {
                        command.Connection = conn;
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                        command.Parameters.AddWithValue("@dbname", databaseName_);
                        command.Parameters.AddWithValue("@filename1", databaseFileName_);

                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// A blank or whitespace name throws before any connection is opened. Otherwise
        /// sp_detach_db is run for that name.
        /// </summary>
        public static void DettachDatabase(string connectionString_, string databaseName_)
        {
            if (String.IsNullOrWhiteSpace(databaseName_))
            {
                throw new Exception("Nome da base de dados nulo ou inválido!");
            }

            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                conn.Open();

                using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand("sp_detach_db"))
                {
                    command.Connection = conn;
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@dbname", databaseName_);

                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Counts the rows in sys.master_files whose physical_name equals the given path. The
        /// result is true when at least one row matches.
        /// </summary>
        public static bool Exists(string connectionString_, string databaseFileName_)
        {
            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                conn.Open();

                using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand())
                {
                    command.Connection = conn;
                    command.CommandText = "SELECT COUNT(*) FROM sys.master_files WHERE [physical_Name] = @pdbname";

                    command.Parameters.AddWithValue("@pdbname", databaseFileName_);

                    return GlobalHelper.toInt(command.ExecuteScalar()) > 0;
                }
            }
        }

        /// <summary>
        /// Matches on the logical file name in sys.master_files. ExecuteScalar returns the first
        /// column of the first row, which is [name] itself, so a match returns the same name that
        /// was passed in and the other selected columns are ignored. When no row matches, the
        /// result is whatever GlobalHelper.toString makes of ExecuteScalar's null.
        /// </summary>
        public static string GetDatabaseName(string connectionString_, string databaseName_)
        {
            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                conn.Open();

                using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand())
                {
                    command.Connection = conn;
                    command.CommandText = "SELECT [name],[physical_name],[database_id],[file_id],[type_desc],[state_desc] FROM sys.master_files WHERE [name] = @pdbname";

                    command.Parameters.AddWithValue("@pdbname", databaseName_);

                    return GlobalHelper.toString(command.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// The parameter is a file path, despite its name. The method returns the value of the
        /// first header row whose property is "Database name", or an empty string when the reader
        /// yields no such row.
        /// </summary>
        public static string GetDatabaseNameFromFile(string connectionString_, string databaseName_)
        {
            string result = string.Empty;

            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                conn.Open();

                using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand())
                {
                    command.Connection = conn;
                    // The path is run through GlobalHelper.plicas and concatenated into the DBCC
                    // text, not passed as a parameter. The loop expects the result to have
                    // "property" and "value" columns.
                    command.CommandText = "dbcc checkprimaryfile(N" + GlobalHelper.plicas(databaseName_) + ", 2)";

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (GlobalHelper.toString(reader["property"]) == "Database name")
                                return GlobalHelper.toString(reader["value"]);
                        }
                    }
                }
            }

            return result;
        }
    }
}
