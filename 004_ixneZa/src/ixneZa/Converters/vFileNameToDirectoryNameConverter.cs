/*
 * Turns a bound file path into its folder. It falls back to the current working directory when the
 * path is null or empty. ConvertBack ignores its input and also returns the current directory.
 */
using System;
using System.IO;
using System.Windows.Data;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(string), typeof(string))]
    public class vFileNameToDirectoryNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string fileName = (value == null) ? "" : (string)value;
            if (string.IsNullOrEmpty(fileName) == true)
            {
                return Directory.GetCurrentDirectory();
            }
            // Path.GetDirectoryName gives an empty string for a bare name such as "a.txt". It
            // gives null for a root such as "C:\".
            return Path.GetDirectoryName(fileName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Directory.GetCurrentDirectory();
        }
    }

}
