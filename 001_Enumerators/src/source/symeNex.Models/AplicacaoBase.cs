using System.Data.SqlClient;
using System.Reflection;
using System.Xml.Serialization;
using symeNex.Helpers;

namespace symeNex.Models
{
    /// <summary>
    /// Aplicação em execução: identificação, terminal e ligação à base de dados
    /// </summary>
    public class AplicacaoBase : BaseClass
    {
        public AplicacaoBase()
        {
        }

        public AplicacaoBase(string appUi_)
        {
            Ui = appUi_;
        }

        public virtual string ConnectionString { get; set; }
        public string Ui { get; set; }
        [XmlIgnore]
        public TerminalBase Terminal { get; set; } = new TerminalBase();
        public string Name { get; set; } = Assembly.GetEntryAssembly()?.GetName().Name;
        public string Version { get; set; } = Assembly.GetEntryAssembly()?.GetName().Version.ToString();
        [XmlIgnore]
        public string NameVersion { get { return Name + " " + Version; } }
        /// <summary>
        /// Número do certificado do programa atribuído pela AT
        /// </summary>
        public string CertificadoAT { get; set; } = "";

        /// <summary>
        /// Utilizador da Application Name "app|utilizador" da connection string
        /// </summary>
        [XmlIgnore]
        public string UtilizadorNome
        {
            get { return string.IsNullOrWhiteSpace(ConnectionString) ? "" : new SqlConnectionStringBuilder(ConnectionString).appUserName(); }
        }
    }
}
