/*
 * Prepares data for Telerik report templates. Two functions hidden from the report designer load
 * images from disk, and the DataTable extensions reshape label data before it is bound to a
 * report. Each extension returns a table, so calls can be chained: SetQuantidadesToPrint returns a
 * new table, while AddLogo and SetStartPositionToPrint change and return the table passed in.
 * GetTotais sums document lines into the totals that a report receives as parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Telerik.Reporting.Expressions;
using symeNex.Helpers;
using selneRix.Models;
using System.IO;
using System.Drawing;

namespace daldeVik
{
    public static class Functions
    {
        [FunctionAttribute(IsVisible = false)]
        public static Image ResolveUrl(string relativeUrl)
        {
            return System.Drawing.Image.FromFile(@"C:\TEMP\Images\" + relativeUrl);
        }

        [FunctionAttribute(IsVisible = false)]
        public static Image GetImage(string value_, bool printOnlyWhenTrue_ = true)
        {
            // Returns null when the path is blank, the file does not exist or printOnlyWhenTrue_
            // is false; only otherwise is the file read.
            return string.IsNullOrWhiteSpace(value_) || !File.Exists(value_) || !printOnlyWhenTrue_ ? null : Image.FromFile(value_);
        }

        /// <summary>
        /// Adiciona a coluna Logo com o ficheiro indicado, caso ainda não exista
        /// </summary>
        /// <param name="dt_"></param>
        /// <param name="logoFile_"></param>
        /// <returns></returns>
        public static System.Data.DataTable AddLogo(this System.Data.DataTable dt_, string logoFile_)
        {
            // If a Logo column already exists, its values are kept and logoFile_ is ignored.
            if (!dt_.Columns.Contains("Logo"))
            {
                DataColumn dc = new DataColumn("Logo", typeof(string));
                // Giving the column a default value fills it in the rows already in the table as
                // well as in new ones, so all rows share the same logo path.
                dc.DefaultValue = logoFile_;
                dt_.Columns.Add(dc);
            }

            return dt_;
        }

        /// <summary>
        /// Repete cada linha tantas vezes quanto a quantidade indicada
        /// </summary>
        /// <param name="dt_"></param>
        /// <param name="quantCampo_"></param>
        /// <param name="defaultValue_"></param>
        /// <returns></returns>
        public static System.Data.DataTable SetQuantidadesToPrint(this System.Data.DataTable dt_, string quantCampo_ = "Quant", decimal? defaultValue_ = null)
        {
            // A missing quantity column is added with a default of 1, so each row yields one copy
            // unless defaultValue_ is given.
            if (!dt_.Columns.Contains(quantCampo_))
            {
                DataColumn dc = new DataColumn(quantCampo_, typeof(decimal));
                dc.DefaultValue = 1;
                dt_.Columns.Add(dc);
            }

            // Clone copies only the schema, so the result starts empty. Relaxing AllowDBNull and
            // clearing constraints lets ImportRow copy any row without a check rejecting it.
            DataTable temp = dt_.Clone();
            foreach (DataColumn dc in temp.Columns)
            {
                dc.AllowDBNull = true;
            }
            temp.Constraints.Clear(); // This removes any foreign key checks, these could cause import failure.

            foreach (DataRow dr in dt_.Rows)
            {
                if (defaultValue_ != null)
                {
                    // The value is written into the source row before the import, so dt_ is
                    // changed too. With defaultValue_ set, each row is copied exactly once,
                    // whatever the value.
                    dr[quantCampo_] = defaultValue_;
                    temp.ImportRow(dr);
                }
                else
                {
                    var quant = GlobalHelper.toDecimal(dr[quantCampo_]);
                    // Quantities below 2, including 0 and negative values, still produce one copy.
                    if (quant < 2)
                    {
                        dr[quantCampo_] = 1;
                        temp.ImportRow(dr);
                    }
                    else
                    {
                        // A fractional quantity rounds up through the loop: 2.5 runs for i = 0, 1
                        // and 2, giving three copies, each with quantity 1.
                        for (int i = 0; i < quant; i++)
                        {
                            dr[quantCampo_] = 1;
                            temp.ImportRow(dr);
                        }
                    }
                }
            }

            return temp;
        }

        /// <summary>
        /// Insere linhas vazias no início para saltar as posições já usadas
        /// </summary>
        /// <param name="dt_"></param>
        /// <param name="linhas_"></param>
        public static System.Data.DataTable SetStartPositionToPrint(this System.Data.DataTable dt_, int linhas_)
        {
            // Nulls are allowed and constraints cleared only when rows will be added, because the
            // blank rows hold null in every column that has no default.
            if (linhas_ > 0)
            {
                foreach (DataColumn dc in dt_.Columns)
                {
                    dc.AllowDBNull = true;
                }

                dt_.Constraints.Clear(); // This removes any foreign key checks, these could cause import failure.
            }

            for (int i = 0; i < linhas_; i++)
            {
                // Inserting at index 0 pushes the data down, so with linhas_ = 3 the first data
                // row ends at index 3. Zero or a negative value skips the loop and leaves dt_
                // unchanged.
                dt_.Rows.InsertAt(dt_.NewRow(), 0);
            }

            return dt_;
        }

        /// <summary>
        /// Insere linhas vazias no início para começar na linha e coluna indicadas
        /// </summary>
        /// <param name="dt_"></param>
        /// <param name="linha_"></param>
        /// <param name="coluna_"></param>
        public static System.Data.DataTable SetStartPositionToPrint(this System.Data.DataTable dt_, int linha_, int coluna_)
        {
            // Worked cases: linha_ 3 and coluna_ 2 give 2 + 13 = 15 blank rows; linha_ 1 and
            // coluna_ 1 give 0.
            var rows = (linha_ - 1) + ((coluna_ - 1) * 13);
            return SetStartPositionToPrint(dt_, rows);
        }

        public static decimal[] GetTotais(List<DocLinha> _doclinhas)
        {
            decimal totalMerc = 0;
            decimal totalServ = 0;
            decimal totalIVA = 0;
            decimal totalGeral = 0;

            if (_doclinhas != null)
            {
                foreach (DocLinha item in _doclinhas)
                {
                    // Lines with no arttipo add to no total.
                    if (item.arttipo != null)
                    {
                        // Product type "S" adds liquido to services and any other value adds it to
                        // merchandise. VAT sums ivaval.
                        if (item.arttipo.producttype == "S")
                            totalServ += item.liquido;
                        else
                            totalMerc += item.liquido;

                        totalIVA += item.ivaval;
                        totalGeral += item.liquido;
                    }
                }

            }
            // The order is merchandise, services, VAT, and callers read the values by position. A
            // null list yields three zeros.
            return new decimal[] { totalMerc, totalServ, totalIVA };
        }
    }

}
