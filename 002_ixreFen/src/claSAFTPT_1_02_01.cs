/*
 * Builds a Portuguese SAF-T audit file (AuditFile 1.02_01) for one company and a whole-month
 * period from its SQL Server tables, writes it as XML and appends progress lines to a log file
 * beside it. Criar builds the shared WHERE clause, checks that documents exist and registers the
 * run to get UnideID. Start then fills Header, MasterFiles and SourceDocuments in that order and
 * serializes the result. Every query reads year-prefixed tables chosen from DataFrom and appends
 * to whereString. Exporting also writes to the database: each exported document is recorded
 * against UnideID, and a sales document with no lines gets a placeholder line and is marked
 * annulled.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;
using symeNex.Helpers;
using symeNex.Models;
using System.IO;
using System.Reflection;
using ixreFen.Tabelas;

namespace ixreFen
{
    /// <summary>
    /// Holds the run state for one export: the period, the shared WHERE clause, the error counter
    /// and the last count and amounts queried. Methods share these instance fields, so
    /// docAnuladoLinhas, docsNum and docsVal are overwritten as each section is built. Two exports
    /// running on one instance at the same time would mix them.
    /// </summary>
    public class claSAFTPT_1_02_01
    {
        // Variaveis Globais
        private int _HasErrors = 0;
        /// <summary>
        /// _HasErrors and msgErrors grow together in setLog when a message is flagged as an error.
        /// Start also adds one to _HasErrors, with no message, when any step throws. Neither is
        /// ever reset, so a second Criar on the same instance keeps the earlier errors.
        /// </summary>
        private List<string> msgErrors = new List<string>();

        /// <summary>
        /// Supplies the certificate text, the product name and version, and the user name stamped
        /// on the audit records.
        /// </summary>
        private AplicacaoBase _myApp;
        /// <summary>
        /// Supplies the company data for the header, the data folder for the output paths and the
        /// connection string that every query uses.
        /// </summary>
        private EmpresaDatabase _myEmp;
        /// <summary>
        /// Read only for its version number, which goes into HeaderComment.
        /// </summary>
        private Assembly _callassembly;


        // Variaveis Locais
        private bool docAnuladoLinhas = false;

        // Variaveis Constantes
        private const string versaoSaft = "1.02_01";

        // Variaveis Internas
        private int docsNum = 0;
        /// <summary>
        /// Must be filled by getWhere before any query runs. Each query appends " AND ..." straight
        /// after it, so an empty value leaves the SQL with an AND and no WHERE.
        /// </summary>
        private string whereString = "";
        /// <summary>
        /// The default period is the whole previous month. These fields bypass the property
        /// setters, so the helper call itself aligns them to month boundaries.
        /// </summary>
        private DateTime dataFrom = GlobalHelper.toDateTimeValue(DateTime.Now, Enumerators.DateValue.FirstDayOfPreviousMonth);
        private DateTime dataTo = GlobalHelper.toDateTimeValue(DateTime.Now, Enumerators.DateValue.LastDayOfPreviousMonth);
        /// <summary>
        /// Holds [debit, credit] from the latest DocumentsAmount call. That method replaces the
        /// array on each call, and WD is summed last, so after a full run DocsVal shows the WD
        /// totals.
        /// </summary>
        private decimal[] docsVal = new decimal[2];
        // Propriedades
        public DateTime DataFrom
        {
            get { return dataFrom; }
            // Any date assigned here is moved to the first day of its month, so setting a
            // mid-month date exports from the start of that month.
            set { dataFrom = GlobalHelper.toDateTimeValue(value, Enumerators.DateValue.FirstDayOfMonth); }
        }
        public DateTime DataTo
        {
            get { return dataTo; }
            // Likewise moved to the last day of its month, so the period always covers whole
            // months.
            set { dataTo = GlobalHelper.toDateTimeValue(value, Enumerators.DateValue.LastDayOfMonth); }
        }
        public bool EnviadosWebService { get; set; }
        public string VersaoSaft
        {
            get { return versaoSaft; }
        }
        /// <summary>
        /// Set by the constructor but can be replaced before Criar. SerializeToXML writes the file
        /// here, and the shortened copies load it back from here.
        /// </summary>
        public string Ficheiro { get; set; }
        /// <summary>
        /// setLog appends every message to this path, errors included.
        /// </summary>
        public string FicheiroLogs { get; set; }
        /// <summary>
        /// Filled in Criar with the id from getUniqueID. It goes into HeaderComment and into every
        /// per-document record written by docInSaftFile, so it has to be set before Start.
        /// </summary>
        public int UnideID { get; set; }
        /// <summary>
        /// Exposes the last count from DocumentsNumber. That method is called for SI, MG and WD in
        /// that order, so after a run this holds the WD count.
        /// </summary>
        public int DocsNum
        {
            get { return docsNum; }
        }
        /// <summary>
        /// Returns the live array, so callers see the values from whichever DocumentsAmount call
        /// ran last.
        /// </summary>
        public decimal[] DocsVal
        {
            get { return docsVal; }
        }
        /// <summary>
        /// Counts flagged log messages plus one for each failed Start. Start reads it to pick its
        /// closing log message.
        /// </summary>
        public int HasErrors
        {
            get { return _HasErrors; }
        }
        public List<string> MsgErrors
        {
            get { return msgErrors; }
        }
        /// <summary>
        /// Only stores its arguments and builds the output paths. No database work happens until
        /// Criar.
        /// </summary>
        public claSAFTPT_1_02_01(AplicacaoBase myApp, EmpresaDatabase myEmp, Assembly callassembly)
        {
            _myApp = myApp;
            _myEmp = myEmp;
            _callassembly = callassembly;
            // The dots in the version become underscores, so "1.02_01" gives files named
            // SAFT-PT_1_02_01.xml and SAFT-PT_1_02_01.log in a SAFT-PT folder under the company
            // path.
            this.Ficheiro = DirectoryHelper.Combine(this._myEmp.pathat, @"\SAFT-PT\SAFT-PT_" + versaoSaft.Replace(".", "_") + ".xml");
            this.FicheiroLogs = DirectoryHelper.Combine(this._myEmp.pathat, @"\SAFT-PT\SAFT-PT_" + versaoSaft.Replace(".", "_") + ".log");
        }
        /// <summary>
        /// Fills the header from company and application data. It must run first in Start, because
        /// the document sections compare each document's currency with Header.CurrencyCode.
        /// </summary>
        private void Header(SAFTPT_1_02_01.AuditFile myAF)
        {
            myAF.Header = new SAFTPT_1_02_01.Header();
            myAF.Header.AuditFileVersion = this.VersaoSaft;
            // CompanyID falls back to the tax number when either registry field is blank.
            // Otherwise it is the two fields joined with a space: "Lisboa" and "12345" give
            // "Lisboa 12345", which is 12 characters.
            if (string.IsNullOrEmpty(this._myEmp.conservatoria) || string.IsNullOrEmpty(this._myEmp.matricula))
            {
                myAF.Header.CompanyID = _myEmp.nif;
            }
            else
            {
                // The joined value, space included, may not exceed 50 characters. The
                // ArgumentException aborts Start, which counts one error and rethrows it.
                if ((this._myEmp.conservatoria + " " + this._myEmp.matricula).Length > 50)
                {
                    throw new ArgumentException("CONSERVATORIA + MATRICULA da EMPRESA excede o limite máximo de carateres");
                }
                myAF.Header.CompanyID = this._myEmp.conservatoria + " " + this._myEmp.matricula;
            }
            myAF.Header.TaxRegistrationNumber = _myEmp.nif;
            myAF.Header.TaxAccountingBasis = SAFTPT_1_02_01.TaxAccountingBasis.F;
            myAF.Header.CompanyName = _myEmp.nome;
            myAF.Header.BusinessName = _myEmp.nomecomercial;
            myAF.Header.CompanyAddress = new SAFTPT_1_02_01.AddressStructurePT();
            myAF.Header.CompanyAddress.AddressDetail = _myEmp.rua;
            myAF.Header.CompanyAddress.City = _myEmp.localidade;
            myAF.Header.CompanyAddress.PostalCode = _myEmp.codpostal;
            myAF.Header.CompanyAddress.Country = _myEmp.pais;
            // FiscalYear comes from the company's working date, not from DataFrom, so the two can
            // differ when a period from another year is exported.
            myAF.Header.FiscalYear = _myEmp.DataTrabalho.Year.ToString();
            myAF.Header.StartDate = this.DataFrom;
            myAF.Header.EndDate = this.DataTo;
            myAF.Header.CurrencyCode = "EUR";
            myAF.Header.DateCreated = _myEmp.DataTrabalho;
            myAF.Header.TaxEntity = "Global";
            myAF.Header.ProductCompanyTaxID = "123456789";
            // Every non-digit character is stripped from the certificate text, so "No 1234/AT"
            // becomes "1234".
            myAF.Header.SoftwareCertificateNumber = Regex.Replace(this._myApp.CertificadoAT, "[^0-9]", "");
            myAF.Header.ProductID = this._myApp.Name + "/cyvoNo de Ana Ferreira Lopes";
            myAF.Header.ProductVersion = this._myApp.Version;
            myAF.Header.Telephone = "200000000";
            myAF.Header.Email = "software@vendor.example";
            Version v = this._callassembly.GetName().Version;
            myAF.Header.HeaderComment = "ID: " + this.UnideID.ToString() + " / Gerador SAFT-PT v" + v.Major + "." + v.Minor + "." + v.Build;
        }
        /// <summary>
        /// Runs four separate queries, each on its own connection: customers, suppliers, products,
        /// then the tax table. MasterFiles is attached only after all four succeed, so an exception
        /// from any of them leaves it unset and reaches Start.
        /// </summary>
        private void MasterFiles(SAFTPT_1_02_01.AuditFile myAF)
        {
            try
            {
                SAFTPT_1_02_01.AuditFileMasterFiles af = new SAFTPT_1_02_01.AuditFileMasterFiles();
                af.Customer = this.Customers();
                af.Supplier = this.Suppliers();
                af.Product = this.Products();
                af.TaxTable = this.TaxTable();
                myAF.MasterFiles = af;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Builds one Customer per distinct pair of space-stripped NIF and self-billing flag. The
        /// source rows are sales documents (tipo "S" or "T") in the period whose SAF-T class is not
        /// "I".
        /// </summary>
        private SAFTPT_1_02_01.Customer[] Customers()
        {
            try
            {
                List<SAFTPT_1_02_01.Customer> cs = new List<SAFTPT_1_02_01.Customer>();
                using (SqlConnection cnn = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    // MAX is taken column by column inside each group, so the name, address and
                    // postal code may come from different documents of the same NIF. The country
                    // is MAX-ed from the clientes rows joined on forcli. Only the table for
                    // DataFrom's year is read.
                    SqlCommand cmd = new SqlCommand("SELECT T1.[autofatura]" +
                        ",REPLACE(T1.[forclinipc],' ','') as forclinipc" +
                        ",MAX(T1.[forcli]) as forcli" +
                        ",MAX(T1.[forclinome]) as ForCliNome" +
                        ",MAX(T1.[forclimor1]) as ForCliMor1" +
                        ",MAX(T1.[forclimor2]) as ForCliMor2" +
                        ",MAX(T1.[forclipost]) as ForCliPost" +
                        ",MAX(T1.[forcliloc]) as ForCliLoc,MAX(T4.[pais]) as Pais" +
                        " FROM [" + GlobalHelper.ano(DataFrom, Enumerators.Year.YY) + "doccab] T1" +
                        " LEFT JOIN [documentos] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom, Enumerators.Year.YY)) + "AND T2.[documento]=T1.[documento])" +
                        " LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe]) LEFT JOIN [clientes] T4 ON (T4.[cliente]=T1.[forcli])" +
                        whereString +
                        " AND T1.[tipo] IN ('S','T') AND T3.[invoicetype]<>'I'" +
                        " GROUP BY REPLACE(T1.[forclinipc],' ',''),T1.[autofatura]" +
                        " ORDER BY REPLACE(T1.[forclinipc],' ',''),T1.[autofatura]", cnn);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // An empty result is logged without counting as an error, and the method
                        // returns an empty array.
                        if (!reader.HasRows)
                        {
                            setLog("Não foi detectada lista de clientes. Contacte o suporte tecnico.", false);
                        }
                        else
                        {
                            // dcf records that the "Consumidor Final" entry was already written.
                            // Because the query also groups by autofatura, that NIF can come back
                            // in two rows; any row after the first is skipped.
                            bool dcf = false;
                            while (reader.Read())
                            {
                                // The NIF is normalised with "PT" as the default country. The
                                // country is taken from clientes when present, otherwise from the
                                // prefix NifPais reads from that NIF. Validity is then checked on
                                // that country joined to the bare number.
                                string _nif = NIFHelper.NifPaisNumero(GlobalHelper.toString(reader["forclinipc"]), "PT");
                                string _pais = GlobalHelper.whenEmpty(GlobalHelper.toString(reader["pais"]), NIFHelper.NifPais(_nif, "PT"));
                                // An invalid NIF is counted as an error, but the customer is still
                                // exported.
                                if (!NIFHelper.NifIsValido(_pais + NIFHelper.NifNumero(_nif)))
                                {
                                    setLog("O NIF " + _nif + " do cliente: " + GlobalHelper.substring(_nif, 2, 8) + " é inválido.", true);
                                }
                                SAFTPT_1_02_01.Customer c = new SAFTPT_1_02_01.Customer();
                                c.CustomerID = _nif;
                                c.AccountID = "Desconhecido";
                                c.CustomerTaxID = NIFHelper.NifNumero(_nif);
                                c.BillingAddress = new SAFTPT_1_02_01.AddressStructure();
                                // This NIF always gets the fixed "Consumidor Final" name,
                                // "Desconhecido" address fields and self-billing "0", whatever the
                                // documents hold.
                                if (_nif == "PT999999990")
                                {
                                    if (!dcf)
                                    {
                                        dcf = true;
                                        c.CompanyName = "Consumidor Final";
                                        c.BillingAddress.AddressDetail = "Desconhecido";
                                        c.BillingAddress.City = "Desconhecido";
                                        c.BillingAddress.PostalCode = "Desconhecido";
                                        c.BillingAddress.Country = "Desconhecido";
                                        c.SelfBillingIndicator = "0";
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    c.CompanyName = GlobalHelper.whenEmpty(GlobalHelper.toString(reader["ForCliNome"]), "Consumidor Final");
                                    // The two address lines are joined with a space and trimmed at
                                    // the end. "Rua A" and "" give "Rua A"; two empty lines give
                                    // "", which becomes "Desconhecido". The result is cut to 100
                                    // characters.
                                    string _address = (GlobalHelper.toString(reader["ForCliMor1"]) + " " + GlobalHelper.toString(reader["ForCliMor2"])).TrimEnd();
                                    c.BillingAddress.AddressDetail = GlobalHelper.left(GlobalHelper.whenEmpty(_address, "Desconhecido"), 100);
                                    c.BillingAddress.City = GlobalHelper.left(GlobalHelper.toString(reader["ForCliLoc"], "Desconhecido"), 50);
                                    c.BillingAddress.PostalCode = GlobalHelper.left(GlobalHelper.toString(reader["ForCliPost"], "Desconhecido"), 20);
                                    c.BillingAddress.Country = _pais;
                                    // Because autofatura is part of the grouping, a NIF with
                                    // documents of both self-billing values yields two customers
                                    // with the same CustomerID.
                                    c.SelfBillingIndicator = GlobalHelper.toString(reader["autofatura"]);
                                }
                                cs.Add(c);
                            }
                        }
                    }
                }
                return cs.ToArray();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Uses the same grouping and NIF handling as Customers, but over purchase documents (tipo
        /// "E") and without the clientes join.
        /// </summary>
        private SAFTPT_1_02_01.Supplier[] Suppliers()
        {
            try
            {
                List<SAFTPT_1_02_01.Supplier> ss = new List<SAFTPT_1_02_01.Supplier>();
                using (SqlConnection cnn = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    SqlCommand cmd = new SqlCommand("SELECT T1.[autofatura]" +
                        ",REPLACE(T1.[forclinipc],' ','') as forclinipc" +
                        ",MAX(T1.[forcli]) as forcli" +
                        ",MAX(T1.[forclinome]) as ForCliNome" +
                        ",MAX(T1.[forclimor1]) as ForCliMor1" +
                        ",MAX(T1.[forclimor2]) as ForCliMor2" +
                        ",MAX(T1.[forclipost]) as ForCliPost" +
                        ",MAX(T1.[forcliloc]) as ForCliLoc" +
                        " FROM [" + GlobalHelper.ano(DataFrom, Enumerators.Year.YY) + "doccab] T1" +
                        " LEFT JOIN [documentos] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom, Enumerators.Year.YY)) + "AND T2.[documento]=T1.[documento])" +
                        " LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" +
                        whereString +
                        " AND T1.[tipo] IN ('E') AND T3.[invoicetype]<>'I'" +
                        " GROUP BY REPLACE(T1.[forclinipc],' ',''),T1.[autofatura]" +
                        " ORDER BY REPLACE(T1.[forclinipc],' ',''),T1.[autofatura]", cnn);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // With no rows, nothing is logged and an empty array is returned, unlike
                        // Customers.
                        if (reader.HasRows)
                        {
                            bool dcf = false;
                            while (reader.Read())
                            {
                                string _nif = NIFHelper.NifPaisNumero(GlobalHelper.toString(reader["forclinipc"]), "PT");
                                // Validity is checked on the normalised NIF as a whole, not on a
                                // separately chosen country plus number.
                                if (!NIFHelper.NifIsValido(_nif))
                                {
                                    setLog("O NIF " + _nif + " do fornecedor: " + GlobalHelper.substring(_nif, 2, 8) + " é inválido.", true);
                                }
                                SAFTPT_1_02_01.Supplier s = new SAFTPT_1_02_01.Supplier();
                                s.SupplierID = _nif;
                                s.AccountID = "Desconhecido";
                                s.SupplierTaxID = NIFHelper.NifNumero(_nif);
                                s.BillingAddress = new SAFTPT_1_02_01.SupplierAddressStructure();
                                if (_nif == "PT999999990")
                                {
                                    if (!dcf)
                                    {
                                        dcf = true;
                                        s.CompanyName = "Consumidor Final";
                                        s.BillingAddress.AddressDetail = "Desconhecido";
                                        s.BillingAddress.City = "Desconhecido";
                                        s.BillingAddress.PostalCode = "Desconhecido";
                                        s.BillingAddress.Country = "Desconhecido";
                                        s.SelfBillingIndicator = "0";
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    s.CompanyName = GlobalHelper.whenEmpty(GlobalHelper.toString(reader["ForCliNome"]), "Consumidor Final");
                                    string _address = (GlobalHelper.toString(reader["ForCliMor1"]) + " " + GlobalHelper.toString(reader["ForCliMor2"])).TrimEnd();
                                    s.BillingAddress.AddressDetail = GlobalHelper.left(GlobalHelper.whenEmpty(_address, "Desconhecido"), 100);
                                    s.BillingAddress.City = GlobalHelper.left(GlobalHelper.toString(reader["ForCliLoc"], "Desconhecido"), 50);
                                    s.BillingAddress.PostalCode = GlobalHelper.left(GlobalHelper.toString(reader["ForCliPost"], "Desconhecido"), 20);
                                    // The country is the first two characters of the normalised
                                    // NIF, so "ES12345678" gives "ES".
                                    s.BillingAddress.Country = GlobalHelper.left(_nif, 2);
                                    s.SelfBillingIndicator = GlobalHelper.toString(reader["autofatura"]);
                                }
                                ss.Add(s);
                            }
                        }
                    }
                }
                return ss.ToArray();

            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Exports every article in the table for DataFrom's year, ordered by code, not only the
        /// articles used by documents in the period.
        /// </summary>
        private SAFTPT_1_02_01.Product[] Products()
        {
            try
            {
                DataTable dtArtigos = new DataTable();
                List<SAFTPT_1_02_01.Product> ps = new List<SAFTPT_1_02_01.Product>();
                using (SqlConnection cnn = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    SqlCommand cmd;
                    // Each article is joined to its family for ProductGroup and to the year's
                    // article type for ProductType.
                    cmd = new SqlCommand("SELECT T1.[artigo],T1.[desig1],T1.[barras],T2.[descricao] AS Familia,T3.[producttype] FROM [" + GlobalHelper.ano(this.dataFrom, Enumerators.Year.YY) + "artigos] T1 LEFT JOIN [familias] T2 ON (T2.[familia]=T1.[familia]) LEFT JOIN [artigostipo] T3 ON (T3.[ano]=" + GlobalHelper.ano(this.dataFrom, Enumerators.Year.YY) + " AND T3.[tipo]=T1.[tipo]) ORDER BY [artigo]", cnn);
                    using (SqlDataReader dr_table = cmd.ExecuteReader())
                    {
                        // All rows are loaded into a DataTable, so the reader is closed before the
                        // loop starts.
                        dtArtigos.Load(dr_table);
                    }
                    // Finding no articles is logged without counting as an error, and an empty
                    // array is returned.
                    if (dtArtigos.Rows.Count < 1)
                    {
                        setLog("Não foram detectados produtos. Contacte o suporte tecnico.", false);
                        return ps.ToArray();
                    }
                    else
                    {
                        // ARTIGOS
                        SAFTPT_1_02_01.Product p;
                        foreach (DataRow dtRow in dtArtigos.Rows)
                        {
                            p = new SAFTPT_1_02_01.Product();
                            // An unknown or missing product type falls back to P.
                            p.ProductType = GlobalHelper.toEnum<SAFTPT_1_02_01.ProductType>(dtRow["producttype"], SAFTPT_1_02_01.ProductType.P);
                            p.ProductCode = GlobalHelper.toString(dtRow["artigo"], 30);
                            // An empty family description becomes "Geral".
                            p.ProductGroup = GlobalHelper.whenEmpty(GlobalHelper.toString(dtRow["familia"], 50), "Geral");
                            p.ProductDescription = GlobalHelper.toString(dtRow["desig1"], 200);
                            // An empty description becomes "Artigos diversos". The text then goes
                            // through cleanInvalidXmlChars before it reaches the serializer.
                            p.ProductDescription = GlobalHelper.cleanInvalidXmlChars(GlobalHelper.whenEmpty(p.ProductDescription, "Artigos diversos").ToString());
                            // Without a barcode, ProductNumberCode repeats ProductCode.
                            p.ProductNumberCode = GlobalHelper.whenEmpty(GlobalHelper.toString(dtRow["barras"], 50), p.ProductCode);
                            ps.Add(p);
                        }
                    }
                }
                return ps.ToArray();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Lists every cliva row for DataFrom's year. An empty table is logged as a counted error,
        /// but the export continues with an empty TaxTable.
        /// </summary>
        private SAFTPT_1_02_01.TaxTableEntry[] TaxTable()
        {
            try
            {
                List<SAFTPT_1_02_01.TaxTableEntry> taxaTable = new List<SAFTPT_1_02_01.TaxTableEntry>();
                using (SqlConnection cnn = new SqlConnection(this._myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    SqlCommand cmd = new SqlCommand("SELECT [tipoimposto],[taxapais],[taxacode],[designacao],[vigenciadt],[taxavalor],[taxanome],[taxa]" +
                        " FROM [cliva] WHERE [ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom, Enumerators.Year.YY)) +
                        " ORDER BY [tipoimposto], [forcli], [artigo]", cnn);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (!reader.HasRows)
                        {
                            setLog("Não foram detectados taxas de IVA. Contacte o suporte tecnico.", true);
                        }
                        else
                        {
                            while (reader.Read())
                            {
                                SAFTPT_1_02_01.TaxTableEntry tte = new SAFTPT_1_02_01.TaxTableEntry();
                                // Unknown tax types fall back to IVA.
                                tte.TaxType = GlobalHelper.toEnum<SAFTPT_1_02_01.TaxType>(reader["tipoimposto"], SAFTPT_1_02_01.TaxType.IVA);
                                tte.TaxCountryRegion = GlobalHelper.toString(reader["taxapais"], 5);
                                tte.TaxCode = GlobalHelper.toString(reader["taxacode"], 10);
                                tte.Description = GlobalHelper.toString(reader["taxanome"], 255);
                                // TaxExpirationDate is set only when vigenciadt is not null.
                                if (!GlobalHelper.isNullObject(reader["vigenciadt"]))
                                {
                                    tte.TaxExpirationDate = GlobalHelper.toDateTime(reader["vigenciadt"]);
                                }
                                // IVA entries carry a percentage from taxa; any other type carries
                                // a fixed amount from taxavalor. ItemElementName has to agree with
                                // the value placed in Item, because it names the choice element
                                // the serializer writes Item as.
                                tte.ItemElementName = tte.TaxType == SAFTPT_1_02_01.TaxType.IVA ? SAFTPT_1_02_01.ItemChoiceType1.TaxPercentage : SAFTPT_1_02_01.ItemChoiceType1.TaxAmount;
                                if (GlobalHelper.toEnum<SAFTPT_1_02_01.TaxType>(reader["tipoimposto"], SAFTPT_1_02_01.TaxType.IVA) == SAFTPT_1_02_01.TaxType.IVA)
                                {
                                    // A NULL taxa or taxavalor makes this direct cast throw
                                    // InvalidCastException, which aborts the export.
                                    tte.Item = (decimal)reader["taxa"];
                                }
                                else
                                {
                                    tte.Item = (decimal)reader["taxavalor"];
                                }
                                taxaTable.Add(tte);
                            }
                        }
                    }
                }
                return taxaTable.ToArray();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Order matters here. SDSalesInvoices creates myAF.SourceDocuments, which
        /// SDMovementofGoods and SDWorkingDocuments then fill.
        /// </summary>
        private void SourceDocuments(SAFTPT_1_02_01.AuditFile myAF)
        {
            try
            {
                this.SDSalesInvoices(myAF);
                this.SDMovementofGoods(myAF);
                this.SDWorkingDocuments(myAF);
                // Validar se existe documentos, caso não, criar excessao
                if (GlobalHelper.toInt(myAF.SourceDocuments.SalesInvoices.NumberOfEntries)
                    + GlobalHelper.toInt(myAF.SourceDocuments.MovementOfGoods.NumberOfMovementLines)
                    + GlobalHelper.toInt(myAF.SourceDocuments.WorkingDocuments.NumberOfEntries) < 1)
                {
                    throw new Exception("Não foram detetados documentos para o periodo de " + this.DataFrom.ToShortDateString() + " a " + this.DataTo.ToShortDateString());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Builds SalesInvoices with one Invoice per sales document (tipo "S" or "T") of SAF-T doc
        /// type "SI", ordered by document, series and number. It then fills the count and the debit
        /// and credit totals from separate aggregate queries.
        /// </summary>
        private void SDSalesInvoices(SAFTPT_1_02_01.AuditFile myAF)
        {
            DataTable dtD = new DataTable();
            try
            {
                myAF.SourceDocuments = new SAFTPT_1_02_01.SourceDocuments();
                myAF.SourceDocuments.SalesInvoices = new SAFTPT_1_02_01.SourceDocumentsSalesInvoices();
                List<SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoice> sis = new List<SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoice>();
                using (SqlConnection cnn = new SqlConnection(this._myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    SqlCommand cmd = new SqlCommand("SELECT T1.[id],T1.[documento],T1.[numero],T1.[serie],T1.[data],T1.[desig],T1.[dtcarga],T1.[lcarga],T1.[dtdescarga],T1.[ldescarga],T1.[forcli],T1.[forclinome],T1.[forclimor1],T1.[forclimor2],T1.[forclipost],T1.[forcliloc],T1.[totimp],T1.[totliq],T1.[total],T1.[util],T1.[docsituacao],T1.[docori],T1.[anulado],T1.[anuldata],T1.[anulmot],T1.[anuluser],T1.[forclinipc],T1.[abrev],T1.[hash],T1.[hashcontrol],T2.[classe],T2.[ntc],T1.[docref],T1.[docrefob],T5.[abrev] AS Moeda" +
                    " FROM [" + GlobalHelper.ano(this.DataFrom, Enumerators.Year.YY) + "doccab] T1" +
                    " LEFT JOIN [documentos] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(this.DataFrom, Enumerators.Year.YY)) +
                    " AND T2.[documento]=T1.[documento])" +
                    " LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" +
                    " LEFT JOIN [moedas] T5 ON (T5.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(this.DataFrom, Enumerators.Year.YY)) +
                    " AND T5.[moeda]=T1.[moeda])" +
                    this.whereString +
                    " AND T1.[tipo] IN ('S','T') AND T3.[sdoctype]=" + GlobalHelper.plicas("SI") + 
                    " ORDER BY T1.[documento],T1.[serie],T1.[numero]", cnn);
            
                    // All headers are buffered in dtD first, so the per-document line queries and
                    // audit saves run while no reader is open on this connection.
                    using (SqlDataReader dr_table = cmd.ExecuteReader()) { dtD.Load(dr_table); }
                    if (dtD.Rows.Count < 1)
                    {
                        setLog("Não foram detectados Documentos Comerciais. Contacte o suporte tecnico.", false);
                    }
                    else
                    {
                        foreach (DataRow sidr in dtD.Rows)
                        {
                            // Header
                            SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoice si = new SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoice();
                            // InvoiceNo has the form "documento serie/numero", so FT, A and 12
                            // give "FT A/12". "_" is passed as the second argument for the series
                            // column.
                            si.InvoiceNo = GlobalHelper.toString(sidr["documento"]) + " " + GlobalHelper.toString(sidr["serie"], "_") + "/" + GlobalHelper.toString(sidr["numero"]);
                            // DocumentStatus
                            si.DocumentStatus = new SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoiceDocumentStatus();
                            // docsituacao also holds the status. Unknown values fall back to N,
                            // and "A" switches the date, reason and source to the annulment
                            // columns.
                            si.DocumentStatus.InvoiceStatus = GlobalHelper.toEnum<SAFTPT_1_02_01.InvoiceStatus>(sidr["docsituacao"], SAFTPT_1_02_01.InvoiceStatus.N);
                            if (si.DocumentStatus.InvoiceStatus == SAFTPT_1_02_01.InvoiceStatus.A)
                            {
                                si.DocumentStatus.InvoiceStatusDate = GlobalHelper.toDateTime(sidr["anuldata"]);
                                si.DocumentStatus.Reason = GlobalHelper.toString(sidr["anulmot"], 50);
                                si.DocumentStatus.SourceID = GlobalHelper.toString(sidr["anuluser"], 30);
                            }
                            else
                            {
                                si.DocumentStatus.InvoiceStatusDate = GlobalHelper.toDateTime(sidr["data"]);
                                si.DocumentStatus.SourceID = GlobalHelper.toString(sidr["util"], 30);
                            }
                            // An unknown origin falls back to P.
                            si.DocumentStatus.SourceBilling = GlobalHelper.toEnum<SAFTPT_1_02_01.SourceBilling>(sidr["docori"], SAFTPT_1_02_01.SourceBilling.P);
                            // An empty hash or hash control becomes "0".
                            si.Hash = GlobalHelper.whenEmpty(GlobalHelper.toString(sidr["hash"]), "0");
                            si.HashControl = GlobalHelper.whenEmpty(GlobalHelper.toString(sidr["hashcontrol"]), "0");
                            // Period is the month number without padding, so March gives "3".
                            si.Period = ((DateTime)sidr["data"]).Month.ToString();
                            si.InvoiceDate = (DateTime)sidr["data"];
                            si.InvoiceType = GlobalHelper.toEnum<SAFTPT_1_02_01.InvoiceType>(sidr["classe"], SAFTPT_1_02_01.InvoiceType.FT);
                            // Self-billing is "1" only when docsituacao is "S".
                            si.SelfBillingIndicator = GlobalHelper.toString(sidr["docsituacao"]) == "S" ? "1" : "0";
                            si.SourceID = GlobalHelper.toString(sidr["util"]);
                            si.SystemEntryDate = GlobalHelper.toDateTime(sidr["data"]);
                            // Uses the same NifPaisNumero normalisation with "PT" that Customers
                            // applies, here on the raw NIF column.
                            si.CustomerID = NIFHelper.NifPaisNumero(GlobalHelper.toString(sidr["forclinipc"], 30), "PT");
                            // Linhas
                            si.Line = this.SalesInvoicesLines((int)sidr["id"], (DateTime)sidr["data"], GlobalHelper.toString(sidr["docref"]), GlobalHelper.toString(sidr["docrefob"]));
                            // SalesInvoicesLines sets this flag and the next call resets it, so it
                            // must be read here, before the next document. When the lines had to
                            // be replaced by a placeholder, the exported status is forced to
                            // annulled, with the same reason "ERRO" and source "001" that were
                            // written to the database.
                            if (docAnuladoLinhas)
                            {
                                si.DocumentStatus.InvoiceStatus = SAFTPT_1_02_01.InvoiceStatus.A;
                                si.DocumentStatus.InvoiceStatusDate = GlobalHelper.toDateTime(sidr["data"]);
                                si.DocumentStatus.Reason = "ERRO";
                                si.DocumentStatus.SourceID = "001";
                            }
                            // DocumentTotals
                            si.DocumentTotals = new SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoiceDocumentTotals();
                            // These totals go through whenNegative with 0. The MG and WD sections
                            // copy their totals as stored.
                            si.DocumentTotals.TaxPayable = GlobalHelper.whenNegative((decimal)sidr["totimp"], 0);
                            si.DocumentTotals.NetTotal = GlobalHelper.whenNegative((decimal)sidr["totliq"], 0);
                            si.DocumentTotals.GrossTotal = GlobalHelper.whenNegative((decimal)sidr["total"], 0);
                            // A Currency block is added only when the document's currency
                            // abbreviation differs from the header's "EUR". It reuses the gross
                            // total as CurrencyAmount.
                            if (GlobalHelper.toString(sidr["moeda"]) != myAF.Header.CurrencyCode.ToString())
                            {
                                si.DocumentTotals.Currency = new SAFTPT_1_02_01.Currency();
                                si.DocumentTotals.Currency.CurrencyCode = GlobalHelper.toString(sidr["moeda"]);
                                si.DocumentTotals.Currency.CurrencyAmount = GlobalHelper.whenNegative((decimal)sidr["total"], 0);
                            }
                            // ADD a lista
                            sis.Add(si);
                            // Each exported invoice is recorded against UnideID as soon as it is
                            // built, before the section totals are queried.
                            this.docInSaftFile(si.InvoiceDate, (int)sidr["id"], this.UnideID);
                        }
                    }
                }
                myAF.SourceDocuments.SalesInvoices.Invoice = sis.ToArray();
                // NumberOfEntries comes from a COUNT query, not from sis, and includes annulled
                // documents. The debit and credit totals below leave out docsituacao "A" and "F".
                myAF.SourceDocuments.SalesInvoices.NumberOfEntries = this.DocumentsNumber("SI").ToString();
                // Each index calls DocumentsAmount again, and every call runs the query and
                // replaces docsVal.
                myAF.SourceDocuments.SalesInvoices.TotalDebit = this.DocumentsAmount("SI")[0];
                myAF.SourceDocuments.SalesInvoices.TotalCredit = this.DocumentsAmount("SI")[1];
                setLog("O presente ficheiro SAFT-PT contém " + myAF.SourceDocuments.SalesInvoices.NumberOfEntries + " Documentos Comerciais.", false);
                this.DocumentsAmounGroupByDocument("SI");
                setLog("\tTotais - DÉBITO: " + myAF.SourceDocuments.SalesInvoices.TotalDebit + ", CREDITO: " + myAF.SourceDocuments.SalesInvoices.TotalCredit, false);
                dtD = null;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Builds the same SalesInvoices section as SDSalesInvoices, with three differences: it
        /// streams the reader instead of buffering it, takes CustomerID from the internal forcli
        /// code, and copies totals without whenNegative.
        /// </summary>
        private void SDSalesInvoices_Old(SAFTPT_1_02_01.AuditFile myAF)
        {
            try
            {
                myAF.SourceDocuments = new SAFTPT_1_02_01.SourceDocuments();
                myAF.SourceDocuments.SalesInvoices = new SAFTPT_1_02_01.SourceDocumentsSalesInvoices();
                List<SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoice> sis = new List<SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoice>();
                using (SqlConnection cnn = new SqlConnection(this._myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    SqlCommand cmd = new SqlCommand("SELECT T1.[id],T1.[documento],T1.[numero],T1.[serie],T1.[data],T1.[desig],T1.[dtcarga],T1.[lcarga],T1.[dtdescarga],T1.[ldescarga],T1.[forcli],T1.[forclinome],T1.[forclimor1],T1.[forclimor2],T1.[forclipost],T1.[forcliloc],T1.[totimp],T1.[totliq],T1.[total],T1.[util],T1.[docsituacao],T1.[docori],T1.[anulado],T1.[anuldata],T1.[anulmot],T1.[anuluser],T1.[forclinipc],T1.[abrev],T1.[hash],T1.[hashcontrol],T2.[classe],T2.[ntc],T1.[docref],T1.[docrefob],T5.[abrev] AS Moeda" +
                    " FROM [" + GlobalHelper.ano(this.DataFrom, Enumerators.Year.YY) + "doccab] T1" +
                    " LEFT JOIN [documentos] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(this.DataFrom, Enumerators.Year.YY)) +
                    " AND T2.[documento]=T1.[documento])" +
                    " LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" +
                    " LEFT JOIN [moedas] T5 ON (T5.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(this.DataFrom, Enumerators.Year.YY)) +
                    " AND T5.[moeda]=T1.[moeda])" +
                    this.whereString +
                    " AND T1.[tipo] IN ('S','T') AND T3.[sdoctype]=" + GlobalHelper.plicas("SI") +
                    " ORDER BY T1.[documento],T1.[serie],T1.[numero]", cnn);
                    // Here the reader stays open while SalesInvoicesLines and docInSaftFile open
                    // their own connections for each row.
                    using (SqlDataReader sidr = cmd.ExecuteReader())
                    {
                        if (!sidr.HasRows)
                        {
                            setLog("Não foram detectados Documentos Comerciais. Contacte o suporte tecnico.", false);
                        }
                        else
                        {
                            while (sidr.Read())
                            {
                                // Header
                                SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoice si = new SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoice();
                                si.InvoiceNo = GlobalHelper.toString(sidr["documento"]) + " " + GlobalHelper.toString(sidr["serie"], "_") + "/" + GlobalHelper.toString(sidr["numero"]);
                                // DocumentStatus
                                si.DocumentStatus = new SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoiceDocumentStatus();
                                si.DocumentStatus.InvoiceStatus = GlobalHelper.toEnum<SAFTPT_1_02_01.InvoiceStatus>(sidr["docsituacao"], SAFTPT_1_02_01.InvoiceStatus.N);                                
                                if (si.DocumentStatus.InvoiceStatus == SAFTPT_1_02_01.InvoiceStatus.A)
                                {
                                    si.DocumentStatus.InvoiceStatusDate = GlobalHelper.toDateTime(sidr["anuldata"]);
                                    si.DocumentStatus.Reason = GlobalHelper.toString(sidr["anulmot"], 50);
                                    si.DocumentStatus.SourceID = GlobalHelper.toString(sidr["anuluser"], 30);
                                }
                                else
                                {
                                    si.DocumentStatus.InvoiceStatusDate = GlobalHelper.toDateTime(sidr["data"]);
                                    si.DocumentStatus.SourceID = GlobalHelper.toString(sidr["util"], 30);
                                }
                                si.DocumentStatus.SourceBilling = GlobalHelper.toEnum<SAFTPT_1_02_01.SourceBilling>(sidr["docori"], SAFTPT_1_02_01.SourceBilling.P);
                                si.Hash = GlobalHelper.whenEmpty(GlobalHelper.toString(sidr["hash"]), "0");
                                si.HashControl = GlobalHelper.whenEmpty(GlobalHelper.toString(sidr["hashcontrol"]), "0");
                                si.Period = ((DateTime)sidr["data"]).Month.ToString();
                                si.InvoiceDate = (DateTime)sidr["data"];
                                si.InvoiceType = GlobalHelper.toEnum<SAFTPT_1_02_01.InvoiceType>(sidr["classe"], SAFTPT_1_02_01.InvoiceType.FT);
                                si.SelfBillingIndicator = GlobalHelper.toString(sidr["docsituacao"]) == "S" ? "1" : "0";
                                si.SourceID = GlobalHelper.toString(sidr["util"]);
                                si.SystemEntryDate = GlobalHelper.toDateTime(sidr["data"]);
                                // CustomerID is the forcli code, with "00000000" when it is empty,
                                // not the normalised NIF that MasterFiles uses.
                                si.CustomerID = GlobalHelper.whenEmpty(GlobalHelper.toString(sidr["forcli"],30), "00000000");
                                // Linhas
                                si.Line = this.SalesInvoicesLines((int)sidr["id"], (DateTime)sidr["data"], GlobalHelper.toString(sidr["docref"]), GlobalHelper.toString(sidr["docrefob"]));
                                if (docAnuladoLinhas)
                                {
                                    si.DocumentStatus.InvoiceStatus = SAFTPT_1_02_01.InvoiceStatus.A;
                                    si.DocumentStatus.InvoiceStatusDate = GlobalHelper.toDateTime(sidr["data"]);
                                    si.DocumentStatus.Reason = "ERRO";
                                    si.DocumentStatus.SourceID = "001";
                                }
                                // DocumentTotals
                                si.DocumentTotals = new SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoiceDocumentTotals();
                                si.DocumentTotals.TaxPayable = (decimal)sidr["totimp"];
                                si.DocumentTotals.NetTotal = (decimal)sidr["totliq"];
                                si.DocumentTotals.GrossTotal = (decimal)sidr["total"];
                                if (GlobalHelper.toString(sidr["moeda"]) != myAF.Header.CurrencyCode.ToString())
                                {
                                    si.DocumentTotals.Currency = new SAFTPT_1_02_01.Currency();
                                    si.DocumentTotals.Currency.CurrencyCode = GlobalHelper.toString(sidr["moeda"]);
                                    si.DocumentTotals.Currency.CurrencyAmount = (decimal)sidr["total"];
                                }
                                // ADD a lista
                                sis.Add(si);
                                this.docInSaftFile(si.InvoiceDate, (int)sidr["id"], this.UnideID);
                            }
                        }
                    }
                }
                myAF.SourceDocuments.SalesInvoices.Invoice = sis.ToArray();
                myAF.SourceDocuments.SalesInvoices.NumberOfEntries = this.DocumentsNumber("SI").ToString();
                myAF.SourceDocuments.SalesInvoices.TotalDebit = this.DocumentsAmount("SI")[0];
                myAF.SourceDocuments.SalesInvoices.TotalCredit = this.DocumentsAmount("SI")[1];
                setLog("O presente ficheiro SAFT-PT contém " + myAF.SourceDocuments.SalesInvoices.NumberOfEntries + " Documentos Comerciais.", false);
                this.DocumentsAmounGroupByDocument("SI");
                setLog("\tTotais - DÉBITO: " + myAF.SourceDocuments.SalesInvoices.TotalDebit + ", CREDITO: " + myAF.SourceDocuments.SalesInvoices.TotalCredit, false);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Returns the exportable lines of one document and sets docAnuladoLinhas when the document
        /// had no lines at all. Each row carries its tax data and the ntc of the document's type,
        /// and ntc decides whether every line is a debit or a credit.
        /// </summary>
        private SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoiceLine[] SalesInvoicesLines(int docId, DateTime docData, string docref, string docrefob)
        {
            // Reset on every call so that the flag from the previous document does not carry over.
            this.docAnuladoLinhas = false;
            List<SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoiceLine> lines = new List<SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoiceLine>();
            using (SqlConnectionTransaction cnn = new SqlConnectionTransaction(_myEmp.SqlConnectionTransaction.ConnectionString))
            {
                cnn.Open();
                // When the first query finds no lines, a placeholder is inserted and continue runs
                // the query again. Once rows are found and read, break ends the loop.
                for (;;)
                {
                    // The subquery fetches ntc for this docId's document code, so every row has
                    // the same ntc. A line's cliva value is split in two: its first two characters
                    // must match cliva.artigo and its last two cliva.forcli. For example, "0100"
                    // joins the row with artigo "01" and forcli "00".
                    string cmdtext = "SELECT T1.[docid],T1.[linha],T1.[artigo],T1.[desig1],T1.[unimed],T1.[liquido],T1.[ivatx],T1.[quant],T1.[preco],T1.[linhatipo],(T1.[descclval]+T1.[desc1val]+T1.[desc2val]+T1.[desc3val]+T1.[descvalor]+T1.[descfval]) AS TotLinDesc,T1.[docrefid],ISNULL(T1.[docrefdt],GETDATE()) AS DocRefDt,T1.[docref],T1.[docrefob],T2.[tipoimposto],T2.[taxapais],T2.[taxacode],T2.[taxavalor],T2.[taxaimotivo],T2.[taxanome]" +
                    ",(SELECT [ntc] FROM [documentos] WHERE [ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom, Enumerators.Year.YY)) + " AND [documento]=(SELECT TOP 1 [documento] FROM [" + GlobalHelper.ano(DataFrom, Enumerators.Year.YY) + "doccab] WHERE [id]=" + docId.ToString() + ")) AS ntc" +
                    " FROM [" + GlobalHelper.ano(DataFrom, Enumerators.Year.YY) + "doclin] T1" +
                    " LEFT JOIN [cliva] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom, Enumerators.Year.YY)) +
                    " AND LEFT(T1.[cliva],2)=T2.[artigo] AND RIGHT(T1.[cliva],2)=T2.[forcli]) " +
                    " WHERE T1.[docid]=" + docId.ToString() +
                    " ORDER BY T1.[linha]";
                    using (SqlCommand cmd = new SqlCommand(cmdtext, cnn.Connection))
                    {
                        using (SqlDataReader sidlr = cmd.ExecuteReader())
                        {
                            // A document with no lines is logged without counting as an error. It
                            // is then changed in the database through a second connection.
                            if (!sidlr.HasRows)
                            {
                                setLog("ERRO nas linhas do documento com o ID: " + docId.ToString() + ". Contacte o suporte tecnico.", false);
                                using (SqlConnection cnn2 = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString))
                                {
                                    cnn2.Open();
                                    cmdtext = "INSERT INTO [" + GlobalHelper.ano(DataFrom, Enumerators.Year.YY) + "doclin] ([docid], [linha], [artigo], [desig1], [quant], [cliva], [ivatx]) VALUES (" + GlobalHelper.toString(docId) + ",1,'1','Pao',1,'0100',6)";
                                    using (SqlCommand cmd2 = new SqlCommand(cmdtext, cnn2))
                                    {
                                        cmd2.ExecuteNonQuery();
                                        // The header is then marked annulled: anulado 1,
                                        // docsituacao "A", reason "ERRO", user "001", and the
                                        // annulment date set to the document date. SDSalesInvoices
                                        // writes the same values into the exported status.
                                        cmdtext = "UPDATE [" + GlobalHelper.ano(DataFrom, Enumerators.Year.YY) + "doccab] SET [anulado]=1,[docsituacao]='A',[anuldata]=[data],[anulmot]='ERRO',[anuluser]='001' WHERE [id]=" + GlobalHelper.toString(docId);
                                        cmd2.CommandText = cmdtext;
                                        cmd2.ExecuteNonQuery();
                                    }
                                }
                                // The caller reads this flag right after this method returns.
                                this.docAnuladoLinhas = true;
                                continue;
                            }
                            else
                            {
                                SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoiceLine sidl = null;
                                while (sidlr.Read())
                                {
                                    // Lines whose article starts with "*" or whose linhatipo is
                                    // "C" are left out of the file.
                                    if (GlobalHelper.left(GlobalHelper.toString(sidlr["artigo"]), 1) != "*" && GlobalHelper.toString(sidlr["linhatipo"]) != "C")
                                    {
                                        sidl = new SAFTPT_1_02_01.SourceDocumentsSalesInvoicesInvoiceLine();
                                        sidl.LineNumber = GlobalHelper.toString(sidlr["linha"]);
                                        sidl.ProductCode = GlobalHelper.toString(sidlr["artigo"]);
                                        sidl.ProductDescription = GlobalHelper.toString(sidlr["desig1"], 200);
                                        sidl.ProductDescription = GlobalHelper.cleanInvalidXmlChars(sidl.ProductDescription);
                                        // Quantity goes through positive(). A line whose quantity
                                        // ends up zero is dropped entirely, which also avoids the
                                        // division by zero below.
                                        sidl.Quantity = GlobalHelper.positive(GlobalHelper.toDecimal(sidlr["quant"]));
                                        if (sidl.Quantity != 0)
                                        {
                                            sidl.UnitOfMeasure = GlobalHelper.whenEmpty(GlobalHelper.toString(sidlr["unimed"], 20), "Unidade");
                                            // UnitPrice is derived from the net line value, not
                                            // from preco: a net of 30 over quantity 3 gives 10.
                                            sidl.UnitPrice = GlobalHelper.positive(GlobalHelper.toDecimal(sidlr["liquido"])) / sidl.Quantity;
                                            sidl.TaxPointDate = docData;
                                            // References are written when either the line or the
                                            // document has a docref. The line value comes first,
                                            // with the document's as fallback. Reason is added
                                            // only when some docrefob text exists.
                                            if (!string.IsNullOrEmpty(GlobalHelper.toString(sidlr["docref"])) || !string.IsNullOrEmpty(docref))
                                            {
                                                List<SAFTPT_1_02_01.References> r = new List<SAFTPT_1_02_01.References>();
                                                SAFTPT_1_02_01.References rr = new SAFTPT_1_02_01.References();
                                                rr.Reference = GlobalHelper.toString(sidlr["docref"], docref);
                                                if (!string.IsNullOrEmpty(GlobalHelper.toString(sidlr["docrefob"], docrefob)))
                                                {
                                                    rr.Reason = GlobalHelper.toString(sidlr["docrefob"], docrefob);
                                                }
                                                r.Add(rr);
                                                sidl.References = r.ToArray();
                                            }
                                            sidl.Description = GlobalHelper.toString(sidlr["desig1"], 60);
                                            // The document type's ntc decides the side for all
                                            // lines: above 0 gives DebitAmount, while 0 or missing
                                            // gives CreditAmount. Item holds the net value after
                                            // positive().
                                            sidl.ItemElementName = (GlobalHelper.toInt(sidlr["ntc"]) > 0 ? SAFTPT_1_02_01.ItemChoiceType4.DebitAmount : SAFTPT_1_02_01.ItemChoiceType4.CreditAmount);
                                            sidl.Item = GlobalHelper.positive(GlobalHelper.toDecimal(sidlr["liquido"]));
                                            sidl.Tax = new SAFTPT_1_02_01.Tax();
                                            sidl.Tax.TaxType = GlobalHelper.toEnum<SAFTPT_1_02_01.TaxType>(sidlr["tipoimposto"], SAFTPT_1_02_01.TaxType.IVA);
                                            // A line with no cliva match defaults to country "PT",
                                            // code "ISE" and type IVA.
                                            sidl.Tax.TaxCountryRegion = GlobalHelper.whenEmpty(GlobalHelper.toString(sidlr["taxapais"]), "PT");
                                            sidl.Tax.TaxCode = GlobalHelper.whenEmpty(GlobalHelper.toString(sidlr["taxacode"]),"ISE");
                                            // For IVA, the percentage comes from the line's own
                                            // ivatx, not from cliva. Other tax types use cliva's
                                            // taxavalor.
                                            if (sidl.Tax.TaxType == SAFTPT_1_02_01.TaxType.IVA)
                                            {
                                                sidl.Tax.ItemElementName = SAFTPT_1_02_01.ItemChoiceType.TaxPercentage;
                                                sidl.Tax.Item = GlobalHelper.positive(GlobalHelper.toDecimal(sidlr["ivatx"]));
                                            }
                                            else
                                            {
                                                sidl.Tax.ItemElementName = SAFTPT_1_02_01.ItemChoiceType.TaxAmount;
                                                sidl.Tax.Item = GlobalHelper.positive(GlobalHelper.toDecimal(sidlr["taxavalor"]));
                                            }
                                            // A zero rate or amount adds the exemption reason
                                            // stored in cliva.
                                            if (sidl.Tax.Item == 0)
                                            {
                                                sidl.TaxExemptionReason = GlobalHelper.toString(sidlr["taxaimotivo"], 60);
                                            }
                                            // adiciona a lista
                                            lines.Add(sidl);
                                        }
                                    }
                                }

                            }
                        }
                    }
                    break;
                }
            }
            return lines.ToArray();
        }
        /// <summary>
        /// Returns one payment with mechanism NU for each non-zero row of the document in the
        /// docmpag table for DataFrom's year. Zero rows are skipped, and an empty array means no
        /// payments were found.
        /// </summary>
        private SAFTPT_1_02_01.Payment[] SalesInvoicesPayments(int docId, DateTime docData)
        {
            try
            {
                List<SAFTPT_1_02_01.Payment> pays = new List<SAFTPT_1_02_01.Payment>();
                using (SqlConnection cnn = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    SqlCommand cmd = new SqlCommand("SELECT T1.[valor], T1.[data] FROM [" + GlobalHelper.ano(DataFrom, Enumerators.Year.YY) + "docmpag] T1 WHERE T1.[docid]=" + docId.ToString(), cnn);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    { 
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                if (GlobalHelper.toDecimal(reader["valor"]) != 0)
                                {
                                    SAFTPT_1_02_01.Payment pw = new SAFTPT_1_02_01.Payment();
                                    pw.PaymentMechanism = SAFTPT_1_02_01.PaymentMechanism.NU;
                                    pw.PaymentAmount = (decimal)reader["valor"];
                                    pw.PaymentDate = GlobalHelper.toDateTime(reader["data"]);
                                    pays.Add(pw);
                                }
                            }
                        }
                    }
                }
                return pays.ToArray();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Reads the document header's IRS total and returns a single IRS withholding entry when
        /// totirs is non-zero. Otherwise it returns an empty array.
        /// </summary>
        private SAFTPT_1_02_01.WithholdingTax[] SalesInvoicesRetencaoFonte(int docId, DateTime docData)
        {
            try
            {
                List<SAFTPT_1_02_01.WithholdingTax> pays = new List<SAFTPT_1_02_01.WithholdingTax>();
                using (SqlConnection cnn = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    SqlCommand cmd = new SqlCommand("SELECT T1.[totliqirs],T1.[totirs] FROM [" + GlobalHelper.ano(DataFrom, Enumerators.Year.YY) + "doccab] T1 WHERE T1.[id]=" + docId.ToString(), cnn);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                if (GlobalHelper.toDecimal(reader["totirs"]) != 0)
                                {
                                    SAFTPT_1_02_01.WithholdingTax pw = new SAFTPT_1_02_01.WithholdingTax();
                                    pw.WithholdingTaxType = SAFTPT_1_02_01.WithholdingTaxType.IRS;
                                    pw.WithholdingTaxAmount = (decimal)reader["totirs"];
                                    pays.Add(pw);
                                }
                            }
                        }
                    }
                }
                return pays.ToArray();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Builds MovementOfGoods from sales and purchase documents (tipo "S", "T" or "E") of SAF-T
        /// doc type "MG". Unlike the other sections, its summary counts lines and quantities, not
        /// documents.
        /// </summary>
        private void SDMovementofGoods(SAFTPT_1_02_01.AuditFile myAF)
        {            
            try
            {
                myAF.SourceDocuments.MovementOfGoods = new SAFTPT_1_02_01.SourceDocumentsMovementOfGoods();
                List<SAFTPT_1_02_01.SourceDocumentsMovementOfGoodsStockMovement> mis = new List<SAFTPT_1_02_01.SourceDocumentsMovementOfGoodsStockMovement>();
                SAFTPT_1_02_01.SourceDocumentsMovementOfGoodsStockMovement smm;
                decimal[] dTotals;
                using (SqlConnection cnn = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    SqlCommand cmd = new SqlCommand("SELECT T1.[id],T1.[documento],T1.[numero],T1.[serie],T1.[data],T1.[desig],T1.[dtcarga],T1.[lcarga],T1.[dtdescarga],T1.[ldescarga],T1.[forcli],T1.[forclinome],T1.[forclimor1],T1.[forclimor2],T1.[forclipost],T1.[forcliloc],T1.[totimp],T1.[totliq],T1.[total],T1.[util],T1.[docsituacao],T1.[docori],T1.[anulado],T1.[anuldata],T1.[anulmot],T1.[anuluser],T1.[forclinipc],T1.[abrev],T1.[hash],T1.[hashcontrol],T1.[tipo],T2.[classe],T2.[ntc],T5.[abrev] AS Moeda" +
                        " FROM [" + GlobalHelper.ano(DataFrom, Enumerators.Year.YY) + "doccab] T1" +
                        " LEFT JOIN [documentos] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom, Enumerators.Year.YY)) + " AND T2.[documento]=T1.[documento])" +
                        " LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" +
                        " LEFT JOIN [moedas] T5 ON (T5.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom, Enumerators.Year.YY)) + " AND T5.[moeda]=T1.[moeda])" +
                        whereString + " AND T1.[tipo] IN ('S','T','E') AND T3.[sdoctype]=" + GlobalHelper.plicas("MG") + 
                        " ORDER BY T1.[documento],T1.[serie],T1.[numero]", cnn);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                smm = new SAFTPT_1_02_01.SourceDocumentsMovementOfGoodsStockMovement();
                                // DocumentNumber has the same "documento serie/numero" form as
                                // InvoiceNo.
                                smm.DocumentNumber = GlobalHelper.toString(reader["documento"],60) + " " + GlobalHelper.toString(reader["serie"], "_") + "/" + GlobalHelper.toString(reader["numero"]);
                                // DocumentStatus
                                smm.DocumentStatus = new SAFTPT_1_02_01.SourceDocumentsMovementOfGoodsStockMovementDocumentStatus();
                                // Unknown values fall back to N. "A" takes the date, reason and
                                // source from the annulment columns; any other status uses the
                                // document date and creator.
                                smm.DocumentStatus.MovementStatus = GlobalHelper.toEnum<SAFTPT_1_02_01.MovementStatus>(reader["docsituacao"], SAFTPT_1_02_01.MovementStatus.N);
                                if (smm.DocumentStatus.MovementStatus == SAFTPT_1_02_01.MovementStatus.A)
                                {
                                    smm.DocumentStatus.MovementStatusDate = GlobalHelper.toDateTime(reader["anuldata"]);
                                    smm.DocumentStatus.Reason = GlobalHelper.toString(reader["anulmot"], 50);
                                    smm.DocumentStatus.SourceID = GlobalHelper.toString(reader["anuluser"], 30);
                                }
                                else
                                {
                                    smm.DocumentStatus.MovementStatusDate = GlobalHelper.toDateTime(reader["data"]);
                                    smm.DocumentStatus.SourceID = GlobalHelper.toString(reader["util"], 30);
                                }
                                smm.DocumentStatus.SourceBilling = GlobalHelper.toEnum<SAFTPT_1_02_01.SourceBilling>(reader["docori"], SAFTPT_1_02_01.SourceBilling.P);
                                smm.Hash = GlobalHelper.whenEmpty(GlobalHelper.toString(reader["hash"]), "0");
                                smm.HashControl = GlobalHelper.whenEmpty(GlobalHelper.toString(reader["hashcontrol"]), "0");
                                smm.Period = ((DateTime)reader["data"]).Month.ToString();
                                smm.MovementDate = (DateTime)reader["data"];
                                // Unknown classes fall back to GR.
                                smm.MovementType = GlobalHelper.toEnum<SAFTPT_1_02_01.MovementType>(reader["classe"], SAFTPT_1_02_01.MovementType.GR);
                                smm.SystemEntryDate = GlobalHelper.toDateTime(reader["data"]);
                                // Define CustomerID ou SupplierID
                                if (GlobalHelper.toString(reader["tipo"]) == "S" || GlobalHelper.toString(reader["tipo"]) == "T")
                                {
                                    smm.ItemElementName = SAFTPT_1_02_01.ItemChoiceType5.CustomerID;
                                }
                                else if (GlobalHelper.toString(reader["tipo"]) == "E")
                                {
                                    smm.ItemElementName = SAFTPT_1_02_01.ItemChoiceType5.SupplierID;
                                }
                                else
                                {
                                    throw new Exception("Tipo de documento inválido para SAFT.");
                                }
                                // Item is the normalised NIF in both cases. ItemElementName,
                                // chosen from tipo above, decides whether it is written as
                                // CustomerID or SupplierID.
                                smm.Item = NIFHelper.NifPaisNumero(GlobalHelper.toString(reader["forclinipc"], 30), "PT");
                                smm.SourceID = GlobalHelper.toString(reader["util"], 30);
                                // MovementStartTime is the load date, dtcarga.
                                smm.MovementStartTime = GlobalHelper.toDateTime(reader["dtcarga"]);
                                smm.Line = this.SDMovementofGoodsLines((int)reader["id"], (DateTime)reader["data"]);
                                // DocumentTotals
                                smm.DocumentTotals = new SAFTPT_1_02_01.SourceDocumentsMovementOfGoodsStockMovementDocumentTotals();
                                // Totals are copied as stored, so negative values pass through
                                // unchanged.
                                smm.DocumentTotals.TaxPayable = (decimal)reader["totimp"];
                                smm.DocumentTotals.NetTotal = (decimal)reader["totliq"];
                                smm.DocumentTotals.GrossTotal = (decimal)reader["total"];
                                if (GlobalHelper.toString(reader["moeda"]) != myAF.Header.CurrencyCode.ToString())
                                {
                                    smm.DocumentTotals.Currency = new SAFTPT_1_02_01.Currency();
                                    smm.DocumentTotals.Currency.CurrencyCode = GlobalHelper.toString(reader["moeda"]);
                                    smm.DocumentTotals.Currency.CurrencyAmount = (decimal)reader["total"];
                                }
                                // ADD a lista
                                mis.Add(smm);
                                // Each movement is recorded against UnideID, just as invoices are.
                                this.docInSaftFile(smm.MovementDate, (int)reader["id"], this.UnideID);                                
                            }
                        }
                    }
                }
                myAF.SourceDocuments.MovementOfGoods.StockMovement = mis.ToArray();
                // DocumentsNumber only counts tipo "S" and "T", so the figure in this log line
                // leaves out the "E" documents included above.
                setLog("O presente ficheiro SAFT-PT contém " + this.DocumentsNumber("MG").ToString() + " Documentos de Movimentação de Mercadorias.", false);
                // dTotals[0] is the line count and dTotals[1] the quantity sum, both rounded to 2
                // places. The count is converted to text for NumberOfMovementLines.
                dTotals = this.DocumentsLinesTotals("MG");
                myAF.SourceDocuments.MovementOfGoods.NumberOfMovementLines = GlobalHelper.toString(dTotals[0]);
                myAF.SourceDocuments.MovementOfGoods.TotalQuantityIssued = dTotals[1];
                setLog("\tTotais - Linhas: " + myAF.SourceDocuments.MovementOfGoods.NumberOfMovementLines + 
                    ", Artigos Quant.: " + myAF.SourceDocuments.MovementOfGoods.TotalQuantityIssued + ".", false);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Uses the same line query and filters as SalesInvoicesLines, but without the ntc subquery
        /// and without any placeholder. A document with no lines is logged as a counted error and
        /// gets an empty Line array.
        /// </summary>
        private SAFTPT_1_02_01.SourceDocumentsMovementOfGoodsStockMovementLine[] SDMovementofGoodsLines(int docId, DateTime docData)
        {
            List<SAFTPT_1_02_01.SourceDocumentsMovementOfGoodsStockMovementLine> lines = new List<SAFTPT_1_02_01.SourceDocumentsMovementOfGoodsStockMovementLine>();
            try
            {
                using (SqlConnection cnn = new SqlConnection(this._myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    SqlCommand cmd = new SqlCommand("SELECT T1.[docid],T1.[linha],T1.[artigo],T1.[desig1],T1.[unimed],T1.[liquido],T1.[ivatx],T1.[quant],T1.[preco],T1.[linhatipo],(T1.[descclval]+T1.[desc1val]+T1.[desc2val]+T1.[desc3val]+T1.[descvalor]+T1.[descfval]) AS TotLinDesc,T1.[docrefid],ISNULL(T1.[docrefdt],GETDATE()) AS DocRefDt,T1.[docref],T1.[docrefob],T2.[tipoimposto],T2.[taxapais],T2.[taxacode],T2.[taxavalor],T2.[taxaimotivo],T2.[taxanome]" +
                        " FROM [" + GlobalHelper.ano(this.DataFrom, Enumerators.Year.YY) + "doclin] T1" +
                        " LEFT JOIN [cliva] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(this.DataFrom, Enumerators.Year.YY)) +
                        " AND LEFT(T1.[cliva],2)=T2.[artigo] AND RIGHT(T1.[cliva],2)=T2.[forcli]) " +
                        " WHERE T1.[docid]=" + docId.ToString() +
                        " ORDER BY T1.[linha]", cnn);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (!reader.HasRows)
                        {
                            setLog("ERRO nas linhas do documento com o ID: " + docId.ToString() + ". Contacte o suporte tecnico.", true);
                        }
                        else
                        {
                            SAFTPT_1_02_01.SourceDocumentsMovementOfGoodsStockMovementLine sidl = null;
                            while (reader.Read())
                            {
                                if (GlobalHelper.left(GlobalHelper.toString(reader["artigo"]), 1) != "*" && GlobalHelper.toString(reader["linhatipo"]) != "C")
                                {
                                    sidl = new SAFTPT_1_02_01.SourceDocumentsMovementOfGoodsStockMovementLine();
                                    sidl.LineNumber = GlobalHelper.toString(reader["linha"]);
                                    sidl.ProductCode = GlobalHelper.toString(reader["artigo"]);
                                    sidl.ProductDescription = GlobalHelper.toString(reader["desig1"], 200);
                                    sidl.ProductDescription = GlobalHelper.cleanInvalidXmlChars(sidl.ProductDescription);
                                    // Quantity goes through positive(), and zero-quantity lines
                                    // are skipped, so the division below never divides by zero.
                                    sidl.Quantity = GlobalHelper.positive(GlobalHelper.toDecimal(reader["quant"]));
                                    if (sidl.Quantity != 0)
                                    {
                                        sidl.UnitOfMeasure = GlobalHelper.whenEmpty(GlobalHelper.toString(reader["unimed"], 20), "Unidade");
                                        sidl.UnitPrice = GlobalHelper.positive(GlobalHelper.toDecimal(reader["liquido"])) / sidl.Quantity;
                                        sidl.Description = GlobalHelper.toString(reader["desig1"], 60);
                                        // The side comes from the sign of the net value: negative
                                        // gives DebitAmount, zero or positive gives CreditAmount.
                                        // Item is then passed through positive().
                                        sidl.ItemElementName = (GlobalHelper.toDecimal(reader["liquido"]) < 0 ? SAFTPT_1_02_01.ItemChoiceType6.DebitAmount : SAFTPT_1_02_01.ItemChoiceType6.CreditAmount);
                                        sidl.Item = GlobalHelper.positive(GlobalHelper.toDecimal(reader["liquido"]));
                                        sidl.Tax = new SAFTPT_1_02_01.MovementTax();
                                        sidl.Tax.TaxType = GlobalHelper.toEnum<SAFTPT_1_02_01.SAFTPTMovementTaxType>(reader["tipoimposto"], SAFTPT_1_02_01.SAFTPTMovementTaxType.IVA);
                                        sidl.Tax.TaxCountryRegion = GlobalHelper.whenEmpty(GlobalHelper.toString(reader["taxapais"]), "PT");
                                        sidl.Tax.TaxCode = GlobalHelper.whenEmpty(GlobalHelper.toString(reader["taxacode"]), "ISE");
                                        // MovementTax always carries a percentage from the line's
                                        // ivatx, whatever the tax type. A zero rate adds the
                                        // exemption reason.
                                        sidl.Tax.TaxPercentage = GlobalHelper.toDecimal(reader["ivatx"]);
                                        if (sidl.Tax.TaxPercentage == 0)
                                        {
                                            sidl.TaxExemptionReason = GlobalHelper.toString(reader["taxaimotivo"], 60);
                                        }
                                        // adiciona a lista
                                        lines.Add(sidl);
                                    }
                                }
                            }
                        }
                    }
                }
                return lines.ToArray();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Builds WorkingDocuments from sales documents (tipo "S" or "T") of SAF-T doc type "WD".
        /// Its count and totals come from the same aggregate helpers as SalesInvoices.
        /// </summary>
        private void SDWorkingDocuments(SAFTPT_1_02_01.AuditFile myAF)
        {
            try
            {
                myAF.SourceDocuments.WorkingDocuments = new SAFTPT_1_02_01.SourceDocumentsWorkingDocuments();
                List<SAFTPT_1_02_01.SourceDocumentsWorkingDocumentsWorkDocument> wds = new List<SAFTPT_1_02_01.SourceDocumentsWorkingDocumentsWorkDocument>();
                SAFTPT_1_02_01.SourceDocumentsWorkingDocumentsWorkDocument wd;
                using (SqlConnection cnn = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    SqlCommand cmd = new SqlCommand("SELECT T1.[id],T1.[documento],T1.[numero],T1.[serie],T1.[data],T1.[desig],T1.[dtcarga],T1.[lcarga],T1.[dtdescarga],T1.[ldescarga],T1.[forcli],T1.[forclinome],T1.[forclimor1],T1.[forclimor2],T1.[forclipost],T1.[forcliloc],T1.[totimp],T1.[totliq],T1.[total],T1.[util],T1.[docsituacao],T1.[anulado],T1.[anuldata],T1.[anulmot],T1.[anuluser],T1.[forclinipc],T1.[abrev],T1.[hash],T1.[hashcontrol],T2.[classe],T2.[ntc],T5.[abrev] AS Moeda" +
                        " FROM [" + GlobalHelper.ano(DataFrom, Enumerators.Year.YY) + "doccab] T1" +
                        " LEFT JOIN [documentos] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom, Enumerators.Year.YY)) + " AND T2.[documento]=T1.[documento])" +
                        " LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" +
                        " LEFT JOIN [moedas] T5 ON (T5.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom, Enumerators.Year.YY)) + " AND T5.[moeda]=T1.[moeda])" +
                        whereString + " AND T1.[tipo] IN ('S','T') AND T3.[sdoctype]=" + GlobalHelper.plicas("WD") +
                        " ORDER BY T1.[documento],T1.[serie],T1.[numero]", cnn);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                wd = new SAFTPT_1_02_01.SourceDocumentsWorkingDocumentsWorkDocument();
                                wd.DocumentNumber = GlobalHelper.toString(reader["documento"], 60) + " " + GlobalHelper.toString(reader["serie"], "_") + "/" + GlobalHelper.toString(reader["numero"]);
                                // DocumentStatus
                                wd.DocumentStatus = new SAFTPT_1_02_01.SourceDocumentsWorkingDocumentsWorkDocumentDocumentStatus();
                                // Unknown values fall back to N. The status date is always the
                                // document date, and Reason is whatever annulment reason is
                                // stored.
                                wd.DocumentStatus.WorkStatus = GlobalHelper.toEnum<SAFTPT_1_02_01.WorkStatus>(reader["docsituacao"], SAFTPT_1_02_01.WorkStatus.N);
                                wd.DocumentStatus.WorkStatusDate = GlobalHelper.toDateTime(reader["data"]);
                                wd.DocumentStatus.Reason = GlobalHelper.toString(reader["anulmot"],50);
                                // SourceID uses the annulling user when one is stored, otherwise
                                // the creator.
                                wd.DocumentStatus.SourceID = GlobalHelper.whenEmpty(GlobalHelper.toString(reader["anuluser"], 30), GlobalHelper.toString(reader["util"], 30));
                                wd.Hash = GlobalHelper.whenEmpty(GlobalHelper.toString(reader["hash"]), "0");
                                wd.HashControl = GlobalHelper.whenEmpty(GlobalHelper.toString(reader["hashcontrol"]), "0");
                                wd.Period = ((DateTime)reader["data"]).Month.ToString();
                                wd.WorkDate = (DateTime)reader["data"];
                                // Unknown classes fall back to DC.
                                wd.WorkType = GlobalHelper.toEnum<SAFTPT_1_02_01.WorkType>(reader["classe"], SAFTPT_1_02_01.WorkType.DC); 
                                wd.SourceID = GlobalHelper.toString(reader["util"], 30);
                                wd.SystemEntryDate = GlobalHelper.toDateTime(reader["data"]);
                                // Uses the same NIF normalisation as the sales invoices.
                                wd.CustomerID = NIFHelper.NifPaisNumero(GlobalHelper.toString(reader["forclinipc"], 30), "PT");
                                // Linhas
                                wd.Line = this.SDWorkingDocumentsLines((int)reader["id"], (DateTime)reader["data"]);
                                // DocumentTotals
                                wd.DocumentTotals = new SAFTPT_1_02_01.SourceDocumentsWorkingDocumentsWorkDocumentDocumentTotals();
                                wd.DocumentTotals.TaxPayable = (decimal)reader["totimp"];
                                wd.DocumentTotals.NetTotal = (decimal)reader["totliq"];
                                wd.DocumentTotals.GrossTotal = (decimal)reader["total"];
                                // Like the other sections, a Currency block appears only for
                                // documents not in "EUR".
                                if (GlobalHelper.toString(reader["moeda"]) != myAF.Header.CurrencyCode.ToString())
                                {
                                    wd.DocumentTotals.Currency = new SAFTPT_1_02_01.Currency();
                                    wd.DocumentTotals.Currency.CurrencyCode = GlobalHelper.toString(reader["moeda"]);
                                    wd.DocumentTotals.Currency.CurrencyAmount = (decimal)reader["total"];
                                }
                                // ADD a lista
                                wds.Add(wd);
                                this.docInSaftFile(wd.WorkDate, (int)reader["id"], this.UnideID);
                            }
                        }
                    }
                }
                // COMPLETA CABEÇALHO
                myAF.SourceDocuments.WorkingDocuments.WorkDocument = wds.ToArray();
                // As for SalesInvoices, the count includes annulled documents, while the debit and
                // credit totals leave out docsituacao "A" and "F".
                myAF.SourceDocuments.WorkingDocuments.NumberOfEntries = this.DocumentsNumber("WD").ToString();
                myAF.SourceDocuments.WorkingDocuments.TotalDebit = this.DocumentsAmount("WD")[0];
                myAF.SourceDocuments.WorkingDocuments.TotalCredit = this.DocumentsAmount("WD")[1];
                setLog("O presente ficheiro SAFT-PT contém " + myAF.SourceDocuments.WorkingDocuments.NumberOfEntries + " Documentos de Conferencia.", false);
                this.DocumentsAmounGroupByDocument("WD");
                setLog("\tTotais - DÉBITO: " + myAF.SourceDocuments.WorkingDocuments.TotalDebit + ", CRÉDITO: " + myAF.SourceDocuments.WorkingDocuments.TotalCredit, false);                            
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Uses the same line filter as the other line builders, but reads values straight from the
        /// row without positive(). Negative quantities and amounts keep their sign, and a NULL in
        /// quant, liquido, ivatx or taxavalor makes a cast throw.
        /// </summary>
        private SAFTPT_1_02_01.SourceDocumentsWorkingDocumentsWorkDocumentLine[] SDWorkingDocumentsLines(int docId, DateTime docData)
        {
            List<SAFTPT_1_02_01.SourceDocumentsWorkingDocumentsWorkDocumentLine> lines = new List<SAFTPT_1_02_01.SourceDocumentsWorkingDocumentsWorkDocumentLine>();
            try
            {
                using (SqlConnection cnn = new SqlConnection(this._myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    SqlCommand cmd = new SqlCommand("SELECT T1.[docid],T1.[linha],T1.[artigo],T1.[desig1],T1.[unimed],T1.[liquido],T1.[ivatx],T1.[quant],T1.[preco],T1.[linhatipo],(T1.[descclval]+T1.[desc1val]+T1.[desc2val]+T1.[desc3val]+T1.[descvalor]+T1.[descfval]) AS TotLinDesc,T1.[docrefid],ISNULL(T1.[docrefdt],GETDATE()) AS DocRefDt,T1.[docref],T1.[docrefob],T2.[tipoimposto],T2.[taxapais],T2.[taxacode],T2.[taxavalor],T2.[taxaimotivo],T2.[taxanome]" +
                        " FROM [" + GlobalHelper.ano(this.DataFrom, Enumerators.Year.YY) + "doclin] T1" +
                        " LEFT JOIN [cliva] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(this.DataFrom, Enumerators.Year.YY)) +
                        " AND LEFT(T1.[cliva],2)=T2.[artigo] AND RIGHT(T1.[cliva],2)=T2.[forcli]) " +
                        " WHERE T1.[docid]=" + docId.ToString() +
                        " ORDER BY T1.[linha]", cnn);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (!reader.HasRows)
                        {
                            setLog("ERRO nas linhas do documento com o ID: " + docId.ToString() + ". Contacte o suporte tecnico.", false);
                        }
                        else
                        {
                            SAFTPT_1_02_01.SourceDocumentsWorkingDocumentsWorkDocumentLine wd = null;                            
                            while (reader.Read())
                            {
                                if (GlobalHelper.left(GlobalHelper.toString(reader["artigo"]), 1) != "*" && GlobalHelper.toString(reader["linhatipo"]) != "C")
                                {
                                    wd = new SAFTPT_1_02_01.SourceDocumentsWorkingDocumentsWorkDocumentLine();
                                    wd.LineNumber = GlobalHelper.toString(reader["linha"]);
                                        wd.ProductCode = GlobalHelper.toString(reader["artigo"]);
                                        wd.ProductDescription = GlobalHelper.toString(reader["desig1"],200);
                                        wd.ProductDescription = GlobalHelper.cleanInvalidXmlChars(wd.ProductDescription);
                                    wd.Quantity = (decimal)reader["quant"];
                                    // Zero-quantity lines are dropped, so the division below never
                                    // divides by zero. With quant -2 and liquido -20, the unit
                                    // price is 10.
                                    if (wd.Quantity != 0)
                                    {
                                        wd.UnitOfMeasure = GlobalHelper.whenEmpty(GlobalHelper.toString(reader["unimed"], 20), "Unidade");
                                        wd.UnitPrice = (decimal)reader["liquido"] / wd.Quantity;
                                        wd.TaxPointDate = docData;
                                        wd.Description = GlobalHelper.toString(reader["desig1"], 60);
                                        // A negative net value gives DebitAmount, otherwise
                                        // CreditAmount. Item keeps the sign.
                                        wd.ItemElementName = ((decimal)reader["liquido"] < 0 ? SAFTPT_1_02_01.ItemChoiceType7.DebitAmount : SAFTPT_1_02_01.ItemChoiceType7.CreditAmount);
                                        wd.Item = (decimal)reader["liquido"];
                                        wd.Tax = new SAFTPT_1_02_01.Tax();
                                        wd.Tax.TaxType = GlobalHelper.toEnum<SAFTPT_1_02_01.TaxType>(reader["tipoimposto"], SAFTPT_1_02_01.TaxType.IVA);
                                        wd.Tax.TaxCountryRegion = GlobalHelper.whenEmpty(GlobalHelper.toString(reader["taxapais"]), "PT");
                                        wd.Tax.TaxCode = GlobalHelper.whenEmpty(GlobalHelper.toString(reader["taxacode"]), "ISE");
                                        if (wd.Tax.TaxType == SAFTPT_1_02_01.TaxType.IVA)
                                        {
                                            wd.Tax.ItemElementName = SAFTPT_1_02_01.ItemChoiceType.TaxPercentage;
                                            wd.Tax.Item = (decimal)reader["ivatx"];                                            
                                        }
                                        else
                                        {
                                            wd.Tax.ItemElementName = SAFTPT_1_02_01.ItemChoiceType.TaxAmount;
                                            wd.Tax.Item = (decimal)reader["taxavalor"];                                            
                                        }
                                        // A zero rate or amount adds the cliva exemption reason.
                                        if (wd.Tax.Item == 0)
                                        {
                                            wd.TaxExemptionReason = GlobalHelper.toString(reader["taxaimotivo"], 60);
                                        }
                                        // adiciona a lista
                                        lines.Add(wd);
                                    }
                                }
                            }
                        }
                    }
                }
                return lines.ToArray();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Starts one export. checkSAFT either returns true or throws, so an empty period surfaces
        /// as an exception from here, and no run record is created for it.
        /// </summary>
        public void Criar(bool? autofaturacao_)
        {
            // whereString must exist before checkSAFT, whose count query appends to it.
            whereString = this.getWhere();
            if (checkSAFT())
            {
                // getUniqueID saves the run record first, so its id is ready for HeaderComment and
                // for every per-document record.
                UnideID = getUniqueID();
                setLog("A Iniciar *** SAFT-PT_" + VersaoSaft + " (" + UnideID.ToString() + ") ***", false);
                setLog("A gerar ficheiro " + this.Ficheiro, false);
                // Rebuilt from the same dataFrom and dataTo, so it is identical to the clause
                // checkSAFT used.
                whereString = this.getWhere();
                this.Start(autofaturacao_);
            }

        }
        /// <summary>
        /// Builds the file in dependency order. Header sets the CurrencyCode the document sections
        /// compare against, and SourceDocuments checks for emptiness only after all three sections
        /// have run. The XML is written only if every step succeeds.
        /// </summary>
        private void Start(bool? autofaturacao_)
        {
            try
            {
                SAFTPT_1_02_01.AuditFile myAF = new SAFTPT_1_02_01.AuditFile();
                this.Header(myAF);
                this.MasterFiles(myAF);
                this.SourceDocuments(myAF);
                this.SerializeToXML(myAF);
            }
            catch (Exception)
            {
                // Inc.Erros Globais
                _HasErrors += 1;
                throw;
            }
            // Reached only on success. The "with ERRORS" message appears when flagged messages
            // were counted, such as an invalid NIF, even though the file was written.
            setLog((this.HasErrors > 0 ? "Ficheiro XML gerado com ERROS" : "Ficheiro XML gerado com SUCESSO!"), false);
        }
        /// <summary>
        /// Counts sales and purchase documents (tipo "S", "T" or "E") in the period, using the
        /// filters from getWhere. It returns true when the count is above zero and throws
        /// otherwise, so it never returns false.
        /// </summary>
        private bool checkSAFT()
        {
            try
            {
                // Verifica se esta vazio
                string cmdtext = "SELECT COUNT(*) FROM [" + GlobalHelper.ano(DataFrom, Enumerators.Year.YY) + "doccab] T1 LEFT JOIN [documentos] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom, Enumerators.Year.YY)) + " AND T2.[documento]=T1.[documento]) LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" +
                    this.whereString + " AND T1.[tipo] IN ('S','T','E')";
                using (SqlConnection cnn = new SqlConnection(this._myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    SqlCommand cmd = new SqlCommand(cmdtext, cnn);
                    using (SqlDataReader sidr = cmd.ExecuteReader())
                    {
                        if (sidr.HasRows)
                        {
                            sidr.Read();
                            // COUNT(*) comes back as an int, which is read directly from the first
                            // column.
                            if ((int)sidr[0] > 0)
                            {
                                return true;
                            }
                        }
                        throw new Exception("Não foram detetados documentos para o periodo de " + this.DataFrom.ToShortDateString() + " a " + this.DataTo.ToShortDateString());
                    }
                }                
            }
            catch (Exception)
            {
                throw;
            }            
        }
        /// <summary>
        /// Creates the output folder when it is missing, then serializes the AuditFile into
        /// Ficheiro.
        /// </summary>
        private void SerializeToXML(SAFTPT_1_02_01.AuditFile myAF)
        {
            try
            {
                string dirname = Path.GetDirectoryName(this.Ficheiro);
                if (!Directory.Exists(dirname))
                {
                    Directory.CreateDirectory(dirname);
                }
                XmlSerializer xmlSer = new XmlSerializer(typeof(SAFTPT_1_02_01.AuditFile));
                // A StreamWriter opened on a path replaces any existing file and writes UTF-8 by
                // default.
                TextWriter tw = new StreamWriter(this.Ficheiro);
                xmlSer.Serialize(tw, myAF);
                // Close flushes the writer; the file on disk is complete only after this call.
                tw.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Writes a reduced copy of the generated file to newFile. The copy keeps the header, the
        /// Customer and TaxTable master data, and only SalesInvoices. Only XmlException is caught
        /// and logged; other errors, such as a missing file, propagate.
        /// </summary>
        private void toSAFTDocumentosComerciais(string newFile)
        {
            setLog("A gerar SAFT-PT resumido (Documentos Comerciais): " + this.Ficheiro, false);
            try
            {
                // criar novo documento XML
                XmlDocument doc = new XmlDocument();
                // With no resolver set, external entities and DTDs are not fetched while the file
                // loads.
                doc.XmlResolver = null;
                XmlNamespaceManager nsManager = new XmlNamespaceManager(doc.NameTable);
                // The XPath matches only when the file's elements use this namespace URI.
                // Otherwise SelectSingleNode returns null, nothing is removed, and newFile becomes
                // a full copy.
                nsManager.AddNamespace("ns", "urn:OECD:StandardAuditFile-Tax:PT_1.02_01");
                doc.Load(this.Ficheiro);
                // Apagar MasterFiles e os SourceDocumets que não sejam Documentos Comerciais
                XmlNode nMf = doc.SelectSingleNode("ns:AuditFile/ns:MasterFiles", nsManager);
                if (nMf != null)
                {
                    // Children are walked backwards so that removing one does not shift the index
                    // of those still to be checked.
                    for (int i = nMf.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        // Name includes any prefix, so this comparison matches elements written in
                        // the default namespace, which have no prefix.
                        if (nMf.ChildNodes[i].Name != "Customer" && nMf.ChildNodes[i].Name != "TaxTable")
                        {
                            nMf.RemoveChild(nMf.ChildNodes[i]);
                        }
                    }
                }
                // The same variable is reused for the SourceDocuments node, keeping SalesInvoices
                // only.
                nMf = doc.SelectSingleNode("ns:AuditFile/ns:SourceDocuments", nsManager);
                if (nMf != null)
                {
                    for (int i = nMf.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        if (nMf.ChildNodes[i].Name != "SalesInvoices")
                        {
                            nMf.RemoveChild(nMf.ChildNodes[i]);
                        }
                    }
                }
                doc.Save(newFile);
            }
            catch (XmlException xe)
            {
                setLog("ERRO a gerar SAFT-PT resumido (Documentos Comerciais): " + xe.Message, false);
            }
        }
        /// <summary>
        /// Works like the commercial copy but keeps Customer and Supplier and only MovementOfGoods.
        /// An empty newFile is logged as a counted error, and nothing is written.
        /// </summary>
        private void toSAFTDocumentosTransporte(string newFile)
        {
            if (string.IsNullOrEmpty(newFile))
            {
                setLog("A gerar SAFT-PT resumido (Documentos de Transporte): " + this.Ficheiro, true);
            }
            else
            {
                setLog("A gerar SAFT-PT resumido (Documentos de Transporte): " + this.Ficheiro, false);
                try
                {
                    // criar novo documento XML
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    XmlNamespaceManager nsManager = new XmlNamespaceManager(doc.NameTable);
                    nsManager.AddNamespace("ns", "urn:OECD:StandardAuditFile-Tax:PT_1.02_01");
                    // The source is always the full file at Ficheiro, so SerializeToXML must have
                    // run first.
                    doc.Load(this.Ficheiro);
                    // Apagar MasterFiles e os SourceDocumets que não sejam Documentos de Transporte
                    XmlNode nMf = doc.SelectSingleNode("ns:AuditFile/ns:MasterFiles", nsManager);
                    if (nMf != null)
                    {
                        for (int i = nMf.ChildNodes.Count - 1; i >= 0; i--)
                        {
                            if (nMf.ChildNodes[i].Name != "Customer" && nMf.ChildNodes[i].Name != "Supplier")
                            {
                                nMf.RemoveChild(nMf.ChildNodes[i]);
                            }
                        }
                    }                    
                    nMf = doc.SelectSingleNode("ns:AuditFile/ns:SourceDocuments", nsManager);
                    if (nMf != null)
                    {
                        for (int i = nMf.ChildNodes.Count - 1; i >= 0; i--)
                        {
                            if (nMf.ChildNodes[i].Name != "MovementOfGoods")
                            {
                                nMf.RemoveChild(nMf.ChildNodes[i]);
                            }
                        }
                    }
                    doc.Save(newFile);
                }
                catch (XmlException xe)
                {
                    setLog("Erro a gerar SAFT-PT resumido (Documentos de Transporte): " + xe.Message, false);
                }
            }
        }
        // Numero de documentos facturados
        private int DocumentsNumber(string SourceDocumentType)
        {
            // Counts sales documents (tipo "S" or "T") of the given SAF-T doc type in the period,
            // whatever their status. The count is stored in docsNum for DocsNum and also returned.
            this.docsNum = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(this._myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    SqlCommand cmd = new SqlCommand("SELECT COUNT(*) AS DOCTOTAL FROM [" + 
                        GlobalHelper.ano(this.DataFrom, Enumerators.Year.YY) + "doccab] T1" +
                        " LEFT JOIN [documentos] T2 ON (T1.[documento]=T2.[documento] AND T2.[ano]=" +
                        GlobalHelper.plicas(GlobalHelper.ano(this.DataFrom, Enumerators.Year.YY)) + ")" +
                        " LEFT JOIN [docsaft] T3 ON (T2.[classe]=T3.[invoicetype])" +
                        this.whereString +
                        " AND T1.[tipo] IN ('S','T') AND T3.[sdoctype]=" + GlobalHelper.plicas(SourceDocumentType), cnn);
                    using (SqlDataReader dr_table = cmd.ExecuteReader())
                    {
                        // COUNT without GROUP BY always returns exactly one row, so Read is called
                        // without checking.
                        dr_table.Read();
                        this.docsNum = (int)dr_table[0];
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return this.docsNum;
        }
        private decimal[] DocumentsLinesTotals(string SourceDocumentType)
        {
            // Returns [line count, quantity sum] for documents of the given type with tipo "S",
            // "T" or "E", both rounded to 2 places.
            decimal[] totals = new decimal[2];
            try
            {
                using (SqlConnection cnn = new SqlConnection(this._myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    // doclin is LEFT JOINed, so a header with no lines still adds 1 to the count.
                    // The count and SUM include every line, including the "*" articles, "C" lines
                    // and zero-quantity lines that the exporters leave out. Documents with 3 and 2
                    // lines give a count of 5.
                    SqlCommand cmd = new SqlCommand("SELECT COUNT(*) AS TotLin,SUM(T4.quant) AS TotQuant FROM [" +
                        GlobalHelper.ano(this.DataFrom, Enumerators.Year.YY) + "doccab] T1" +
                        " LEFT JOIN [documentos] T2 ON (T1.[documento]=T2.[documento] AND T2.[ano]=" +
                        GlobalHelper.plicas(GlobalHelper.ano(this.DataFrom, Enumerators.Year.YY)) + ")" +
                        " LEFT JOIN [docsaft] T3 ON (T2.[classe]=T3.[invoicetype])" +
                        " LEFT JOIN [" + GlobalHelper.ano(this.DataFrom, Enumerators.Year.YY) + "doclin] T4 ON (T1.[id]=T4.[docid])" +
                        this.whereString +
                        " AND T1.[tipo] IN ('S','T','E') AND T3.[sdoctype]=" + GlobalHelper.plicas(SourceDocumentType), cnn);
                    using (SqlDataReader dr_table = cmd.ExecuteReader()) 
                    {
                        dr_table.Read();
                        totals[0] = GlobalHelper.round(GlobalHelper.toDecimal(dr_table[0]), 2);
                        totals[1] = GlobalHelper.round(GlobalHelper.toDecimal(dr_table[1]), 2);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return totals;
        }
        private decimal[] DocumentsAmount(string SourceDocumentType)
        {
            // Returns [debit, credit] of net totals for sales documents of the given type, leaving
            // out docsituacao "A" and "F". A fresh array replaces docsVal on every call.
            this.docsVal = new decimal[2];
            try
            {
                using (SqlConnection cnn = new SqlConnection(this._myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    // A document type with ntc above 0 counts as debit, ntc 0 as credit, and a
                    // NULL ntc as neither. Nets of 100 and 50 with ntc 1, plus 30 with ntc 0, give
                    // [150, 30]. ISNULL turns an empty sum into 0 before the casts below.
                    SqlCommand cmd = new SqlCommand("SELECT ISNULL( SUM(CASE WHEN T2.[ntc]>0 THEN T1.[totliq] ELSE 0 END), 0) DBTOTAL,ISNULL( SUM(CASE WHEN T2.[ntc]=0 THEN T1.[totliq] ELSE 0 END), 0) CRTOTAL FROM [" +
                        GlobalHelper.ano(DataFrom, Enumerators.Year.YY) + "doccab] T1" +
                        " LEFT JOIN [documentos] T2 ON (T1.[documento]=T2.[documento] AND T2.[ano]=" +
                        GlobalHelper.plicas(GlobalHelper.ano(DataFrom, Enumerators.Year.YY)) + ")" +
                        " LEFT JOIN [docsaft] T3 ON (T2.[classe]=T3.[invoicetype])" +
                        this.whereString +
                        " AND T1.[tipo] IN ('S','T') AND T1.[docsituacao] NOT IN ('A','F') AND T3.[sdoctype]=" + GlobalHelper.plicas(SourceDocumentType), cnn);
                    using (SqlDataReader dr_table = cmd.ExecuteReader()) 
                    {
                        dr_table.Read();
                        docsVal[0] =  GlobalHelper.round((decimal)dr_table[0],2);
                        docsVal[1] = GlobalHelper.round((decimal)dr_table[1],2);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return this.docsVal;
        }
        /// <summary>
        /// Writes one log line per document code, with its designation and its debit and credit. It
        /// uses the same filters and ntc split as DocumentsAmount, and returns and stores nothing.
        /// </summary>
        private void DocumentsAmounGroupByDocument(string SourceDocumentType)
        {            
            try
            {
                using (SqlConnection cnn = new SqlConnection(this._myEmp.SqlConnectionTransaction.ConnectionString))
                {
                    cnn.Open();
                    // MAX(desig) picks a single designation for each document code.
                    SqlCommand cmd = new SqlCommand("SELECT T1.[documento], MAX(T1.[desig]) as Desig,ISNULL( SUM(CASE WHEN T2.[ntc]>0 THEN T1.[totliq] ELSE 0 END), 0) DBTOTAL,ISNULL( SUM(CASE WHEN T2.[ntc]=0 THEN T1.[totliq] ELSE 0 END), 0) CRTOTAL FROM [" +
                        GlobalHelper.ano(DataFrom, Enumerators.Year.YY) + "doccab] T1" +
                        " LEFT JOIN [documentos] T2 ON (T1.[documento]=T2.[documento] AND T2.[ano]=" +
                        GlobalHelper.plicas(GlobalHelper.ano(DataFrom, Enumerators.Year.YY)) + ")" +
                        " LEFT JOIN [docsaft] T3 ON (T2.[classe]=T3.[invoicetype])" +
                        this.whereString +
                        " AND T1.[tipo] IN ('S','T') AND T1.[docsituacao] NOT IN ('A','F') AND T3.[sdoctype]=" + GlobalHelper.plicas(SourceDocumentType) + " GROUP BY T1.[documento] ORDER BY T1.[documento]", cnn);                    
                    using (SqlDataReader dr_table = cmd.ExecuteReader()) 
                    { 
                        while(dr_table.Read())
                        {
                            setLog("\tDocumento " + GlobalHelper.toString(dr_table["documento"]) + " - " + GlobalHelper.toString(dr_table["desig"]) + 
                                ", \tDébito: " + GlobalHelper.round((decimal)dr_table["DbTotal"],2).ToString() + 
                                ", Crédito: " + GlobalHelper.round((decimal)dr_table["CrTotal"],2).ToString(), false);                        
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Every message goes to the log file. Only non-empty messages flagged as errors are also
        /// counted and kept in MsgErrors. The single &amp; evaluates both sides, which gives the
        /// same result as &amp;&amp; for two bools.
        /// </summary>
        private void setLog(string message, bool isError)
        {
            if (!string.IsNullOrEmpty(message) & isError)
            {
                _HasErrors++;
                msgErrors.Add(message);
            }
            LogHelper.SaveLog(message, this.FicheiroLogs, false);
        }
        #region Gets And Functions

        /// <summary>
        /// = Where para a condição do SAFT-PT
        /// </summary>
        /// <returns></returns>
        private string getWhere()
        {
            // BETWEEN includes both ends, and both bounds are formatted down to the second from
            // dataFrom and dataTo as they stand.
            string where = " WHERE T1.[data] BETWEEN " + GlobalHelper.plicas(GlobalHelper.toDateTimeString(dataFrom, "yyyy-MM-dd HH:mm:ss")) + " AND " + GlobalHelper.plicas(GlobalHelper.toDateTimeString(dataTo, "yyyy-MM-dd HH:mm:ss"));
            where+= " AND T2.[classe]<>'I' AND T3.[saft]>0";
            // The added conditions sit in the WHERE clause, so rows whose document has no
            // documentos or docsaft match drop out even though those tables are LEFT JOINed. Class
            // "I" and docsaft rows with saft 0 are excluded as well.
            return where;
        }
        /// <summary>
        /// Saves one audit record tying a document's id and date to the run id. The record is
        /// stamped with the working date, the user name and the application version.
        /// </summary>
        private void docInSaftFile(DateTime _docdt, int _docid, int _saftid)
        {
            ctAtDoc obj = new ctAtDoc(_myEmp.DataTrabalho, _docdt, _docid, "", null, _saftid, null, "", _myApp.UtilizadorNome, _myApp.NameVersion, "");
            // The using block disposes the company's SqlConnectionTransaction once Save returns.
            using (SqlConnectionTransaction cnn = _myEmp.SqlConnectionTransaction)
            {
                obj.Save(cnn, true, true);
            }
        }
        /// <summary>
        /// Saves a run record holding the working date, the period, the target file and the format
        /// name, then returns the id read from that record after Save.
        /// </summary>
        private int getUniqueID()
        {
            try
            {
                ctAtSaft obj = new ctAtSaft(_myEmp.DataTrabalho, this.DataFrom, this.DataTo, this.Ficheiro, "SAFT-PT_1_02_01", null, "", _myApp.UtilizadorNome, _myApp.NameVersion, "");
                using (SqlConnectionTransaction cnn = _myEmp.SqlConnectionTransaction)
                {
                    obj.Save(cnn, true, true);
                }
                return obj.id;
            }
            catch (Exception)
            {
                throw;
            }
        }
        // Funções
        public static string getFileName(string pathandfile, bool includePath = true)
        {
            // With includePath false, only the file name is returned, so "dir\SAFT.xml" gives
            // "SAFT.xml". Otherwise the argument comes back unchanged.
            if (!includePath)
            {
                return Path.GetFileName(pathandfile);
            }
            return pathandfile;
        }

        #endregion Gets
    }

}
