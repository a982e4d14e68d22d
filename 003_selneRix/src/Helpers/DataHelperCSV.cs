using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using symeNex.Helpers;

namespace selneRix.Helpers
{
    public static partial class DataHelper
    {
        /// <summary>
        /// Convert datatable to txt file with specified separator
        /// </summary>
        /// <param name="inDataTable"></param>
        /// <param name="fileName"></param>
        /// <param name="inIncludeHeaders">caso passado a falso os cabeçalhos de colunas não são inseridos no ficheiro de saida</param>
        /// <param name="separator"></param>
        public static void dataTableToCSV(this System.Data.DataTable inDataTable, string fileName, bool inIncludeHeaders = true, string separator = ";")
        {
            // Overwrites any existing file and writes the text as UTF-8 without a byte order mark.
            System.IO.File.WriteAllText(fileName, inDataTable.dataTableToCSV(inIncludeHeaders, separator));
        }

        /// <summary>
        ///     Converter datatable to csv and return content
        /// </summary>
        /// <param name="inDataTable"></param>
        /// <param name="inIncludeHeaders"></param>
        /// <param name="separator"></param>
        public static string dataTableToCSV(this System.Data.DataTable inDataTable, bool inIncludeHeaders = true, string separator = ";")
        {
            StringBuilder csvString = new StringBuilder();
            IEnumerable<string> columnNames = inDataTable.Columns.Cast<DataColumn>().Select(column => column.ColumnName);
            if (inIncludeHeaders)
            {
                csvString.AppendLine(string.Join(separator, columnNames));
            }

            foreach (DataRow dataRow in inDataTable.Rows)
            {
                // Values are trimmed and passed through WrapInQuotesIfContains with the separator,
                // and DBNull becomes an empty field. Header names are written as they are.
                IEnumerable<string> fields = dataRow.ItemArray.Select(field => field.ToString().Trim().WrapInQuotesIfContains(separator));
                csvString.AppendLine(string.Join(separator, fields));
            }

            return csvString.ToString();
        }

        /// <summary>
        /// Convert datatable to txt file with specified separator
        /// </summary>
        /// <param name="inputDt"></param>
        /// <param name="outputCsvFile"></param>
        /// <param name="columnSep"></param>
        public static void dataTableToCsv(this System.Data.DataTable inputDt, string outputCsvFile, string columnSep = ";")
        {
            try
            {
                if (outputCsvFile == null || string.IsNullOrEmpty(outputCsvFile))
                    throw new Exception("Tem que indicar o nome do ficheiro de saida.");

                // The extension is always replaced with ".txt", e.g. "dados.csv" becomes
                // "dados.txt".
                outputCsvFile = Path.Combine(Path.GetDirectoryName(outputCsvFile), Path.GetFileNameWithoutExtension(outputCsvFile) + ".txt");

                StreamWriter file = new StreamWriter(outputCsvFile);

                for (int i = 0; i < inputDt.Rows.Count; i++)
                {
                    string line = "";
                    for (int j = 0; j < inputDt.Columns.Count; j++)
                    {
                        // No header row is written. A separator inside a value becomes ",", and
                        // every field, the last included, is followed by the separator: values 1
                        // and "a;b" give "1;a,b;".
                        line = line + inputDt.Rows[i][j].ToString().TrimEnd().Replace(columnSep, ",") + columnSep;
                    }

                    // Rows whose fields are all empty after trimming are skipped.
                    if (!(line.Replace(columnSep, "").Length == 0))
                        file.WriteLine(line);
                }

                file.Flush();
                file.Close();
            }
            catch (Exception) { throw; }
        }
    }
}
