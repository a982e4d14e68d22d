/*
 * Brings an application's database up to date and registers the current machine against a licence.
 * CheckTerminal works out the terminal identifier and looks it up in one transaction. It inserts
 * the terminal only while the licensed terminal count allows, then commits or rolls back as one
 * unit. CheckTables, CheckStoredProcedures, CheckTriggers and CheckUserDefinedFunctions each load
 * .sql resources from the selneRix assembly, merging the Comum and Master folders, and run them
 * against the given connection string. CheckCLR reads the server's CLR setting and, when it is
 * off, runs sp_configure and launches a hidden elevated command prompt.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using symeNex.Helpers;
using symeNex.Models;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Static helper and extension methods with no shared state; each method opens its own
    /// connections.
    /// </summary>
    public static class AplicacaoService
    {
        /// <summary>
        /// Extension on any AplicacaoBase, so calls can be chained; it returns the same instance
        /// after filling Terminal.Id, Ui and Nome from the stored or newly inserted row. warnings_
        /// stays empty unless a new terminal was registered. Any failure during the lookup or the
        /// licence check is rolled back and rethrown as a new Exception whose message starts with
        /// its own text and then the inner message.
        /// </summary>
        public static T CheckTerminal<T>(this T aplicacao_, LicencaBase licenca_, out String warnings_) where T : AplicacaoBase
        {
            // An out parameter must be assigned on every path, including the ones that throw
            // later.
            warnings_ = String.Empty;
            // A blank Ui means no identity is stored for this machine, so one is taken from the
            // computer itself before the database lookup uses it.
            if (String.IsNullOrWhiteSpace(aplicacao_.Terminal.Ui))
            {
                aplicacao_.Terminal.Ui = symeNex.Models.ComputerUniqueIdentifier.GetFromComputer().UiString;
            }

            using (SqlConnectionTransaction connection = new SqlConnectionTransaction(aplicacao_.ConnectionString, true))
            {
                try
                {
                    // The control keys are read inside the same transaction; without them the
                    // licence check below has no RegisteredPCs value, so the method stops here.
                    ControlKeyBase controlKey = symeNex.Models.ControlKeyBase.Get<ControlKeyBase>(connection, aplicacao_.Ui);
                    if (controlKey == null) { throw new Exception("Não foi possivel obter chaves de controlo da aplicação. \n\nContate departamento técnico."); }

                    TerminalBase objTerminal = selneRix.Services.Sql.TerminalService.Get<TerminalBase>(connection, aplicacao_.Ui, aplicacao_.Terminal.Ui);
                    // registado is true when the terminal is absent and about to be inserted;
                    // after the commit it decides whether the success message is set.
                    bool registado = (objTerminal == null);
                    if (objTerminal == null)
                    {
                        objTerminal = new TerminalBase { AppUi = aplicacao_.Ui, Ui = aplicacao_.Terminal.Ui, Nome = System.Environment.MachineName.ToString() };

                        // Both counts must stay within the licence. Example: with
                        // TerminaisLicenciados 3 and 2 terminals registered, 2+1 > 3 is false, so
                        // the terminal is saved unless RegisteredPCs is already 3 or more; with 3
                        // registered, 4 > 3 throws.
                        if (((TerminalService.GetRegistredTerminals(connection, aplicacao_.Ui) + 1) > licenca_.TerminaisLicenciados) ||
                            (controlKey.RegisteredPCs >= licenca_.TerminaisLicenciados))
                        {
                            throw new Exception("Foi atingido o numero máximo de terminais para licença em vigor. \nContate o departamento comercial.");
                        }
                        else
                        {
                            // The save uses the same connection, so the insert belongs to the
                            // transaction committed below.
                            TerminalService.Save(objTerminal, connection);
                        }
                    }
                    // The commit comes before aplicacao_ is updated, so the instance only ever
                    // shows a stored terminal; for an existing terminal the transaction commits
                    // with no changes.
                    connection.Transaction.Commit();

                    aplicacao_.Terminal.Id = objTerminal.Id;
                    aplicacao_.Terminal.Ui = objTerminal.Ui;
                    aplicacao_.Terminal.Nome = objTerminal.Nome;

                    if (registado)
                    {
                        warnings_ = 
                            "O seu terminal foi registado com o SUCESSO. \n\n" + 
                            "Foi-lhe atribuido o nome " + objTerminal.Nome + ", caso pretenda poderá alterá-lo posteriormente.";
                    }
                }
                catch (Exception exc_)
                {
                    // Undoes any partial insert; the original exception is replaced and only its
                    // Message is kept.
                    connection.Transaction.Rollback();
                    throw new Exception("Não foi possível registar o seu terminal. \n\n" + exc_.Message);
                }
            }

            return aplicacao_;
        }

        /// <summary>
        /// Compares each embedded CREATE TABLE script with the live schema and runs
        /// izSP_TableCreate only when a difference is reported; all other batches run directly.
        /// Does nothing when the assembly is not found or the connection string is blank.
        /// </summary>
        public static void CheckTables(String connectionString_)
        {
            Assembly gdAssembly = EmbeddedResourcesHelper.getAssemblyFromName("selneRix");
            if (gdAssembly != null)
            {
                if (!String.IsNullOrWhiteSpace(connectionString_))
                {
                    String[] masterFiles = EmbeddedResourcesHelper.getEmbededFiles(gdAssembly, "ScriptsSQL.Tables.Master", ".sql");
                    String[] comumFiles = EmbeddedResourcesHelper.getEmbededFiles(gdAssembly, "ScriptsSQL.Tables.Comum", ".sql");
                    // Union drops duplicate resource names, so a name found in both folders runs
                    // once; Comum entries come first.
                    String[] allFiles = comumFiles.Union(masterFiles).ToArray();
                    if (allFiles != null)
                    {
                        foreach (String embeddedPath_ in allFiles)
                        {
                            String tableScript = EmbeddedResourcesHelper.getStringFromFile(gdAssembly, embeddedPath_);
                            // Splits on lines that hold only GO, in any case, because SqlCommand
                            // cannot run batch separators. Example: "CREATE TABLE a
                            // (...)\nGO\nALTER ..." yields two packets.
                            foreach (string packet in Regex.Split(tableScript, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                            {
                                if (!String.IsNullOrWhiteSpace(packet))
                                {
                                    int hasChanges = 0;
                                    // Each packet gets a fresh connection, which is disposed at
                                    // the end of its iteration, including when continue is hit.
                                    using (SqlConnectionTransaction connection = new SqlConnectionTransaction(connectionString_))
                                    {
                                        connection.Open();
                                        // Anything that is not a table definition, such as an
                                        // index, insert or alter, runs as it is, and continue
                                        // skips the compare step.
                                        if (!packet.TrimStart().StartsWith("CREATE TABLE"))
                                        {
                                            using(SqlCommand cmd = new SqlCommand(packet, connection.Connection))
                                            {
                                                cmd.ExecuteNonQuery();
                                                continue;
                                            }
                                        }

                                        // izSP_TableStructureCompareScript takes the script and
                                        // reports through the InputOutput @HasChanges whether the
                                        // table differs; it has to run before izSP_TableCreate.
                                        using (SqlCommand cmd = new SqlCommand("izSP_TableStructureCompareScript", connection.Connection))
                                        {
                                            cmd.CommandType = CommandType.StoredProcedure;
                                            cmd.Parameters.AddWithValue("@Db_Dbo_Tab", "").SqlDbType = SqlDbType.NVarChar;
                                            cmd.Parameters.AddWithValue("@script", packet).SqlDbType = SqlDbType.NVarChar;
                                            SqlParameter retParam = cmd.Parameters.Add("@HasChanges", SqlDbType.Int);
                                            // An InputOutput parameter needs a starting value; 0
                                            // also remains if the procedure never sets it.
                                            retParam.Value = 0;
                                            retParam.Direction = ParameterDirection.InputOutput;
                                            cmd.ExecuteNonQuery();

                                            hasChanges = (int)cmd.Parameters["@HasChanges"].Value;
                                        }

                                        // A result of 0 ends the loop over this file's packets, so
                                        // later packets in the same file are not run and
                                        // processing moves on to the next file.
                                        if (hasChanges == 0) { break; }

                                        // Reached only when a difference was reported;
                                        // izSP_TableCreate gets the same script text.
                                        using (SqlCommand cmd = new SqlCommand("izSP_TableCreate", connection.Connection))
                                        {
                                            cmd.CommandType = CommandType.StoredProcedure;
                                            cmd.Parameters.AddWithValue("@script", packet).SqlDbType = SqlDbType.NVarChar;
                                            cmd.ExecuteNonQuery();
                                        }
                                        
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs every embedded stored procedure script, Comum before Master, each through
        /// SqlDbHelper.ExecutaScript with its own new SqlConnectionTransaction; splitting and error
        /// handling are left to that helper.
        /// </summary>
        public static void CheckStoredProcedures(String connectionString_)
        {
            Assembly gdAssembly = EmbeddedResourcesHelper.getAssemblyFromName("selneRix");
            if (gdAssembly != null)
            {
                String[] masterFiles = EmbeddedResourcesHelper.getEmbededFiles(gdAssembly, "ScriptsSQL.StoredProcedures.Master", ".sql");
                String[] comumFiles = EmbeddedResourcesHelper.getEmbededFiles(gdAssembly, "ScriptsSQL.StoredProcedures.Comum", ".sql");
                String[] allFiles = comumFiles.Union(masterFiles).ToArray();
                if (allFiles != null)
                {
                    foreach (String embeddedPath_ in allFiles)
                    {
                        String packet = EmbeddedResourcesHelper.getStringFromFile(gdAssembly, embeddedPath_);
                        Helpers.SqlDbHelper.ExecutaScript(new SqlConnectionTransaction(connectionString_), packet);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as CheckStoredProcedures, over the Triggers folders.
        /// </summary>
        public static void CheckTriggers(String connectionString_)
        {
            Assembly gdAssembly = EmbeddedResourcesHelper.getAssemblyFromName("selneRix");
            if (gdAssembly != null)
            {
                String[] masterFiles = EmbeddedResourcesHelper.getEmbededFiles(gdAssembly, "ScriptsSQL.Triggers.Master", ".sql");
                String[] comumFiles = EmbeddedResourcesHelper.getEmbededFiles(gdAssembly, "ScriptsSQL.Triggers.Comum", ".sql");
                String[] allFiles = comumFiles.Union(masterFiles).ToArray();
                if (allFiles != null)
                {
                    foreach (String embeddedPath_ in allFiles)
                    {
                        String packet = EmbeddedResourcesHelper.getStringFromFile(gdAssembly, embeddedPath_);
                        Helpers.SqlDbHelper.ExecutaScript(new SqlConnectionTransaction(connectionString_), packet);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as CheckStoredProcedures, over the UserDefinedFunctions folders.
        /// </summary>
        public static void CheckUserDefinedFunctions(String connectionString_)
        {
            Assembly gdAssembly = EmbeddedResourcesHelper.getAssemblyFromName("selneRix");
            if (gdAssembly != null)
            {
                String[] masterFiles = EmbeddedResourcesHelper.getEmbededFiles(gdAssembly, "ScriptsSQL.UserDefinedFunctions.Master", ".sql");
                String[] comumFiles = EmbeddedResourcesHelper.getEmbededFiles(gdAssembly, "ScriptsSQL.UserDefinedFunctions.Comum", ".sql");
                String[] allFiles = comumFiles.Union(masterFiles).ToArray();
                if (allFiles != null)
                {
                    foreach (String embeddedPath_ in allFiles)
                    {
                        String packet = EmbeddedResourcesHelper.getStringFromFile(gdAssembly, embeddedPath_);
                        Helpers.SqlDbHelper.ExecutaScript(new SqlConnectionTransaction(connectionString_), packet);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the server's 'clr enabled' option on a plain SqlConnection and, when value_in_use
        /// is 0, tries to switch CLR on.
        /// </summary>
        public static void CheckCLR(String connectionString_)
        {
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();
                Boolean isClrEnabled = true;
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT [value_in_use] FROM sys.configurations WHERE [name]='clr enabled'";
                    // A value_in_use greater than 0 counts as enabled; toInt converts the scalar
                    // object returned by the query.
                    isClrEnabled = command.ExecuteScalar().toInt() > 0;
                }

                if (!isClrEnabled)
                {
                    using (SqlCommand command = new SqlCommand())
                    {
                        command.Connection = connection;
                        command.CommandText = "exec sp_configure 'clr enable', 1; RECONFIGURE;";
                        command.ExecuteScalar();
                    }

                    // The cmd.exe path is built from %SystemRoot%, so it follows the Windows
                    // install folder.
                    String cmdString = Environment.ExpandEnvironmentVariables("%SystemRoot%") + "\\System32\\cmd.exe";
                    String cmdArgument = "net start 'SQL Server (IZEXPRESS)'";
                    // The runas verb asks Windows for elevation, and the console window is hidden.
                    ProcessStartInfo startInfo = new ProcessStartInfo
                    {
                        FileName = cmdString,
                        Arguments = cmdArgument,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        Verb = "runas"
                    };
                    // Process.Start returns at once; nothing waits for the command or checks its
                    // result.
                    Process.Start(startInfo);
                }
            }
        }
    }
} 
