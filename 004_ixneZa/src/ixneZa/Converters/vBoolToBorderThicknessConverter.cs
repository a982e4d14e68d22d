/*
 * Maps a bool to a uniform border Thickness, using ThicknessOn for true and ThicknessOff
 * otherwise. The conversion is one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(bool), typeof(Thickness))]
    public class vBoolToBorderThicknessConverter : IValueConverter
    {
        /// <summary>
        /// Both widths are 0 unless they are set where the converter is declared.
        /// </summary>
        public int ThicknessOn { get; set; }
        public int ThicknessOff { get; set; }
        /// <summary>
        /// przecincie wartosci bool true/false na thickness
        /// </summary>
        /// <returns>Thickness</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The nullable cast treats null as not true, so null gives ThicknessOff, while a value
            // that is not a bool throws InvalidCastException.
            return (bool?)value == true ? new Thickness(ThicknessOn) : new Thickness(ThicknessOff);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
