// Stand-in for Telerik Reporting's report processor (Telerik.Reporting.Processing): binds each report item to the report's
// DataSource and parameters, lays the values out as text lines on the report's pages, and writes them as a minimal PDF
// (RenderReport "PDF") or prints them through System.Drawing.Printing with the PrinterSettings it is given (PrintReport).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Telerik.Reporting.Processing
{
    public class RenderingResult
    {
        public string DocumentName { get; set; }
        public string Extension { get; set; }
        public byte[] DocumentBytes { get; set; }
    }

    public class ReportProcessor
    {
        const double LineMm = 4, FontPt = 9;

        public PrintController PrintController { get; set; }

        public RenderingResult RenderReport(string format, ReportSource reportSource, Hashtable deviceInfo)
        {
            // Only PDF is rendered here, as a minimal text-only document, and deviceInfo is
            // ignored; Telerik's RenderReport also renders other formats such as XLSX, DOCX and
            // CSV and takes rendering settings from deviceInfo.
            if (!string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException(format);
            // Only an InstanceReportSource is accepted, so any other source fails this cast,
            // whereas Telerik also resolves type, URI and XML report sources.
            var report = ((InstanceReportSource)reportSource).ReportDocument;
            return new RenderingResult { DocumentName = report.Name ?? report.GetType().Name, Extension = "pdf", DocumentBytes = Pdf(report.PageSettings, Layout(report)) };
        }

        public void PrintReport(ReportSource reportSource, PrinterSettings printerSettings)
        {
            var pages = Layout(((InstanceReportSource)reportSource).ReportDocument);
            using (var doc = new PrintDocument())
            using (var font = new Font("Arial", (float)FontPt, GraphicsUnit.Point))
            {
                if (printerSettings != null)
                {
                    doc.PrinterSettings = printerSettings;
                    doc.DefaultPageSettings = printerSettings.DefaultPageSettings;
                }
                if (PrintController != null)
                    doc.PrintController = PrintController;
                int page = 0;
                doc.PrintPage += (s, e) =>
                {
                    foreach (var l in pages[page]) // printer page units: 1/100 in
                        e.Graphics.DrawString(l.Text, font, Brushes.Black, (float)(l.X / 0.254), (float)(l.Y / 0.254));
                    e.HasMorePages = ++page < pages.Count;
                };
                doc.Print();
            }
        }

        class Line { public double X, Y; public string Text; }

        /// <summary>Pages of text lines (positions in mm from the page's top left). Detail sections fill each column top-down, then the next column, then the next page.</summary>
        static List<List<Line>> Layout(Report report)
        {
            var ps = report.PageSettings;
            double top = ps.Margins.Top.Value, left = ps.Margins.Left.Value;
            double height = ps.PaperSize.Height.Value - top - ps.Margins.Bottom.Value;
            double width = (ps.PaperSize.Width.Value - left - ps.Margins.Right.Value) / ps.ColumnCount;
            var pages = new List<List<Line>> { new List<Line>() };
            int column = 0;
            double y = 0;
            Action next = () =>
            {
                y = 0;
                if (++column < ps.ColumnCount) return;
                column = 0;
                pages.Add(new List<Line>());
            };
            foreach (var record in Records(report.DataSource))
                foreach (DetailSection section in report.Items.OfType<DetailSection>())
                {
                    var texts = Texts(section, record, report).ToList();
                    double size = Math.Max(section.Height.Value, texts.Count * LineMm);
                    if (y > 0 && y + size > height + 0.01)
                        next();
                    double start = y;
                    foreach (var text in texts)
                    {
                        if (y > 0 && y + LineMm > height + 0.01)
                        {
                            next();
                            start = 0;
                        }
                        pages[pages.Count - 1].Add(new Line { X = left + column * width, Y = top + y, Text = text });
                        y += LineMm;
                    }
                    y = Math.Max(y, start + section.Height.Value);
                }
            return pages;
        }

        static IEnumerable<string> Texts(ReportItemBase container, object record, Report report)
        {
            foreach (var item in container.Items)
            {
                if (item is TextBox box)
                    yield return Text(box, record, report);
                else if (item is Table table)
                    foreach (var row in Records(table.DataSource))
                        yield return string.Join("  ", table.Items.OfType<TextBox>().Select(cell => Text(cell, row, report)));
                else
                    foreach (var text in Texts(item, record, report))
                        yield return text;
            }
        }

        static string Text(TextBox box, object record, Report report)
        {
            object value = box.Value;
            // Only dotted paths are read here: "=Parameters.Name" takes the parameter's value, and
            // any other first segment is skipped while the remaining segments walk the record.
            // Telerik's expression language also has functions, operators and aggregates, which
            // this stub does not evaluate.
            if (box.Value != null && box.Value.StartsWith("="))
            {
                var parts = box.Value.Substring(1).Split('.');
                if (parts[0] == "Parameters")
                    value = report.ReportParameters[parts[1]].Value;
                else
                {
                    value = record;
                    foreach (var name in parts.Skip(1))
                        value = Field(value, name);
                }
            }
            return value == null || value is DBNull ? "" : string.Format(CultureInfo.CurrentCulture, box.Format ?? "{0}", value);
        }

        static object Field(object record, string name)
        {
            if (record is DataRowView view)
                record = view.Row;
            if (record is DataRow row)
                return row.Table.Columns.Contains(name) ? row[name] : null;
            return record?.GetType().GetProperty(name)?.GetValue(record);
        }

        static IEnumerable<object> Records(object source)
        {
            if (source is DataTable table)
                return table.Rows.Cast<object>();
            if (source is IEnumerable list && !(source is string))
                return list.Cast<object>();
            return new[] { source };
        }

        static byte[] Pdf(PageSettings ps, List<List<Line>> pages)
        {
            Func<double, string> pt = mm => (mm * 72 / 25.4).ToString("0.##", CultureInfo.InvariantCulture);
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            foreach (var page in pages)
            {
                var content = new StringBuilder();
                foreach (var l in page.Where(l => l.Text.Length > 0))
                    content.Append("BT /F1 " + FontPt + " Tf " + pt(l.X) + " " + pt(ps.PaperSize.Height.Value - l.Y - LineMm * 0.8) + " Td ("
                        + l.Text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj ET\n");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + pt(ps.PaperSize.Width.Value) + " " + pt(ps.PaperSize.Height.Value)
                    + "] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objects.Count + 2) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "endstream");
            }
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            int xref = pdf.Length; // Latin-1: one byte a character
            pdf.Append("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append(offset.ToString("D10") + " 00000 n \n");
            pdf.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return Encoding.GetEncoding("iso-8859-1").GetBytes(pdf.ToString());
        }
    }
}
