/*
 * Hides an element when the bound string begins with the parameter text and shows it otherwise.
 * Reverse swaps the two results, and WhenFalse picks the hidden state. A null or non-string
 * parameter or value counts as no match. ConvertBack throws NotSupportedException.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(string), typeof(Visibility))]
    public class vStringFirstCharIsToVisibilityConverter : IValueConverter
    {
        public Visibility WhenFalse { get; set; } = Visibility.Collapsed;
        public bool Reverse { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string p = parameter as string;
            if (p != null)
            {
                string v = value as string;
                // Example: with the parameter "#", the value "#abc" matches and returns WhenFalse
                // (Collapsed by default). The value "abc" returns Visible. StartsWith(string)
                // compares using the current culture.
                if ((v != null) && (v.StartsWith(p) == true))
                {
                    return (Reverse) ? Visibility.Visible : WhenFalse;
                }
            }

            return (Reverse) ? WhenFalse : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }

}
