/*
 * Builds a print job for 40x25 mm roll labels. It binds dataTable_ to the etiq_40x25_R report,
 * sets the Logo parameter from the first row's logo column through GlobalHelper.whenEmpty, and
 * pairs the report source with printer settings sized for one label. A null table throws with the
 * message, and an empty table fails when Rows[0] is read. The returned pair matches the
 * TelerikEngine.Print overload that takes a ReportSourceAndPrinterSettings.
 */
using System;
using System.Data;
using symeNex.Extensions;
using symeNex.Helpers;
using daldeVik.LabelFiles;
using daldeVik.Helpers;

namespace daldeVik
{
    public static partial class Etiquetas
    {
        /// <summary>
        /// Imprime etiquetas do tipo 40x25R na impressora dada
        /// </summary>
        /// <param name="dataTable_">dados das etiquetas</param>
        /// <param name="printerName_">nome da impressora a usar</param>
        public static ReportSourceAndPrinterSettings Etiq_40x25_R(DataTable dataTable_, string printerName_)
        {
            // Create the new report to print label 40x25R
            etiq_40x25_R etiq_40x25_R = new etiq_40x25_R();

            if (etiq_40x25_R == null)
                throw new Exception("Não foi possivel obter o report indicado.");

            // Fill the report
            #region Set Parameters and Data

            etiq_40x25_R.DataSource = (dataTable_ ?? throw new Exception("Não existe(m) artigo(s) para a parametração indicada."));

            // Set parameters
            etiq_40x25_R.ReportParameters["Logo"].Value = GlobalHelper.whenEmpty(dataTable_.Rows[0]["logo"].ToString(), null);

            #endregion

            var reportSourceAndPrinter = new ReportSourceAndPrinterSettings
            {
                InstanceReportSource = new Telerik.Reporting.InstanceReportSource { ReportDocument = etiq_40x25_R ?? throw new Exception("Listagem nula ou inválida.") }
            };

            // GetPrinter throws for an unknown or offline printer and sets A4 with zero margins.
            // The paper size is replaced below.
            var printer = PrinterHelper.GetPrinter(printerName_);

            if (!printer.IsValid)
            {
                throw new Exception("A impressora selecionada não existe ou não está online.");
            }

            printer.DefaultPageSettings.PaperSize.RawKind = (int)System.Drawing.Printing.PaperKind.Custom;
            printer.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 0);
            // Worked: 40 mm / 25.4 = 1.575 in, truncated to 157; 25 mm / 25.4 = 0.984 in,
            // truncated to 98.
            printer.DefaultPageSettings.PaperSize = new System.Drawing.Printing.PaperSize("Custom", 157, 98); // 40x25 mm em centésimas de polegada

            reportSourceAndPrinter.PrinterSettings = printer;
            return reportSourceAndPrinter;
        }
    }
}
