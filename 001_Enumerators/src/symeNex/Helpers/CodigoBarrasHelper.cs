/*
 * Checks EAN-8 and EAN-13 codes by recomputing the last digit with GetCheckDigit and comparing it
 * with the digit present. Surrounding spaces are trimmed before both the length test and the
 * check.
 */
using System.Linq;

namespace symeNex.Helpers
{
    public static class CodigoBarrasHelper
    {
        /// <summary>
        /// Significado de um código de barras interno (EAN-13 com prefixo 20 a 29 ou 58)
        /// </summary>
        public enum BarcodeMode
        {
            Base,
            Documento,
            Entidade,
            NumeroSerie,
            ValorKilo,
            TotalQuantidade,
            Quantidade,
            ValorTotal
        }

        public static bool IsValidEAN(string barcode_)
        {
            return IsValidEAN8(barcode_) || IsValidEAN13(barcode_);
        }

        public static bool IsValidEAN8(string barcode_)
        {
            return barcode_?.Trim().Length == 8 && IsValidCheckDigit(barcode_.Trim());
        }

        public static bool IsValidEAN13(string barcode_)
        {
            return barcode_?.Trim().Length == 13 && IsValidCheckDigit(barcode_.Trim());
        }

        /// <summary>
        /// Dígito de controlo EAN do código sem o último dígito (pesos 3 e 1 a partir da direita)
        /// </summary>
        public static string GetCheckDigit(string barcode_)
        {
            barcode_ = GlobalHelper.toString(barcode_).Trim();
            // Text shorter than two characters or with any non-digit gives "", which
            // IsValidCheckDigit treats as invalid.
            if (barcode_.Length < 2 || !barcode_.All(char.IsDigit)) return "";
            string code_ = barcode_.Substring(0, barcode_.Length - 1);
            int soma_ = 0;
            for (int i = 0; i < code_.Length; i++)
                soma_ += (code_[code_.Length - 1 - i] - '0') * (i % 2 == 0 ? 3 : 1);
            // The outer % 10 turns a sum ending in 0 into check digit 0 instead of 10.
            return ((10 - soma_ % 10) % 10).ToString();
        }

        private static bool IsValidCheckDigit(string barcode_)
        {
            string digit_ = GetCheckDigit(barcode_);
            return digit_ != "" && barcode_.EndsWith(digit_);
        }
    }
}
