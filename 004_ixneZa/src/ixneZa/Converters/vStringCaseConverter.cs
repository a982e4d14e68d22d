/*
 * Changes a bound string to upper or lower case, or leaves it as it is, according to the Case
 * property. Anything that is not a string, null included, shows as an empty string. ConvertBack
 * passes the value back unchanged.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace ixneZa.Converters
{
    public class vStringCaseConverter : IValueConverter
    {
        public vStringCaseConverter()
        {
            // Upper case is the default until Case is set, for example from XAML.
            this.Case = CharacterCasing.Upper;
        }

        public CharacterCasing Case { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The "as" cast gives null for values that are not strings, so numbers and other types
            // fall into the empty-string branch instead of throwing.
            string converted = value as string;

            if (converted != null)
            {
                switch (this.Case)
                {
                    case CharacterCasing.Lower:
                        // ToLower and ToUpper without arguments use the current culture's casing
                        // rules.
                        return converted.ToLower();

                    case CharacterCasing.Normal:
                        return converted;

                    case CharacterCasing.Upper:
                        return converted.ToUpper();

                    default:
                        return converted;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
