using System;
using System.Drawing.Printing;

namespace daldeVik.Helpers
{
    public static class PrinterHelper
    {
        /// <summary>
        /// Faz aparecer a tela que permite selecionar a impressora e para a confirmação de impressão
        /// </summary>
        public static PrinterSettings SelectPrinter()
        {
            var p = new System.Windows.Forms.PrintDialog();

            // Returns null when the dialog is cancelled, so callers must handle no printer.
            if (p.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return p.PrinterSettings;
            }
            return null;
        }

        /// <summary>
        /// Obtém o indicador que dá as definições de impressão
        /// </summary>
        /// <param name="printerName_">nome da impressora a usar</param>
        public static PrinterSettings GetPrinter(string printerName_)
        {
            PrinterSettings printDoc = new PrinterSettings();
            // A blank name keeps the system default printer.
            if (!string.IsNullOrWhiteSpace(printerName_))
                printDoc.PrinterName = printerName_;

            // Throws instead of returning settings for a printer that cannot be used.
            if (!printDoc.IsValid)
            {
                throw new Exception("A impressora selecionada não existe ou não está online.");
            }

            // Every printer returned here is forced to A4 with zero margins.
            printDoc.DefaultPageSettings.PaperSize.RawKind = (int)PaperKind.A4;
            printDoc.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 0);

            return printDoc;
        }
    }
}
