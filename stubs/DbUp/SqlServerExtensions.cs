// Stand-in for DbUp's SQL Server extension (package dbup-sqlserver): DeployChanges.To.SqlDatabase(connectionString).
// Only the member that the project calls; connection, GO splitting, journal and execution over System.Data.SqlClient,
// everything else is dbup-core's.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DbUp.Builder;
using DbUp.Engine;
using DbUp.Engine.Output;
using DbUp.Engine.Transactions;
using DbUp;
using DbUp.Support;

// as in the package, the extension class is in the global namespace
public static class SqlServerExtensions
{
    public static UpgradeEngineBuilder SqlDatabase(this SupportedDatabases supported, string connectionString)
    {
        var builder = new UpgradeEngineBuilder();
        builder.Configure(c => c.ConnectionManager = new SqlConnectionManager(connectionString));
        builder.Configure(c => c.Journal = new SqlTableJournal(() => c.ConnectionManager, () => c.Log));
        builder.Configure(c => c.ScriptExecutor = new SqlScriptExecutor(() => c.ConnectionManager, () => c.Log, () => c.VariablesEnabled, c.ScriptPreprocessors, () => c.Journal));
        return builder;
    }
}

namespace DbUp
{
    class SqlObjectNameParser : SqlObjectParser
    {
        public SqlObjectNameParser() : base("[", "]") { }
    }

    class SqlConnectionManager : DatabaseConnectionManager
    {
        public SqlConnectionManager(string connectionString) : base(log => new SqlConnection(connectionString)) { }

        public override IEnumerable<string> SplitScriptIntoCommands(string scriptContents)
        {
            return new SqlCommandSplitter().SplitScriptIntoCommands(scriptContents);
        }
    }

    class SqlTableJournal : TableJournal
    {
        public SqlTableJournal(Func<IConnectionManager> connectionManager, Func<IUpgradeLog> log)
            : base(connectionManager, log, new SqlObjectNameParser(), null, "SchemaVersions") { }

        protected override string GetInsertJournalEntrySql(string scriptName, string applied)
        {
            return "INSERT INTO " + FqSchemaTableName + " ([ScriptName], [Applied]) VALUES (" + scriptName + ", " + applied + ")";
        }

        protected override string GetJournalEntriesSql()
        {
            return "SELECT [ScriptName] FROM " + FqSchemaTableName + " ORDER BY [ScriptName]";
        }

        protected override string CreateSchemaTableSql(string quotedPrimaryKeyName)
        {
            // quotedPrimaryKeyName is ignored here, so the primary key gets a name that SQL Server
            // generates. In dbup-sqlserver, by contrast, the key constraint is named with that
            // argument.
            return "CREATE TABLE " + FqSchemaTableName + " ([Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [ScriptName] nvarchar(255) NOT NULL, [Applied] datetime NOT NULL)";
        }
    }

    class SqlScriptExecutor : ScriptExecutor
    {
        public SqlScriptExecutor(Func<IConnectionManager> connectionManager, Func<IUpgradeLog> log, Func<bool> variablesEnabled,
            IEnumerable<IScriptPreprocessor> preprocessors, Func<IJournal> journal)
            : base(connectionManager, new SqlObjectNameParser(), log, null, variablesEnabled, preprocessors, journal) { }

        protected override string GetVerifySchemaSql(string schema)
        {
            return "IF SCHEMA_ID(N'" + schema + "') IS NULL EXEC('CREATE SCHEMA " + QuoteSqlObjectName(schema) + "')";
        }

        protected override void ExecuteCommandsWithinExceptionHandler(int index, SqlScript script, Action executeCommand)
        {
            try
            {
                executeCommand();
            }
            catch (SqlException e)
            {
                Log().LogError("SQL exception has occurred in script: '{0}' (command {1}): {2}", script.Name, index, e.Message);
                throw;
            }
        }
    }
}
