/*
 * Compares a bound number with the converter parameter and returns the result as a bool. Both
 * sides are read with GlobalHelper.toDecimal, and TrueWhen picks the operator. ConvertBack throws
 * NotImplementedException.
 */
using System;
using System.Windows.Data;
using symeNex.Helpers;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(object), typeof(bool))]
    public class vNumberToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Each member selects one comparison operator in Convert's switch. The value is always on
        /// the left and the parameter on the right.
        /// </summary>
        public enum Quando
        {
            Menor,
            MenorOuIgual,
            Igual,
            Diferente,
            MaiorOuIgual,
            Maior
        }

        /// <summary>
        /// With this default, the result is true when the value is greater than or equal to the
        /// parameter.
        /// </summary>
        public Quando TrueWhen { get; set; } = Quando.MaiorOuIgual;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Example: with TrueWhen set to Maior, a parameter of "10" and a value of 12 give 12 >
            // 10, so the result is true.
            decimal compareTo = GlobalHelper.toDecimal(parameter);

            switch (TrueWhen)
            {
                case Quando.Menor:
                    return GlobalHelper.toDecimal(value) < compareTo;
                case Quando.MenorOuIgual:
                    return GlobalHelper.toDecimal(value) <= compareTo;
                case Quando.Igual:
                    return GlobalHelper.toDecimal(value) == compareTo;
                case Quando.MaiorOuIgual:
                    return GlobalHelper.toDecimal(value) >= compareTo;
                case Quando.Maior:
                    return GlobalHelper.toDecimal(value) > compareTo;
                // Diferente has no case of its own and is handled here. Any other enum value cast
                // from an integer also ends up here.
                default:
                    return GlobalHelper.toDecimal(value) != compareTo;
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

}
