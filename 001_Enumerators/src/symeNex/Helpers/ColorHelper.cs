using System.Windows.Media;

namespace symeNex.Helpers
{
    public static class ColorHelper
    {
        /// <summary>
        /// Pincel da cor pelo nome ou código ("Red", "#FF0000")
        /// </summary>
        public static SolidColorBrush SolidColorBrushFromString(string color_)
        {
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(color_));
        }
    }
}
