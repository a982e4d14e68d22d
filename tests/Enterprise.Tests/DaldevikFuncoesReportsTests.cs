/*
 * Tests two report paths: building label rows for printing, and exporting a job sheet to PDF. The
 * label test chains the DaldevikEtiquetasTests.Artigos helper through AddLogo,
 * SetQuantidadesToPrint and SetStartPositionToPrint, then checks the resulting DataTable. The
 * job-sheet test renders Reports.FolhaObraAuto through TelerikEngine into a temporary PDF and
 * reads its text back with the DaldevikEtiquetasTests.TextosPdf helper.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using daldeVik;
using selneRix.Models;
using symeNex.ObservableCollections;
using Xunit;

namespace Enterprise.Tests
{
    public class DaldevikFuncoesReportsTests
    {
        [Fact]
        public void Dados_das_etiquetas_com_logo_repetidas_pela_quantidade_e_posicoes_usadas_saltadas()
        {
            // The extension calls run in a fixed order: the logo is added first, each article is
            // then repeated by its quantity, and the start position is applied last. The test
            // expects start position (2, 2) to give 14 empty rows ahead of the labels.
            var dt = DaldevikEtiquetasTests.Artigos().AddLogo("logo.png").SetQuantidadesToPrint().SetStartPositionToPrint(2, 2);

            // 14 skipped rows, plus 3 copies of ART1 and 1 of ART2, makes 18 rows. The skipped
            // rows have a null artigo, so the first label sits at index 14.
            Assert.Equal(14 + 3 + 1, dt.Rows.Count);
            Assert.True(dt.Rows.Cast<DataRow>().Take(14).All(r => r.IsNull("artigo")));
            Assert.Equal(new[] { "ART1", "ART1", "ART1", "ART2" }, dt.Rows.Cast<DataRow>().Skip(14).Select(r => (string)r["artigo"]));
            Assert.Equal("logo.png", dt.Rows[14]["Logo"]);
            // Row 17 is the single ART2 copy. The test expects each repeated row to keep Quant at
            // 1, not the original quantity.
            Assert.Equal(1m, dt.Rows[17]["Quant"]);
        }

        [Fact]
        public void Folha_de_obra_exportada_em_PDF_com_as_linhas_e_os_totais_de_mercadoria_servicos_e_IVA()
        {
            var obra = new Obra
            {
                codigo = "OB0001",
                cliente = "Oficina Silva",
                linhas = new ObservableCollectionWithRemoving<DocLinha>(new List<DocLinha>
                {
                    new DocLinha { artigo = "PNEU", desig1 = "Pneu", quant = 2, preco = 50, liquido = 100, ivaval = 23 },
                    new DocLinha { artigo = "MO", desig1 = "Mão de obra", arttipo = new ArtigoTipo { producttype = "S" }, quant = 1, preco = 30, liquido = 30, ivaval = 6.9m }
                })
            };
            var pdf = new FileInfo(Path.Combine(Path.GetTempPath(), "obra_" + System.Guid.NewGuid() + ".pdf"));

            // The second argument is null. Only the obra itself feeds the report.
            TelerikEngine.exportToPDF(Reports.FolhaObraAuto(obra, null), pdf);

            var textos = DaldevikEtiquetasTests.TextosPdf(pdf);
            Assert.Contains("Obra: OB0001", textos);
            Assert.Contains("Cliente: Oficina Silva", textos);
            // The amounts are formatted with N2 under the current culture, so the expected text
            // follows the same culture as the report.
            Assert.Contains(string.Format("PNEU  Pneu  {0:N2}  {1:N2}  {2:N2}", 2m, 50m, 100m), textos);
            Assert.Contains(string.Format("Total mercadoria: {0:N2}", 100m), textos);
            Assert.Contains(string.Format("Total serviços: {0:N2}", 30m), textos);
            // The line without arttipo counts as goods (100). The line whose producttype is "S"
            // counts as a service (30). IVA adds both lines: 23 + 6.9 = 29.9.
            Assert.Contains(string.Format("Total IVA: {0:N2}", 29.9m), textos);
        }
    }
}
