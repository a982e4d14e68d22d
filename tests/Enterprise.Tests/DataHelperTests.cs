/*
 * Tests round trips through the DataHelper extensions. One test goes from a typed list to a
 * DataTable and back. The other goes from a DataTable to CSV and Excel files and reads both back.
 * The files go to a new, uniquely named folder under the temp path, so repeated runs do not
 * collide.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using selneRix.Helpers;
using Xunit;

namespace Enterprise.Tests
{
    public class DataHelperTests
    {
        public class Linha
        {
            public string artigo { get; set; }
            public decimal quant { get; set; }
            public DateTime? validade { get; set; }
            public int? lote { get; set; }
        }

        [Fact]
        public void Lista_passa_a_tabela_e_volta_com_campos_anulaveis()
        {
            // The second item leaves validade and lote unset. This checks that nullable properties
            // come back as null rather than as a default date or zero.
            var lista = new List<Linha> { new Linha { artigo = "A1", quant = 2.5m, validade = new DateTime(2025, 1, 31), lote = 7 }, new Linha { artigo = "A2", quant = 1 } };

            var volta = lista.listToDataTable().toList<Linha>();

            Assert.Equal(new DateTime(2025, 1, 31), volta[0].validade);
            Assert.Equal(7, volta[0].lote);
            Assert.Null(volta[1].validade);
            Assert.Equal(1m, volta[1].quant);
        }

        [Fact]
        public void Tabela_passa_a_csv_e_a_excel_e_volta()
        {
            var pasta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            var dt = new DataTable();
            dt.Columns.Add("artigo");
            dt.Columns.Add("quant");
            dt.Rows.Add("A1", "3");
            dt.Rows.Add("A2", "12");

            dt.dataTableToCSV(Path.Combine(pasta, "artigos.csv"));
            // The CSV is read back with ";" as separator and the first line taken as headers. The
            // values arrive as text until convertColumnType changes the column to int.
            var csv = DataHelper.csvToDataTable(Path.Combine(pasta, "artigos.csv"), ";", true);
            csv.convertColumnType("quant", typeof(int));
            // The Excel file is written to a path without an extension but read from
            // "artigos.xlsx". The test expects the writer to append that extension.
            dt.dataTableToExcel(Path.Combine(pasta, "artigos"));
            var excel = DataHelper.excelToDataTable(Path.Combine(pasta, "artigos.xlsx"), true);

            Assert.Equal(12, csv.Rows[1]["quant"]);
            Assert.Equal("A2", excel.Rows[1]["artigo"]);
            // The Excel reader returns "12" as a string, while the converted CSV column returns
            // the integer 12.
            Assert.Equal("12", excel.Rows[1]["quant"]);
        }
    }
}
