/*
 * Returns true when the bound string is at least as long as the number in the parameter.
 * ConvertBack returns an empty string.
 */
using System;
using System.Windows.Data;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(string), typeof(bool))]
    public class vStringLengthToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int v = 0;
            // A parameter that does not parse leaves v at 0, so every string, null included, gives
            // true.
            Int32.TryParse((string)parameter, out v);
            if (value == null)
            {
                value = "";
            }
            // Example: "abc" with "4" gives 3 >= 4, so the result is false.
            return (((string)value).Length >= v);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Empty;
        }

    }

}
