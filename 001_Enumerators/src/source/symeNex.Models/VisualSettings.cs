/*
 * Holds display settings as bindable properties: size and position as doubles, colours as WPF
 * Brush objects, and font and layout values as plain strings that a consumer must convert. Every
 * setter stores the value and calls OnPropertyChanged unconditionally, so assigning an unchanged
 * value still notifies. XmlRoot names the root element, and XmlIgnore keeps Foreground out of the
 * XML. The DefaultValue attributes only describe defaults; the field initializers decide the
 * actual starting values.
 */
using symeNex.Helpers;
using System.ComponentModel;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Collections.ObjectModel; // Para poder usar ObservableCollection

namespace symeNex.Models
{
    [XmlRoot("VisualSettings")]
    public class VisualSettings : BaseClass
    {
        /// <summary>
        /// Height, Width, X and Y start at 0.0, matching their DefaultValue attributes, so a fresh
        /// instance reports zero size at the origin.
        /// </summary>
        private double _Height = 0.0; // Altura
        /// <summary>
        /// Altura - Height
        /// </summary>
        [DefaultValue(0.0)]
        public double Height
        {
            get
            {
                return _Height;
            }

            set
            {
                // This setter and every other setter in this class have no equality guard, so each
                // assignment notifies bindings, even when the value has not changed.
                _Height = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Height"));
            }
        }

        private double _Width = 0.0; // Largura
        /// <summary>
        /// Largura - Width
        /// </summary>
        [DefaultValue(0.0)]
        public double Width
        {
            get
            {
                return _Width;
            }

            set
            {
                _Width = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Width"));
            }
        }

        /// <summary>
        /// X and Y are plain doubles with no range check, so negative or NaN values are stored and
        /// announced exactly as given.
        /// </summary>
        private double _X = 0.0;
        /// <summary>
        /// X - Left
        /// </summary>
        [DefaultValue(0.0)]
        public double X
        {
            get
            {
                return _X;
            }

            set
            {
                _X = value;
                OnPropertyChanged(new PropertyChangedEventArgs("X"));
            }
        }

        private double _Y = 0.0;
        /// <summary>
        /// Y - Top
        /// </summary>
        [DefaultValue(0.0)]
        public double Y
        {
            get
            {
                return _Y;
            }
            set
            {
                _Y = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Y"));
            }
        }

        /// <summary>
        /// Imagem and Icon hold text, not loaded images, and start null; turning that text into an
        /// image is left to whatever reads it.
        /// </summary>
        private string _Imagem;
        /// <summary>
        /// Imagem - BackgroundImageLayout / BackgroundImage
        /// </summary>
        public string Imagem
        {
            get
            {
                return _Imagem;
            }
            set
            {
                _Imagem = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Imagem"));
            }
        }
        private string _Icon; // Ícone da janela
        /// <summary>
        /// Icon
        /// </summary>
        public string Icon
        {
            get
            {
                return _Icon;
            }
            set
            {
                _Icon = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Icon"));
            }
        }

        /// <summary>
        /// The field starts null even though DefaultValue names Transparent. The attribute assigns
        /// nothing, so code that reads Background before it is set gets null.
        /// </summary>
        private Brush _Background;
        /// <summary>
        /// Background
        /// </summary>
        [DefaultValue("Transparent")]
        public Brush Background
        {
            get
            {
                return _Background;
            }
            set
            {
                _Background = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Background"));
            }
        }

        /// <summary>
        /// Starts as the shared Brushes.Black instance, which WPF keeps frozen, so changing the
        /// colour means assigning a new brush rather than editing this one. XmlIgnore keeps it out
        /// of XML, so an instance built by XmlSerializer keeps Black until code assigns another
        /// brush.
        /// </summary>
        private Brush _Foreground = Brushes.Black;
        /// <summary>
        /// Foreground
        /// </summary>
        [DefaultValue("Black")]
        [XmlIgnore]
        public Brush Foreground
        {
            get
            {
                return _Foreground;
            }

            set
            {
                _Foreground = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Foreground"));
            }
        }

        /// <summary>
        /// FontFamily and FontSize start at values that match their DefaultValue attributes.
        /// FontSize is text, so "12" must be parsed before it can be used as a number.
        /// </summary>
        private string _FontFamily = "Segoe UI Light";
        /// <summary>
        /// FontFamily
        /// </summary>
        [DefaultValue("Segoe UI Light")]
        public string FontFamily
        {
            get
            {
                return _FontFamily;
            }
            set
            {
                _FontFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs("FontFamily"));
            }
        }

        private string _FontSize = "12";
        /// <summary>
        /// FontSize
        /// </summary>
        [DefaultValue("12")]
        public string FontSize
        {
            get
            {
                return _FontSize;
            }
            set
            {
                _FontSize = value;
                OnPropertyChanged(new PropertyChangedEventArgs("FontSize"));
            }
        }

        /// <summary>
        /// FontStretch, FontStyle and FontWeight declare DefaultValue "Normal", but their fields
        /// start null, so a fresh instance returns null for all three until they are set.
        /// </summary>
        private string _FontStretch;
        /// <summary>
        /// FontStretch
        /// </summary>
        [DefaultValue("Normal")]
        public string FontStretch
        {
            get
            {
                return _FontStretch;
            }
            set
            {
                _FontStretch = value;
                OnPropertyChanged(new PropertyChangedEventArgs("FontStretch"));
            }
        }

        private string _FontStyle;
        /// <summary>
        /// FontStyle
        /// </summary>
        [DefaultValue("Normal")]
        public string FontStyle
        {
            get
            {
                return _FontStyle;
            }
            set
            {
                _FontStyle = value;
                OnPropertyChanged(new PropertyChangedEventArgs("FontStyle"));
            }
        }

        private string _FontWeight;
        /// <summary>
        /// FontWeight
        /// </summary>
        [DefaultValue("Normal")]
        public string FontWeight
        {
            get
            {
                return _FontWeight;
            }
            set
            {
                _FontWeight = value;
                OnPropertyChanged(new PropertyChangedEventArgs("FontWeight"));
            }
        }

        /// <summary>
        /// LineHeight, Padding, TextAlignment and TextWrapping have no default attribute and start
        /// null. Their strings are stored as given, with no check that they will parse into layout
        /// values.
        /// </summary>
        private string _LineHeight;
        /// <summary>
        /// LineHeight
        /// </summary>
        public string LineHeight
        {
            get
            {
                return _LineHeight;
            }
            set
            {
                _LineHeight = value;
                OnPropertyChanged(new PropertyChangedEventArgs("LineHeight"));
            }
        }

        private string _Padding;
        /// <summary>
        /// Padding
        /// </summary>
        public string Padding
        {
            get
            {
                return _Padding;
            }
            set
            {
                _Padding = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Padding"));
            }
        }

        private string _TextAlignment;
        /// <summary>
        /// TextAlignment
        /// </summary>
        public string TextAlignment
        {
            get
            {
                return _TextAlignment;
            }
            set
            {
                _TextAlignment = value;
                OnPropertyChanged(new PropertyChangedEventArgs("TextAlignment"));
            }
        }

        private string _TextWrapping;
        /// <summary>
        /// TextWrapping
        /// </summary>
        public string TextWrapping
        {
            get
            {
                return _TextWrapping;
            }
            set
            {
                _TextWrapping = value;
                OnPropertyChanged(new PropertyChangedEventArgs("TextWrapping"));
            }
        }

        /// <summary>
        /// NumeralStyle and SlashedZero are also kept as unvalidated text and start null, like the
        /// other string settings above.
        /// </summary>
        private string _NumeralStyle;
        /// <summary>
        /// NumeralStyle
        /// </summary>
        public string NumeralStyle
        {
            get
            {
                return _NumeralStyle;
            }
            set
            {
                _NumeralStyle = value;
                OnPropertyChanged(new PropertyChangedEventArgs("NumeralStyle"));
            }
        }

        private string _SlashedZero;
        /// <summary>
        /// SlashedZero
        /// </summary>
        public string SlashedZero
        {
            get
            {
                return _SlashedZero;
            }
            set
            {
                _SlashedZero = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SlashedZero"));
            }
        }
    }
}
