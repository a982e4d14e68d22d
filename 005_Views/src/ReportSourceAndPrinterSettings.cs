using Telerik.Reporting;
using System.Drawing.Printing;

namespace daldeVik
{
    /// <summary>
    /// Define o objecto que contém a InstanceReportSource e o PrinterSettings a ser usado
    /// </summary>
    public class ReportSourceAndPrinterSettings
    {
        /// <summary>
        /// Typed as object. TelerikEngine casts it to InstanceReportSource and prints nothing for
        /// any other type.
        /// </summary>
        public object InstanceReportSource { get; set; }
        public PrinterSettings PrinterSettings { get; set; }

        public ReportSourceAndPrinterSettings() { }

        public ReportSourceAndPrinterSettings(object instanceReportSource_, PrinterSettings printerSettings_ = null)
        {
            InstanceReportSource = instanceReportSource_;
            PrinterSettings = printerSettings_;
        }
    }
}
