/*
 * Compares a bound bool with a bool given as ConverterParameter, in both directions, and yields
 * true only when they match. The parameter counts as false when it is absent.
 */
using System;
using System.Windows;
using System.Windows.Data;
namespace ixneZa.Converters
{
    [ValueConversion(typeof(Nullable<bool>), typeof(bool))]
    public class vBoolToBollConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool param = false;
            if (parameter != null)
                param = bool.Parse(parameter.ToString());
            if (value != null)
                return ((value is bool) ? ((bool)value) : false) == param;
                
            // A null value gives false whatever the parameter is.
            return false;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool param = false;
            if (parameter != null)
                param = bool.Parse(parameter.ToString());
            return ((value is bool) ? ((bool)value) : false) == param;
        }
    }
}
