/*
 * Splits a bound NIF text into a two-element array holding a country part and a number part, both
 * produced by NIFHelper. ConvertBack rebuilds one string from such an array. Any input that is not
 * an array gives an empty string.
 */
using System;
using System.Windows.Data;
using symeNex.Helpers;

namespace ixneZa.Converters
{
    public class vStringToNifConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The country part is read with "" as NifPais's second argument, while ConvertBack
            // passes "PT".
            string[] m = new string[] { NIFHelper.NifPais(GlobalHelper.toString(value), ""), NIFHelper.NifNumero(GlobalHelper.toString(value)) };
            return (m);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            String[] vi = value as String[];
            if (vi == null)
            {
                return "";
            }
            else
            {
                vi[0] = NIFHelper.NifPais(vi[0], "PT");
                vi[1] = NIFHelper.NifNumero(vi[1]);
                // The two parts are joined with no separator between them.
                String r = String.Join("", vi);
                return (r);
            }
        }
    }

}
