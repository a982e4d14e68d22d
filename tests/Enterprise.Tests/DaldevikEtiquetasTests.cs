/*
 * Exports the 5x13 A4 label report to a PDF and checks the texts written in it. Artigos gives two
 * rows; its Quant column is never printed, and ART2 prints although its Quant is 0. TextosPdf
 * takes each literal string drawn by a Tj operator, in file order. For each article, the expected
 * texts are the code, the description, the barcode and pv1 formatted as N2 in the current culture.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using daldeVik;
using Xunit;

namespace Enterprise.Tests
{
    public class DaldevikEtiquetasTests
    {
        internal static DataTable Artigos()
        {
            var dt = new DataTable();
            dt.Columns.Add("artigo");
            dt.Columns.Add("desig1");
            dt.Columns.Add("barras");
            dt.Columns.Add("pv1", typeof(decimal));
            dt.Columns.Add("Quant", typeof(decimal));
            dt.Rows.Add("ART1", "Parafuso ação", "5601234567890", 1.5m, 3m);
            dt.Rows.Add("ART2", "Porca", "5609876543210", 0.25m, 0m);
            return dt;
        }

        /// <summary>Textos escritos no PDF exportado</summary>
        internal static string[] TextosPdf(FileInfo pdf)
        {
            // ISO-8859-1 maps each byte to one char, so binary streams decode without errors and
            // Latin-1 text such as "ação" reads back as written.
            var texto = Encoding.GetEncoding("iso-8859-1").GetString(File.ReadAllBytes(pdf.FullName));
            // The file is deleted before the asserts, so a failing check leaves no PDF behind.
            pdf.Delete();
            Assert.StartsWith("%PDF-", texto);
            // The pattern takes a parenthesised string, allowing escaped characters such as \),
            // followed by " Tj". Regex.Unescape then turns its backslash escapes back into
            // characters.
            return Regex.Matches(texto, @"\(((?:\\.|[^\\)])*)\) Tj").Cast<Match>().Select(m => Regex.Unescape(m.Groups[1].Value)).ToArray();
        }

        [Fact]
        public void Etiquetas_5x13_exportadas_em_PDF_com_os_valores_dos_artigos()
        {
            var pdf = new FileInfo(Path.Combine(Path.GetTempPath(), "etiq_5x13_" + System.Guid.NewGuid() + ".pdf"));

            TelerikEngine.exportToPDF(Etiquetas.Etiq_5x13_A4(Artigos(), "logo.png"), pdf);

            var textos = TextosPdf(pdf);
            // No text comes from the "logo.png" argument, so only the eight article values are
            // expected.
            Assert.Equal(new[] { "ART1", "Parafuso ação", "5601234567890", 1.5m.ToString("N2"), "ART2", "Porca", "5609876543210", 0.25m.ToString("N2") }, textos);
        }
    }
}
