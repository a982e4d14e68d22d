/*
 * Tests inventory counts in a fresh company database. The tests cover the per-date, per-location
 * inventory table, saving and deleting movements, exporting to and importing from the text file
 * format of the stock-take terminal, and writing and reading the AT inventory file.
 */
using System;
using System.IO;
using System.Linq;
using selneRix.Classes;
using selneRix.Models;
using selneRix.Services;
using selneRix.Services.Sql;
using symeNex.Enumerators;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class InventarioTests
    {
        static readonly DateTime hoje = DateTime.Today;

        [Fact]
        public void Inventario_cria_tabela_guarda_e_importa_ficheiro_do_PDT()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("IVT"));
            var conn = new SqlConnectionTransaction(cs);
            var tabela = InventarioTable.GetInventarioTableName(hoje, "LOJA");
            // The first check returns false and creates the table. The second returns true, and
            // the table is then listed under the location name "LOJA".
            Assert.False(InventarioTable.CheckInventarioTableExist(conn, tabela));
            Assert.True(InventarioTable.CheckInventarioTableExist(conn, tabela));
            Assert.Equal("LOJA", InventarioTable.GetList(conn, hoje).Single().Name);

            var mov = new InventarioMovimento { data = hoje, codigotipo = ProdutoCodigoTipo.CODIGO, artigo = "A1", barras = "560", quant = 4, puc = 1.5m };
            mov.Save(conn, tabela);
            mov.quant = 5;
            // The second Save on the same movement updates its row rather than adding one, so the
            // quantity read back is 5.
            mov.Save(conn, tabela);
            Assert.Equal(5m, InventarioMovimentoSqlService.Get<InventarioMovimento>(conn, tabela, mov.id).quant);

            // ficheiro do terminal: cabeçalho e uma linha por contagem, importado para a tabela
            var ficheiro = Path.Combine(Path.GetTempPath(), SqlServerFixture.NovoNome("pdt") + ".txt");
            // Only the saved movement is written to the file. Importing it adds a second row, so
            // the table holds 2 rows with the same article and quantity, and UploadFromPDTTextFile
            // returns 0.
            mov.WriteToPDTTextFile(ficheiro);
            Assert.Equal(0, mov.UploadFromPDTTextFile(conn, tabela, ficheiro));
            var lidos = InventarioMovimentoSqlService.GetList(conn, tabela);
            Assert.Equal(2, lidos.Count);
            Assert.All(lidos, m => Assert.Equal("A1", m.artigo));
            Assert.All(lidos, m => Assert.Equal(5m, m.quant));

            // Deleting the original movement leaves only the imported copy.
            mov.Delete(conn, tabela);
            Assert.Single(InventarioMovimentoSqlService.GetList(conn, tabela));

            // cada tipo de código só precisa do seu: o artigo sem código de barras escreve-se no ficheiro
            new InventarioMovimento { data = hoje, codigotipo = ProdutoCodigoTipo.CODIGO, artigo = "A2", quant = 1 }.WriteToPDTTextFile(ficheiro);
            // A movement of type CODIGO with no barcode is still written. Its line starts with the
            // record marker, the article and the quantity.
            Assert.StartsWith("A;A2;1;", File.ReadAllLines(ficheiro).Last());
        }

        [Fact]
        public void Linha_importada_toma_os_dados_do_artigo()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("IVA"));
            var conn = new SqlConnectionTransaction(cs);
            new Artigo { artigo = "A1", desig1 = "Artigo um", unimed = "UN", puc = 2 }.Save(conn, hoje);

            // The string follows the terminal's field order: record marker, article, quantity, a
            // field "01" and the date. The article lookup fills the designation and puc from the
            // stored Artigo.
            var mov = InventarioMovimentoSqlService.Get<InventarioMovimento>(conn, hoje, "A;A1;3;01;" + hoje.ToString("d"), FicheiroTextoTipo.PDTCJ4100CEIvtMov);
            Assert.Equal("Artigo um", mov.artigodesignacao);
            Assert.Equal(2m, mov.puc);
            // An article code that does not exist returns null instead of a movement without data.
            Assert.Null(InventarioMovimentoSqlService.Get<InventarioMovimento>(conn, hoje, "A;NAO;3;01;", FicheiroTextoTipo.PDTCJ4100CEIvtMov));
        }

        [Fact]
        public void Ficheiro_de_inventario_da_AT_escreve_e_le_cada_linha()
        {
            var ficheiro = Path.Combine(Path.GetTempPath(), SqlServerFixture.NovoNome("at") + ".csv");
            var mov = new InventarioMovimento { productcategory = "M", artigo = "A1", artigodesignacao = "Artigo", quant = 2.5m, unidademedida = "KG", puc = 3, observ = "" };
            mov.WriteToIvtFile_AT(ficheiro, FicheiroTextoTipo.ivt_AT_PS);

            var linhas = File.ReadAllLines(ficheiro);
            // The first line written is a header from which FicheiroTextoHelper recognises the
            // ivt_AT_PS file type.
            Assert.Equal(FicheiroTextoTipo.ivt_AT_PS, symeNex.Helpers.FicheiroTextoHelper.GetFicheiroTipo(linhas[0]));
            var lido = InventarioMovimentoService.FromString(linhas[1], FicheiroTextoTipo.ivt_AT_PS);
            // Reading the line back puts the article code into barras, not artigo. Quantity and
            // cost come through unchanged.
            Assert.Equal("A1", lido.barras);
            Assert.Equal(2.5m, lido.quant);
            Assert.Equal(3m, lido.puc);
        }
    }
}
