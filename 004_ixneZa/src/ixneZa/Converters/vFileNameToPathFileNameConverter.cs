/*
 * Points a bound file name at an images folder. It keeps only the file-name part of the value and
 * combines it with ImagesPath. ConvertBack removes the folder again. Null values pass through both
 * ways unchanged.
 */
using System.Windows.Data;
using System;
using System.IO;
using System.Reflection;

namespace ixneZa.Converters
{
    [ValueConversion(typeof(string), typeof(string))]
    public class vFileNameToPathFileNameConverter : IValueConverter
    {
        /// <summary>
        /// The default is an "Imagens" folder next to the assembly that holds this converter.
        /// </summary>
        private string ImagesPath_ = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Imagens";
        public string ImagesPath
        {
            get { return this.ImagesPath_; }
            set
            {
                // Null or whitespace assignments are ignored, so ImagesPath never becomes blank.
                if (string.IsNullOrWhiteSpace(value))
                {
                    return;
                }
                else
                {
                    this.ImagesPath_ = value;
                }
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string fileName = (value == null) ? null : value.ToString();
            if (fileName != null)
            {
                // Any folder in the input is dropped first. For example, "C:\tmp\logo.png" becomes
                // ImagesPath combined with "logo.png".
                return Path.Combine(ImagesPath, Path.GetFileName(fileName));
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string fileName = (value == null) ? null : value.ToString();
            if (fileName != null)
            {
                return Path.GetFileName(fileName);
            }

            return value;
        }
    }
}
