using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace daldeVik.LabelFiles
{
    /// <summary>
    /// Folha de etiquetas de artigo (artigo, designação, código de barras, preço), em colunas x linhas por página;
    /// parâmetro [0] "Logo" com o ficheiro do logótipo
    /// </summary>
    public abstract class Etiqueta : Report
    {
        protected Etiqueta(int colunas_, int linhas_, double largura_ = 210, double altura_ = 297, double margem_ = 10, bool logo_ = true)
        {
            PageSettings.PaperSize = new SizeU(Unit.Mm(largura_), Unit.Mm(altura_));
            PageSettings.Margins = new MarginsU { Top = Unit.Mm(margem_), Bottom = Unit.Mm(margem_), Left = Unit.Mm(margem_), Right = Unit.Mm(margem_) };
            PageSettings.ColumnCount = colunas_;

            if (logo_)
                ReportParameters.Add(new ReportParameter { Name = "Logo" });

            Items.Add(new DetailSection
            {
                Name = "detail",
                Height = Unit.Mm((altura_ - 2 * margem_) / linhas_),
                Items =
                {
                    new TextBox { Value = "=Fields.artigo" },
                    new TextBox { Value = "=Fields.desig1" },
                    new TextBox { Value = "=Fields.barras" },
                    new TextBox { Value = "=Fields.pv1", Format = "{0:N2}" }
                }
            });
        }
    }
}
