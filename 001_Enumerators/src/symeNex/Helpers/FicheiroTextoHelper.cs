using System;
using symeNex.Enumerators;

namespace symeNex.Helpers
{
    public static class FicheiroTextoHelper
    {
        private const string cabecalhoInventarioAT = "ProductCategory;ProductCode;ProductDescription;ProductNumberCode;ClosingStockQuantity;UnitOfMeasure";

        /// <summary>
        /// Primeira linha (cabeçalho) dos ficheiros de texto que a têm; "" nos outros
        /// </summary>
        public static string CabecalhoFicheiro(FicheiroTextoTipo tipo_)
        {
            switch (tipo_)
            {
                case FicheiroTextoTipo.ivt_AT_P: return cabecalhoInventarioAT;
                case FicheiroTextoTipo.ivt_AT_PS: return cabecalhoInventarioAT + ";UnitCost;Observations";
                case FicheiroTextoTipo.PDTCJ4100CEIvtMov: return "CodigoTipo;ArtigoCodigo;Quantidade;Armazem;Data;ArtigoDesignacao;Preco;UnidadeMedida;ArtigoTipo";
                default: return "";
            }
        }

        /// <summary>
        /// Tipo do ficheiro pelo seu cabeçalho; NA se não for conhecido
        /// </summary>
        public static FicheiroTextoTipo GetFicheiroTipo(string line_)
        {
            foreach (var tipo_ in new[] { FicheiroTextoTipo.ivt_AT_P, FicheiroTextoTipo.ivt_AT_PS, FicheiroTextoTipo.PDTCJ4100CEIvtMov })
                if (string.Equals(CabecalhoFicheiro(tipo_), GlobalHelper.toString(line_).Trim().TrimEnd(';'), StringComparison.OrdinalIgnoreCase)) return tipo_;
            return FicheiroTextoTipo.NA;
        }
    }
}
