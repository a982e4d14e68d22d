/*
 * Translates a bool into a tri-state IsChecked value and back. Reverse flips which source value
 * means checked. Collapse turns the unchecked state into null instead of false.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(bool), typeof(Nullable<bool>))]
    public class vBoolToIsCheckedConverter : IValueConverter
    {
        public bool Collapse { get; set; } = false;
        public bool Reverse { get; set; } = false;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The hard cast throws for null or non-bool input. For example, with Reverse=true a
            // source value of false differs from Reverse, so the button shows checked.
            if ((bool)value != Reverse)
                return true;        // wartość przychodząca i wartość przycisku zgodne
            if (Collapse == true)
                return null;        // czyszczenie przycisku
            else
                return false;       // wartość przycisku przeciwna
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null (indeterminate) or false IsChecked both write Reverse back to the source.
            if ((bool?)value == true)
                return !Reverse;    // ustawianie wartości - włączony
            else
                return Reverse;     // ustawianie wartości - wyłączony
        }
    }
}
