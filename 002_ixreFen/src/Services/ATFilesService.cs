/*
 * Builds the stock inventory data for the AT. GetCabecalho builds a StockHeader from a company tax
 * number and an end date. Stock lines come either from a DataTable or from a text file separated
 * by semicolons or tabs. CsvToXmlFile_AT wraps those lines and a caller-supplied header in a
 * StockFile and writes it as XML. DatatableToCsvString_AT and StockToIvtString_AT write six fields
 * in the order category, code, description, number code, quantity, unit, which is the positional
 * order CsvToXmlFile_AT reads after skipping its first line.
 */
using System;
using System.IO;
using System.Data;
using System.Xml.Serialization;
using System.Collections.Generic;

using symeNex.Models;
using symeNex.Helpers;
using symeNex.Dialogs;

using ixreFen.Tabelas;
using ixreFen.Models;
using ixreFen.ServiceReference;
using System.Text;
using System.Globalization;

namespace ixreFen.Services
{
    public static class ATFilesService
    {

        #region Stocks

		/// <summary>
		/// Obter um StockHeader
		/// </summary>
		/// <param name="_dataIvt"></param>
		/// <param name="nif_"></param>
		/// <returns></returns>
        public static StockHeader GetCabecalho(DateTime _dataIvt, string nif_, bool _noStock = false)
        {

			// The header is built before the tax number is checked, and FiscalYear is always the
			// year of _dataIvt.
			StockHeader stockHeader = new StockHeader()
            {
				EndDate = _dataIvt,
                FileVersion = "1_02",
				FiscalYear = GlobalHelper.toString(_dataIvt.Year),
				NoStock = _noStock
            };

			// Validar NIF
			if (!NIFHelper.NifIsValido(nif_))
				throw new Exception("A empresa terá que possuir um numero de contribuinte válido.");
			
			// This is reached only when NifIsValido accepts nif_; otherwise an exception is thrown
			// and no header is returned.
			stockHeader.TaxRegistrationNumber = nif_;
			
            return stockHeader;

        }

		/// <summary>
		/// Obter Lista de Stocks a partir de um datatable
		/// </summary>
		/// <param name="datatable_"></param>
		/// <returns></returns>
		public static List<Stock> ListStocks(DataTable datatable_)
		{
			List<Stock> ListStocks = new List<Stock>();

			// Each row must have the columns EtQt, ProductCategory, Artigo, Desig1, Barras and
			// Unimed; the quantity is formatted with the en-US culture here, unlike the pt-PT
			// culture used by the CSV methods.
			foreach (DataRow row in datatable_.Rows)
			{
				// Rows with zero or negative quantity are left out of the list, while
				// DatatableToCsvString_AT still writes them.
				if (GlobalHelper.toDecimal(row["EtQt"]) <= 0) continue;

				Stock stock = new Stock()
				{
					ProductCategory = GlobalHelper.toEnum(row["ProductCategory"], ProductCategory.M),
					ProductCode = GlobalHelper.toString(row["Artigo"]),
					ProductDescription = GlobalHelper.toString(row["Desig1"]),
					ProductNumberCode = GlobalHelper.toString(row["Barras"], GlobalHelper.toString(row["Artigo"])),
					ClosingStockQuantity = GlobalHelper.toString(row["EtQt"], new CultureInfo("en-US")),
					UnitOfMeasure = GlobalHelper.toString(row["Unimed"]),
				};
				
				ListStocks.Add(stock);
			}

			return ListStocks;

		}

		/// <summary>
		/// Converter um ficheiro csv em xml
		/// </summary>
		/// <param name="csvFile_"></param>
		/// <param name="xmlFileTo_"></param>
		/// <param name="stockHeader_">cabeçalho (obrigatório no ficheiro), ver GetCabecalho</param>
		public static void CsvToXmlFile_AT(string csvFile_, string xmlFileTo_, StockHeader stockHeader_)
        {

			if ( string.IsNullOrWhiteSpace(xmlFileTo_)) throw new Exception("O nome do ficheiro de destino é inválido.");

			var num_lines = File.ReadAllLines(csvFile_).Length;
			
			// Listas de Stocks (artigos e quantidades em stock)
			List<Stock> ListaStocks = null;

			using (StreamReader file = File.OpenText(csvFile_))
            {
				int line = 0;
                while (!file.EndOfStream)
                {
					line++;
					// On the next line double tabs become one separator before single tabs are
					// replaced, so "M\t\tA1" becomes "M;A1" and not "M;;A1"; a blank line is
					// skipped only after the counter has advanced.
					string lineString = file.ReadLine();

					// Separar valores da linha
					lineString = lineString.Replace("\t\t", ";").Replace("\t", ";");
					if (string.IsNullOrWhiteSpace(lineString)) continue;

					// Only the first line is checked for a known file type, and then it is skipped
					// as the header; if that first line is blank, line two is parsed as data
					// without the check.
					if(line <= 1 && FicheiroTextoHelper.GetFicheiroTipo(lineString) == symeNex.Enumerators.FicheiroTextoTipo.NA)
						throw new Exception("Tipo de ficheiro texto não suportado!");
					if (line <= 1) continue;

					string[] values = lineString.Split(';');
					if (values == null) continue;

					// Each data line needs at least six fields in order; the quantity is read as a
					// decimal and formatted again with en-US, and M is the fallback category
					// passed to toEnum.
					Stock stock = new Stock()
					{
						ClosingStockQuantity = GlobalHelper.toString(GlobalHelper.toDecimal(values[4]), new CultureInfo("en-US")),
						ProductCategory = GlobalHelper.toEnum(values[0], ProductCategory.M),
						ProductCode = GlobalHelper.toString(values[1]),
						ProductDescription = GlobalHelper.toString(values[2]),
						ProductNumberCode = GlobalHelper.toString(values[3]),
						UnitOfMeasure = GlobalHelper.toString(values[5]),
					};
					// The list is created on the first data line, so it stays null for a file with
					// only a header or blank lines.
					if (ListaStocks == null) ListaStocks = new List<Stock>();
					ListaStocks.Add(stock);
				}
				
				StockFile stockFile = new StockFile() { StockHeader = stockHeader_ };
				// With no data lines, no XML file is written and no exception is raised.
				if (ListaStocks != null)
                {
					stockFile.Stock = ListaStocks.ToArray();
					XmlHelper.SerializeToXmlFile(stockFile, xmlFileTo_);
				}
					


			}
        }

		/// <summary>
		/// Obter string de um datatable em formato .csv para o AT
		/// </summary>
		/// <param name="datatable"></param>
		/// <returns></returns>
		public static string DatatableToCsvString_AT(DataTable datatable)
        {

			StringBuilder sb = new StringBuilder();

			// The column order matches what CsvToXmlFile_AT reads by position.
			sb.AppendLine("ProductCategory;ProductCode;ProductDescription;ProductNumberCode;ClosingStockQuantity;UnitOfMeasure");

			foreach (DataRow row in datatable.Rows)
			{
				// Every row is written, including zero or negative quantities, and the quantity is
				// formatted with the pt-PT culture.
				string stringVal = GlobalHelper.toString(row["ProductCategory"]);
				stringVal += ";" + GlobalHelper.toString(row["Artigo"]);
				stringVal += ";" + GlobalHelper.toString(row["Desig1"]);
				stringVal += ";" + GlobalHelper.toString(row["Barras"], GlobalHelper.toString(row["Artigo"]));
				stringVal += ";" + GlobalHelper.toString(row["EtQt"], new CultureInfo("pt-PT"));
				stringVal += ";" + GlobalHelper.toString(row["Unimed"]);

				sb.AppendLine(stringVal);
			}

			return sb.ToString();

		}

		/// <summary>
		/// Obter string de um stock em formato .csv para o AT
		/// </summary>
		/// <param name="stock_"></param>
		/// <returns></returns>
		public static string StockToIvtString_AT(Stock stock_)
		{
			// A null stock gives null, not an empty line; ClosingStockQuantity, already a string,
			// goes through toString again with pt-PT.
			if (stock_ == null) return null;

			return string.Format(
				"{0};{1};{2};{3};{4};{5}",
				stock_.ProductCategory, stock_.ProductCode, stock_.ProductDescription,
				stock_.ProductNumberCode, GlobalHelper.toString(stock_.ClosingStockQuantity, new CultureInfo("pt-PT")),
				stock_.UnitOfMeasure
				);
		}
		
		#endregion

	}
}
