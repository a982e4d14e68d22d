/*
 * Two checks on the AT stock export. The first builds a six-column stock table and writes it to
 * CSV with DatatableToCsvString_AT. It then turns that CSV into XML under a header from
 * GetCabecalho and validates the result against the Stock_1_2.xsd schema. The second checks that
 * GetCabecalho refuses a company NIF whose check digit is wrong.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ixreFen.Services;
using Xunit;

namespace Enterprise.Tests
{
    public class ATFilesTests
    {
        [Fact]
        public void Stock_de_datatable_passa_a_csv_e_a_ficheiro_xml_sem_a_linha_de_cabecalho()
        {
            var dt = new DataTable();
            foreach (var c in new[] { "ProductCategory", "Artigo", "Desig1", "Barras", "EtQt", "Unimed" }) dt.Columns.Add(c, c == "EtQt" ? typeof(decimal) : typeof(string));
            dt.Rows.Add("M", "A1", "Artigo um", "5601234567894", 12.5m, "UN");
            dt.Rows.Add("P", "A2", "Artigo dois", "", 3m, "KG");
            // A fresh temp folder per run keeps stock.csv and stock.xml from clashing with other
            // runs.
            string pasta = Path.Combine(Path.GetTempPath(), SqlServerFixture.NovoNome("ivt")), csv = Path.Combine(pasta, "stock.csv"), xml = Path.Combine(pasta, "stock.xml");
            Directory.CreateDirectory(pasta);
            File.WriteAllText(csv, ATFilesService.DatatableToCsvString_AT(dt));

            ATFilesService.CsvToXmlFile_AT(csv, xml, ATFilesService.GetCabecalho(new DateTime(2024, 12, 31), "500000000"));

            Assert.True(symeNex.Helpers.XmlHelper.Validate(xml, SaftEmpresa.Xsd("Stock_1_2.xsd")));

            var stocks = XDocument.Load(xml).Descendants().Where(e => e.Name.LocalName == "Stock").ToList();
            // Only A1 and A2 may appear, so the CSV header line must not become a Stock element.
            Assert.Equal(new[] { "A1", "A2" }, stocks.Select(s => s.Elements().First(e => e.Name.LocalName == "ProductCode").Value));
            // A2 has an empty Barras, and its ProductNumberCode is still expected to be its
            // article code.
            Assert.Equal("A2", stocks[1].Elements().First(e => e.Name.LocalName == "ProductNumberCode").Value);
        }

        [Fact]
        public void Cabecalho_do_stock_recusa_empresa_com_NIF_de_digito_de_controlo_errado()
        {
            // By the mod-11 NIF rule, 500000000 is valid: 5×9 = 45, 45 mod 11 = 1, 11 − 1 = 10,
            // and 10 counts as 0, which matches the last digit. The same sum makes 500000001
            // wrong.
            Assert.Equal("500000000", ATFilesService.GetCabecalho(new DateTime(2024, 12, 31), "500000000").TaxRegistrationNumber);
            Assert.Contains("contribuinte", Assert.ThrowsAny<Exception>(() => ATFilesService.GetCabecalho(new DateTime(2024, 12, 31), "500000001")).Message);
        }
    }
}
