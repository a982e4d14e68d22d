/*
 * Tests terminal registration and the records an application keeps in its database. Before any
 * test runs, the static constructor installs the application's procedures and tables on master.
 * Terminals are counted per application identifier. A terminal checked against an empty licence is
 * refused with a message and is not stored. An application's user name is kept after it saves a
 * database record in a new database.
 */
using System;
using selneRix.Classes;
using selneRix.Helpers;
using selneRix.Models;
using selneRix.Services.Sql;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class TerminalTests
    {
        static readonly string master = SqlServerFixture.ConnectionString("master");

        /// <summary>
        /// Runs once before the first test in the class, so every test can rely on the application
        /// tables existing in master.
        /// </summary>
        static TerminalTests()
        {
            AplicacaoService.CheckStoredProcedures(master);
            AplicacaoService.CheckTables(master);
        }

        [Fact]
        public void Terminais_registados_contam_por_aplicacao()
        {
            // A new GUID keeps the count from including terminals that other runs left in master.
            var appUi = Guid.NewGuid().ToString();
            using (var conn = new SqlConnectionTransaction(master))
            {
                new TerminalBase { AppUi = appUi, Ui = "PC1", Nome = "Balcão" }.Save(conn);
                new TerminalBase { AppUi = appUi, Ui = "PC2", Nome = "Cozinha" }.Save(conn);

                Assert.Equal("Cozinha", TerminalService.Get<TerminalBase>(conn, appUi, "PC2").Nome);
                Assert.Equal(2, TerminalService.GetRegistredTerminals(conn, appUi));
            }
        }

        [Fact]
        public void Terminal_sem_licenca_e_recusado_e_nao_fica_registado()
        {
            var app = new AplicacaoDatabase(Guid.NewGuid().ToString()) { ConnectionString = master };
            app.Terminal.Ui = "PC1";
            string avisos;

            // With a default LicencaBase, CheckTerminal throws a message about the maximum number
            // of terminals, and the count for this application stays 0.
            var erro = Assert.Throws<Exception>(() => app.CheckTerminal(new LicencaBase(), out avisos));

            Assert.StartsWith("Não foi possível registar o seu terminal", erro.Message);
            Assert.Contains("numero máximo de terminais", erro.Message);
            using (var conn = new SqlConnectionTransaction(master))
                Assert.Equal(0, TerminalService.GetRegistredTerminals(conn, app.Ui));
        }

        [Fact]
        public void Aplicacao_regista_as_bases_de_dados_com_o_seu_utilizador()
        {
            var cs = SqlServerFixture.CriaBaseDados(SqlServerFixture.NovoNome("APP"));
            AplicacaoService.CheckStoredProcedures(cs);
            AplicacaoService.CheckTables(cs);
            var app = new AplicacaoDatabase { ConnectionString = cs };
            // The user set here is the one UtilizadorNome reports after the record is saved
            // through app.SqlConnectionTransaction.
            app.SetUserName("maria");

            var db = new Database(0, "Empresa Teste", "EMP001", "/dados", Guid.NewGuid());
            using (var conn = app.SqlConnectionTransaction)
                db.Save(conn);

            Assert.Equal("maria", app.UtilizadorNome);
            Assert.Equal(db.ui, DatabaseService.Get<Database>(app.ConnectionString, db.id).ui);
        }

        [Fact]
        public void SqlHelper_reconhece_o_servidor_local_e_le_o_utilizador()
        {
            using (var conn = new SqlConnectionTransaction(master))
                Assert.True(SqlHelper.ServerExist(conn));
            Assert.Equal("sa", SqlHelper.GetUser(master));
            // IsServer is true for a default AplicacaoDatabase connection string and false for the
            // fixture's master string.
            Assert.True(SqlHelper.IsServer(new AplicacaoDatabase().ConnectionString));
            Assert.False(SqlHelper.IsServer(master));
        }
    }
}
