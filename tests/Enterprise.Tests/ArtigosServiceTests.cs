/*
 * Round trips of articles and their related tables through the selneRix services, against one
 * company database. The fixture creates that database once for the whole class, through the static
 * cs field. Each test saves rows inside a SqlConnectionTransaction and then reads them back
 * through the matching service. The tests mostly use distinct article codes (A100, A101, A102,
 * 7001, S1), so they share the database without colliding. One exception: the photo test reuses
 * A100, which the first test deletes; the photo is saved for that code directly.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using selneRix.Models;
using selneRix.Services.Sql;
using selneRix.Tabelas;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class ArtigosServiceTests
    {
        /// <summary>
        /// Static, so the database is created once and shared by every test in the class, not once
        /// per test.
        /// </summary>
        static readonly string cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("EMP"));
        static readonly DateTime dt = DateTime.Today;

        [Fact]
        public void Artigo_gravado_com_codigo_de_barras_e_encontrado_por_ele_e_apagado_com_ele()
        {
            var artigo = new Artigo { artigo = "A100", desig1 = "Parafuso", pv1 = 1.5m };
            artigo.barraslist = new ObservableCollection<ArtigoBarra> { new ArtigoBarra { barras = "5601234567894", tipo = 1 } };
            // This block passes true and commits explicitly; most other blocks pass no flag and
            // call no Commit.
            using (var tr = new SqlConnectionTransaction(cs, true))
            {
                artigo.Save(tr, dt);
                // The article row is saved before its barcode list, which holds the article code.
                artigo.SaveBarrasList(tr, dt);
                tr.Transaction.Commit();
            }
            // The trailing true makes the lookup go by barcode rather than by article code; the
            // result also carries the matching barcode in SelectedBarCode.
            var lido = ArtigoService.Get<Artigo>(cs, dt, "5601234567894", true);
            Assert.Equal("A100", lido.artigo);
            Assert.Equal(1.5m, lido.pv1);
            Assert.Equal("5601234567894", lido.SelectedBarCode.barras);

            // Delete is expected to remove the article's barcode rows too, as the next two asserts
            // check.
            using (var tr = new SqlConnectionTransaction(cs)) lido.Delete(tr, dt);
            Assert.Null(ArtigoService.Get<Artigo>(cs, dt, "A100"));
            // GetList gives null, not an empty list, when no row matches.
            Assert.Null(ArtigoBarraService.GetList(cs, dt, "WHERE [artigo]='A100'"));
        }

        [Fact]
        public void Artigo_sem_codigos_de_barras_enche_uma_lista_vazia()
        {
            var artigo = new Artigo { artigo = "A101", desig1 = "Porca" };
            using (var tr = new SqlConnectionTransaction(cs))
            {
                artigo.Save(tr, dt);
                // FillBarrasList gives an empty collection, not null, when the article has no
                // barcodes.
                artigo.FillBarrasList(tr, dt);
            }
            Assert.Empty(artigo.barraslist);
        }

        [Fact]
        public void Codigo_de_barras_predefinido_e_codigo_novo_vem_dos_procedimentos()
        {
            var artigo = new Artigo { artigo = "7001", desig1 = "Anilha" };
            using (var tr = new SqlConnectionTransaction(cs))
            {
                artigo.Save(tr, dt);
                artigo.AddBarraDefault(tr, dt);
            }
            // The default barcode has 13 characters, and GetCodigoFromBarCode must map it back to
            // 7001.
            Assert.Equal(13, artigo.barras.Length);
            Assert.Equal("7001", ArtigoService.GetCodigoFromBarCode(cs, dt, artigo.barras).artigo);
            // After 7001 is saved, the next free code is expected to be 7002.
            Assert.Equal("7002", ArtigoService.GetNovoCodigo(cs, dt, false));
            // A code that is not yet taken comes back unchanged.
            Assert.Equal("B9", ArtigoService.CheckNovoCodigo(cs, dt, "B9"));
        }

        [Fact]
        public void Contas_de_stock_de_um_artigo_lido()
        {
            // The expected values fit these sums: real stock is etqt − suspenso (10 − 2 = 8), and
            // 3 less with an argument of 3 (5). Fictitious stock adds encfor − enccli (8 + 5 − 4 =
            // 9), and 3 more with "+" (12).
            var artigo = new Artigo { etqt = 10, suspenso = 2, encfor = 5, enccli = 4 };
            Assert.Equal(8, artigo.GetExistenciaReal());
            Assert.Equal(5, artigo.GetExistenciaReal(3));
            Assert.Equal(9, artigo.GetExistenciaFiticia());
            Assert.Equal(12, artigo.GetExistenciaFiticia(3, "+"));
            // Here 1 − 3 would be −2, and the possible stock is expected to stop at 0.
            Assert.Equal(0, new Artigo { etqt = 1, suspenso = 3 }.GetExistenciaPossivel(true));
        }

        [Fact]
        public void ArtigoSmall_toma_a_categoria_do_seu_tipo()
        {
            using (var tr = new SqlConnectionTransaction(cs))
            {
                // Article types are keyed by the two-digit year from "yy", for example "24" for
                // 2024.
                new ArtigoTipo { ano = dt.ToString("yy"), id = 1, desig = "Mercadoria", productcategory = "M" }.Save(tr);
                new ArtigoTipo { ano = dt.ToString("yy"), id = 2, desig = "Serviço", productcategory = "S" }.Save(tr);
                // ArtigoSmall stores only the type id; its productcategory is expected to come
                // from the type row saved above.
                new ArtigoSmall { artigo = "S1", desig1 = "Montagem", tipo = 2 }.Save(tr, dt);
                var lido = ArtigoSmallService.Get<ArtigoSmall>(tr, dt, "S1");
                Assert.Equal("S", lido.productcategory);
                Assert.Equal("Serviço", ArtigoTipoService.Get<ArtigoTipo>(cs, dt, 2).desig);
            }
        }

        [Fact]
        public void Foto_de_um_artigo_e_listada()
        {
            using (var tr = new SqlConnectionTransaction(cs)) new ArtigoFoto { artigo = "A100", foto = "a100.png", ordem = 1, predef = true }.Save(tr);
            var fotos = ArtigoFotoService.GetList(cs, "WHERE [artigo]='A100'");
            Assert.Equal("a100.png", Assert.Single(fotos).foto);
        }

        [Fact]
        public void Familia_e_a_sua_forma_basica_leem_a_mesma_linha()
        {
            // Families are saved under the year "--", and both the full and the basic family
            // services read them with it.
            using (var tr = new SqlConnectionTransaction(cs)) new Familia { ano = "--", familia = "01", descricao = "Ferragens", posenabled = 1, website = 1 }.Save(tr);
            var familia = FamiliaService.Get<Familia>(cs, "--", "01");
            Assert.Equal((short)1, familia.posenabled);
            Assert.Equal("Ferragens", FamiliaBasicService.Get<FamiliaBasic>(cs, "--", "01").descricao);
            // The test expects a sub-family code length of 3 for a new company.
            Assert.Equal(3, FamiliaService.GetSubFamiliaLenght(cs));
        }

        [Fact]
        public void Marca_e_lida_pelo_seu_codigo()
        {
            using (var tr = new SqlConnectionTransaction(cs)) new Marca { codigo = "BOSCH", descricao = "Bosch" }.Save(tr);
            Assert.Equal("Bosch", MarcaService.Get<Marca>(cs, "BOSCH").descricao);
        }

        [Fact]
        public void Armazem_stock_de_um_artigo()
        {
            using (var cn = new SqlConnection(cs))
            {
                cn.Open();
                // The warehouse row is inserted with raw SQL, straight into the armazens table.
                new SqlCommand("INSERT INTO [armazens] ([armazem], [abrev], [descricao]) VALUES ('01', 'A1', 'Central')", cn).ExecuteNonQuery();
            }
            using (var tr = new SqlConnectionTransaction(cs)) new Artigo { artigo = "A102", desig1 = "Cola", stomin = 2, stomax = 9 }.Save(tr, dt);
            // With one warehouse, A102 has exactly one min/max row, carrying the stomax of 9 saved
            // below; an empty article code gives no rows.
            var stock = Assert.Single(ArmazemService.GetStocksMinimoMaximo(cs, dt, "A102"));
            Assert.Equal(9, stock.StockMaximo);
            Assert.Empty(ArmazemService.GetStocksMinimoMaximo(cs, dt, ""));
            Assert.Contains(ArmazemService.GetSmallList(cs), a => a.descricao == "Central");
        }
    }
}
