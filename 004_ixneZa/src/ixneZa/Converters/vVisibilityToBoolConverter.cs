/*
 * Maps Visibility to bool and back. Visible gives !Reverse, and Hidden or Collapsed give Reverse.
 * On the way back, a bool that differs from Reverse yields Visible, and otherwise Collapsed or
 * Hidden is chosen by Collapse.
 */
using System;
using System.Windows;
using System.Windows.Data;
namespace ixneZa.Converters
{
    [ValueConversion(typeof(Visibility), typeof(bool))]
    public class vVisibilityToBoolConverter : IValueConverter
    {
        public bool Collapse { get; set; } = false;
        public bool Reverse { get; set; } = false;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing casts here and in ConvertBack throw on null.
            if ((Visibility)value == Visibility.Visible)
                return !Reverse;       // widoczny
            return Reverse;            // nie wdiczny
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // For example, with Reverse=false a value of false matches Reverse and gives Hidden,
            // or Collapsed when Collapse is set.
            if ((bool)value != Reverse)
                return Visibility.Visible;
            if (Collapse == true)
                return Visibility.Collapsed;
            else
                return Visibility.Hidden;
        }
    }
}
