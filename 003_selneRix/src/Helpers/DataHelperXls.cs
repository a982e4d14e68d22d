using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using ExcelDataReader;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using symeNex.Helpers;

namespace selneRix.Helpers
{
    public static partial class DataHelper
    {
        public enum ExcelVersion { XLSX, XLS };

        /// <summary>
        ///     Transform a datatable to excel file
        /// </summary>
        /// <param name="dt_">Datatable with data to transform</param>
        /// <param name="excelFilePath_">Target excel file</param>
        /// <param name="excelVersion_">File excel version </param>
        public static void dataTableToExcel(this System.Data.DataTable dt_, string excelFilePath_, DataHelper.ExcelVersion excelVersion_ = DataHelper.ExcelVersion.XLSX)
        {
            // The extension is always replaced to match excelVersion_, whatever the caller passed.
            if (excelVersion_ == DataHelper.ExcelVersion.XLSX)
                excelFilePath_ = Path.ChangeExtension(excelFilePath_, ".xlsx");
            else if (excelVersion_ == DataHelper.ExcelVersion.XLS)
                excelFilePath_ = Path.ChangeExtension(excelFilePath_, ".xls");
            else
            {
                throw new Exception("O formato do ficheiro excel não é suportado.");
            }

            // The file goes to the path GetUniqueFileName returns, and that path is not handed
            // back to the caller.
            excelFilePath_ = FileHelper.GetUniqueFileName(excelFilePath_, false).FullName;
            // The whole workbook is built in memory before the target file is opened.
            MemoryStream ms = dataTableToExcelMemoryStream(dt_, excelVersion_);
            // FileMode.Create truncates a file that already exists at that path.
            FileStream fs = new FileStream(excelFilePath_, FileMode.Create);
            ms.WriteTo(fs);
            fs.Close();
        }

        /// <summary>
        /// Transform a Excel file to csv or txt
        /// </summary>
        /// <param name="inputXlsxFile"></param>
        /// <param name="outputTxtFile"></param>
        /// <param name="columnSep"></param>
        public static void excelToCsv(string inputXlsxFile, string outputTxtFile = null, string columnSep = ";")
        {
            try
            {
                // A null or empty output path falls back to the input path and reaches
                // dataTableToCsv unchanged.
                if (outputTxtFile == null || string.IsNullOrEmpty(outputTxtFile))
                    outputTxtFile = inputXlsxFile;
                // Read without a header row, so the first sheet row is written as data.
                System.Data.DataTable dt1 = excelToDataTable(inputXlsxFile, false);
                dataTableToCsv(dt1, outputTxtFile, columnSep);
            }
            catch (Exception) { throw; }

        }

        /// <summary>
        /// Transform a Excel file to datatable
        /// </summary>
        /// <param name="excelFilePath_"></param>
        /// <param name="isFirstRowColumnNames_">Caso a TRUE a primeira linha do excel é utilizada na criação dos nomes de coluna do datatable. Caso a FALSE os nomes das colunas são no formato: Col1, Col2, ... n</param>
        /// <param name="sheetNumber_">Número da worksheet a processar (default = 0, primeira worksheet)</param>
        public static System.Data.DataTable excelToDataTable(string excelFilePath_, bool isFirstRowColumnNames_, int sheetNumber_ = 0, int startReadLine = -1)
        {
            using (FileStream stream = File.Open(excelFilePath_, FileMode.Open, FileAccess.Read))
            {
                using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
                {
                    ExcelDataSetConfiguration configuration = new ExcelDataSetConfiguration()
                    {
                        ConfigureDataTable = (tableReader) => new ExcelDataTableConfiguration()
                        {
                            EmptyColumnNamePrefix = "Col",
                            UseHeaderRow = isFirstRowColumnNames_,
                            FilterRow = (rowReader) =>
                            {
                                // Depth is the zero-based row index, so the default -1 keeps every
                                // row, and startReadLine 2 drops rows 0, 1 and 2.
                                return rowReader.Depth > startReadLine;
                            }                        
                        }
                    };
                    System.Data.DataSet result = reader.AsDataSet(configuration);
                    // A sheet number beyond the workbook's sheets throws.
                    return result.Tables[sheetNumber_];
                }
            }
        }

        /// <summary>
        /// Transform a Excel file to datatable
        /// </summary>
        /// <param name="excelFilePath_"></param>
        /// <param name="isFirstRowColumnNames_">Caso a TRUE a primeira linha do excel é utilizada na criação dos nomes de coluna do datatable. Caso a FALSE os nomes das colunas são no formato: Col1, Col2, ... n</param>
        /// <param name="excelSheetName_">Nome da Folha Excel a processar</param>
        public static System.Data.DataTable excelToDataTable(string excelFilePath_, bool isFirstRowColumnNames_, string excelSheetName_, int startReadLine = -1)
        {
            using (FileStream stream = File.Open(excelFilePath_, FileMode.Open, FileAccess.Read))
            {
                using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
                {
                    ExcelDataSetConfiguration configuration = new ExcelDataSetConfiguration()
                    {
                        ConfigureDataTable = (tableReader) => new ExcelDataTableConfiguration()
                        {
                            EmptyColumnNamePrefix = "Col",
                            UseHeaderRow = isFirstRowColumnNames_,
                            FilterRow = (rowReader) =>
                            {
                                return rowReader.Depth > startReadLine;
                            }
                        }
                    };
                    System.Data.DataSet result = reader.AsDataSet(configuration);
                    // An unknown sheet name gives null rather than an exception.
                    return result.Tables[excelSheetName_];
                }
            }
        }

        /// <summary>
        /// Transform a Excel file to dataset
        /// </summary>
        /// <param name="excelFilePath_"></param>
        /// <returns></returns>
        public static DataSet excelToDataSet(string excelFilePath_)
        {
            using (FileStream stream = File.Open(excelFilePath_, FileMode.Open, FileAccess.Read))
            {
                using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
                {
                    ExcelDataSetConfiguration configuration = new ExcelDataSetConfiguration()
                    {
                        ConfigureDataTable = (tableReader) => new ExcelDataTableConfiguration()
                        {
                            EmptyColumnNamePrefix = "Col"
                        }
                    };
                    // Every sheet becomes a table, and no header row is used, so unnamed columns
                    // get the Col prefix.
                    return reader.AsDataSet(configuration);
                }
            }
        }

        /// <summary>
        /// Convert a text file(csv) to excel file
        /// </summary>
        /// <param name="inputTxtFile"></param>
        /// <param name="outputXlsxFile"></param>
        /// <param name="columnSep"></param>
        /// <param name="culture_">Culture a utilizar para formatar os campos. Caso null utiliza a cultura em utilização no sistema</param>
        public static void csvToExcel(string inputTxtFile, string outputXlsxFile = null, string columnSep = ";", System.Globalization.CultureInfo culture_ = null)
        {
            try
            {
                // A null or blank file name falls back to the input file path.
                if (string.IsNullOrWhiteSpace(Path.GetFileNameWithoutExtension(outputXlsxFile)))
                    outputXlsxFile = inputTxtFile;

                outputXlsxFile = Path.Combine(Path.GetDirectoryName(outputXlsxFile), Path.GetFileNameWithoutExtension(outputXlsxFile) + ".xls");

                // The first text line supplies the column names.
                dataTableToExcel(csvToDataTable(inputTxtFile, columnSep, true, culture_), outputXlsxFile, ExcelVersion.XLSX);
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Converte texto para datatable
        /// </summary>
        /// <param name="inputTxtFile_"></param>
        /// <param name="columnSep_"></param>
        /// <param name="firstRowColumnNames_">Caso a TRUE a primeira linha do texto é utilizada na criação dos nomes de coluna do datatable. Caso a FALSE os nomes das colunas são no formato: F0, F1, ... n</param>
        /// <param name="culture_">Culture a utilizar para formatar os campos. Caso null utiliza a cultura em utilização no sistema</param>
        public static System.Data.DataTable csvToDataTable(string inputTxtFile_, string columnSep_ = ";", bool firstRowColumnNames_ = false, System.Globalization.CultureInfo culture_ = null)
        {
            try
            {
                if (!File.Exists(inputTxtFile_)) { throw new Exception("Ficheiro de texto inexistente."); }
                if (culture_ == null) { culture_ = System.Globalization.CultureInfo.CurrentCulture; }

                System.Data.DataTable dt2 = new System.Data.DataTable("tempDT");
                DataRow dr = null;
                int _f = 0;
                string[] fields = null;
                StreamReader myreader = File.OpenText(inputTxtFile_);
                while (myreader.Peek() != -1)
                {
                    // The separator must be exactly one character or Convert.ToChar throws. Quoted
                    // fields are not recognised, so a separator inside a value splits it.
                    fields = myreader.ReadLine().Split(Convert.ToChar(columnSep_));
                    // The first line fixes the column count: a later line with more fields throws
                    // on the extra index, and one with fewer leaves the remaining cells as DBNull.
                    if (_f == 0)
                    {
                        // ---------> criar as colunas da tabela
                        for (int i = 0; i <= fields.Length - 1; i++)
                        {
                            if (firstRowColumnNames_)
                                dt2.Columns.Add(fields[i].ToString(culture_), typeof(string));
                            else
                                dt2.Columns.Add("F" + i.ToString(), typeof(string));
                        }
                    }
                    // With header names the first line only creates columns and is not added as
                    // data.
                    if (_f > 0 || !firstRowColumnNames_)
                    {
                        // ---------> inserir dados na tabela
                        dr = dt2.NewRow();
                        for (int i = 0; i <= fields.Length - 1; i++)
                        {
                            // Fields that GlobalHelper.isNumeric accepts pass through a decimal
                            // and are re-formatted with culture_; other text is stored as read.
                            if (GlobalHelper.isNumeric(fields[i]))
                                dr[i] = GlobalHelper.toString(GlobalHelper.toDecimal(fields[i]), culture_);
                            else
                                dr[i] = fields[i].ToString(culture_);
                        }
                        dt2.Rows.Add(dr);
                    }
                    _f += 1;
                }
                myreader.Close();
                return dt2;
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Retorna uma linha csv em forma de array
        /// </summary>
        /// <param name="csvLine_">Linha para separar as colunas</param>
        /// <param name="columnSep_">Separador de colunas</param>
        public static List<string> csvToList(this string csvLine_, char columnSep_ = ';')
        {
            // An empty line yields a single empty entry, and there is no quote handling.
            return new List<string>(csvLine_.Split(columnSep_));
        }

        /// <summary>
        ///     Converter um objecto datatable em memorystream
        /// </summary>
        /// <param name="inputDT_"></param>
        private static MemoryStream dataTableToExcelMemoryStream(System.Data.DataTable inputDT_, ExcelVersion excelVersion_)
        {
            MemoryStream responseData = new MemoryStream();
            using (MemoryStream responseTemp = new MemoryStream())
            {
                IWorkbook workbook;
                if (excelVersion_ == ExcelVersion.XLSX)
                {
                    workbook = new NPOI.XSSF.UserModel.XSSFWorkbook();
                }
                else if (excelVersion_ == ExcelVersion.XLS)
                {
                    workbook = new NPOI.HSSF.UserModel.HSSFWorkbook();
                }
                else
                {
                    throw new Exception("O formato do ficheiro excel não é suportado.");
                }
                ISheet Sheet1 = workbook.CreateSheet();
                IRow headerRow = Sheet1.CreateRow(0);

                // handling header.
                foreach (System.Data.DataColumn column in inputDT_.Columns)
                    headerRow.CreateCell(column.Ordinal).SetCellValue(column.Caption);

                // handling value.
                int rowIndex = 1;
                foreach (System.Data.DataRow row in inputDT_.Rows)
                {
                    IRow dataRow = Sheet1.CreateRow(rowIndex);

                    foreach (System.Data.DataColumn column in inputDT_.Columns)
                        dataRow.CreateCell(column.Ordinal).SetCellValue(row[column].ToString());

                    rowIndex += 1;
                }

                // Write targets a scratch stream. ToArray still works after a MemoryStream is
                // closed, and the returned copy does not depend on what Write does to its target.
                workbook.Write(responseTemp);
                var bytes1 = responseTemp.ToArray();
                responseData.Write(bytes1, 0, bytes1.Length);
                responseData.Flush();
                // Rewound so the caller reads from the start; the caller owns and disposes the
                // returned stream.
                responseData.Position = 0;
            }
            return responseData;
        }

        /// <summary>
        /// Release the com interop from the memory
        /// </summary>
        /// <param name="obj"></param>
        private static void releaseObject(object obj)
        {
            try
            {
                // ReleaseComObject throws for an object that is not a COM wrapper; the exception
                // is rethrown after the forced collection.
                Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch (Exception)
            {
                obj = null;
                throw;
            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// Cleart the contents of a given directory
        /// </summary>
        /// <param name="directory"></param>
        /// <param name="deleteDir"></param>
        private static void clearDirectoryContents(string directory, bool deleteDir = false)
        {
            // Unless deleteDir is set, the directory exists and is empty afterwards, because a
            // missing one is created. A missing directory with deleteDir set stays missing.
            DirectoryInfo dir = new DirectoryInfo(directory);
            if (dir.Exists == true)
            {
                if (deleteDir == true)
                {
                    //Clear the dir, then delete it
                    dir.Delete(true);
                }
                else
                {
                    //Just clear the dir, but don't delete it
                    foreach (FileInfo fi in dir.GetFiles())
                    {
                        // Files are removed one by one, since only subdirectories are deleted
                        // recursively here.
                        fi.Delete();
                    }
                    foreach (DirectoryInfo di in dir.GetDirectories())
                    {
                        di.Delete(true);
                    }
                }
                return;
            }
            else
            {
                if (deleteDir == false)
                {
                    //Create the directory, since it did not exist
                    dir.Create();
                }
            }
            return;
        }
    }

}
