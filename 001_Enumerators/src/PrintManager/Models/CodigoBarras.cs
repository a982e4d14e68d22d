/*
 * Parses a scanned barcode string into a prefix, an item code, an optional embedded value and a
 * BarcodeMode. Only strings that pass IsValidEAN13 are split. For those, the first two characters
 * choose how the rest is cut. Any other input keeps its trimmed text as Code in Base mode. The EAN
 * checks and the check digit are worked out on each read from Code through CodigoBarrasHelper, so
 * they follow whatever Code holds after parsing, not the scanned string. Get is a shorthand for
 * the one-argument constructor.
 */
using System;
using static symeNex.Helpers.CodigoBarrasHelper;
using symeNex.Helpers;

namespace symeNex.Models
{
    public class CodigoBarras
    {
        public BarcodeMode Mode { get; set; }
        public String Prefix { get; set; }
        public String Code { get; set; }
        public String Value { get; set; }
        /// <summary>
        /// Evaluated on every read from the current Code. After a prefixed code is split, Code
        /// holds only its inner part, so these checks test that part and not the full scanned
        /// string.
        /// </summary>
        public bool IsEAN { get { return CodigoBarrasHelper.IsValidEAN(Code); } }
        public bool IsEAN8 { get { return CodigoBarrasHelper.IsValidEAN8(Code); } }
        public bool IsEAN13 { get { return CodigoBarrasHelper.IsValidEAN13(Code); } }
        public String CheckDigit { get { return CodigoBarrasHelper.GetCheckDigit(Code); } }
        /// <summary>
        /// Leaves every string property null and Mode at its default enum value.
        /// </summary>
        public CodigoBarras()
        {
        }
        public CodigoBarras(String barcode_)
        {
            Prefix = "";
            Mode = BarcodeMode.Base;
            // Only Code is trimmed here; the EAN-13 test and every cut below use barcode_ as
            // given. A null barcode_ throws at this Trim call.
            Code = barcode_.Trim();
            Value = "";
            // A valid EAN-13 whose prefix matches none of the branches below keeps the Base
            // defaults set above.
            if (IsValidEAN13(barcode_))
            {
                if (barcode_.StartsWith("20"))
                {
                    // Prefix 20 takes Code from position 2 onward with no length limit and
                    // extracts no value.
                    Prefix = GlobalHelper.left(barcode_, 2);
                    Value = "";
                    Code = GlobalHelper.substring(barcode_, 2);
                    Mode = BarcodeMode.Documento;
                }
                else if (barcode_.StartsWith("21"))
                {
                    Prefix = GlobalHelper.left(barcode_, 2);
                    Value = "";
                    // Prefix 21 keeps the 8 characters at positions 2 to 9 as Code, so in a
                    // 13-character code the last 3 characters are not stored.
                    Code = GlobalHelper.substring(barcode_, 2, 8);
                    Mode = BarcodeMode.Entidade;
                }
                else if (barcode_.StartsWith("25"))
                {
                    Prefix = GlobalHelper.left(barcode_, 2);
                    Value = "";
                    // Prefix 25 keeps the 10 characters at positions 2 to 11, which leaves out
                    // only the final character.
                    Code = GlobalHelper.substring(barcode_, 2, 10);
                    Mode = BarcodeMode.NumeroSerie;
                }
                else if (barcode_.StartsWith("26"))
                {
                    Prefix = GlobalHelper.left(barcode_, 2);
                    // Positions 2 to 6 are the item Code and positions 7 to 11 are the value,
                    // passed to InsertDecimals with 2 places; the 13th character is not used. For
                    // example, 2612345012993 gives Code 12345 and Value from InsertDecimals
                    // applied to 01299.
                    Value = GlobalHelper.InsertDecimals(GlobalHelper.substring(barcode_, 7, 5),2);
                    Code = GlobalHelper.substring(barcode_, 2, 5);
                    Mode = BarcodeMode.ValorKilo;
                }
                else if (barcode_.StartsWith("27"))
                {
                    Prefix = GlobalHelper.left(barcode_, 2);
                    Code = GlobalHelper.substring(barcode_, 2, 5);
                    // Same five-plus-five cut as prefix 26, but the value gets 3 decimal places.
                    Value = GlobalHelper.InsertDecimals(GlobalHelper.substring(barcode_, 7, 5),3);
                    Mode = BarcodeMode.TotalQuantidade;
                }
                else if (barcode_.StartsWith("28"))
                {
                    Prefix = GlobalHelper.left(barcode_, 2);
                    Code = GlobalHelper.substring(barcode_, 2, 5);
                    Value = GlobalHelper.InsertDecimals(GlobalHelper.substring(barcode_, 7, 5), 3);
                    Mode = BarcodeMode.Quantidade;
                }
                else if (barcode_.StartsWith("29"))
                {
                    // Prefix 29 is parsed exactly like 28 and also maps to Quantidade.
                    Prefix = GlobalHelper.left(barcode_, 2);
                    Code = GlobalHelper.substring(barcode_, 2, 5);
                    Value = GlobalHelper.InsertDecimals(GlobalHelper.substring(barcode_, 7, 5), 3);
                    Mode = BarcodeMode.Quantidade;
                }
                else if (barcode_.StartsWith("58"))
                {
                    Prefix = GlobalHelper.left(barcode_, 2);
                    Code = GlobalHelper.substring(barcode_, 2, 5);
                    // Prefix 58 uses the same five-plus-five cut with 2 decimal places and maps to
                    // ValorTotal.
                    Value = GlobalHelper.InsertDecimals(GlobalHelper.substring(barcode_, 7, 5), 2);
                    Mode = BarcodeMode.ValorTotal;
                }
            }
            return;
        }
        public static CodigoBarras Get(String barcode_)
        {
            return new CodigoBarras(barcode_);
        }
    }

}
