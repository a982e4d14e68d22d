/*
 * Implements a clickable tile that shows an icon beside up to three lines of text, driven by
 * dependency properties whose change callbacks resize the inner grids. setImagePosition places the
 * icon in the first or third column of _mainGrid and makes that column a square sized from the
 * control height captured in OnRender. setTextGrid splits TextGrid's rows according to which lines
 * are filled. A mouse down on the icon or the body starts a 1.5 second DispatcherTimer; if it
 * fires first, LongClick is raised and _isCleared makes the following mouse up skip the click.
 * Otherwise mouse up raises ClickIcon or Click, and _isCleared is reset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace valnoNix.UserControls
{
    /// <summary>
    /// Interaction logic for ButtonImageTextLines.xaml
    /// </summary>
    /// 
    public partial class ButtonImageTextLines : UserControl
    {
        /// <summary>
        /// None hides both icon columns. Left and Right choose which side column is sized as a
        /// square for the icon.
        /// </summary>
        public enum ButtonImagemPosicao
        {
            None,
            Left,
            Right
        };
        /// <summary>
        /// Default aligns the second text line away from the icon: right when the icon is on the
        /// left, left otherwise.
        /// </summary>
        public enum ButtonTextPosicao
        {
            Default,
            Left,
            Right
        };

        /// <summary>
        /// Set by a long press or by Clear. While it is true, the next mouse up raises no click,
        /// and every mouse-up handler sets it back to false.
        /// </summary>
        private Boolean _isCleared;
        /// <summary>
        /// Control height saved by OnRender. It is zero until the first render, and while it is
        /// zero setImagePosition leaves the icon column width as declared in XAML.
        /// </summary>
        private double _actualHeight;

        public ButtonImageTextLines()
        {
            // Required to initialize variables
            InitializeComponent();

            // TimeSpan(days, hours, minutes, seconds, milliseconds) gives 1.5 seconds, the hold
            // time for a long click. The timer is stopped here and started only by a mouse down.
            _tempo.Tick += new EventHandler(_tempo_Tick);

            _tempo.Interval = new TimeSpan(0, 0, 0, 1, 500);
            _tempo.Stop();
        }

        #region -- eventos

        /// <summary>
        /// Every event is raised with null RoutedEventArgs, so handlers can rely only on the
        /// sender.
        /// </summary>
        public event RoutedEventHandler LongClick;
        public event RoutedEventHandler Click;
        public event RoutedEventHandler ClickIcon;
        public event RoutedEventHandler Texto2Changed;
        public event RoutedEventHandler Texto3Changed;

        # endregion

        #region -- properties

        public bool IsIconEnabled
        {
            get { return (bool)GetValue(IsIconEnabledProperty); }
            set { SetValue(IsIconEnabledProperty, value); }
        }
        /// <summary>
        /// Defaults to true. Only the icon mouse-up reads it, to decide whether ClickIcon wins over
        /// Click.
        /// </summary>
        public static readonly DependencyProperty IsIconEnabledProperty =
            DependencyProperty.Register("IsIconEnabled", typeof(bool),
            typeof(ButtonImageTextLines), new PropertyMetadata(true));

        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }
        /// <summary>
        /// The default image is one BitmapImage created when the type is initialized and shared by
        /// every instance that does not set IconSource.
        /// </summary>
        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register("IconSource", typeof(ImageSource),
            typeof(ButtonImageTextLines), new PropertyMetadata(new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/ixneZa;component/Imagens/caixa_abre.png"))));

        public ButtonTextPosicao TextPosition
        {
            get { return (ButtonTextPosicao)GetValue(TextPositionProperty); }
            set { SetValue(TextPositionProperty, value); }
        }
        public static readonly DependencyProperty TextPositionProperty =
            DependencyProperty.Register("TextPosition", typeof(ButtonTextPosicao), typeof(ButtonImageTextLines), new PropertyMetadata(ButtonTextPosicao.Default, OnTextPosicaoChanged));
        /// <summary>
        /// Both position callbacks redo the whole layout, so setting TextPosition and IconPosition
        /// in either order ends in the same state.
        /// </summary>
        private static void OnTextPosicaoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonImageTextLines x = d as ButtonImageTextLines;
            if (x != null)
            {
                x.setImagePosition();
            }
        }

        public ButtonImagemPosicao IconPosition
        {
            get { return (ButtonImagemPosicao)GetValue(IconPositionProperty); }
            set { SetValue(IconPositionProperty, value); }
        }
        public static readonly DependencyProperty IconPositionProperty =
            DependencyProperty.Register("IconPosition", typeof(ButtonImagemPosicao),
            typeof(ButtonImageTextLines), new PropertyMetadata(ButtonImagemPosicao.Left, OnIconPosicaoChanged));
        private static void OnIconPosicaoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonImageTextLines x = (ButtonImageTextLines)d;
            if (x != null)
            {
                x.setImagePosition();
            }
        }

        public string TextoLinha1
        {
            get { return (string)GetValue(TextoLinha1Property); }
            set { SetValue(TextoLinha1Property, value); }
        }
        public static readonly DependencyProperty TextoLinha1Property =
            DependencyProperty.Register("TextoLinha1", typeof(string),
            typeof(ButtonImageTextLines), new PropertyMetadata(string.Empty, OnText1Changed));
        private static void OnText1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonImageTextLines x = (ButtonImageTextLines)d;
            if (x != null)
            {
                x.setTextGrid();
            }
        }

        public string TextoLinha2
        {
            get { return (string)GetValue(TextoLinha2Property); }
            set { SetValue(TextoLinha2Property, value); }
        }
        public static readonly DependencyProperty TextoLinha2Property =
            DependencyProperty.Register("TextoLinha2", typeof(string),
            typeof(ButtonImageTextLines), new PropertyMetadata(OnText2Changed));
        /// <summary>
        /// Recomputes row heights, then raises Texto2Changed with the control as sender. This
        /// happens on every value change, including changes made by Clear.
        /// </summary>
        private static void OnText2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonImageTextLines x = (ButtonImageTextLines)d;
            if (x != null)
            {
                x.setTextGrid();
                if (x.Texto2Changed != null)
                    x.Texto2Changed((DependencyObject)d, null);
            }
        }

        public string TextoLinha3
        {
            get { return (string)GetValue(TextoLinha3Property); }
            set { SetValue(TextoLinha3Property, value); }
        }
        public static readonly DependencyProperty TextoLinha3Property =
            DependencyProperty.Register("TextoLinha3", typeof(string),
            typeof(ButtonImageTextLines), new PropertyMetadata(OnTexto3Changed));
        private static void OnTexto3Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonImageTextLines x = (ButtonImageTextLines)d;
            if (x != null)
            {
                x.setTextGrid();
                if (x.Texto3Changed != null)
                    x.Texto3Changed((DependencyObject)d, null);
            }
        }

        public bool IsButton
        {
            get { return (bool)GetValue(IsButtonProperty); }
            set { SetValue(IsButtonProperty, value); }
        }
        public static readonly DependencyProperty IsButtonProperty =
            DependencyProperty.Register("IsButton", typeof(bool),
            typeof(ButtonImageTextLines), new PropertyMetadata(true, OnIsButtonChanged));
        /// <summary>
        /// Only false is acted on: it disables the control, which also blocks Click. Setting
        /// IsButton back to true leaves IsEnabled unchanged.
        /// </summary>
        private static void OnIsButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonImageTextLines x = (ButtonImageTextLines)d;
            if (x != null)
            {
                if ((bool)e.NewValue == false)
                    x.IsEnabled = false;
            }
        }

        /// <summary>
        /// Caller-defined value that this class's code does not read. ClearAll resets it to null.
        /// </summary>
        public object Id
        {
            get { return GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }
        public static readonly DependencyProperty IdProperty =
            DependencyProperty.Register("Id", typeof(object), typeof(ButtonImageTextLines), new PropertyMetadata(null));

        #endregion

        DispatcherTimer _tempo = new DispatcherTimer();

        /// <summary>
        /// Lays out _mainGrid columns 0 and 2 around the text: the icon side gets a square column
        /// as wide as the control is tall, and the other side collapses to zero. For example, a 60
        /// px tall control with IconPosition Left gets column 0 = 60 px and column 2 = 0, with the
        /// image moved to column 0.
        /// </summary>
        private void setImagePosition()
        {
            switch (IconPosition)
            {
                case ButtonImagemPosicao.Left:
                    switch (TextPosition)
                    {
                        case ButtonTextPosicao.Left:
                            _textoLinha2Viewbox.HorizontalAlignment = HorizontalAlignment.Left;
                            break;
                        case ButtonTextPosicao.Right:
                            _textoLinha2Viewbox.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        default:
                            _textoLinha2Viewbox.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                    }

                    //grid[0] quadrado imagem
                    if (_actualHeight!= 0)
                        _mainGrid.ColumnDefinitions[0].Width = new GridLength(_actualHeight);

                    _mainGrid.ColumnDefinitions[2].Width = new GridLength(0);

                    Grid.SetColumn(imgImagem, 0);

                    //coloca o texto mais para o centro do botao
                    TextGrid.Margin = new Thickness(5, 0, 5, 0);
                    break;
                case ButtonImagemPosicao.Right:
                    switch (TextPosition)
                    {
                        case ButtonTextPosicao.Left:
                            _textoLinha2Viewbox.HorizontalAlignment = HorizontalAlignment.Left;
                            break;
                        case ButtonTextPosicao.Right:
                            _textoLinha2Viewbox.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        default:
                            _textoLinha2Viewbox.HorizontalAlignment = HorizontalAlignment.Left;
                            break;
                    }

                    _mainGrid.ColumnDefinitions[0].Width = new GridLength(0);

                    if (_actualHeight != 0)
                        _mainGrid.ColumnDefinitions[2].Width = new GridLength(_actualHeight);

                    Grid.SetColumn(imgImagem, 2);

                    //coloca o texto mais para o centro do botao
                    TextGrid.Margin = new Thickness(5, 0, 5, 0);
                    break;
                // None collapses both icon columns and does not move imgImagem, so the image keeps
                // its last column, which now has zero width.
                default:
                    switch (TextPosition)
                    {
                        case ButtonTextPosicao.Left:
                            _textoLinha2Viewbox.HorizontalAlignment = HorizontalAlignment.Left;
                            break;
                        case ButtonTextPosicao.Right:
                            _textoLinha2Viewbox.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        default:
                            _textoLinha2Viewbox.HorizontalAlignment = HorizontalAlignment.Left;
                            break;
                    }

                    _mainGrid.ColumnDefinitions[0].Width = new GridLength(0);

                    _mainGrid.ColumnDefinitions[2].Width = new GridLength(0);

                    //coloca o texto por cima da imagem
                    TextGrid.Margin = new Thickness(5, 0, 5, 0);
                    break;
            }
        }

        private void setTextGrid()
        {
            if (string.IsNullOrWhiteSpace(TextoLinha1))
                TextGrid.RowDefinitions[0].Height = new GridLength(0);
            else
                TextGrid.RowDefinitions[0].Height = new GridLength(.5, GridUnitType.Star);

            if (string.IsNullOrWhiteSpace(TextoLinha3))
                TextGrid.RowDefinitions[2].Height = new GridLength(0);
            else
                TextGrid.RowDefinitions[2].Height = new GridLength(.4, GridUnitType.Star);

            if (!string.IsNullOrWhiteSpace(TextoLinha2) && !string.IsNullOrWhiteSpace(TextoLinha3))
                TextGrid.RowDefinitions[1].Height = new GridLength(.6, GridUnitType.Star);

            else if (string.IsNullOrWhiteSpace(TextoLinha2) && !string.IsNullOrWhiteSpace(TextoLinha3))
                TextGrid.RowDefinitions[1].Height = new GridLength(1.1, GridUnitType.Star);

            else if (string.IsNullOrWhiteSpace(TextoLinha2) && string.IsNullOrWhiteSpace(TextoLinha3))
            {
                TextGrid.RowDefinitions[1].Height = new GridLength(1.1, GridUnitType.Star);

                // colocar o alinhamento no GBR para que olabel que esta vazio se afaste
                System.Windows.Data.Binding b = new System.Windows.Data.Binding("TextoLinha2") { Source = this };

                _textLinha2.SetBinding(TextBlock.TextProperty, b);

                _textLinha2.VerticalAlignment = VerticalAlignment.Center;
            }
            else
                TextGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
        }

        public void Clear()
        {
            _isCleared = true;

            TextoLinha1 = "";
            TextoLinha2 = "";
        }

        public void ClearAll()
        {
            this.Clear();
            this.Id = null;
        }

        /// <summary>
        /// Runs on every render pass: it captures ActualHeight and reapplies the column layout so
        /// the square icon column follows the control's height.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            _actualHeight = this.ActualHeight;

            setImagePosition();
        }

        #region -- eventos

        /// <summary>
        /// Fires only if the button is held for the full interval. Stopping the timer first makes
        /// it fire once per press, and _isCleared then keeps the release from also raising a click.
        /// </summary>
        private void _tempo_Tick(object sender, EventArgs e)
        {
            _tempo.Stop();
            if (LongClick != null)
                LongClick(this, null);

            _isCleared = true;
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _tempo.Start();
        }
        private void Image_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _tempo.Stop();

            // ClickIcon wins when it has a handler and IsIconEnabled is true. Otherwise Click is
            // raised, if it has a handler and the control is enabled.
            if (!_isCleared)
            {
                if (ClickIcon != null && IsIconEnabled)
                {
                    ClickIcon(this, null);
                }
                else if (Click != null && IsEnabled)
                {
                    Click(this, null);
                }
            }
            _isCleared = false;
        }

        /// <summary>
        /// Body presses share the timer with icon presses, so a long hold on either raises
        /// LongClick.
        /// </summary>
        private void ImageTextLinesButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _tempo.Start();
        }

        private void ImageTextLinesButton_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _tempo.Stop();

            // The body raises only Click, never ClickIcon, and only while the control is enabled.
            if (!_isCleared && Click != null && IsEnabled)
                Click(this, null);

            _isCleared = false;
        }

        #endregion
    }
}
