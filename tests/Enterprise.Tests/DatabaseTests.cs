/*
 * Integration tests against a SQL Server instance that SqlServerFixture provides. They cover
 * creating and upgrading company and application databases, the schema-check services, and
 * SqlDbHelper's object lookups. Each test makes its own database with a fresh name from NovoNome,
 * so tests do not share schema state. Per-year tables are named with the prefix from
 * GlobalHelper.ano, which is why the year-dependent assertions build names from the static ano
 * field.
 */
using System;
using System.Data.SqlClient;
using selneRix.Classes;
using selneRix.Helpers;
using selneRix.Models;
using selneRix.Services.Sql;
using symeNex.Helpers;
using symeNex.Models;
using Xunit;
using static selneRix.Helpers.SqlDbHelper;

namespace Enterprise.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// This is computed once from the current date with the same call the assertions use. A run
        /// that crosses a year boundary could make it differ from the prefix the database was
        /// created with.
        /// </summary>
        static readonly string ano = GlobalHelper.ano(DateTime.Now, 2);

        [Fact]
        public void Cria_empresa_com_tabelas_do_ano_procedimentos_e_funcoes()
        {
            var nome = SqlServerFixture.NovoNome("EMP");
            var cs = SqlServerFixture.CriaEmpresa(nome);

            Assert.True(DatabaseExist(cs));
            Assert.True(ExistInDatabase(cs, "clientes", SqlObjectType.U_TableUserDefined));
            // The year table name goes in brackets here, while plain names like clientes do not.
            Assert.True(ExistInDatabase(cs, "[" + ano + "doccab]", SqlObjectType.U_TableUserDefined));
            Assert.True(ExistInDatabase(cs, "v_clientes", SqlObjectType.V_View));
            Assert.True(ExistInDatabase(cs, "izSP_CCMOVACT", SqlObjectType.P_SQL_StoredPrecedure));
            Assert.True(ExistInDatabase(cs, "izUDF_DocIdFull", SqlObjectType.FN_SQL_ScalarFunction));
            Assert.True(TableFieldExist(new SqlConnectionTransaction(cs), ano + "ccmov", "valorliqd"));

            // upgrade de uma base de dados existente: nada muda, nada falha
            Assert.Equal(0, DatabaseHelper.Create(cs));
            EmpresaService.CheckUserDefinedFunctions(cs);
            EmpresaService.CheckStoredProcedures(cs);
            EmpresaService.CheckTables(cs);
            EmpresaService.CheckTriggers(cs);
        }

        [Fact]
        public void Empresa_CheckTables_recria_as_tabelas_em_falta()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("EMP"));
            // The script holds three statements separated by GO lines. ExecutaScript runs each
            // batch in turn, which removes two base tables and one year table.
            ExecutaScript(new SqlConnectionTransaction(cs), "DROP TABLE [clientes]\nGO\nDROP TABLE [moedas]\nGO\nDROP TABLE [" + ano + "ccmov]");

            EmpresaService.CheckTables(cs);

            Assert.True(ExistInDatabase(cs, "clientes", SqlObjectType.U_TableUserDefined));
            Assert.True(ExistInDatabase(cs, "v_clientes", SqlObjectType.V_View));
            Assert.True(ExistInDatabase(cs, "moedas", SqlObjectType.U_TableUserDefined));
            Assert.True(ExistInDatabase(cs, "[" + ano + "ccmov]", SqlObjectType.U_TableUserDefined));
        }

        [Fact]
        public void Aplicacao_cria_tabelas_e_procedimentos_da_base_de_dados_da_aplicacao()
        {
            var nome = SqlServerFixture.NovoNome("APP");
            var cs = SqlServerFixture.CriaBaseDados(nome);

            AplicacaoService.CheckStoredProcedures(cs);
            AplicacaoService.CheckUserDefinedFunctions(cs);
            AplicacaoService.CheckTables(cs);
            // The iz_databases table is dropped between the two CheckTables calls. The second call
            // must recreate it, and the assertion on iz_databases below depends on that.
            ExecutaScript(new SqlConnectionTransaction(cs), "DROP TABLE [iz_databases]");
            AplicacaoService.CheckTables(cs);
            AplicacaoService.CheckTriggers(cs);

            Assert.True(ExistInDatabase(cs, "iz_terminais", SqlObjectType.U_TableUserDefined));
            Assert.True(ExistInDatabase(cs, "iz_databases", SqlObjectType.U_TableUserDefined));
            Assert.True(ExistInDatabase(cs, "galneNia_getEmpPerm", SqlObjectType.P_SQL_StoredPrecedure));
        }

        [Fact]
        public void Permissoes_e_taxa_de_IVA_vem_dos_procedimentos_e_funcoes_instalados()
        {
            var app = SqlServerFixture.CriaBaseDados(SqlServerFixture.NovoNome("APP"));
            AplicacaoService.CheckStoredProcedures(app);
            var nome = SqlServerFixture.NovoNome("EMP");
            var cs = SqlServerFixture.CriaEmpresa(nome);

            // The permission check runs against the application database, which has only its
            // stored procedures installed. It is asked about the company database just created,
            // for the sa login.
            Assert.True(GetDatabasePermissoes(new SqlConnectionTransaction(app), nome, "sa"));
            Assert.False(GetDatabasePermissoes(new SqlConnectionTransaction(app), "naoexiste", "sa"));
            // With the extra true argument, the same database and login give false.
            Assert.False(GetDatabasePermissoes(new SqlConnectionTransaction(app), nome, "sa", true));

            using (var conn = new SqlConnectionTransaction(cs))
                new ClasseImposto { ano = ano, tipoimposto = "IVA", artcl = "02", entcl = "01", designacao = "Normal", taxa = 23 }.Save(conn, DateTime.Now);
            // The saved class has artcl "02" and entcl "01". The lookup for "0201" joins the two
            // codes in that order and returns the class together with its rate of 23.
            var iva = ClasseImpostoService.GetIvaDados(cs, DateTime.Now, "FT", "0201");
            Assert.Equal("0201", iva.Classe);
            Assert.Equal(23m, iva.Taxa);
        }

        [Fact]
        public void SqlEmbeddedResources_cria_tabelas_e_procedimentos_em_falta()
        {
            var cs = SqlServerFixture.CriaBaseDados(SqlServerFixture.NovoNome("EMB"));
            var recursos = new SqlEmbeddedResources(DateTime.Now, cs);

            // criaTabela is called twice, and both calls must return true. A second run over
            // tables that already exist still counts as success.
            Assert.True(recursos.criaTabela());
            Assert.True(recursos.criaTabela());
            Assert.True(recursos.criaSP());

            Assert.True(ExistInDatabase(cs, "documentos", SqlObjectType.U_TableUserDefined));
            Assert.True(ExistInDatabase(cs, "[" + ano + "doccab]", SqlObjectType.U_TableUserDefined));
            Assert.True(ExistInDatabase(cs, "izSP_TableCreate", SqlObjectType.P_SQL_StoredPrecedure));
            Assert.True(ExistInDatabase(cs, "izSP_DOCACT", SqlObjectType.P_SQL_StoredPrecedure));
        }

        [Fact]
        public void ExecutaScript_separa_em_GO_e_verifica_objetos()
        {
            var cs = SqlServerFixture.CriaBaseDados(SqlServerFixture.NovoNome("SCR"));

            // The GO separators differ in case and spacing: "go" sits on its own line, and "  GO
            // " has spaces on both sides. Both must split the script, or the INSERT would run in
            // the same batch as the CREATE.
            ExecutaScript(new SqlConnectionTransaction(cs), "CREATE TABLE [teste] ([id] int, [nome] nvarchar(20))\r\ngo\r\nINSERT INTO [teste] ([id], [nome]) VALUES (1, N'um')\r\n  GO  \r\n");

            Assert.True(ExistInDatabase(cs, "teste", SqlObjectType.U_TableUserDefined));
            Assert.False(ExistInDatabase(cs, "teste", SqlObjectType.P_SQL_StoredPrecedure));
            Assert.True(TableFieldExist(new SqlConnectionTransaction(cs), "teste", "nome"));
            Assert.False(TableFieldExist(new SqlConnectionTransaction(cs), "teste", "morada"));
            Assert.False(DatabaseExist(SqlServerFixture.ConnectionString("master"), "naoexiste"));
        }

        [Fact]
        public void DatabaseHelper_encontra_base_de_dados_pelo_ficheiro_e_pelo_nome()
        {
            var nome = SqlServerFixture.NovoNome("FIC");
            SqlServerFixture.CriaBaseDados(nome);
            var master = SqlServerFixture.ConnectionString("master");
            // The physical .mdf path is built from the folder that GetDatabasePath reports plus
            // the database name. The logical name is then read from sys.master_files, so it can be
            // compared with the value DatabaseHelper returns.
            var ficheiro = System.IO.Path.Combine(GetDatabasePath(new SqlConnectionTransaction(master), nome), nome + ".mdf");
            string logico;
            using (var conn = new SqlConnection(master))
            {
                conn.Open();
                using (var cmd = new SqlCommand("SELECT [name] FROM sys.master_files WHERE [physical_name] = @p", conn))
                {
                    cmd.Parameters.AddWithValue("@p", ficheiro);
                    logico = (string)cmd.ExecuteScalar();
                }
            }

            Assert.True(DatabaseHelper.Exists(master, ficheiro));
            Assert.False(DatabaseHelper.Exists(master, ficheiro + ".x"));
            // Looking up a logical name that exists returns that same name. An unknown name
            // returns an empty string, not null.
            Assert.Equal(logico, DatabaseHelper.GetDatabaseName(master, logico));
            Assert.Equal("", DatabaseHelper.GetDatabaseName(master, "naoexiste"));
        }
    }
}
