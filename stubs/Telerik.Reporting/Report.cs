// Stand-in for Telerik Reporting's report model (Telerik.Reporting.Report and its items, parameters, page settings and
// report sources): only the types and members that daldeVik's code and report classes use.
using System.Collections.Generic;
using System.Linq;
using Telerik.Reporting.Drawing;

namespace Telerik.Reporting
{
    public class ReportItemBase
    {
        public string Name { get; set; }
        public ReportItemCollection Items { get; } = new ReportItemCollection();
    }

    public class ReportItemCollection : List<ReportItemBase>
    {
        public ReportItemBase[] Find(string name, bool recursive)
        {
            var found = this.Where(i => i.Name == name);
            return (recursive ? found.Concat(this.SelectMany(i => i.Items.Find(name, true))) : found).ToArray();
        }
    }

    /// <summary>Repeated once per record of the report's DataSource; at least Height tall.</summary>
    public class DetailSection : ReportItemBase
    {
        public Unit Height { get; set; }
    }

    /// <summary>One line: Value is a text, "=Fields.a.b" or "=Parameters.p.Value"; Format as in string.Format.</summary>
    public class TextBox : ReportItemBase
    {
        public string Value { get; set; }
        public string Format { get; set; }
    }

    /// <summary>One line per record of its DataSource, with its TextBox items (the cells) side by side.</summary>
    public class Table : ReportItemBase
    {
        public object DataSource { get; set; }
    }

    public class Report : ReportItemBase
    {
        public object DataSource { get; set; }
        public ReportParameterCollection ReportParameters { get; } = new ReportParameterCollection();
        public PageSettings PageSettings { get; } = new PageSettings();
    }

    public class ReportParameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ReportParameterCollection : List<ReportParameter>
    {
        public ReportParameter this[string name] => this.First(p => p.Name == name);
    }

    public class PageSettings
    {
        public SizeU PaperSize { get; set; } = new SizeU(Unit.Mm(210), Unit.Mm(297));
        public MarginsU Margins { get; set; } = new MarginsU();
        public int ColumnCount { get; set; } = 1;
    }

    public abstract class ReportSource { }

    public class InstanceReportSource : ReportSource
    {
        public Report ReportDocument { get; set; }
    }
}

namespace Telerik.Reporting.Drawing
{
    /// <summary>A length, kept in millimetres.</summary>
    public struct Unit
    {
        public double Value { get; private set; }
        public static Unit Mm(double value) => new Unit { Value = value };
    }

    public class SizeU
    {
        public Unit Width { get; set; }
        public Unit Height { get; set; }
        public SizeU(Unit width, Unit height) { Width = width; Height = height; }
    }

    public class MarginsU
    {
        public Unit Top { get; set; }
        public Unit Bottom { get; set; }
        public Unit Left { get; set; }
        public Unit Right { get; set; }
    }
}

namespace Telerik.Reporting.Expressions
{
    /// <summary>Marks a static method as a function for report expressions.</summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class FunctionAttribute : System.Attribute
    {
        public bool IsVisible { get; set; } = true;
    }
}
