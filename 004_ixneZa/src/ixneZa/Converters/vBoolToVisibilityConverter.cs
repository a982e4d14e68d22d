/*
 * Maps a bool to Visibility. Reverse swaps which input shows the element, and WhenFalse picks the
 * hidden state, which is Collapsed by default.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class vBoolToVisibilityConverter : IValueConverter
    {
        public bool Reverse { get; set; }
        public Visibility WhenFalse { get; set; } = Visibility.Collapsed;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (Reverse)
            {
                return ((bool)value) ? WhenFalse : Visibility.Visible;
            }
            else
            {
                return ((bool)value) ? Visibility.Visible : WhenFalse;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Comparing against Reverse with != acts as XOR. With Reverse set, Visible gives false
            // and Hidden or Collapsed gives true. Without Reverse the results are the other way
            // round.
            return (((byte)((Visibility)value)) == ((byte)Visibility.Visible)) != Reverse;
        }

    }

}
