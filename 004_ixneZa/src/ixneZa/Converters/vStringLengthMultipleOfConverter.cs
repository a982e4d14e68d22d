/*
 * Returns true when the length of the bound string is an exact multiple of the number in the
 * parameter. A null string counts as empty. ConvertBack returns an empty string.
 */
using System;
using System.Windows.Data;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(string), typeof(bool))]
    public class vStringLengthMultipleOfConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int v = 0;
            Int32.TryParse((string)parameter, out v);
            // Example: "abcdef" with "3" gives 6 % 3 = 0, so the result is true. A parameter that
            // does not parse leaves v at 0, and the modulo then throws DivideByZeroException.
            return ((((string)value) ?? string.Empty).Length % v) == 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Empty;
        }

    }

}
