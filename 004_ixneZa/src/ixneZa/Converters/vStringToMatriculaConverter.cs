/*
 * Splits a bound text at its first "." into a two-element string array for editing, using "PT"
 * when the first part is empty. ConvertBack trims both parts and joins them with "." again.
 */
using System;
using System.Windows.Data;
using symeNex.Helpers;

namespace ixneZa.Converters
{
    public class vStringToMatriculaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string n = GlobalHelper.toString(value);
            // IndexOf returns -1 when there is no dot, so the second part then starts at index 0.
            int i = n.IndexOf(".");
            string[] m = new string[] { GlobalHelper.left(n, i, 0), GlobalHelper.substring(n, i + 1, 0) };
            if (string.IsNullOrEmpty(m[0]))
            {
                // An empty first part, such as from ".123", is filled with "PT".
                m[0] = "PT";
            }
            return (m);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string[] vi = value as String[];
            if (vi == null)
            {
                return "";
            }
            else
            {
                // The trims are written back into the array the binding passed in. The array needs
                // at least two elements, or an IndexOutOfRangeException is thrown.
                vi[0] = vi[0].Trim();
                vi[1] = vi[1].Trim();
                string r = string.Join(".", vi);
                return (r);
            }
        }
    }

}
