/*
 * Shows a SQL Server login dialog that edits a connection string and returns it through the
 * ConnectionString dependency property. The constructor fills the server combo box with local
 * instances and then parses the incoming string into the controls. getConnectionString rebuilds a
 * string from those controls. Two sentinel entries in the combo box switch between the local and
 * network instance lists through SelectionChanged. Testar checks a connection to master, OK
 * validates the string for the stored catalog and closes with DialogResult true, and Cancelar
 * closes with an empty ConnectionString.
 */
using System.Collections;
using System.Data.SqlClient;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Helpers;

namespace ixneZa.Forms
{
    /// <summary>
    /// Interaction logic for frmSqlLogin.xaml
    /// </summary>
    public partial class frmSqlLogin : Window
    {
        /// <summary>
        /// Sentinel combo box items. Selecting either one reloads the list from that source instead
        /// of naming a server.
        /// </summary>
        const string _PESQUISA = "<Pesquisar localmente ...>";
        const string _PESQUISAREDE = "<Pesquisar na rede ...>";

        private Assembly CallAssembly = Assembly.GetEntryAssembly();
        /// <summary>
        /// Catalog parsed from the incoming string by setConnectionString. It starts as master and
        /// is reused by getConnectionString when OK builds the final string.
        /// </summary>
        private string initialcatalog = "master";

        public frmSqlLogin(string conString_, ConnectionConfigBase conConfig_)
        {
            InitializeComponent();

            // The list is filled before setConnectionString runs, so the server text from the
            // incoming string is applied after the first found instance has been selected.
            fillServidores(_PESQUISA);
            setConnectionString(conString_);
            ConnectionConfig = conConfig_;
        }

        public static readonly DependencyProperty ConnectionStringProperty =
            DependencyProperty.Register("ConnectionString", typeof(string), typeof(frmSqlLogin), new PropertyMetadata(string.Empty));

        public string ConnectionString
        {
            get { return (string)GetValue(ConnectionStringProperty); }
            set { SetValue(ConnectionStringProperty, value); }
        }

        public static readonly DependencyProperty ConnectionConfigProperty =
            DependencyProperty.Register("ConnectionConfig", typeof(ConnectionConfigBase), typeof(frmSqlLogin), new PropertyMetadata());

        public ConnectionConfigBase ConnectionConfig
        {
            get { return (ConnectionConfigBase)GetValue(ConnectionConfigProperty); }
            set { SetValue(ConnectionConfigProperty, value); }
        }

        #region -- metodos privados 

        /// <summary>
        /// Rebuilds the combo box for the given sentinel: it lists the found instances, selects the
        /// first, and appends the opposite sentinel as the last item so the user can switch
        /// sources. Any other argument only clears the list. With no instances found, the list
        /// holds just that sentinel and nothing is selected.
        /// </summary>
        private void fillServidores(string tipoInstancia)
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            cmbServidores.Items.Clear();

            if (tipoInstancia == _PESQUISAREDE)
            {
                ArrayList asList = SqlHelper.GetInstanciasRede();
                if (asList.Count > 0)
                {
                    //Add instances to ComboBox
                    object objTemp = null;
                    foreach (object objInstance in asList)
                    {
                        objTemp = objInstance;
                        cmbServidores.Items.Add(objTemp.ToString());
                    }
                    // Index 0 is an instance name, not a sentinel, so the SelectionChanged this
                    // raises does not reload the list again.
                    cmbServidores.SelectedIndex = 0;
                }

                cmbServidores.Items.Add(_PESQUISA);

                Mouse.OverrideCursor = null;
            }
            else if (tipoInstancia == _PESQUISA)
            {
                ArrayList asList = SqlHelper.GetInstanciasLocais();
                if (asList.Count > 0)
                {
                    //Add instances to ComboBox
                    object objTemp = null;
                    foreach (object objInstance in asList)
                    {
                        objTemp = objInstance;
                        cmbServidores.Items.Add(objTemp.ToString());
                    }
                    cmbServidores.SelectedIndex = 0;
                }

                cmbServidores.Items.Add(_PESQUISAREDE);
            }

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Starts from the current ConnectionString so keys not shown on the form carry over, then
        /// overwrites server, catalog and credentials from the controls. useMaster true targets
        /// master, so a test does not depend on the stored catalog.
        /// </summary>
        private string getConnectionString(bool useMaster)
        {
            SqlConnectionStringBuilder scsb = new SqlConnectionStringBuilder(ConnectionString);

            scsb.DataSource = cmbServidores.Text;

            if (useMaster)
                scsb.InitialCatalog = "master";
            else
                scsb.InitialCatalog = initialcatalog;

            // IsChecked is a nullable bool, so only an explicit true selects Windows
            // authentication. In that case any user name and password already in the base string
            // are left as they were.
            if (rdbWinAutenticacao.IsChecked == true)
            {
                scsb.IntegratedSecurity = true;
            }
            else
            {
                scsb.IntegratedSecurity = false;
                scsb.UserID = this.txtUserName.Text;
                scsb.Password = this.txtUserPassword.Password;
            }

            scsb.PersistSecurityInfo = false;
            scsb.UserInstance = false;

            return scsb.ConnectionString;
        }

        /// <summary>
        /// Parses conString into the controls and stores the builder's normalized form in
        /// ConnectionString. A malformed string makes the SqlConnectionStringBuilder constructor
        /// throw, and the exception leaves the window constructor. Credentials are copied to the
        /// fields only for SQL authentication.
        /// </summary>
        private void setConnectionString(string conString)
        {
            SqlConnectionStringBuilder scsb = new SqlConnectionStringBuilder(conString);

            cmbServidores.Text = scsb.DataSource;
            initialcatalog = scsb.InitialCatalog;

            if (scsb.IntegratedSecurity == true)
            {
                rdbWinAutenticacao.IsChecked = true;
                rdbSqlAutenticacao.IsChecked = false;
            }
            else
            {
                rdbWinAutenticacao.IsChecked = false;
                rdbSqlAutenticacao.IsChecked = true;

                this.txtUserName.Text = scsb.UserID;
                this.txtUserPassword.Password = scsb.Password;
            }

            ConnectionString = scsb.ConnectionString;
        }

        #endregion

        #region -- eventos 

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = "cyvoNo® " + CallAssembly.GetName().Name;
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            // Cleared so a caller reading ConnectionString after the dialog gets an empty string
            // rather than the value passed in.
            ConnectionString = "";
            this.Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // ConnectionString is overwritten before validation, so if the check fails it keeps
            // the rejected string and the dialog stays open.
            ConnectionString = getConnectionString(false);

            if (!SqlConnectionStringBuilderHelper.IsConnectionStringValid(ConnectionString))
            {
                MessageBox.Show("Não foi possivel iniciar a sessão. Não pode continuar.", "", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }


            this.DialogResult = true;
            this.Close();
        }

        private void btnTestar_Click(object sender, RoutedEventArgs e)
        {
            if (SqlConnectionStringBuilderHelper.IsConnectionStringValid(getConnectionString(true)))
            {
                MessageBox.Show("Ligação válida.", "", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.Show("Ligação inválida.", "", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void cmbServidores_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is null while fillServidores clears the list, so this guard keeps that
            // clearing from starting another reload.
            if (cmbServidores.SelectedValue != null) 
            {
                if (cmbServidores.SelectedValue.ToString() == _PESQUISA || cmbServidores.SelectedValue.ToString() == _PESQUISAREDE)
                {
                    fillServidores(cmbServidores.SelectedValue.ToString());
                }
            } 
        }

        private void rdbWinAutenticacao_Checked(object sender, RoutedEventArgs e)
        {
            // The null check skips the reset while the window is still being built and
            // rdbSqlAutenticacao is not yet assigned. Choosing Windows authentication unticks both
            // remember boxes.
            if (rdbSqlAutenticacao != null)
            {
                this.ckbPwdMemoriza.IsChecked = false;
                this.ckbUserMemoriza.IsChecked = false;
            }
        }

        #endregion
    }
}
