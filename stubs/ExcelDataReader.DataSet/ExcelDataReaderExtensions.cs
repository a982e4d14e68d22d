// Stand-in for the NuGet package ExcelDataReader.DataSet (not served here): the members that selneRix's
// DataHelperXls calls, reading every sheet of the served ExcelDataReader into a DataSet.
using System;
using System.Data;

namespace ExcelDataReader
{
    /// <summary>
    /// Builds one DataTable per sheet, naming columns from the first kept row when UseHeaderRow is
    /// set. Every column is typed object here, whereas the library by default types columns from
    /// their data (UseColumnDataType).
    /// </summary>
    public class ExcelDataSetConfiguration
    {
        public Func<IExcelDataReader, ExcelDataTableConfiguration> ConfigureDataTable { get; set; }
    }

    public class ExcelDataTableConfiguration
    {
        public string EmptyColumnNamePrefix { get; set; } = "Column";
        public bool UseHeaderRow { get; set; }
        public Func<IExcelDataReader, bool> FilterRow { get; set; }
    }

    public static class ExcelDataReaderExtensions
    {
        public static DataSet AsDataSet(this IExcelDataReader self, ExcelDataSetConfiguration configuration = null)
        {
            var result = new DataSet();
            do
            {
                var config = configuration?.ConfigureDataTable?.Invoke(self) ?? new ExcelDataTableConfiguration();
                var table = new DataTable(self.Name);
                bool header = config.UseHeaderRow;
                while (self.Read())
                {
                    if (config.FilterRow != null && !config.FilterRow(self)) continue;
                    for (int i = table.Columns.Count; i < self.FieldCount; i++)
                    {
                        string name = header ? Convert.ToString(self.GetValue(i)) : null;
                        table.Columns.Add(string.IsNullOrEmpty(name) || table.Columns.Contains(name) ? config.EmptyColumnNamePrefix + (i + 1) : name, typeof(object));
                    }
                    if (header) { header = false; continue; }
                    var row = table.NewRow();
                    for (int i = 0; i < self.FieldCount; i++) row[i] = self.GetValue(i) ?? DBNull.Value;
                    table.Rows.Add(row);
                }
                result.Tables.Add(table);
            } while (self.NextResult());
            return result;
        }
    }
}
