/*
 * Sends Telerik InstanceReportSource objects to a printer or to a PDF file. The Print overloads
 * take the source as object and do nothing when it is not an InstanceReportSource. Each builds a
 * ReportProcessor with a StandardPrintController and passes it printer settings, which come from a
 * ReportSourceAndPrinterSettings pair, from a printer name resolved by PrinterHelper, or from the
 * print dialog. PrintPreview and the dialog-driven exportToPDF both end in the exportToPDF
 * overload that renders the PDF and writes its bytes to a file.
 */
using System;
using Telerik.Reporting.Processing;
using Telerik.Reporting;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace daldeVik
{
    public static class TelerikEngine
    {
        /// <summary>
        /// Imprime o artigo dado
        /// </summary>
        /// <param name="reportAndPrint_"></param>
        public static void Print(ReportSourceAndPrinterSettings reportAndPrint_)
        {
            ReportProcessor reportProcessor = new ReportProcessor();
            // StandardPrintController prints without the progress dialog that the default
            // controller shows.
            reportProcessor.PrintController = new StandardPrintController();

            // A null reportAndPrint_ throws here, while a source of another type is skipped
            // without an error.
            InstanceReportSource source2print = reportAndPrint_.InstanceReportSource as InstanceReportSource;

            if (source2print != null)
            {
                reportProcessor.PrintReport(source2print, reportAndPrint_.PrinterSettings);
            }
        }

        /// <summary>
        /// Imprime o artigo dado
        /// </summary>
        /// <param name="instanceReportSource_"></param>
        /// <param name="printerName_"></param>
        public static void Print(object instanceReportSource_, string printerName_ = null)
        {
            ReportProcessor reportProcessor = new ReportProcessor();
            reportProcessor.PrintController = new StandardPrintController();

            InstanceReportSource source2print = instanceReportSource_ as InstanceReportSource;

            if (source2print != null)
            {
                // A blank name opens the print dialog, and its settings go to the PrinterSettings
                // overload, which prints nothing when the dialog is cancelled and SelectPrinter
                // returns null. A named printer goes through GetPrinter, which throws for an
                // invalid printer and forces A4 with zero margins.
                if (string.IsNullOrWhiteSpace(printerName_))
                    Print(source2print, daldeVik.Helpers.PrinterHelper.SelectPrinter());
                else
                    reportProcessor.PrintReport(source2print, daldeVik.Helpers.PrinterHelper.GetPrinter(printerName_));
            }
        }

        /// <summary>
        /// Imprime o artigo dado
        /// </summary>
        /// <param name="instanceReportSource_"></param>
        /// <param name="printerSettings_"></param>
        public static void Print(object instanceReportSource_, PrinterSettings printerSettings_)
        {
            ReportProcessor reportProcessor = new ReportProcessor();
            reportProcessor.PrintController = new StandardPrintController();

            InstanceReportSource source2print = instanceReportSource_ as InstanceReportSource;

            // Both the source and the settings are required. If either is missing, nothing is
            // printed and no error is raised.
            if (source2print != null && printerSettings_ != null)
                reportProcessor.PrintReport(source2print, printerSettings_);
        }

        /// <summary>
        /// Imprime o artigo dado com preview
        /// </summary>
        /// <param name="instanceReportSource_"></param>
        public static void PrintPreview(object instanceReportSource_)
        {
            ReportProcessor reportProcessor = new ReportProcessor();
            reportProcessor.PrintController = new StandardPrintController();

            InstanceReportSource source2print = instanceReportSource_ as InstanceReportSource;

            if (source2print != null)
            {
                // A new GUID for each call keeps preview files from overwriting one another. The
                // file is left in the temp folder after it is opened.
                var preview = new FileInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf"));
                exportToPDF(source2print, preview);
                // Starting a file path hands the PDF to the application the shell has registered
                // for .pdf files.
                System.Diagnostics.Process.Start(preview.FullName);
            }
        }

        public static void exportToPDF(object instanceReportSource_)
        {
            // An open dialog serves as the save prompt, and CheckFileExists = false lets the user
            // type a new name.
            OpenFileDialog saveFileDialog = new OpenFileDialog
            {
                Title = "Escolha o nome e localização para ficheiro exportado",
                Multiselect = false,
                Filter = "PDF|*.pdf",
                ValidateNames = true,
                CheckFileExists = false
            };

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The path is rebuilt from the chosen folder and SafeFileName, which is the name
                // without its folder.
                var fullFileName = Path.Combine(Path.GetDirectoryName(saveFileDialog.FileName), saveFileDialog.SafeFileName);
                exportToPDF(instanceReportSource_, new FileInfo(fullFileName));
            }
        }
            /// <summary>
            /// Exporta o report dado para um ficheiro PDF
            /// </summary>
            /// <param name="instanceReportSource_"></param>
            /// <param name="outputFileName_"></param>
            public static void exportToPDF(object instanceReportSource_, FileInfo outputFileName_)
        {
            InstanceReportSource source2print = instanceReportSource_ as InstanceReportSource;

            if (source2print != null)
            {
                // Renders the report in memory with no device info. The result carries the bytes
                // together with a document name and extension.
                var result = new ReportProcessor().RenderReport("PDF", source2print, null);
                // With a blank target path, the file goes to the Desktop, named from the rendered
                // DocumentName and Extension.
                if (string.IsNullOrWhiteSpace(outputFileName_.FullName))
                {
                    var fileName = result.DocumentName + "." + result.Extension;
                    outputFileName_ = new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), fileName));
                }

                // FileMode.Create overwrites any existing file of the same name.
                using (FileStream fs = new FileStream(outputFileName_.FullName, FileMode.Create))
                {
                    fs.Write(result.DocumentBytes, 0, result.DocumentBytes.Length);
                }
            }
        }
    }
}
