/*
 * Exposes an Endereco object as a WPF dependency property so that a parent view can bind an
 * address into this control's XAML and get edits back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data.Common;
using System.Data.SqlClient;
using selneRix.Models;

namespace ixneZa.UserControls
{
    /// <summary>
    /// Interaction logic for EnderecoUControl.xaml
    /// </summary>
    public partial class EnderecoUControl : UserControl
    {
        /// <summary>
        /// Defaults to null until a binding supplies an Endereco, and a binding that names no Mode
        /// writes changes back to its source.
        /// </summary>
        public static readonly DependencyProperty EnderecoProperty =
        DependencyProperty.Register("Endereco", typeof(Endereco), typeof(EnderecoUControl),
                                     new FrameworkPropertyMetadata(null,
                                     FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Endereco Endereco
        {
            get { return (Endereco)GetValue(EnderecoProperty); }
            set { SetValue(EnderecoProperty, value); }
        }

        public EnderecoUControl()
        {
            // Loads the XAML layout, so named child elements exist only after this call.
            InitializeComponent();
        }
    }
}
