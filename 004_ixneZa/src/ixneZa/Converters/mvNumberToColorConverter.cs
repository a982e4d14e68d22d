/*
 * Picks a brush for a multi-binding by comparing the first bound value with an optional second one
 * that acts as a threshold. The first value below the threshold gets NegativeColor, and anything
 * else gets PositiveColor. Brushes left unset fall back to black and red on the first conversion.
 */
using System;
using System.Windows.Media;
using System.Windows.Data;
namespace ixneZa.Converters
{
    [ValueConversion(typeof(object), typeof(SolidColorBrush))]
    public class mvNumberToColorConverter : IMultiValueConverter
    {
        public SolidColorBrush PositiveColor { get; set; }
        public SolidColorBrush NegativeColor { get; set; }
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (PositiveColor == null)
                PositiveColor = new SolidColorBrush(Colors.Black);
            if (NegativeColor == null)
                NegativeColor = new SolidColorBrush(Colors.Red);
            double d = 0;
            // A null value or text that does not parse leaves d at 0. For example, "abc" against a
            // threshold of 5 gives 0 < 5, so the result is NegativeColor.
            double.TryParse((value[0] ?? string.Empty).ToString(), System.Globalization.NumberStyles.Number, culture, out d);
            double val = 0;
            // With a single value the threshold stays 0, so only negative numbers get
            // NegativeColor.
            if (value.Length > 1)
                double.TryParse(value[1].ToString(), System.Globalization.NumberStyles.Number, culture, out val);
            if (d < val)
            {
                return NegativeColor;
            }
            else
            {
                return PositiveColor;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((string)value).Split(new char[] { ' ' });
        }
    }
}
