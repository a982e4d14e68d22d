/*
 * Shows an element when the bound value is non-null or, if a Type parameter is given, when the
 * value has exactly that type. In every other case Collapse decides between Collapsed and Hidden.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(object), typeof(Visibility))]
    public class vObjectToVisibilityConverter : IValueConverter
    {

        // When Value is null 'Visibility' see 'Collapse', else see 'Hidden'
        public bool Collapse { get; set; }
        public bool Reverse { get; set; }

        /// <summary>
        /// With no parameter only null hides the element. With a parameter, null or any other type
        /// hides it.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter == null)
            {
                if (value != null)
                {
                    return Visibility.Visible;
                }
            }
            else
            {
                // The check is for the exact runtime type, so derived types do not match. A
                // parameter that is not a Type throws.
                if ((value != null) && (value.GetType() == ((Type)parameter)))
                {
                    return Visibility.Visible;
                }
            }

            // Every case that does not return Visible falls through to this point.
            if (Collapse)
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Hidden;
            }
        }


        /// <summary>
        /// Uses the same tests as Convert but swaps the results. A matching value gives the hidden
        /// state, and everything else gives Visible.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter == null)
            {
                if (value != null)
                {
                    if (Collapse)
                    {
                        return Visibility.Collapsed;
                    }
                    else
                    {
                        return Visibility.Hidden;
                    }
                }
            }
            else
            {
                if ((value != null) && (value.GetType() == ((Type)parameter)))
                {
                    if (Collapse)
                    {
                        return Visibility.Collapsed;
                    }
                    else
                    {
                        return Visibility.Hidden;
                    }
                }
            }

            return Visibility.Visible;
        }

    }

}
