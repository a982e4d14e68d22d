/*
 * Tests that a file archived in Copiar mode is copied into the archive folder without overwriting
 * a file already there. It also checks that the Ficheiro record can only be deleted once no
 * FicheiroRelacao points at it.
 */
using System.IO;
using selneRix.Models;
using selneRix.Tabelas.Services.Sql;
using symeNex.Enumerators;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class FicheiroTests
    {
        [Fact]
        public void Ficheiro_copiado_para_o_arquivo_fica_la_e_so_se_apaga_sem_relacoes()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("FIC"));
            var pasta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), SqlServerFixture.NovoNome("FIC"))).FullName;
            var arquivo = Directory.CreateDirectory(Path.Combine(pasta, "arquivo")).FullName;
            File.WriteAllText(Path.Combine(pasta, "planta.txt"), "nova");
            // An older planta.txt is already in the archive. The copy must get a new name instead
            // of replacing it.
            File.WriteAllText(Path.Combine(arquivo, "planta.txt"), "antiga");
            using (var conn = new SqlConnectionTransaction(cs))
            {
                var ficheiro = new Ficheiro(Path.Combine(pasta, "planta.txt"), arquivo, ArquivarFicheiros.Copiar);
                ficheiro.Save(conn);

                var lido = FicheiroService.Get<Ficheiro>(cs, ficheiro.id);
                // The test expects a suffix "_1" before the extension. The copy keeps the new
                // content, and the source file stays in place.
                Assert.Equal(Path.Combine(arquivo, "planta_1.txt"), lido.FullName);
                Assert.Equal("nova", File.ReadAllText(lido.FullName));
                Assert.True(File.Exists(Path.Combine(pasta, "planta.txt")));

                var relacao = new FicheiroRelacao(ficheiro.id, "obras", 7);
                relacao.Save(conn, true, true);
                // While the "obras" relation exists, Delete leaves the record in place, without
                // throwing.
                ficheiro.Delete(conn);
                Assert.NotNull(FicheiroService.Get<Ficheiro>(cs, ficheiro.id));

                FicheiroRelacaoService.Get<FicheiroRelacao>(cs, ficheiro.id, "obras", 7).Delete(conn);
                ficheiro.Delete(conn);
                Assert.Null(FicheiroService.Get<Ficheiro>(cs, ficheiro.id));
            }
        }
    }
}
