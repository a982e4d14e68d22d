/*
 * Turns an int into a bool by comparing it with an integer ConverterParameter, which is 0 when
 * absent. The sign of MenorIgualMaior selects the test: negative for less-than, positive for
 * greater-than, zero for equality. Values that are not ints give false.
 */
using System;
using System.Windows.Data;
namespace ixneZa.Converters
{
    [ValueConversion(typeof(int), typeof(bool))]
    public class vSelectedIndexToEnabled : IValueConverter
    {
        public int MenorIgualMaior { get; set; }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int param = 0;
            // The string cast throws if the parameter is not a string, and int.Parse throws on
            // non-numeric text.
            if (parameter != null)
                param = int.Parse((string)parameter);
            if (MenorIgualMaior < 0)
                return ((value is int) ? ((int)value < param) : false);
            else if (MenorIgualMaior > 0)
                return ((value is int) ? ((int)value > param) : false);
            else
                return ((value is int) ? ((int)value == param) : false);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // True writes 0 and false writes 1, whatever comparison Convert used.
            return ((bool)value == true ? 0 : 1);
        }
    }
}
