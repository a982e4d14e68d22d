/*
 * Tests whether a bound object has exactly the Type given as the parameter. It returns true when
 * either side is null. ConvertBack always returns true.
 */
using System;
using System.Windows.Data;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(object), typeof(bool))]
    public class vObjectToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((parameter == null) || (value == null))
            {
                return true;
            }
            else
            {
                // This checks for the exact type, so an instance of a derived class gives false. A
                // parameter that is not a Type throws InvalidCastException.
                return value.GetType() == ((Type)parameter);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return true;
        }

    }

}
