using System;
using System.Data;
using symeNex.Extensions;
using symeNex.Helpers;
using daldeVik.LabelFiles;

namespace daldeVik
{
    public static partial class Etiquetas
    {
        /// <summary>
        /// Imprime etiqueta por tamanho A4 
        /// </summary>
        public static object Etiq_2x1_A4(DataTable dt_, string logo_)
        {
            // Create the new report to print label
            etiq_2x1_A4 report2print = new etiq_2x1_A4 { DataSource = dt_ ?? throw new Exception("Não existe(m) artigo(s) para a parametração indicada.") };

            // Set parameters
            report2print.ReportParameters[0].Value = logo_;

            return new Telerik.Reporting.InstanceReportSource { ReportDocument = report2print ?? throw new Exception("Listagem nula ou inválida.") };
        }

        /// <summary>
        /// Imprime etiqueta por tamanho A4 
        /// </summary>
        public static object Etiq_2x2_A4(DataTable dt_, string logo_)
        {
            // Create the new report to print label
            etiq_2x2_A4 report2print = new etiq_2x2_A4 { DataSource = dt_ ?? throw new Exception("Não existe(m) artigo(s) para a parametração indicada.") };

            // Set parameters
            report2print.ReportParameters[0].Value = logo_;

            return new Telerik.Reporting.InstanceReportSource { ReportDocument = report2print ?? throw new Exception("Listagem nula ou inválida.") };
        }

        /// <summary>
        /// Imprime etiquetas por tamanho A4 L3X8
        /// </summary>
        /// <param name="dt_"></param>
        /// <param name="top_"></param>
        /// <param name="left_"></param>
        public static object Etiq_3x8_A4_1082E1(DataTable dt_, int top_ = 10, int left_ = 10)
        {
            // Create the new report to print label
            etiq_3x8_A4_1082E1 report2print = new etiq_3x8_A4_1082E1 { DataSource = dt_ ?? throw new Exception("Não existe(m) artigo(s) para a parametração indicada.") };

            // Set parameters
            if (top_ != 0)
            {
                // Bottom is derived from top_, so top and bottom always add up to 20 mm and the
                // printable height stays fixed. top_ = 7 gives Top 7 mm and Bottom 13 mm, moving
                // the labels up by 3 mm from the default.
                report2print.PageSettings.Margins.Bottom = Telerik.Reporting.Drawing.Unit.Mm(20 - top_);
                report2print.PageSettings.Margins.Top = Telerik.Reporting.Drawing.Unit.Mm(top_);
            }

            // Here 0 means keep the margins defined in the label class. The default of 10 still
            // overwrites them with 10 mm on each side.
            if (left_ != 0)
            {
                // Left and right always add up to 20 mm, so left_ = 12 gives Left 12 mm and Right
                // 8 mm.
                report2print.PageSettings.Margins.Right = Telerik.Reporting.Drawing.Unit.Mm(20 - left_);
                report2print.PageSettings.Margins.Left = Telerik.Reporting.Drawing.Unit.Mm(left_);
            }

            return new Telerik.Reporting.InstanceReportSource { ReportDocument = report2print ?? throw new Exception("Listagem nula ou inválida.") };
        }

        /// <summary>
        /// Imprime etiquetas do ficheiro indicado por tamanho A4 L4X8 
        /// </summary>
        public static object Etiq_4x8_A4(DataTable dt_, string logo_)
        {
            // Create the new report to print label
            etiq_4x8_A4 report2print = new etiq_4x8_A4 { DataSource = dt_ ?? throw new Exception("Não existe(m) artigo(s) para a parametração indicada.") };

            // Set parameters
            report2print.ReportParameters[0].Value = logo_;

            return new Telerik.Reporting.InstanceReportSource { ReportDocument = report2print ?? throw new Exception("Listagem nula ou inválida.") };
        }

        /// <summary>
        /// Imprime etiquetas por tamanho A4 L5X13  
        /// </summary>
        /// <param name="dt_"></param>
        /// <param name="logo_"></param>
        /// <param name="top_"></param>
        /// <param name="left_"></param>
        public static object Etiq_5x13_A4(DataTable dt_, string logo_, int top_ = 10, int left_ = 10)
        {
            // Create the new report to print label
            etiq_5x13_A4 report2print = new etiq_5x13_A4 { DataSource = dt_ ?? throw new Exception("Não existe(m) artigo(s) para a parametração indicada.") };

            // Set parameters
            report2print.ReportParameters[0].Value = logo_;

            // Unlike the 3x8 label, here 10 is the value that keeps the label class margins. A
            // value of 0 sets the top margin to 0 mm and the bottom to 20 mm.
            if (top_ != 10)
            {
                report2print.PageSettings.Margins.Bottom = Telerik.Reporting.Drawing.Unit.Mm(20 - top_);
                report2print.PageSettings.Margins.Top = Telerik.Reporting.Drawing.Unit.Mm(top_);
            }

            // Left and right also add up to 20 mm, so left_ = 14 gives Left 14 mm and Right 6 mm.
            if (left_ != 10)
            {
                report2print.PageSettings.Margins.Right = Telerik.Reporting.Drawing.Unit.Mm(20 - left_);
                report2print.PageSettings.Margins.Left = Telerik.Reporting.Drawing.Unit.Mm(left_);
            }

            return new Telerik.Reporting.InstanceReportSource { ReportDocument = report2print ?? throw new Exception("Listagem nula ou inválida.") };
        }
    }
}
