/*
 * Builds the FolhaObraAuto report for an Obra. The object is bound to the report, its linhas are
 * bound to the detailsTable item, and the merchandise, services and VAT totals from
 * Functions.GetTotais are passed as report parameters. The result is an InstanceReportSource typed
 * as object, the form the TelerikEngine methods accept.
 */
using symeNex.Helpers;
using System;
using daldeVik.ReportFiles;
using Telerik.Reporting;
using selneRix.Models;
using System.Linq;

namespace daldeVik
{
    public static class Reports
    {

        public static object FolhaObraAuto<T>(T dt_, string logo_) where T : Obra
        {
            // Create the new report to print do label
            FolhaObraAuto report2print = new FolhaObraAuto();

            if (report2print == null)
                throw new Exception("Não foi possivel obter o report indicado.");

            #region Set Parameters and Data
            // The null check runs before dt_.linhas is read, so a missing Obra fails with this
            // message instead of a null reference.
            report2print.DataSource = dt_ ?? throw new Exception("Não existe(m) artigo(s) para a parametração indicada.");

            // Set table source
            var itemTable = report2print.Items.Find("detailsTable", true)[0] as Telerik.Reporting.Table;
            // Find searches child items recursively. Indexing [0] throws if no item has that name.
            if (itemTable != null)
            {
                itemTable.DataSource = dt_.linhas;
            }

            // Set parameters
            decimal[] totals = Functions.GetTotais(dt_.linhas.ToList());
            report2print.ReportParameters["pTotMercadoria"].Value = totals[0];
            report2print.ReportParameters["pTotServicos"].Value = totals[1];
            report2print.ReportParameters["pTotIVA"].Value = totals[2];
            #endregion

            return new Telerik.Reporting.InstanceReportSource { ReportDocument = report2print ?? throw new Exception("Listagem nula ou inválida.") };
        }
    }
}
