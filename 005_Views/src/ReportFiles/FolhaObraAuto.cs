/*
 * Builds the A4 work sheet entirely in code. The header boxes and the detailsTable rows are bound
 * by field name to data supplied from outside. The three totals are shown from report parameters
 * and are not summed from the rows. The field and parameter names are therefore the contract with
 * whoever fills the report, and renaming one here means renaming it on the caller's side too.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace daldeVik.ReportFiles
{
    /// <summary>
    /// Folha de obra (A4): dados da obra, tabela "detailsTable" com as linhas e os totais dados nos parâmetros
    /// </summary>
    public class FolhaObraAuto : Report
    {
        public FolhaObraAuto()
        {
            // Only the margins are set, so the paper size stays at the Report default.
            PageSettings.Margins = new MarginsU { Top = Unit.Mm(10), Bottom = Unit.Mm(10), Left = Unit.Mm(10), Right = Unit.Mm(10) };

            // The totals are passed in, so they show whatever the caller computed, even if that
            // differs from the sum of the table lines.
            ReportParameters.Add(new ReportParameter { Name = "pTotMercadoria" });
            ReportParameters.Add(new ReportParameter { Name = "pTotServicos" });
            ReportParameters.Add(new ReportParameter { Name = "pTotIVA" });

            // The Format strings double as labels: {0} places the value, {0:d} prints the short
            // date only, and {0:N2} gives two decimals with the culture's separators.
            Items.Add(new DetailSection
            {
                Name = "detail",
                Items =
                {
                    new TextBox { Value = "Folha de Obra" },
                    new TextBox { Value = "=Fields.codigo", Format = "Obra: {0}" },
                    new TextBox { Value = "=Fields.desig" },
                    new TextBox { Value = "=Fields.aberturadt", Format = "Abertura: {0:d}" },
                    new TextBox { Value = "=Fields.cliente", Format = "Cliente: {0}" },
                    new TextBox { Value = "=Fields.nif", Format = "NIF: {0}" },
                    new TextBox { Value = "=Fields.observ" },
                    new TextBox { Value = "Artigo  Designação  Quant.  Preço  Líquido" },
                    new Table
                    {
                        Name = "detailsTable",
                        Items =
                        {
                            new TextBox { Value = "=Fields.artigo" },
                            new TextBox { Value = "=Fields.desig1" },
                            new TextBox { Value = "=Fields.quant", Format = "{0:N2}" },
                            new TextBox { Value = "=Fields.preco", Format = "{0:N2}" },
                            new TextBox { Value = "=Fields.liquido", Format = "{0:N2}" }
                        }
                    },
                    new TextBox { Value = "=Parameters.pTotMercadoria.Value", Format = "Total mercadoria: {0:N2}" },
                    new TextBox { Value = "=Parameters.pTotServicos.Value", Format = "Total serviços: {0:N2}" },
                    new TextBox { Value = "=Parameters.pTotIVA.Value", Format = "Total IVA: {0:N2}" }
                }
            });
        }
    }
}
