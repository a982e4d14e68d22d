/*
 * Shows or hides an element by testing a bound number against values encoded in ConverterParameter
 * as "operator;v1|v2|...", returning WhenTrue on a match and WhenFalse otherwise. A parameter
 * without a semicolon is treated as a list of values and tested with equality against the first
 * one. Numbers are parsed with the thread culture after "." is replaced by that culture's currency
 * decimal separator.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using symeNex.Helpers;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(decimal?), typeof(Visibility))]
    public class vNumberToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Left unset, this is Visibility.Visible, the enum's zero value.
        /// </summary>
        public Visibility WhenTrue { get; set; }
        /// <summary>
        /// Przeciwnie do WhenTrue. Domyślnie Collapsed
        /// </summary>
        public Visibility WhenFalse { get; set; } = Visibility.Collapsed;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
        /*
         * przykłady użycia (po przecinku str. xaml/param.)
         * 
         * Visibility="{Binding Path=TotalOkres, Converter={StaticResource vNumberToVisibilityConverter}, ConverterParameter='«;0|0|0,None', FallbackValue='Collapsed'}
         * Visibility="{Binding Path=Temperatura, Converter={StaticResource vNumberToVisibilityConverter}, ConverterParameter='»;65', FallbackValue='Collapsed'}"
         * Visibility="{Binding Path=IndexZoomZakladki, Converter={StaticResource vNumberToVisibilityConverter}, ConverterParameter='=', FallbackValue='Collapsed'}"
         * Visibility="{Binding Path=StatusPracy, Converter={StaticResource vNumberToVisibilityConverter}, ConverterParameter='[];1|0|1|2', FallbackValue='Collapsed'}"
         * Visibility="{Binding Path=Prad, Converter={StaticResource vNumberToVisibilityConverter}, ConverterParameter='][;0.8|1.2', FallbackValue='Collapsed'}"
         * 
         */
            string operador = "=";
            // dla 'null' zwróci 'WhenFalse', a WhenTrue=null kasuje
            string parametr = GlobalHelper.toString(parameter);
            // A null parameter returns WhenFalse before any parsing.
            if (parametr == null)
                return WhenFalse;

            decimal[] valores;

            // For example, "][;0.8|1.2" splits into the operator "][" and the value list
            // "0.8|1.2".
            string[] tabela = parametr.Split(';');
            if (tabela.Length > 1)
            {
                operador = tabela[0];
                // tablica na decimal
                tabela[1] = tabela[1].Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
                // [System.FormatException: Przerwano łańcuch wejściowy w nieprawidłowej pozycji: ""
                if (string.IsNullOrWhiteSpace(tabela[1]) == true)
                    return WhenTrue;

                // decimal.Parse throws FormatException for any piece that is not numeric,
                // including the empty piece in "1||2".
                valores = Array.ConvertAll<string, decimal>(tabela[1].Split('|'), decimal.Parse);
            }
            else
            {
                // parsowanie liczb odbywa się na podstawie kultury w wątku, przeciwnie do ConvwerParameter
                tabela[0] = tabela[0].Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
                // A one-part parameter that is blank, or that holds operator characters such as
                // "=", returns WhenTrue with no comparison at all.
                if (string.IsNullOrWhiteSpace(tabela[0]) == true || tabela[0].IndexOfAny("«»>=[]".ToCharArray()) >= 0)
                    return WhenTrue;

                valores = Array.ConvertAll<string, decimal>(tabela[0].Split('|'), decimal.Parse);
            }
            // "«" and "«=" test below the first value, "»" or ">" and "»=" or ">=" test above it,
            // and "[]" tests membership in the whole list. "][" is an inclusive range that needs
            // two values, so "][;0.8|1.2" with 1.0 gives WhenTrue, and a single value throws
            // IndexOutOfRangeException. Any other operator falls through to equality with the
            // first value.
            if (operador == "«")
                return (GlobalHelper.toDecimal(value) < valores[0] ? WhenTrue : WhenFalse);
            else if (operador == "«=")
                return (GlobalHelper.toDecimal(value) <= valores[0] ? WhenTrue : WhenFalse);
            else if (operador == "»" || operador == ">")
                return (GlobalHelper.toDecimal(value) > valores[0] ? WhenTrue : WhenFalse);
            else if (operador == "»=" || operador == ">=")
                return (GlobalHelper.toDecimal(value) >= valores[0] ? WhenTrue : WhenFalse);
            else if (operador == "[]")
                return (GlobalHelper.isIn<decimal>(GlobalHelper.toDecimal(value), valores) ? WhenTrue : WhenFalse);
            else if (operador == "][")
                return ((GlobalHelper.toDecimal(value) >= valores[0] && GlobalHelper.toDecimal(value) <= valores[1]) ? WhenTrue : WhenFalse);
            else
                return (GlobalHelper.toDecimal(value) == valores[0] ? WhenTrue : WhenFalse);

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
