/*
 * Chooses one of three image paths by the sign of an int and loads it through
 * ImagemHelper.GetImageFrom. The paths are public fields, so each instance can override them. By
 * default zero and negative share one path.
 */
using System;
using System.Windows.Media;
using System.Windows.Data;
namespace ixneZa.Converters
{
    public class vNumberToImageConverter : IValueConverter
    {
        public string PositeImage = @"/ixneZa;Component/Imagens/image.png";
        public string ZeroImage = @"/ixneZa;Component/Imagens/blank.png";
        public string NegativeImage = @"/ixneZa;Component/Imagens/blank.png";

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ImageSource result = null;
            // Unboxing needs a boxed int: null, or a long or decimal value, throws here.
            int ia = (int)value;
            if (ia > 0)
                result = symeNex.Helpers.ImagemHelper.GetImageFrom(PositeImage);
            else if (ia < 0)
                result = symeNex.Helpers.ImagemHelper.GetImageFrom(NegativeImage);
            else
                result = symeNex.Helpers.ImagemHelper.GetImageFrom(ZeroImage);
            return result;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
