/*
 * Shows an element when the bound value is a non-blank string, or a string equal to the string
 * ConverterParameter even if blank. Reverse swaps the two outcomes. WhenNotVisible chooses
 * Collapsed or Hidden for the hidden case.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ixneZa.Converters
{
    public class vStringToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// przeciwstawne ustienie gdy pusty string/parameter
        /// </summary>
        public bool Reverse { get; set; }
        public Visibility WhenNotVisible { get; set; } = Visibility.Collapsed;  // standard WPF trigger
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values that are not strings, null included, become null and take the hidden branch.
            // For example, a parameter of "" lets an empty string count as visible.
            string test = value as string;
            return (
                (test != null &&
                    (!string.IsNullOrWhiteSpace(test) || (parameter != null && test == (string)parameter)))
                ? (Reverse == true ? WhenNotVisible : Visibility.Visible)
                : (Reverse == true ? Visibility.Visible : WhenNotVisible));
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
