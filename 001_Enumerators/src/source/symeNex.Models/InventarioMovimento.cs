/*
 * Carries one inventory movement as plain properties with no logic. Text fields start as empty
 * strings, so code that builds or reads file lines gets "" rather than null for any column not
 * filled.
 */
using System;
using symeNex.Enumerators;

namespace symeNex.Models
{
    /// <summary>
    /// Movimento de inventário (linha de ficheiro de inventário / PDT e da tabela de inventário)
    /// </summary>
    public class InventarioMovimento : BaseClass
    {
        public int id { get; set; }
        /// <summary>
        /// Nullable, so a movement without a date stays distinct from the minimum date.
        /// </summary>
        public DateTime? data { get; set; }
        public ProdutoCodigoTipo codigotipo { get; set; }
        public string barras { get; set; } = "";
        public string artigo { get; set; } = "";
        public string edicao { get; set; } = "";
        public string armazem { get; set; } = "";
        public decimal quant { get; set; }
        public decimal puc { get; set; }
        public string artigodesignacao { get; set; } = "";
        public string unidademedida { get; set; } = "";
        public string productcategory { get; set; } = "";
        public string origfictxt { get; set; } = "";
        public string util { get; set; } = "";
        public string observ { get; set; } = "";
    }
}
