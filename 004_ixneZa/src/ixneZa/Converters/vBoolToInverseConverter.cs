/*
 * Negates a bool in both binding directions. Anything that is not a bool true is treated as false.
 */
using System;
using System.Windows;
using System.Windows.Data;
namespace ixneZa.Converters
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class vBoolToInverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // For example, true gives false, while false, null or a string all give true.
            return (!(value is bool && (bool)value) ? true : false);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (!(value is bool && (bool)value) ? true : false);
        }
    }
}
