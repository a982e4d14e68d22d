/*
 * Holds one company record together with runtime-only data: its connection string, working date
 * and folder locations. All runtime-only data is excluded from XML, while the record fields
 * serialize as elements named after the properties. FillWithSoftwareHouseInformation replaces only
 * the two name fields.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using symeNex.Enumerators;

namespace symeNex.Models
{
    /// <summary>
    /// Empresa: a linha da tabela [empresa] da base de dados da empresa
    /// </summary>
    public class EmpresaDatabase : BaseClass
    {
        [XmlIgnore]
        public string ConnectionString { get; set; }
        /// <summary>
        /// Each read builds a new SqlConnectionTransaction from the current ConnectionString, so
        /// two reads give two separate objects, and a change to ConnectionString affects only later
        /// reads.
        /// </summary>
        [XmlIgnore]
        public SqlConnectionTransaction SqlConnectionTransaction { get { return new SqlConnectionTransaction(ConnectionString); } }
        /// <summary>
        /// Defaults to the day the object is created, with no time part.
        /// </summary>
        [XmlIgnore]
        public DateTime DataTrabalho { get; set; } = DateTime.Today;

        public string Codigo { get; set; }
        public Guid id { get; set; }
        public string nomecomercial { get; set; }
        public string nome { get; set; }
        public string rua { get; set; }
        public string porta { get; set; }
        public string morada { get; set; }
        public string localidade { get; set; }
        public string codpostal { get; set; }
        public string pais { get; set; }
        public string telefone { get; set; }
        public string fax { get; set; }
        public string website { get; set; }
        public string websiteconfig { get; set; }
        public string email { get; set; }
        public string emailsmtp { get; set; }
        public string emailpwd { get; set; }
        public int emailport { get; set; }
        public bool emailssl { get; set; }
        public string actividade { get; set; }
        public string nif { get; set; }
        public string cae { get; set; }
        public string codfinanca { get; set; }
        public string bairrofiscal { get; set; }
        public string concelho { get; set; }
        public string conservatoria { get; set; }
        public string matricula { get; set; }
        public string capsocial { get; set; }
        public string tipoentidade { get; set; }
        public int ivaregime_id { get; set; }
        public decimal ircirstx { get; set; }
        public string atusername { get; set; }
        public string atpassword { get; set; }
        public string ral { get; set; }
        public string logo { get; set; }
        public string icon { get; set; }
        /// <summary>
        /// DirectoryInfo values are kept out of XML, so after deserialization these folders are
        /// null until set again.
        /// </summary>
        [XmlIgnore]
        public DirectoryInfo pathdados { get; set; }
        [XmlIgnore]
        public DirectoryInfo pathlogos { get; set; }
        [XmlIgnore]
        public DirectoryInfo pathimagens { get; set; }
        [XmlIgnore]
        public DirectoryInfo pathdocs { get; set; }
        [XmlIgnore]
        public DirectoryInfo pathat { get; set; }
        [XmlIgnore]
        public DirectoryInfo pathpdt { get; set; }
        /// <summary>
        /// Nullable, so an unset creation or change time stays distinct from the minimum date.
        /// </summary>
        public DateTime? criacaodt { get; set; }
        public DateTime? alteracaodt { get; set; }
        public int situacao_id { get; set; }
        public DateTime? sitdt { get; set; }
        public string sitmot { get; set; }
        public string situser { get; set; }
        /// <summary>
        /// Serialized as the enum member's name, not its number.
        /// </summary>
        public ModoExecucao modoexecucao { get; set; }
        public string observ { get; set; }

        /// <summary>
        /// Em manutenção a empresa apresenta-se com o nome de quem fez o programa (empresa do assembly de entrada)
        /// </summary>
        public void FillWithSoftwareHouseInformation()
        {
            // GetEntryAssembly can return null, for example when called from unmanaged code, and
            // the null-conditional then leaves company_ null.
            var company_ = Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyCompanyAttribute>();
            // Without a company attribute value the current names stay as they are.
            if (company_ == null || string.IsNullOrWhiteSpace(company_.Company)) return;
            // Both name fields receive the same text.
            nome = company_.Company;
            nomecomercial = company_.Company;
        }
    }
}
