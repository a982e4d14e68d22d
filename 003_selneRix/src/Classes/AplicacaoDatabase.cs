/*
 * Holds an application's database settings and serializes them to XML under the element Aplicacao.
 * Of the members declared here, only ConnectionStringEngine and ConnectionString lack XmlIgnore.
 * SetUserName rewrites ConnectionString through SqlConnectionStringBuilder.
 * SqlConnectionTransaction and IsServidorLocal parse ConnectionString again on every read, so they
 * always reflect its latest value.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using System.Xml.Serialization;
using symeNex.Helpers;
using symeNex.Models;
using symeNex.Enumerators;

using selneRix.Helpers;

namespace selneRix.Classes
{
    [XmlRoot("Aplicacao")]
    public class AplicacaoDatabase : AplicacaoBase
    {
        /// <summary>
        /// Define o nome de utilizador da aplicação na connection string
        /// </summary>
        /// <param name="userName_">Nome de utilizador</param>
        public void SetUserName(string userName_)
        {
            try
            {
                // If ConnectionString cannot be parsed, the builder or helper throws, and the
                // empty catch leaves ConnectionString exactly as it was.
                SqlConnectionStringBuilder strConn = new SqlConnectionStringBuilder(ConnectionString);
                SqlConnectionStringBuilderHelper.SetApplicationUserName(strConn, userName_);
                ConnectionString = strConn.ConnectionString;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Ponteiro para classe
        /// </summary>
        [XmlIgnore]
        public SqlConnectionTransaction SqlConnectionTransaction
        {
            get
            {
                // Every read creates a new SqlConnectionTransaction, so a caller that needs one
                // shared connection or transaction must keep the returned instance rather than
                // read this property again.
                return new SqlConnectionTransaction(ConnectionString);
            }
        }

        /// <summary>
        /// Engine de servidor a utilizar
        /// </summary>
        public ServerEngines ConnectionStringEngine { get; set; } = ServerEngines.SqlServer;

        /// <summary>
        /// Connection string que está a ser usada
        /// </summary>
        public override string ConnectionString
        {
            get;
            set;
        } = "Data Source=.\\IZEXPRESS; Initial Catalog=master; Persist Security Info=False; Integrated Security=False; User ID=sa; Password=YOUR_PASSWORD; User Instance=False; Application Name=" + AssemblyHelper.NomeVersao(Assembly.GetEntryAssembly()) + "|Master";

        /// <summary>
        /// Apenas as primeiras letras do nome do servidor sql
        /// </summary>
        [XmlIgnore]
        public string ServerUiSmall
        {
            get
            {
                if (string.IsNullOrWhiteSpace(ServerUi.ToString()))
                    return "";

                // The next line indexes five parts, so ServerUi must hold at least four hyphens.
                // For example, "a1-b2-c3-d4-e5" splits into five parts, and left(1) of each part
                // is concatenated.
                string[] _serverSplit = ServerUi.ToString().Split(new char[] { '-' });
                return _serverSplit[0].left(1) + _serverSplit[1].left(1) + _serverSplit[2].left(1) + _serverSplit[3].left(1) + _serverSplit[4].left(1);
            }
        }

        [XmlIgnore]
        public string ServerUi { get; set; } = string.Empty;

        [XmlIgnore]
        public const string FechoBase = "YOUR_PASSWORD";

        [XmlIgnore]
        public bool IsServidorLocal
        {
            get
            {
                SqlConnectionStringBuilder strConn = new SqlConnectionStringBuilder(ConnectionString);
                // The default Data Source ".\\IZEXPRESS" starts with "." and therefore counts as
                // local; a Data Source that begins with this machine's name also does.
                return strConn.DataSource.StartsWith(".") || strConn.DataSource.StartsWith("(local)") || strConn.DataSource.StartsWith(Environment.MachineName.ToString());
            }
        }

        public AplicacaoDatabase() { }

        public AplicacaoDatabase(string appUi_) : base(appUi_) { }
    }
}
