/*
 * Returns a highlight brush for a DateTime that is in the past or no more than a set number of
 * minutes in the future, and null otherwise. The minutes and the colour both come from the
 * converter parameter. A null parameter or a value that is not a DateTime gives null. ConvertBack
 * throws NotImplementedException.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using symeNex.Helpers;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(DateTime), typeof(Brushes))]
    public class vDateTimeLessNowToBrushesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter == null)
            {
                return null;
            }
            else
            {
                // The parameter format is "minutes|colour". A missing colour part leaves the brush
                // null, so a matching date still returns null.
                string[] parametros = parameter.ToString().Split('|');
                int minutos = 0;
                Brush brush = null;
                if (parametros.Length > 0)
                {
                    minutos = GlobalHelper.toInt(parametros[0]);
                }
                if (parametros.Length > 1)
                {
                    brush = ColorHelper.SolidColorBrushFromString(parametros[1]);
                }

                DateTime now = DateTime.Now;
                if (value is DateTime)
                {
                    // Worked example with minutes 30: a value 20 minutes ahead gives 20 > 30,
                    // which is false, so the brush is returned. A value 45 minutes ahead returns
                    // null. Any past time also returns the brush.
                    if ((((DateTime)value) - now).TotalMinutes > minutos)
                    {
                        return null;
                    }
                    else
                    {
                        return brush;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

}
