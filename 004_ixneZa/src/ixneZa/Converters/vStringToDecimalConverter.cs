/*
 * Parses a bound value's text as a decimal, falling back to 0 when it does not parse. On the way
 * back it returns the value's text from GlobalHelper.toString.
 */
using System;
using System.Windows.Data;
using symeNex.Helpers;
namespace ixneZa.Converters
{
    [ValueConversion(typeof(string), typeof(decimal))]
    public class vStringToDecimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            decimal decValue;
            // This TryParse overload uses the thread's current culture, not the culture argument.
            if (decimal.TryParse(GlobalHelper.toString(value), out decValue))
                return decValue;
            else
                return 0.0m;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return GlobalHelper.toString(value);
        }
    }
}
