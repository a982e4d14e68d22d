using System;
using System.IO;
using selneRix.Helpers;
using selneRix.Services.Sql;
using symeNex.Models;

namespace Enterprise.Tests
{
    /// <summary>
    /// SQL Server for the database tests: ENTERPRISE_SQLSERVER (default the stand-in on 127.0.0.1,14333, started by tests/run.sh).
    /// </summary>
    public static class SqlServerFixture
    {
        /// <summary>
        /// Used whenever ENTERPRISE_SQLSERVER is unset.
        /// </summary>
        public static string Servidor => Environment.GetEnvironmentVariable("ENTERPRISE_SQLSERVER") ?? "127.0.0.1,14333";

        /// <summary>
        /// The "|teste" suffix is what ConnectionUser and appUserName read back.
        /// </summary>
        public static string ConnectionString(string baseDados) =>
            "Data Source=" + Servidor + ";Initial Catalog=" + baseDados + ";User ID=sa;Password=sa;Application Name=Enterprise.Tests|teste";

        /// <summary>
        /// Eight upper-case hex characters from a Guid keep runs and parallel tests in separate
        /// databases. Nothing here drops them.
        /// </summary>
        public static string NovoNome(string prefixo) => prefixo + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();

        public static string CriaBaseDados(string nome)
        {
            using (var master = new SqlConnectionTransaction(ConnectionString("master")))
                SqlDbHelper.CreateDatabase(master, nome, Path.GetTempPath());
            return ConnectionString(nome);
        }

        /// <summary>Company database as the code creates it: DbUp tables, then functions, procedures and the year's tables.</summary>
        public static string CriaEmpresa(string nome)
        {
            var cs = CriaBaseDados(nome);
            // Any non-zero result means the tables were not created. Stop here, before the
            // functions and procedures that build on them.
            if (DatabaseHelper.Create(cs) != 0) throw new Exception("DatabaseHelper.Create falhou para " + nome);
            EmpresaService.CheckUserDefinedFunctions(cs);
            EmpresaService.CheckStoredProcedures(cs);
            EmpresaService.CheckTables(cs);
            return cs;
        }
    }
}
