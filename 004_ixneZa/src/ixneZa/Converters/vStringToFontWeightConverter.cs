/*
 * Turns a weight name into a WPF FontWeight. Only four exact names are recognised, and anything
 * else, null included, becomes Normal. ConvertBack turns a FontWeight back into text.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(string), typeof(FontWeight))]
    public class vStringToFontWeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            FontWeight ret;
            string strIn = value?.ToString();
            // The match is exact and case-sensitive, so "bold" or "SemiBold" both fall to the
            // default.
            switch (strIn)
            {
                case "Bold":
                    ret = FontWeights.Bold;
                    break;
                case "ExtraBold":
                    ret = FontWeights.ExtraBold;
                    break;
                case "Normal":
                    ret = FontWeights.Normal;
                    break;
                case "Light":
                    ret = FontWeights.Light;
                    break;
                default:
                    ret = FontWeights.Normal;
                    break;
            }

            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a FontWeight makes the unboxing cast throw InvalidCastException.
            return ((FontWeight)value).ToString();
        }
    }
}
