/*
 * Reports whether a number, read with GlobalHelper.toDecimal, lies below the NegativeNumber
 * threshold. ZeroAsNegative makes the test include the threshold itself. ConvertBack throws
 * NotImplementedException.
 */
using System;
using System.Windows.Data;
using symeNex.Helpers;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(decimal), typeof(bool))]
    public class vNumberNegativeCheckConverter : IValueConverter
    {
        public bool ZeroAsNegative { get; set; }
        public vNumberNegativeCheckConverter()
        {
            ZeroAsNegative = false;
        }
        /// <summary>
        /// If this is not set, it stays at decimal's default of 0.
        /// </summary>
        public decimal NegativeNumber { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Example with threshold 0: a value of 0 gives false normally, but true when
            // ZeroAsNegative is set.
            if (ZeroAsNegative)
            {
                return GlobalHelper.toDecimal(value) <= NegativeNumber;
            }
            else
            {
                return GlobalHelper.toDecimal(value) < NegativeNumber;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
