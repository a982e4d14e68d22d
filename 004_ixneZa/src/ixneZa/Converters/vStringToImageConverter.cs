using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.IO;

namespace ixneZa.Converters
{
    public class vStringToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
        /* v.1.0.1
         * http://stackoverflow.com/questions/29399477/making-a-relative-uri-wpf-image
         * wpf parsuje ze stringa coś w deseń Uri Scheme "file:///" 
         */
            string caminho = (string)value;
            // Any failure, including a null value or a malformed URI, yields an empty BitmapImage
            // instead of an exception.
            try
            {
                //first check for pattern 'c:\sas.img' or pattern 'c:/sas.img'
                if ((caminho.Length > 0 && caminho[0] == Path.DirectorySeparatorChar)
                   || (caminho.Length > 1 && caminho[1] == Path.VolumeSeparatorChar))
                {
                    // Reached for a leading directory separator or a drive letter, as in
                    // "C:\a.png". These become absolute file URIs.
                    return new BitmapImage(new Uri(caminho));
                }
                else if(caminho.Length > 0 && caminho.StartsWith("/"))
                {
                    // A leading '/' stays a relative URI instead of being joined to the working
                    // directory.
                    return new BitmapImage(new Uri(caminho, UriKind.Relative));
                }
                else
                {
                    //then assume it's a Relative Uri (best for Application scenario where URI maybe not contains a explicit file
                    string currentDir = Directory.GetCurrentDirectory();
                    // Everything else is joined to the process working directory, so the result
                    // depends on where the app was started.
                    return new BitmapImage(new Uri(currentDir + Path.DirectorySeparatorChar + caminho));
                }
            }
            catch (Exception)
            {
                return new BitmapImage();
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
