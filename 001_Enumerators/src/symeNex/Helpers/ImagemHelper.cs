using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace symeNex.Helpers
{
    public static class ImagemHelper
    {
        /// <summary>
        /// Imagem de um endereço (pack://, ficheiro ou relativo)
        /// </summary>
        public static ImageSource GetImageFrom(string uri_)
        {
            return new BitmapImage(new Uri(uri_, UriKind.RelativeOrAbsolute));
        }
    }
}
