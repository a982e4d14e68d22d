/*
 * Shows part of a bound string, with the converter parameter giving "start" or "start,count". Each
 * number is read with int.Parse. A non-negative count goes to the GlobalHelper substring helper,
 * while a negative count is applied here by cutting that many characters off the end. ConvertBack
 * always returns null.
 */
using symeNex.Helpers;
using System;
using System.Windows.Data;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(string), typeof(bool))]
    public class StringSubstringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int inicio = 0;
            int count = 0;
            string str = (string)value;
            // The parameter is cast to string, so a non-string parameter throws
            // InvalidCastException. Each part goes through int.Parse, which throws FormatException
            // on text that is not a number.
            string[] valuesSplit = ((string)parameter).Split(',');
            if (valuesSplit == null || valuesSplit.Length == 0)
            {
                return str;
            }
            if (valuesSplit.Length == 1)
            {
                inicio = int.Parse(valuesSplit[0]);
                return GlobalHelper.substring(str, inicio, 0);
            }
            if (valuesSplit.Length >= 2)
            {
                inicio = int.Parse(valuesSplit[0]);
                count = int.Parse(valuesSplit[1]);
                if (count >= 0)
                {
                    return GlobalHelper.substring(str, inicio, count);
                }
                // Worked example: "ABCDEFG" with "1,-2" takes Substring(1, 7 - 1 - 2), which is 4
                // characters, giving "BCDE". A null string comes back as null.
                return str == null ? str : str.Substring(inicio, str.Length - inicio + count); // aqui ::: count já tem sinal - :::
            }
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
