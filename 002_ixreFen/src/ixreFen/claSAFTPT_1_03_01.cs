/*
 * Builds a SAF-T (PT) audit file from a company's SQL Server data, writes it to XML and appends
 * progress and error lines to a log file next to it. Criar is the entry point: it checks that the
 * period has documents, registers the run to obtain UnideID and sets the shared WHERE clause.
 * Start then fills the AuditFile header, master files and source documents in that order and
 * serializes the result. Nearly every query appends _whereString, so it must be set before any
 * builder runs. Each exported document is recorded against UnideID, and errors build up in
 * _HasErrors and _MsgErrors through setLog.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using symeNex.Enumerators;
using symeNex.Helpers;
using symeNex.Models;
using ixreFen.Tabelas;
using SAFTPT_1_03_01;

namespace ixreFen
{
    /// <summary>
    /// Holds the state of one generation run: the period, the output paths, the run id and the
    /// error tally. Nothing in the class resets _HasErrors or _MsgErrors, so a second Criar on the
    /// same instance adds to the first run's errors.
    /// </summary>
    public class claSAFTPT_1_03_01
    {
        #region Declaração de Variáveis

        /// <summary>
        /// Application object; supplies the certificate text, name and version written to the
        /// header, and the user name and name-version stored with run and document records.
        /// </summary>
        AplicacaoBase _myApp;                   // Ponteiro para Aplicação
        /// <summary>
        /// Company database object; supplies every connection string, the company identity and
        /// address for the header, the pathat output folder, the working date and the connection
        /// transactions used for run records.
        /// </summary>
        EmpresaDatabase _myEmp;                 // Ponteiro para Empresa

        /// <summary>
        /// Calling assembly given to the constructor; its version is read inside Header.
        /// </summary>
        Assembly _callassembly;

        /// <summary>
        /// Set by Criar from getWhere before Start. It begins with " WHERE" and refers to aliases
        /// T1, T2 and T3, so every query that appends it must alias doccab or ccmov as T1,
        /// documentos as T2 and docsaft as T3, and must add its own conditions after it with "
        /// AND".
        /// </summary>
        private string _whereString = "";       // String para uso nas pesquisas das transacções

        /// <summary>
        /// Written to Header.AuditFileVersion and, with dots replaced by underscores, into both
        /// output file names: "1.03_01" becomes "1_03_01".
        /// </summary>
        public const string VersaoSaft = "1.03_01";

        /// <summary>
        /// Error count: setLog adds one per error message and Start adds one when generation
        /// throws. A non-zero value changes Start's final log line.
        /// </summary>
        private Int32 _HasErrors = 0;
        /// <summary>
        /// Error texts collected by setLog in the order they happen; exposed through MsgErrors.
        /// </summary>
        private List<String> _MsgErrors = new List<String>();

        /// <summary>
        /// Start of the export period. The default is what toDateTimeValue returns for the current
        /// time with FirstDayOfPreviousMonth. Every query chooses its per-year table names from
        /// this date through GlobalHelper.ano, and getWhere uses it as the lower BETWEEN bound.
        /// </summary>
        private DateTime _DataFrom = GlobalHelper.toDateTimeValue(DateTime.Now, DateValue.FirstDayOfPreviousMonth);
        public DateTime DataFrom
        {
            get { return _DataFrom; }
            // An assigned date is not stored as given: it goes through toDateTimeValue with
            // FirstDayOfMonth, and the result of that helper is what queries use.
            set { _DataFrom = GlobalHelper.toDateTimeValue(value, DateValue.FirstDayOfMonth); }
        }

        /// <summary>
        /// End of the export period and the upper BETWEEN bound in getWhere. The default comes from
        /// LastDayOfPreviousMonth, and assigned values go through LastDayOfMonth the same way
        /// DataFrom is handled.
        /// </summary>
        private DateTime _DataTo = GlobalHelper.toDateTimeValue(DateTime.Now, DateValue.LastDayOfPreviousMonth);
        public DateTime DataTo
        {
            get { return _DataTo; }
            set { _DataTo = GlobalHelper.toDateTimeValue(value, DateValue.LastDayOfMonth); }
        }

        public bool EnviadosWebService { set; get; }

        /// <summary>
        /// Full path of the XML output. Set by the constructor; read by serializeToXml,
        /// getUniqueID, the two reduced exporters and several log messages.
        /// </summary>
        public string Ficheiro { set; get; }
        /// <summary>
        /// Log file that every setLog call appends to.
        /// </summary>
        public string FicheiroLogs { set; get; }

        /// <summary>
        /// Id of the current run, assigned by Criar from getUniqueID before Start and passed to
        /// docInSaftFile for every exported document.
        /// </summary>
        public int UnideID { set; get; }

        /// <summary>
        /// Last count returned by documentsNumber. Each call overwrites it, so in a normal run
        /// DocsNum ends up holding the working-documents count, because SdWorkingDocuments calls
        /// documentsNumber last.
        /// </summary>
        private int _DocsNum = 0;
        public int DocsNum
        {
            get { return _DocsNum; }
        }

        /// <summary>
        /// Debit (index 0) and credit (index 1) totals from the last documentsAmount call.
        /// documentsAmount assigns a new array each time, so a reference taken earlier from DocsVal
        /// keeps the older values.
        /// </summary>
        private decimal[] _DocsVal = new decimal[2];
        public decimal[] DocsVal
        {
            get { return _DocsVal; }
        }

        public int HasErrors
        {
            get { return _HasErrors; }
        }

        public List<string> MsgErrors
        {
            get { return _MsgErrors; }
        }

        #endregion

        #region Construtores

        /// <summary>
        /// Stores the context objects and derives both output paths in a SAFT-PT folder under the
        /// company's pathat, e.g. SAFT-PT_1_03_01.xml and SAFT-PT_1_03_01.log. No database work
        /// happens here; Criar does that.
        /// </summary>
        public claSAFTPT_1_03_01(AplicacaoBase myApp, EmpresaDatabase myEmp, Assembly callassembly)
        {
            _myApp = myApp;
            _myEmp = myEmp;
            _callassembly = callassembly;

            Ficheiro = DirectoryHelper.Combine(_myEmp.pathat, @"\SAFT-PT\" + "SAFT-PT_" + VersaoSaft.Replace(".", "_") + ".xml");
            FicheiroLogs = DirectoryHelper.Combine(_myEmp.pathat, @"\SAFT-PT\" + "SAFT-PT_" + VersaoSaft.Replace(".", "_") + ".log");
        }

        #endregion

        #region AUDIT FILE

        #region - HEADER

        /// <summary>
        /// Fills the audit file header from company and application data. It has to run before
        /// SourceDocuments because the invoice, movement and working-document builders compare each
        /// document's currency with Header.CurrencyCode. StartDate and EndDate copy the current
        /// DataFrom and DataTo.
        /// </summary>
        void Header(AuditFile myAF)
        {
            myAF.Header = new Header();

            myAF.Header.AuditFileVersion = VersaoSaft;

            // CompanyID falls back to the company NIF when either registry field is blank;
            // otherwise it is the two values joined by one space.
            if (String.IsNullOrWhiteSpace(_myEmp.conservatoria) || String.IsNullOrWhiteSpace(_myEmp.matricula))
            {
                myAF.Header.CompanyID = _myEmp.nif;
            }
            else
            {
                // The length limit is checked after the space is added: registry values of 30 and
                // 20 characters give 51 and throw. Through Start's catch, that exception aborts
                // the whole generation before anything is written.
                if ((_myEmp.conservatoria + " " + _myEmp.matricula).Length > 50)
                {
                    throw new ArgumentException("CONSERVATORIA + MATRICULA da EMPRESA excede o limite máximo de carateres");
                }

                myAF.Header.CompanyID = _myEmp.conservatoria + " " + _myEmp.matricula;
            }

            // The tax registration number is whatever NIFHelper.NifNumero extracts from the
            // company NIF. The same helper produces the customer and supplier tax ids.
            myAF.Header.TaxRegistrationNumber = NIFHelper.NifNumero(_myEmp.nif);
            // The accounting basis is always F in this export.
            myAF.Header.TaxAccountingBasis = TaxAccountingBasis.F;
            myAF.Header.CompanyName = _myEmp.nome;
            myAF.Header.BusinessName = _myEmp.nomecomercial;

            // Address fields are copied as stored, with no length limits or placeholder defaults,
            // unlike the customer and supplier addresses.
            myAF.Header.CompanyAddress = new AddressStructurePT()
            {
                AddressDetail = _myEmp.rua,
                City = _myEmp.localidade,
                PostalCode = _myEmp.codpostal,
                Country = _myEmp.pais
            };

            // FiscalYear and DateCreated both come from the company's working date, not from the
            // export period.
            myAF.Header.FiscalYear = _myEmp.DataTrabalho.Year.ToString();

            myAF.Header.StartDate = DataFrom;
            myAF.Header.EndDate = DataTo;

            // Documents whose currency abbreviation differs from this code get a Currency block in
            // their totals.
            myAF.Header.CurrencyCode = "EUR";
            myAF.Header.DateCreated = _myEmp.DataTrabalho;
            myAF.Header.TaxEntity = "Global";

            myAF.Header.ProductCompanyTaxID = "123456789";
            // Keeps only the digits of the application's certificate text; for example "1234/AT"
            // becomes "1234".
            myAF.Header.SoftwareCertificateNumber = Regex.Replace(_myApp.CertificadoAT, "[^0-9]", "");
            myAF.Header.ProductID = _myApp.Name + "/cyvoNo" + " de Nome Exemplo";

            myAF.Header.ProductVersion = _myApp.Version;

            myAF.Header.Telephone = "900000000";
            myAF.Header.Email = "software@company.example";

            Version assemblyVersion = _callassembly.GetName().Version;
        }

        #endregion

        #region - MASTER FILES

        /// <summary>
        /// Builds the four master-file lists in one initializer, each through its own query over
        /// the same period filter. Customers returns null when its query has no rows, which leaves
        /// the Customer element out of the XML. Suppliers, Products and TaxTable return empty
        /// arrays in that case.
        /// </summary>
        void MasterFiles(AuditFile myAF)
        {
            AuditFileMasterFiles masterFiles = new AuditFileMasterFiles()
            {
                Customer = Customers(),
                Supplier = Suppliers(),
                Product = Products(),
                TaxTable = TaxTable()
            };

            myAF.MasterFiles = masterFiles;
        }

        /// <summary>
        /// Lists one customer per tax number found in the period. Sales documents (doccab tipo S or
        /// T) are unioned with customer current-account movements from ccmov, spaces are stripped
        /// from the numbers, and the outer GROUP BY keeps one row per number, taking MAX of every
        /// other column. The country comes from the clientes row of the grouped ForCli when there
        /// is one, otherwise from the NIF prefix with PT as default. With no rows it logs an
        /// informational line and returns null.
        /// </summary>
        Customer[] Customers()
        {
            // Both UNION branches must return columns in the same order. The ccmov branch supplies
            // 0 for AutoFatura and reads name and address from v_clientes, so a customer seen only
            // in the current account still gets address data.
            string sqlstr = "SELECT T0.[forclinipc], MAX(T0.[autofatura]) AS AutoFatura, MAX(T0.[forcli]) as ForCli, MAX(T0.[forclinome]) as ForCliNome, MAX(T0.[forclimor1]) as ForCliMor1, MAX(T0.[forclimor2]) as ForCliMor2, MAX(T0.[forclipost]) as ForCliPost, MAX(T0.[forcliloc]) as ForCliLoc, MAX(Origem), MAX(T5.[pais]) AS Pais " +
                            "FROM (" +
                             "SELECT T1.[autofatura], REPLACE(T1.[forclinipc], ' ', '') AS forclinipc, T1.[forcli] AS ForCli, T1.[forclinome] AS ForCliNome, T1.[forclimor1] AS ForCliMor1, T1.[forclimor2] AS ForCliMor2, T1.[forclipost] AS ForCliPost, T1.[forcliloc] AS ForCliLoc, 'FT' AS Origem " +
                             "FROM [" + GlobalHelper.ano(_DataFrom, 2) + "doccab] T1 LEFT JOIN [documentos] T2 ON (T2.[ano] = " + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + "AND T2.[documento] = T1.[documento]) LEFT JOIN [docsaft] T3 ON (T3.[invoicetype] = T2.[classe])" + _whereString + " AND T1.[tipo] IN('S', 'T') " +
                             "UNION " +
                             "SELECT 0 AS AutoFatura, REPLACE(T4.[contrib], ' ', '') AS ForCliNipc, T1.[entidade] AS ForCli, T4.[nome] AS ForCliNome, T4.[morada1] AS ForCliMor1, T4.[morada2] AS ForCliMor2, T4.[postal] AS ForCliPost, T4.[localidade] AS ForCliLoc, 'CC' AS Origem " +
                             "FROM [" + GlobalHelper.ano(_DataFrom, 2) + "ccmov] T1 LEFT JOIN[documentos] T2 ON (T2.[ano] = " + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " AND T2.[documento] = T1.doccod) LEFT JOIN[docsaft] T3 ON (T3.[invoicetype] = T2.[classe]) " +
                             "LEFT JOIN [v_clientes] T4 ON (T4.[cliente] = T1.[entidade])" + _whereString + " AND T1.[origem] = 'C' AND T1.[movtipo] = 'M' AND T1.[tipo] = 2 AND LEFT(T1.[radical], 1) = 'C') T0 LEFT JOIN [clientes] T5 ON (T5.[cliente] = T0.[ForCli]) " +
                            "GROUP BY T0.[forclinipc] " +
                            "ORDER BY T0.[forclinipc]";

            // Customers in ascending order of stripped tax number, as the query sorts them.
            List<Customer> custosmersAT = new List<Customer>();

            // Each query method opens its own connection and disposes it on return, including the
            // early null return below.
            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (!dr.HasRows)
                        {
                            setLog(string.Format("Não foi detectada lista de clientes. Contacte o suporte tecnico."), false);

                            return null;
                        }

                        Boolean _ConsumidorFinalForcli = false;     // Para evitar duplicações do NIF "PT999999990"

                        while (dr.Read())
                        {
                            // NifPaisNumero with default PT produces CustomerID. SdSalesInvoices
                            // and SdWorkingDocuments normalize document tax numbers with the same
                            // call, which is how their CustomerID values line up with these
                            // entries.
                            string nipc = NIFHelper.NifPaisNumero(GlobalHelper.toString(dr["forclinipc"]), "PT");
                            // A blank country from clientes falls back to the country
                            // NIFHelper.NifPais reads from the normalized number, with PT as
                            // default.
                            string pais = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["pais"]), NIFHelper.NifPais(nipc, "PT"));

                            // An invalid NIF is logged as an error, which raises HasErrors, but
                            // the customer is still exported.
                            if (!NIFHelper.NifIsValido(pais + NIFHelper.NifNumero(nipc)))
                            {
                                setLog("O NIF " + nipc + " do cliente: " + GlobalHelper.substring(nipc, 2, 8) + " é inválido.", true);
                            }

                            Customer customerAT = new Customer();

                            // AccountID is always "Desconhecido"; the tax id is the number part of
                            // the normalized NIF.
                            customerAT.CustomerID = nipc;
                            customerAT.AccountID = "Desconhecido";
                            customerAT.CustomerTaxID = NIFHelper.NifNumero(nipc);

                            customerAT.BillingAddress = new AddressStructure();

                            // The final-consumer number gets constant placeholder data and is
                            // emitted at most once. The flag set below makes any later row that
                            // normalizes to the same value skip before it is added.
                            if (nipc == "PT999999990")
                            {
                                if (_ConsumidorFinalForcli)
                                {
                                    continue;
                                }

                                _ConsumidorFinalForcli = true;

                                customerAT.CompanyName = "Consumidor Final";
                                customerAT.BillingAddress.AddressDetail = "Desconhecido";
                                customerAT.BillingAddress.City = "Desconhecido";
                                customerAT.BillingAddress.PostalCode = "Desconhecido";
                                customerAT.BillingAddress.Country = "Desconhecido";

                                customerAT.SelfBillingIndicator = "0";
                            }
                            else
                            {
                                // A blank name falls back to "Consumidor Final". The two address
                                // lines are joined with a space and trailing blanks are trimmed,
                                // so an empty second line leaves no trailing space.
                                customerAT.CompanyName = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["ForCliNome"]), "Consumidor Final");

                                string morada = (GlobalHelper.toString(dr["ForCliMor1"]) + " " + GlobalHelper.toString(dr["ForCliMor2"])).TrimEnd();

                                // Address, city and postal code go through GlobalHelper.left with
                                // sizes 100, 50 and 20; blank values become "Desconhecido".
                                customerAT.BillingAddress.AddressDetail = GlobalHelper.left(GlobalHelper.whenEmpty(morada, "Desconhecido"), 100, 0);
                                customerAT.BillingAddress.City = GlobalHelper.left(GlobalHelper.toString(dr["ForCliLoc"], "Desconhecido"), 50, 0);
                                customerAT.BillingAddress.PostalCode = GlobalHelper.left(GlobalHelper.toString(dr["ForCliPost"], "Desconhecido"), 20, 0);
                                customerAT.BillingAddress.Country = pais;

                                // SelfBillingIndicator carries the grouped autofatura value as
                                // text. Rows that come only from the current-account branch
                                // contribute 0 there.
                                customerAT.SelfBillingIndicator = GlobalHelper.toString(dr["autofatura"]);
                            }

                            custosmersAT.Add(customerAT);
                        }
                    }
                }
            }

            return custosmersAT.ToArray();
        }

        /// <summary>
        /// Lists suppliers from purchase documents (doccab tipo E) in the period. Rows are grouped
        /// by the space-stripped tax number together with the autofatura flag, so a number seen
        /// with two flag values yields two rows and two Supplier entries with the same SupplierID.
        /// There is no empty check: no rows gives an empty array. The country always comes from the
        /// NIF prefix.
        /// </summary>
        Supplier[] Suppliers()
        {
            string sqlstr = "SELECT T1.[autofatura],REPLACE(T1.[forclinipc],' ','') as forclinipc,MAX(T1.[forcli]) as forcli,MAX(T1.[forclinome]) as ForCliNome,MAX(T1.[forclimor1]) as ForCliMor1,MAX(T1.[forclimor2]) as ForCliMor2,MAX(T1.[forclipost]) as ForCliPost,MAX(T1.[forcliloc]) as ForCliLoc " +
                            "FROM [" + GlobalHelper.ano(_DataFrom, 2) + "doccab] T1 LEFT JOIN [documentos] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + "AND T2.[documento]=T1.[documento]) LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" + _whereString + " AND T1.[tipo] IN ('E') " +
                            "GROUP BY REPLACE(T1.[forclinipc],' ',''),T1.[autofatura] " +
                            "ORDER BY REPLACE(T1.[forclinipc],' ',''),T1.[autofatura]";

            List<Supplier> suppliersAT = new List<Supplier>();

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // Same once-only rule for the final-consumer number as in Customers.
                        Boolean _ConsumidorFinalForcli = false;     // Para evitar duplicações do NIF "PT999999990"

                        while (dr.Read())
                        {
                            string nipc = NIFHelper.NifPaisNumero(GlobalHelper.toString(dr["forclinipc"]), "PT");

                            // Validity is checked on the normalized number as is, whereas
                            // Customers prefixes the resolved country. An invalid number is logged
                            // as an error and the supplier is still exported.
                            if (!NIFHelper.NifIsValido(nipc))
                            {
                                setLog("O NIF " + nipc + " do fornecedor: " + GlobalHelper.substring(nipc, 2, 8) + " é inválido.", true);
                            }

                            Supplier supplierAT = new Supplier();

                            supplierAT.SupplierID = nipc;
                            supplierAT.AccountID = "Desconhecido";
                            supplierAT.SupplierTaxID = NIFHelper.NifNumero(nipc);

                            supplierAT.BillingAddress = new SupplierAddressStructure();

                            if (nipc == "PT999999990")
                            {
                                if (_ConsumidorFinalForcli)
                                {
                                    continue;
                                }

                                _ConsumidorFinalForcli = true;

                                supplierAT.CompanyName = "Consumidor Final";
                                supplierAT.BillingAddress.AddressDetail = "Desconhecido";
                                supplierAT.BillingAddress.City = "Desconhecido";
                                supplierAT.BillingAddress.PostalCode = "Desconhecido";
                                supplierAT.BillingAddress.Country = "Desconhecido";

                                supplierAT.SelfBillingIndicator = "0";
                            }
                            else
                            {
                                supplierAT.CompanyName = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["ForCliNome"]), "Consumidor Final");

                                string morada = (GlobalHelper.toString(dr["ForCliMor1"]) + " " + GlobalHelper.toString(dr["ForCliMor2"])).TrimEnd();

                                supplierAT.BillingAddress.AddressDetail = GlobalHelper.left(GlobalHelper.whenEmpty(morada, "Desconhecido"), 100, 0);
                                supplierAT.BillingAddress.City = GlobalHelper.left(GlobalHelper.toString(dr["ForCliLoc"], "Desconhecido"), 50, 0);
                                supplierAT.BillingAddress.PostalCode = GlobalHelper.left(GlobalHelper.toString(dr["ForCliPost"], "Desconhecido"), 20, 0);
                                // A number whose prefix yields no country gets "Desconhecido".
                                supplierAT.BillingAddress.Country = GlobalHelper.whenEmpty(NIFHelper.NifPais(nipc, "PT"), "Desconhecido");

                                supplierAT.SelfBillingIndicator = GlobalHelper.toString(dr["autofatura"]);
                            }

                            suppliersAT.Add(supplierAT);
                        }
                    }
                }
            }

            return suppliersAT.ToArray();
        }

        /// <summary>
        /// Exports only articles that appear on lines of documents passing the period filter,
        /// ordered by code. The nested IN subqueries list an article once however many documents
        /// use it. Blank values get defaults: product type P, group "Geral", description "Artigos
        /// diversos", and the number code falls back to the article code. An empty result is logged
        /// and returns an empty array.
        /// </summary>
        Product[] Products()
        {
            // The line subquery does not filter on tipo, so articles from sales, purchase and
            // other document kinds are all included.
            string sqlstr = "SELECT Ta.[artigo],Ta.[desig1],Ta.[barras],Tf.[descricao] AS Familia,Tt.[producttype] " +
                            "FROM [" + GlobalHelper.ano(_DataFrom, 2) + "artigos] Ta LEFT JOIN [familias] Tf ON (Tf.[familia]=Ta.[familia]) " +
                            "LEFT JOIN [artigostipo] Tt ON (Tt.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " AND Tt.[tipo]=Ta.[tipo]) " +
                            "WHERE Ta.[artigo] IN " +
                             "(SELECT [artigo] FROM [" + GlobalHelper.ano(_DataFrom, 2) + "doclin] WHERE [docid] IN ( " +
                                "SELECT T1.[id] " +
                                    "FROM [" + GlobalHelper.ano(_DataFrom, 2) + "doccab] T1 " +
                                    "LEFT JOIN [documentos] T2 ON(T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " AND T2.[documento]= T1.[documento]) " +
                                    "LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" + _whereString + " " +
                                    ")) " +
                            "ORDER BY [artigo]";


            List<Product> productsAT = new List<Product>();

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (!dr.HasRows)
                        {
                            setLog("Não foram detectados produtos. Contacte o suporte tecnico.", false);

                            return productsAT.ToArray();
                        }

                        while (dr.Read())
                        {
                            // The numeric arguments to GlobalHelper.toString (30, 50, 200) are
                            // per-field sizes. The article code uses 30 both as ProductCode and as
                            // the number-code fallback.
                            Product productAT = new Product()
                            {
                                ProductType = GlobalHelper.toEnum<ProductType>(dr["producttype"], ProductType.P),
                                ProductCode = GlobalHelper.toString(dr["artigo"], 30),
                                ProductGroup = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["familia"], 50), "Geral"),
                                ProductDescription = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["desig1"], 200), "Artigos diversos"),
                                ProductNumberCode = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["barras"], 50), GlobalHelper.toString(dr["artigo"], 30))
                            };

                            productsAT.Add(productAT);
                        }
                    }
                }
            }

            return productsAT.ToArray();
        }

        /// <summary>
        /// Reads every tax rate of the year from cliva, ordered by tax type, forcli and artigo.
        /// Entries of type IS carry an amount from taxavalor; every other type carries a percentage
        /// from taxa. ItemElementName tells the serializer which element to write. An expiry date
        /// is set only when vigenciadt is not null. No rows is logged as an error and returns an
        /// empty array.
        /// </summary>
        TaxTableEntry[] TaxTable()
        {
            string sqlstr = "SELECT [tipoimposto],[taxapais],[taxacode],[designacao],[vigenciadt],[taxavalor],[taxanome],[taxa] " +
                            "FROM [cliva] " +
                            "WHERE [ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " " +
                            "ORDER BY [tipoimposto], [forcli], [artigo]";

            List<TaxTableEntry> taxTableAT = new List<TaxTableEntry>();

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (!dr.HasRows)
                        {
                            setLog("Não foram detectados taxas de IVA. Contacte o suporte tecnico.", true);

                            return taxTableAT.ToArray();
                        }

                        while (dr.Read())
                        {
                            TaxTableEntry taxTableEntryAT = new TaxTableEntry();

                            taxTableEntryAT.TaxType = GlobalHelper.toEnum<TaxType>(dr["tipoimposto"], TaxType.IVA);
                            taxTableEntryAT.TaxCountryRegion = GlobalHelper.toString(dr["taxapais"], 5);
                            taxTableEntryAT.TaxCode = GlobalHelper.toString(dr["taxacode"], 10);
                            // Description is taken from taxanome; designacao is selected but not
                            // read.
                            taxTableEntryAT.Description = GlobalHelper.toString(dr["taxanome"], 255);
                            if (!GlobalHelper.isNullObject(dr["vigenciadt"]))
                            {
                                taxTableEntryAT.TaxExpirationDate = GlobalHelper.toDateTime(dr["vigenciadt"]);
                            }

                            // The tax type is parsed again with the same IVA default, so an
                            // unparsable value takes the percentage branch.
                            if (GlobalHelper.toEnum<TaxType>(dr["tipoimposto"], TaxType.IVA) == TaxType.IS)
                            {
                                taxTableEntryAT.ItemElementName = ItemChoiceType2.TaxAmount;
                                // These are direct casts: a NULL in taxavalor or taxa throws
                                // InvalidCastException and ends the run through Start's catch.
                                taxTableEntryAT.Item = (decimal)dr["taxavalor"];
                            }
                            else
                            {
                                taxTableEntryAT.ItemElementName = ItemChoiceType2.TaxPercentage;
                                taxTableEntryAT.Item = (decimal)dr["taxa"];
                            }

                            taxTableAT.Add(taxTableEntryAT);
                        }
                    }
                }
            }

            return taxTableAT.ToArray();
        }

        #endregion

        #region - SOURCE DOCUMENTS

        /// <summary>
        /// Fills the four source-document sections in a set order and then rejects an empty export.
        /// SdSalesInvoices must run first because it creates myAF.SourceDocuments, which the later
        /// builders write into. The final check adds sales invoice entries, movement lines (not
        /// documents), working document entries and payment entries. If that sum is below 1 it
        /// throws, and Start counts the throw as an error.
        /// </summary>
        void SourceDocuments(AuditFile myAF)
        {
            #region Invoices

            // Replaces myAF.SourceDocuments, so none of the calls below may move above it.
            SdSalesInvoices(myAF);

            SdMovementofGoods(myAF);

            SdWorkingDocuments(myAF);

            // Payments is built and returned rather than written in place like the other three
            // sections.
            myAF.SourceDocuments.Payments = SdPaymentDocuments();

            #endregion

            // GlobalHelper.toInt reads the string counts; NumberOfMovementLines counts lines, so a
            // single movement with three lines adds 3.
            if (GlobalHelper.toInt(myAF.SourceDocuments.SalesInvoices.NumberOfEntries) + GlobalHelper.toInt(myAF.SourceDocuments.MovementOfGoods.NumberOfMovementLines) + GlobalHelper.toInt(myAF.SourceDocuments.WorkingDocuments.NumberOfEntries) + GlobalHelper.toInt(myAF.SourceDocuments.Payments.NumberOfEntries) < 1)
            {
                throw new Exception("Não foram detetados documentos para o periodo de " + DataFrom.ToShortDateString() + " a " + DataTo.ToShortDateString());
            }
        }

        #region - Invoices

        /// <summary>
        /// Builds the SalesInvoices section. The count and debit/credit totals come from aggregate
        /// queries (documentsAmount runs twice, once for each total), and per-document-code totals
        /// are logged. Each sales document of source type SI is then read in code, series and
        /// number order. For each one the stored hash is checked, lines, payment methods and
        /// withholding come from their own queries and connections, and the document is recorded
        /// against the run with docInSaftFile. A zero count returns early and leaves Invoice null.
        /// </summary>
        void SdSalesInvoices(AuditFile myAF)
        {
            // Creating SourceDocuments here discards any earlier content, which is why
            // SourceDocuments calls this builder first.
            myAF.SourceDocuments = new SourceDocuments();

            myAF.SourceDocuments.SalesInvoices = new SourceDocumentsSalesInvoices()
            {
                NumberOfEntries = documentsNumber("SI").ToString(),
                TotalDebit = documentsAmount("SI")[0],
                TotalCredit = documentsAmount("SI")[1]
            };

            setLog("O presente ficheiro SAFT-PT contém " + myAF.SourceDocuments.SalesInvoices.NumberOfEntries + " Documentos Comerciais.", false);

            documentsAmountGroupByDocument("SI");

            setLog($"\tTotais - DÉBITO: {myAF.SourceDocuments.SalesInvoices.TotalDebit}, CREDITO: {myAF.SourceDocuments.SalesInvoices.TotalCredit}", false);

            // A count of zero skips the detail query; the section then holds only its count and
            // totals.
            if (GlobalHelper.toDecimal(myAF.SourceDocuments.SalesInvoices.NumberOfEntries) <= 0)
            {
                return;
            }

            // Selects the header columns shared with the movement and working-document builders,
            // restricted to tipo S or T and to document classes that docsaft maps to sdoctype SI.
            // The Moeda alias comes from the moedas row of the document's currency for the same
            // year.
            string sqlstr = "SELECT " +
                                       "T1.[id]" +
                                      ",T1.[documento]" +
                                      ",T1.[numero]" +
                                      ",T1.[serie]" +
                                      ",T1.[data]" +
                                      ",T1.[desig]" +
                                      ",T1.[abrev]" +
                                      ",T1.[dtcarga]" +
                                      ",T1.[cargarua]" +
                                      ",T1.[cargaporta]" +
                                      ",T1.[cargacodp]" +
                                      ",T1.[lcarga]" +
                                      ",T1.[cargapais]" +
                                      ",T1.[dtdescarga]" +
                                      ",T1.[dcargarua]" +
                                      ",T1.[dcargaporta]" +
                                      ",T1.[dcargacodp]" +
                                      ",T1.[ldescarga]" +
                                      ",T1.[dcargapais]" +
                                      ",T1.[forcli]" +
                                      ",T1.[forclinipc]" +
                                      ",T1.[forclinome]" +
                                      ",T1.[forclimor1]" +
                                      ",T1.[forclimor2]" +
                                      ",T1.[forclipost]" +
                                      ",T1.[forcliloc]" +
                                      ",T1.[totimp]" +
                                      ",T1.[totliq]" +
                                      ",T1.[total]" +
                                      ",T1.[docsituacao]" +
                                      ",T1.[docsitdt]" +
                                      ",T1.[docsitmot]" +
                                      ",T1.[docsituser]" +
                                      ",T1.[hashstring]" +
                                      ",T1.[hash]" +
                                      ",T1.[hashcontrol]" +
                                      ",T1.[autofatura]" +
                                      ",T1.[tipo]" +
                                      ",T1.[docori]" +
                                      ",T1.[docref]" +
                                      ",T1.[docrefob]" +
                                      ",T1.[util]" +
                                      ",T2.[classe]" +
                                      ",T2.[ntc]" +
                                      ",T5.[abrev] AS Moeda " +
                                    "FROM [" + GlobalHelper.ano(_DataFrom, 2) + "doccab] T1 " +
                                    "LEFT JOIN [documentos] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " AND T2.[documento]=T1.[documento]) " +
                                    "LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" +
                                    "LEFT JOIN [moedas] T5 ON (T5.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " AND T5.[moeda]=T1.[moeda])" +
                                    _whereString + " AND T1.[tipo] IN ('S','T') AND T3.[sdoctype]=" + GlobalHelper.plicas("SI") +
                                    " ORDER BY T1.[documento],T1.[serie],T1.[numero]";

            List<SourceDocumentsSalesInvoicesInvoice> invoicesAT = new List<SourceDocumentsSalesInvoicesInvoice>();

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // No rows sets an empty Invoice array before returning, so the element
                        // exists but holds no invoices.
                        if (!dr.HasRows)
                        {
                            setLog("Não foram detectados Documentos Comerciais. Contacte o suporte tecnico.", false);

                            myAF.SourceDocuments.SalesInvoices.Invoice = invoicesAT.ToArray();

                            return;
                        }

                        // One hash validator is shared by every row of this reader.
                        claAT_Hash _myAT = new claAT_Hash();

                        while (dr.Read())
                        {
                            SourceDocumentsSalesInvoicesInvoice invoiceAT = new SourceDocumentsSalesInvoicesInvoice();

                            // The number is code, space, series, slash, number: code FT, series A
                            // and number 15 give "FT A/15". Unlike the movement and
                            // working-document builders, the code is not trimmed here.
                            invoiceAT.InvoiceNo = GlobalHelper.toString(dr["documento"]) + " " + GlobalHelper.toString(dr["serie"]) + "/" + GlobalHelper.toString(dr["numero"]);

                            invoiceAT.DocumentStatus = new SourceDocumentsSalesInvoicesInvoiceDocumentStatus();

                            invoiceAT.DocumentStatus.InvoiceStatus = GlobalHelper.toEnum<InvoiceStatus>(dr["docsituacao"], InvoiceStatus.N);

                            // Any status other than N takes date, user and reason from the docsit
                            // columns. A normal document uses its own date and creating user, and
                            // leaves Reason unset.
                            if (invoiceAT.DocumentStatus.InvoiceStatus != InvoiceStatus.N)
                            {
                                invoiceAT.DocumentStatus.InvoiceStatusDate = GlobalHelper.toDateTime(dr["docsitdt"]);
                                invoiceAT.DocumentStatus.SourceID = GlobalHelper.toString(dr["docsituser"], 30);
                                invoiceAT.DocumentStatus.Reason = GlobalHelper.toString(dr["docsitmot"], 50);
                            }
                            else
                            {
                                invoiceAT.DocumentStatus.InvoiceStatusDate = GlobalHelper.toDateTime(dr["data"]);
                                invoiceAT.DocumentStatus.SourceID = GlobalHelper.toString(dr["util"], 30);
                            }

                            // SourceBilling parses docori, with P when it cannot be parsed.
                            invoiceAT.DocumentStatus.SourceBilling = GlobalHelper.toEnum<SAFTPTSourceBilling>(dr["docori"], SAFTPTSourceBilling.P);

                            // Blank hash values become "0" before validation, so ValidaHash always
                            // receives a non-empty hash.
                            invoiceAT.Hash = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["hash"]), "0");
                            invoiceAT.HashControl = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["hashcontrol"]), "0");

                            // The hash is checked against the document date, code, series, number
                            // and gross total together with the stored hash string. Any exception
                            // is logged as an error and rethrown, which ends the export at this
                            // document; no XML is written.
                            try
                            {
                                _myAT.ValidaHash(GlobalHelper.toDateTime(dr["data"]),
                                                  GlobalHelper.toString(dr["documento"]),
                                                  GlobalHelper.toString(dr["serie"]),
                                                  GlobalHelper.toInt(dr["numero"]),
                                                  GlobalHelper.toDecimal(dr["total"]),
                                                  invoiceAT.Hash,
                                                  GlobalHelper.toString(dr["hashstring"]));
                            }
                            catch (Exception ex)
                            {
                                setLog(ex.Message, true);

                                throw;
                            }

                            // Period is the month number without padding, e.g. "3" for March.
                            // Payments format their period through GlobalHelper.mes instead.
                            invoiceAT.Period = ((DateTime)dr["data"]).Month.ToString();
                            invoiceAT.InvoiceDate = (DateTime)dr["data"];
                            // classe is parsed into InvoiceType with FT as fallback; the same
                            // column feeds MovementType and WorkType in the other builders.
                            invoiceAT.InvoiceType = GlobalHelper.toEnum<InvoiceType>(dr["classe"], InvoiceType.FT);
                            invoiceAT.SpecialRegimes = new SpecialRegimes()
                            {
                                SelfBillingIndicator = GlobalHelper.toString(dr["autofatura"]),
                                CashVATSchemeIndicator = "0",
                                ThirdPartiesBillingIndicator = "0"
                            };

                            // SystemEntryDate reuses the document date, since no separate entry
                            // timestamp is selected.
                            invoiceAT.SourceID = GlobalHelper.toString(dr["util"]);
                            invoiceAT.SystemEntryDate = GlobalHelper.toDateTime(dr["data"]);

                            // CustomerID is normalized exactly as in Customers, so it matches the
                            // CustomerID of a Customer entry.
                            invoiceAT.CustomerID = NIFHelper.NifPaisNumero(GlobalHelper.toString(dr["forclinipc"], 30), "PT");

                            // A ship-to point is added only when the unloading street or door is
                            // non-blank. Blank city and postal code become "Desconhecido" and a
                            // blank country becomes PT.
                            if (!string.IsNullOrWhiteSpace(GlobalHelper.toString(dr["dcargarua"]).TrimEnd() + GlobalHelper.toString(dr["dcargaporta"]).TrimEnd()))
                            {
                                invoiceAT.ShipTo = new ShippingPointStructure()
                                {
                                    DeliveryDate = GlobalHelper.toDateTime(dr["dtdescarga"]),
                                    Address = new AddressStructure()
                                    {
                                        AddressDetail = GlobalHelper.toString(dr["dcargarua"]).TrimEnd() + " " + GlobalHelper.toString(dr["dcargaporta"]).TrimEnd(),
                                        City = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["ldescarga"]), "Desconhecido"),
                                        PostalCode = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["dcargacodp"]), "Desconhecido"),
                                        Country = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["dcargapais"], 2), "PT")
                                    }
                                };
                            }

                            // The ship-from point follows the same rule using the loading columns.
                            if (!string.IsNullOrWhiteSpace(GlobalHelper.toString(dr["cargarua"]).TrimEnd() + GlobalHelper.toString(dr["cargaporta"]).TrimEnd()))
                            {
                                invoiceAT.ShipFrom = new ShippingPointStructure()
                                {
                                    DeliveryDate = GlobalHelper.toDateTime(dr["dtcarga"]),
                                    Address = new AddressStructure()
                                    {
                                        AddressDetail = GlobalHelper.toString(dr["cargarua"]).TrimEnd() + " " + GlobalHelper.toString(dr["cargaporta"]).TrimEnd(),
                                        City = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["lcarga"]), "Desconhecido"),
                                        PostalCode = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["cargacodp"]), "Desconhecido"),
                                        Country = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["cargapais"], 2), "PT")
                                    }
                                };
                            }

                            // MovementStartTime takes the loading date whether or not a ShipFrom
                            // was added.
                            invoiceAT.MovementStartTime = GlobalHelper.toDateTime(dr["dtcarga"]);

                            #region Invoice Line

                            // Lines come from a separate query keyed by the document id.
                            invoiceAT.Line = SdSalesInvoicesLines((DateTime)dr["data"], (int)dr["id"]);

                            #endregion
                            // Totals are cast directly from the reader, so NULL totals throw
                            // InvalidCastException.
                            invoiceAT.DocumentTotals = new SourceDocumentsSalesInvoicesInvoiceDocumentTotals()
                            {
                                TaxPayable = (decimal)dr["totimp"],
                                NetTotal = (decimal)dr["totliq"],
                                GrossTotal = (decimal)dr["total"]
                            };

                            // The reader finds the Moeda alias under the lower-case name through
                            // SqlDataReader's case-insensitive lookup. The Currency block is added
                            // only when the abbreviation differs from the header's EUR, and its
                            // amount repeats the stored gross total.
                            if (GlobalHelper.toString(dr["moeda"]) != myAF.Header.CurrencyCode.ToString())
                            {
                                invoiceAT.DocumentTotals.Currency = new Currency()
                                {
                                    CurrencyCode = GlobalHelper.toString(dr["moeda"]),
                                    CurrencyAmount = (decimal)dr["total"]
                                };
                            }

                            // Payment methods are looked up in docmpag by document id, in the
                            // table chosen by the document date.
                            invoiceAT.DocumentTotals.Payment = getDocumentPayments("SI", GlobalHelper.toDateTime(dr["data"]), GlobalHelper.toInt(dr["id"]));

                            invoiceAT.WithholdingTax = SdSalesInvoicesRetencaoFonte(GlobalHelper.toDateTime(dr["data"]), GlobalHelper.toInt(dr["id"]));

                            invoicesAT.Add(invoiceAT);

                            // Recorded only after the invoice is added to the list. Each record is
                            // saved in its own transaction, so if a later document throws, the
                            // records already saved stay in the database while no file is written.
                            docInSaftFile(invoiceAT.InvoiceDate, GlobalHelper.toInt(dr["id"]), UnideID);
                        }
                    }
                }
            }

            myAF.SourceDocuments.SalesInvoices.Invoice = invoicesAT.ToArray();
        }

        /// <summary>
        /// Reads one document's lines in line order. cliva is joined by splitting the line's cliva
        /// code: its first two characters must equal cliva.artigo and its last two cliva.forcli, so
        /// "0123" matches artigo "01" and forcli "23". Lines whose article starts with "*" or whose
        /// linhatipo is C are skipped. The ntc subquery returns the document's own ntc, so every
        /// line of a document lands on the same side.
        /// </summary>
        SourceDocumentsSalesInvoicesInvoiceLine[] SdSalesInvoicesLines(DateTime docData, int docId)
        {
            string sqlstr = "SELECT T1.[docid],T1.[linha],T1.[artigo],T1.[desig1],T1.[unimed],T1.[liquido],T1.[ivatx],T1.[quant],T1.[preco],T1.[linhatipo], " +
                                 "(T1.[descclval] + T1.[desc1val] + T1.[desc2val] + T1.[desc3val] + T1.[descvalor] + T1.[descfval]) AS TotLinDesc," +
                                 "T1.[docrefid],ISNULL(T1.[docrefdt],GETDATE()) AS DocRefDt,T1.[docref],T1.[docrefob],T2.[tipoimposto],T2.[taxapais],T2.[taxacode],T2.[taxavalor],T2.[taxaimotivo],T2.[taxanome]," +
                                 "(SELECT [ntc] FROM [documentos] WHERE [ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " AND [documento]=(SELECT TOP 1 [documento] FROM [" + GlobalHelper.ano(_DataFrom, 2) + "doccab] WHERE [id]=" + docId + ")) AS ntc " +
                                 "FROM [" + GlobalHelper.ano(_DataFrom, 2) + "doclin] T1 LEFT JOIN [cliva] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " AND LEFT(T1.[cliva],2)=T2.[artigo] AND RIGHT(T1.[cliva],2)=T2.[forcli])  " +
                                 "WHERE T1.[docid]=" + docId + " ORDER BY T1.[linha]";

            List<SourceDocumentsSalesInvoicesInvoiceLine> InvoiceLinesAT = new List<SourceDocumentsSalesInvoicesInvoiceLine>();

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // Skipped lines keep their original numbers, so exported LineNumber
                            // values can have gaps, e.g. 1, 3, 4.
                            if (GlobalHelper.left(GlobalHelper.toString(dr["artigo"]), 1, 0) == "*" || GlobalHelper.toString(dr["linhatipo"]) == "C")
                            {
                                continue;
                            }

                            SourceDocumentsSalesInvoicesInvoiceLine invoiceLineAT = new SourceDocumentsSalesInvoicesInvoiceLine();

                            invoiceLineAT.LineNumber = GlobalHelper.toString(dr["linha"]);
                            invoiceLineAT.ProductCode = GlobalHelper.toString(dr["artigo"]);
                            invoiceLineAT.ProductDescription = GlobalHelper.toString(dr["desig1"], 200);
                            // Quantity and amount pass through GlobalHelper.positive; the side is
                            // taken from ntc instead of from the value's sign.
                            invoiceLineAT.Quantity = GlobalHelper.positive(GlobalHelper.toDecimal(dr["quant"]));
                            invoiceLineAT.UnitOfMeasure = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["unimed"], 20), "Unidade");
                            // Unit price is net value over quantity, giving 0 when the quantity is
                            // zero rather than dividing by zero; net 30 over quantity 4 gives 7.5.
                            invoiceLineAT.UnitPrice = invoiceLineAT.Quantity == 0 ? 0 : GlobalHelper.positive(GlobalHelper.toDecimal(dr["liquido"])) / invoiceLineAT.Quantity;
                            invoiceLineAT.TaxPointDate = docData;
                            invoiceLineAT.Description = GlobalHelper.toString(dr["desig1"], 200);
                            // ntc above zero gives DebitAmount; zero, negative or NULL gives
                            // CreditAmount.
                            invoiceLineAT.ItemElementName = GlobalHelper.toInt(dr["ntc"]) > 0 ? ItemChoiceType5.DebitAmount : ItemChoiceType5.CreditAmount;
                            invoiceLineAT.Item = GlobalHelper.positive(GlobalHelper.toDecimal(dr["liquido"]));

                            // Lines with no cliva match fall back to IVA, region PT and code ISE.
                            invoiceLineAT.Tax = new Tax()
                            {
                                TaxType = GlobalHelper.toEnum<TaxType>(dr["tipoimposto"], TaxType.IVA),
                                TaxCountryRegion = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["taxapais"]), "PT"),
                                TaxCode = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["taxacode"]), "ISE")
                            };

                            // IVA lines take the percentage stored on the line (ivatx), not the
                            // cliva rate; other tax types take cliva's amount in taxavalor.
                            if (invoiceLineAT.Tax.TaxType == TaxType.IVA)
                            {
                                invoiceLineAT.Tax.ItemElementName = ItemChoiceType1.TaxPercentage;
                                invoiceLineAT.Tax.Item = (decimal)dr["ivatx"];
                            }
                            else
                            {
                                invoiceLineAT.Tax.ItemElementName = ItemChoiceType1.TaxAmount;
                                invoiceLineAT.Tax.Item = GlobalHelper.toDecimal(dr["taxavalor"]);
                            }

                            // An exemption reason is written only when the chosen rate or amount
                            // is zero, with size 60.
                            if (invoiceLineAT.Tax.Item == 0)
                            {
                                invoiceLineAT.TaxExemptionReason = GlobalHelper.toString(dr["taxaimotivo"], 60);
                            }

                            InvoiceLinesAT.Add(invoiceLineAT);
                        }
                    }
                }
            }

            return InvoiceLinesAT.ToArray();
        }

        /// <summary>
        /// Returns the IRS withholding for one document from its totirs column; a zero value gives
        /// an empty array. The table here is chosen from the document's own date, not from
        /// DataFrom.
        /// </summary>
        WithholdingTax[] SdSalesInvoicesRetencaoFonte(DateTime docdata_, int docid_)
        {
            string sqlstr = "SELECT T1.[totliqirs],T1.[totirs] FROM [" + GlobalHelper.ano(docdata_, 2) + "doccab] T1 " +
                            "WHERE T1.[id]=" + docid_;

            List<WithholdingTax> RetFonteAT = new List<WithholdingTax>();

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            if (GlobalHelper.toDecimal(dr["totirs"]) == 0)
                            {
                                continue;
                            }

                            // The amount is a direct cast, so it keeps its stored sign.
                            WithholdingTax documentsSalesInvoicesInvoiceWithholdingTax = new WithholdingTax()
                            {
                                WithholdingTaxType = WithholdingTaxType.IRS,
                                WithholdingTaxAmount = (decimal)dr["totirs"]
                            };

                            RetFonteAT.Add(documentsSalesInvoicesInvoiceWithholdingTax);
                        }
                    }
                }
            }

            return RetFonteAT.ToArray();
        }

        #endregion

        #region - Delivery Notes

        /// <summary>
        /// Builds the MovementOfGoods section. Its header figures come from documentsLinesTotals:
        /// the number of joined line rows and the summed quantity, both rounded to two places.
        /// documentsNumber is called only for the log message. Documents of tipo S, T or E mapped
        /// to sdoctype MG are then read the same way as sales invoices, and tipo decides whether
        /// the entity reference is a customer or a supplier.
        /// </summary>
        void SdMovementofGoods(AuditFile myAF_)
        {
            myAF_.SourceDocuments.MovementOfGoods = new SourceDocumentsMovementOfGoods();

            decimal[] ArrDocTotals = documentsLinesTotals("MG");

            myAF_.SourceDocuments.MovementOfGoods.NumberOfMovementLines = GlobalHelper.toString(ArrDocTotals[0]);
            myAF_.SourceDocuments.MovementOfGoods.TotalQuantityIssued = ArrDocTotals[1];

            setLog("O presente ficheiro SAFT-PT contém " + documentsNumber("MG").ToString() + " Documentos de Movimentação de Mercadorias.", false);

            setLog($"\tTotais - Linhas: {myAF_.SourceDocuments.MovementOfGoods.NumberOfMovementLines}, Artigos Quant.: {myAF_.SourceDocuments.MovementOfGoods.TotalQuantityIssued}.", false);

            // Zero lines returns early and leaves StockMovement null.
            if (GlobalHelper.toDecimal(myAF_.SourceDocuments.MovementOfGoods.NumberOfMovementLines) <= 0)
            {
                return;
            }

            string sqlstr = "SELECT " +
                               "T1.[id]" +
                              ",T1.[documento]" +
                              ",T1.[numero]" +
                              ",T1.[serie]" +
                              ",T1.[data]" +
                              ",T1.[desig]" +
                              ",T1.[abrev]" +
                              ",T1.[dtcarga]" +
                              ",T1.[cargarua]" +
                              ",T1.[cargaporta]" +
                              ",T1.[cargacodp]" +
                              ",T1.[lcarga]" +
                              ",T1.[cargapais]" +
                              ",T1.[dtdescarga]" +
                              ",T1.[dcargarua]" +
                              ",T1.[dcargaporta]" +
                              ",T1.[dcargacodp]" +
                              ",T1.[ldescarga]" +
                              ",T1.[dcargapais]" +
                              ",T1.[forcli]" +
                              ",T1.[forclinipc]" +
                              ",T1.[forclinome]" +
                              ",T1.[forclimor1]" +
                              ",T1.[forclimor2]" +
                              ",T1.[forclipost]" +
                              ",T1.[forcliloc]" +
                              ",T1.[totimp]" +
                              ",T1.[totliq]" +
                              ",T1.[total]" +
                              ",T1.[docsituacao]" +
                              ",T1.[docsitdt]" +
                              ",T1.[docsitmot]" +
                              ",T1.[docsituser]" +
                              ",T1.[hashstring]" +
                              ",T1.[hash]" +
                              ",T1.[hashcontrol]" +
                              ",T1.[tipo]" +
                              ",T1.[docori]" +
                              ",T1.[docref]" +
                              ",T1.[docrefob]" +
                              ",T1.[util]" +
                              ",T2.[classe]" +
                              ",T2.[ntc]" +
                              ",T5.[abrev] AS Moeda " +
                            "FROM [" + GlobalHelper.ano(_DataFrom, 2) + "doccab] T1 " +
                            "LEFT JOIN [documentos] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " AND T2.[documento]=T1.[documento]) " +
                            "LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" +
                            "LEFT JOIN [moedas] T5 ON (T5.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " AND T5.[moeda]=T1.[moeda])" +
                            _whereString + " AND T1.[tipo] IN ('S','T','E') AND T3.[sdoctype]=" + GlobalHelper.plicas("MG") + " ORDER BY T1.[documento],T1.[serie],T1.[numero]";

            List<SourceDocumentsMovementOfGoodsStockMovement> stockMovementsAT = new List<SourceDocumentsMovementOfGoodsStockMovement>();

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // No detail rows despite a non-zero line count sets an empty array and
                        // returns; the message text is the same as the one for commercial
                        // documents.
                        if (!dr.HasRows)
                        {
                            setLog("Não foram detectados Documentos Comerciais. Contacte o suporte tecnico.", false);

                            myAF_.SourceDocuments.MovementOfGoods.StockMovement = stockMovementsAT.ToArray();

                            return;
                        }

                        claAT_Hash _myAT = new claAT_Hash();

                        while (dr.Read())
                        {
                            SourceDocumentsMovementOfGoodsStockMovement stockMovementAT = new SourceDocumentsMovementOfGoodsStockMovement();

                            // The code is trimmed before joining here: code "GR  " with series B
                            // and number 7 gives "GR B/7".
                            stockMovementAT.DocumentNumber = GlobalHelper.toString(dr["documento"]).TrimEnd() + " " + GlobalHelper.toString(dr["serie"]) + "/" + GlobalHelper.toString(dr["numero"]);

                            stockMovementAT.DocumentStatus = new SourceDocumentsMovementOfGoodsStockMovementDocumentStatus()
                            {
                                MovementStatus = GlobalHelper.toEnum<MovementStatus>(dr["docsituacao"], MovementStatus.N)
                            };

                            // Status handling matches the sales invoices: non-N statuses read the
                            // docsit columns, N uses the document date and creating user.
                            if (stockMovementAT.DocumentStatus.MovementStatus != MovementStatus.N)
                            {
                                stockMovementAT.DocumentStatus.MovementStatusDate = GlobalHelper.toDateTime(dr["docsitdt"]);
                                stockMovementAT.DocumentStatus.Reason = GlobalHelper.toString(dr["docsitmot"], 50);
                                stockMovementAT.DocumentStatus.SourceID = GlobalHelper.toString(dr["docsituser"], 30);
                            }
                            else
                            {
                                stockMovementAT.DocumentStatus.MovementStatusDate = GlobalHelper.toDateTime(dr["data"]);
                                stockMovementAT.DocumentStatus.SourceID = GlobalHelper.toString(dr["util"], 30);
                            }

                            stockMovementAT.DocumentStatus.SourceBilling = GlobalHelper.toEnum<SAFTPTSourceBilling>(dr["docori"], SAFTPTSourceBilling.P);

                            stockMovementAT.Hash = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["hash"]), "0");
                            stockMovementAT.HashControl = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["hashcontrol"]), "0");

                            // A hash failure is logged and rethrown, ending the export as in
                            // SdSalesInvoices.
                            try
                            {
                                _myAT.ValidaHash(GlobalHelper.toDateTime(dr["data"]),
                                                 GlobalHelper.toString(dr["documento"]),
                                                 GlobalHelper.toString(dr["serie"]),
                                                 GlobalHelper.toInt(dr["numero"]),
                                                 GlobalHelper.toDecimal(dr["total"]),
                                                 stockMovementAT.Hash,
                                                 GlobalHelper.toString(dr["hashstring"]));
                            }
                            catch (Exception ex)
                            {
                                setLog(ex.Message, true);
                                throw;
                            }

                            stockMovementAT.Period = ((DateTime)dr["data"]).Month.ToString();
                            stockMovementAT.MovementDate = (DateTime)dr["data"];
                            stockMovementAT.MovementType = GlobalHelper.toEnum<MovementType>(dr["classe"], MovementType.GR);
                            stockMovementAT.SystemEntryDate = GlobalHelper.toDateTime(dr["data"]);

                            // tipo S or T makes Item a CustomerID and E a SupplierID; any other
                            // value throws and ends the export, though the query already limits
                            // tipo to those three.
                            if (GlobalHelper.toString(dr["tipo"]) == "S" || GlobalHelper.toString(dr["tipo"]) == "T")
                            {
                                stockMovementAT.ItemElementName = ItemChoiceType6.CustomerID;
                            }
                            else if (GlobalHelper.toString(dr["tipo"]) == "E")
                            {
                                stockMovementAT.ItemElementName = ItemChoiceType6.SupplierID;
                            }
                            else
                            {
                                throw new Exception("Tipo de documento inválido para SAFT.");
                            }

                            // A blank tax number becomes the final-consumer number before
                            // normalization, so every movement references an entity.
                            stockMovementAT.Item = NIFHelper.NifPaisNumero(GlobalHelper.whenEmpty(GlobalHelper.toString(dr["forclinipc"], 30), "PT999999990"), "PT");
                            stockMovementAT.SourceID = GlobalHelper.toString(dr["util"], 30);

                            if (!string.IsNullOrWhiteSpace(GlobalHelper.toString(dr["dcargarua"]).TrimEnd() + GlobalHelper.toString(dr["dcargaporta"]).TrimEnd()))
                            {
                                stockMovementAT.ShipTo = new ShippingPointStructure()
                                {
                                    DeliveryDate = GlobalHelper.toDateTime(dr["dtdescarga"]),
                                    Address = new AddressStructure()
                                    {
                                        AddressDetail = GlobalHelper.toString(dr["dcargarua"]).TrimEnd() + " " + GlobalHelper.toString(dr["dcargaporta"]).TrimEnd(),
                                        City = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["ldescarga"]), "Desconhecido"),
                                        PostalCode = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["dcargacodp"]), "Desconhecido"),
                                        Country = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["dcargapais"], 2), "PT")
                                    }
                                };
                            }

                            if (!string.IsNullOrWhiteSpace(GlobalHelper.toString(dr["cargarua"]).TrimEnd() + GlobalHelper.toString(dr["cargaporta"]).TrimEnd()))
                            {
                                stockMovementAT.ShipFrom = new ShippingPointStructure()
                                {
                                    DeliveryDate = GlobalHelper.toDateTime(dr["dtcarga"]),
                                    Address = new AddressStructure()
                                    {
                                        AddressDetail = GlobalHelper.toString(dr["cargarua"]).TrimEnd() + " " + GlobalHelper.toString(dr["cargaporta"]).TrimEnd(),
                                        City = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["lcarga"]), "Desconhecido"),
                                        PostalCode = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["cargacodp"]), "Desconhecido"),
                                        Country = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["cargapais"], 2), "PT")
                                    }
                                };
                            }

                            stockMovementAT.MovementStartTime = GlobalHelper.toDateTime(dr["dtcarga"]);

                            #region Invoice Line

                            // The arguments are id then date, the reverse of SdSalesInvoicesLines.
                            stockMovementAT.Line = SdMovementofGoodsLines((int)dr["id"], (DateTime)dr["data"]);

                            #endregion

                            stockMovementAT.DocumentTotals = new SourceDocumentsMovementOfGoodsStockMovementDocumentTotals()
                            {
                                TaxPayable = (decimal)dr["totimp"],
                                NetTotal = (decimal)dr["totliq"],
                                GrossTotal = (decimal)dr["total"]
                            };

                            // Currency handling matches the sales invoices.
                            if (GlobalHelper.toString(dr["moeda"]) != myAF_.Header.CurrencyCode.ToString())
                            {
                                stockMovementAT.DocumentTotals.Currency = new Currency()
                                {
                                    CurrencyCode = GlobalHelper.toString(dr["moeda"]),
                                    CurrencyAmount = (decimal)dr["total"]
                                };
                            }

                            stockMovementsAT.Add(stockMovementAT);

                            docInSaftFile(stockMovementAT.MovementDate, GlobalHelper.toInt(dr["id"]), UnideID);
                        }
                    }
                }
            }

            myAF_.SourceDocuments.MovementOfGoods.StockMovement = stockMovementsAT.ToArray();
        }

        /// <summary>
        /// Reads a movement's lines with the same cliva pairing and skip rules as the invoice
        /// lines. No rows logs an error naming the document id and returns an empty array. The side
        /// is chosen per line from the sign of the net value, and the amount itself goes through
        /// GlobalHelper.positive. Tax here is always a percentage taken from the line's ivatx.
        /// </summary>
        SourceDocumentsMovementOfGoodsStockMovementLine[] SdMovementofGoodsLines(int docId, DateTime docData)
        {
            List<SourceDocumentsMovementOfGoodsStockMovementLine> StockLinesAT = new List<SourceDocumentsMovementOfGoodsStockMovementLine>();

            string sqlstr = "SELECT T1.[docid],T1.[linha],T1.[artigo],T1.[desig1],T1.[unimed],T1.[liquido],T1.[ivatx],T1.[quant],T1.[preco],T1.[linhatipo], " +
                            "(T1.[descclval]+T1.[desc1val]+T1.[desc2val]+T1.[desc3val]+T1.[descvalor]+T1.[descfval]) AS TotLinDesc,T1.[docrefid],ISNULL(T1.[docrefdt],GETDATE()) AS DocRefDt,T1.[docref],T1.[docrefn],T1.[docrefrazao],T2.[tipoimposto],T2.[taxapais],T2.[taxacode],T2.[taxavalor],T2.[taxaimotivo],T2.[taxanome] " +
                            "FROM [" + GlobalHelper.ano(_DataFrom, 2) + "doclin] T1 LEFT JOIN [cliva] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " AND LEFT(T1.[cliva],2)=T2.[artigo] AND RIGHT(T1.[cliva],2)=T2.[forcli])  " +
                            "WHERE T1.[docid]=" + docId + " ORDER BY T1.[linha]";

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (!dr.HasRows)
                        {
                            setLog("ERRO nas linhas do documento com o ID: " + docId + ". Contacte o suporte tecnico.", true);

                            return StockLinesAT.ToArray();
                        }

                        while (dr.Read())
                        {
                            if (GlobalHelper.left(GlobalHelper.toString(dr["artigo"]), 1, 0) == "*" || GlobalHelper.toString(dr["linhatipo"]) == "C")
                            {
                                continue;
                            }

                            SourceDocumentsMovementOfGoodsStockMovementLine sourceDocumentsMovementOfGoodsStockMovementLine = new SourceDocumentsMovementOfGoodsStockMovementLine()
                            {
                                LineNumber = GlobalHelper.toString(dr["linha"]),
                                ProductCode = GlobalHelper.toString(dr["artigo"]),
                                ProductDescription = GlobalHelper.toString(dr["desig1"], 200),
                                Quantity = GlobalHelper.positive(GlobalHelper.toDecimal(dr["quant"])),
                                UnitOfMeasure = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["unimed"], 20), "Unidade")
                            };

                            // Same zero-quantity guard as invoice lines: net 30 over quantity 4
                            // gives 7.5, and quantity 0 gives 0.
                            sourceDocumentsMovementOfGoodsStockMovementLine.UnitPrice = sourceDocumentsMovementOfGoodsStockMovementLine.Quantity == 0 ? 0 : GlobalHelper.positive(GlobalHelper.toDecimal(dr["liquido"])) / sourceDocumentsMovementOfGoodsStockMovementLine.Quantity;

                            // Description uses size 60 while ProductDescription uses 200.
                            sourceDocumentsMovementOfGoodsStockMovementLine.Description = GlobalHelper.toString(dr["desig1"], 60);
                            // A negative liquido gives DebitAmount, zero or positive gives
                            // CreditAmount; e.g. -12 becomes DebitAmount 12 after
                            // GlobalHelper.positive.
                            sourceDocumentsMovementOfGoodsStockMovementLine.ItemElementName = GlobalHelper.toDecimal(dr["liquido"]) < 0 ? ItemChoiceType7.DebitAmount : ItemChoiceType7.CreditAmount;
                            sourceDocumentsMovementOfGoodsStockMovementLine.Item = GlobalHelper.positive(GlobalHelper.toDecimal(dr["liquido"]));

                            sourceDocumentsMovementOfGoodsStockMovementLine.Tax = new MovementTax()
                            {
                                TaxType = GlobalHelper.toEnum<SAFTPTMovementTaxType>(dr["tipoimposto"], SAFTPTMovementTaxType.IVA),
                                TaxCountryRegion = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["taxapais"]), "PT"),
                                TaxCode = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["taxacode"]), "ISE"),
                                TaxPercentage = GlobalHelper.toDecimal(dr["ivatx"])
                            };

                            // An exemption reason is added only when the line's percentage is
                            // zero.
                            if (sourceDocumentsMovementOfGoodsStockMovementLine.Tax.TaxPercentage == 0)
                            {
                                sourceDocumentsMovementOfGoodsStockMovementLine.TaxExemptionReason = GlobalHelper.toString(dr["taxaimotivo"], 60);
                            }

                            StockLinesAT.Add(sourceDocumentsMovementOfGoodsStockMovementLine);
                        }
                    }
                }
            }

            return StockLinesAT.ToArray();
        }

        #endregion

        #region - Conferênce

        /// <summary>
        /// Builds the WorkingDocuments section for sdoctype WD documents of tipo S, T or E, with
        /// count and totals from the same aggregate helpers as sales invoices. Unlike the other
        /// builders there is no empty-reader branch, so no rows leaves an empty array. Status date,
        /// reason and user always come from the docsit columns, whatever the status.
        /// </summary>
        void SdWorkingDocuments(AuditFile myAF_)
        {
            myAF_.SourceDocuments.WorkingDocuments = new SourceDocumentsWorkingDocuments();

            myAF_.SourceDocuments.WorkingDocuments.NumberOfEntries = documentsNumber("WD").ToString();
            myAF_.SourceDocuments.WorkingDocuments.TotalDebit = documentsAmount("WD")[0];
            myAF_.SourceDocuments.WorkingDocuments.TotalCredit = documentsAmount("WD")[1];

            setLog("O presente ficheiro SAFT-PT contém " + myAF_.SourceDocuments.WorkingDocuments.NumberOfEntries + " Documentos de Conferencia.", false);

            documentsAmountGroupByDocument("WD");

            setLog($"\tTotais - DÉBITO: {myAF_.SourceDocuments.WorkingDocuments.TotalDebit}, CRÉDITO: {myAF_.SourceDocuments.WorkingDocuments.TotalCredit}", false);

            // Zero entries returns early and leaves WorkDocument null.
            if (GlobalHelper.toDecimal(myAF_.SourceDocuments.WorkingDocuments.NumberOfEntries) <= 0)
            {
                return;
            }

            string sqlstr = "SELECT " +
                                "T1.[id]" +
                              ",T1.[documento]" +
                              ",T1.[numero]" +
                              ",T1.[serie]" +
                              ",T1.[data]" +
                              ",T1.[desig]" +
                              ",T1.[abrev]" +
                              ",T1.[dtcarga]" +
                              ",T1.[cargarua]" +
                              ",T1.[cargaporta]" +
                              ",T1.[cargacodp]" +
                              ",T1.[lcarga]" +
                              ",T1.[cargapais]" +
                              ",T1.[dtdescarga]" +
                              ",T1.[dcargarua]" +
                              ",T1.[dcargaporta]" +
                              ",T1.[dcargacodp]" +
                              ",T1.[ldescarga]" +
                              ",T1.[dcargapais]" +
                              ",T1.[forcli]" +
                              ",T1.[forclinipc]" +
                              ",T1.[forclinome]" +
                              ",T1.[forclimor1]" +
                              ",T1.[forclimor2]" +
                              ",T1.[forclipost]" +
                              ",T1.[forcliloc]" +
                              ",T1.[totimp]" +
                              ",T1.[totliq]" +
                              ",T1.[total]" +
                              ",T1.[docsituacao]" +
                              ",T1.[docsitdt]" +
                              ",T1.[docsitmot]" +
                              ",T1.[docsituser]" +
                              ",T1.[hashstring]" +
                              ",T1.[hash]" +
                              ",T1.[hashcontrol]" +
                              ",T1.[tipo]" +
                              ",T1.[docori]" +
                              ",T1.[docref]" +
                              ",T1.[docrefob]" +
                              ",T1.[util]" +
                              ",T2.[classe]" +
                              ",T2.[ntc]" +
                              ",T5.[abrev] AS Moeda " +
                            "FROM [" + GlobalHelper.ano(_DataFrom, 2) + "doccab] T1 " +
                            "LEFT JOIN [documentos] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " AND T2.[documento]=T1.[documento]) " +
                            "LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" +
                            "LEFT JOIN [moedas] T5 ON (T5.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " AND T5.[moeda]=T1.[moeda])" +
                            _whereString + " AND T1.[tipo] IN ('S','T','E') AND T3.[sdoctype]=" + GlobalHelper.plicas("WD") + " ORDER BY T1.[documento],T1.[serie],T1.[numero]";

            List<SourceDocumentsWorkingDocumentsWorkDocument> workDocumentsAT = new List<SourceDocumentsWorkingDocumentsWorkDocument>();

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        claAT_Hash _myAT = new claAT_Hash();

                        while (dr.Read())
                        {
                            SourceDocumentsWorkingDocumentsWorkDocument workDocumentAT = new SourceDocumentsWorkingDocumentsWorkDocument();

                            // Both code and series are trimmed: code "OR " and series "A " with
                            // number 3 give "OR A/3".
                            workDocumentAT.DocumentNumber = GlobalHelper.toString(dr["documento"]).TrimEnd() + " " + GlobalHelper.toString(dr["serie"]).TrimEnd() + "/" + GlobalHelper.toString(dr["numero"]);

                            workDocumentAT.DocumentStatus = new SourceDocumentsWorkingDocumentsWorkDocumentDocumentStatus()
                            {
                                WorkStatus = GlobalHelper.toEnum<WorkStatus>(dr["docsituacao"], WorkStatus.N),
                                WorkStatusDate = GlobalHelper.toDateTime(dr["docsitdt"]),
                                Reason = GlobalHelper.toString(dr["docsitmot"], 50),
                                SourceID = GlobalHelper.toString(dr["docsituser"], 30)
                            };

                            workDocumentAT.DocumentStatus.SourceBilling = GlobalHelper.toEnum<SAFTPTSourceBilling>(dr["docori"], SAFTPTSourceBilling.P);

                            workDocumentAT.Hash = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["hash"]), "0");
                            workDocumentAT.HashControl = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["hashcontrol"]), "0");

                            try
                            {
                                // Same hash check as the other builders; a failure is logged and
                                // rethrown.
                                _myAT.ValidaHash(GlobalHelper.toDateTime(dr["data"]),
                                                  GlobalHelper.toString(dr["documento"]),
                                                  GlobalHelper.toString(dr["serie"]),
                                                  GlobalHelper.toInt(dr["numero"]),
                                                  GlobalHelper.toDecimal(dr["total"]),
                                                  workDocumentAT.Hash,
                                                  GlobalHelper.toString(dr["hashstring"]));
                            }
                            catch (Exception ex)
                            {
                                setLog(ex.Message, true);

                                throw;
                            }

                            workDocumentAT.Period = ((DateTime)dr["data"]).Month.ToString();
                            workDocumentAT.WorkDate = (DateTime)dr["data"];
                            workDocumentAT.WorkType = GlobalHelper.toEnum<WorkType>(dr["classe"], WorkType.DC);
                            workDocumentAT.SourceID = GlobalHelper.toString(dr["util"], 30);
                            workDocumentAT.SystemEntryDate = GlobalHelper.toDateTime(dr["data"]);

                            // A blank tax number goes to the normalizer as is, without the
                            // final-consumer fallback used for movements.
                            workDocumentAT.CustomerID = NIFHelper.NifPaisNumero(GlobalHelper.toString(dr["forclinipc"]), "PT");

                            #region Work Line

                            workDocumentAT.Line = SdWorkingDocumentsLines((int)dr["id"], (DateTime)dr["data"]);

                            #endregion
                            workDocumentAT.DocumentTotals = new SourceDocumentsWorkingDocumentsWorkDocumentDocumentTotals()
                            {
                                TaxPayable = (decimal)dr["totimp"],
                                NetTotal = (decimal)dr["totliq"],
                                GrossTotal = (decimal)dr["total"]
                            };

                            if (GlobalHelper.toString(dr["moeda"]) != myAF_.Header.CurrencyCode.ToString())
                            {
                                workDocumentAT.DocumentTotals.Currency = new Currency()
                                {
                                    CurrencyCode = GlobalHelper.toString(dr["moeda"]),
                                    CurrencyAmount = (decimal)dr["total"]
                                };
                            }

                            workDocumentsAT.Add(workDocumentAT);

                            // The id is cast directly here instead of going through
                            // GlobalHelper.toInt.
                            docInSaftFile(workDocumentAT.WorkDate, (int)dr["id"], UnideID);
                        }
                    }
                }
            }

            myAF_.SourceDocuments.WorkingDocuments.WorkDocument = workDocumentsAT.ToArray();
        }

        /// <summary>
        /// Uses the same query and skip rules as the movement lines, but quantity, price and amount
        /// keep their raw signed values through direct casts, so NULL quant or liquido throws. Tax
        /// follows the invoice-line rule: IVA uses the line's ivatx percentage and other types use
        /// cliva's taxavalor. No rows logs a non-error message and returns an empty array.
        /// </summary>
        SourceDocumentsWorkingDocumentsWorkDocumentLine[] SdWorkingDocumentsLines(int docId, DateTime docData)
        {
            List<SourceDocumentsWorkingDocumentsWorkDocumentLine> WorkLinesAT = new List<SourceDocumentsWorkingDocumentsWorkDocumentLine>();

            string sqlstr = "SELECT T1.[docid],T1.[linha],T1.[artigo],T1.[desig1],T1.[unimed],T1.[liquido],T1.[ivatx],T1.[quant],T1.[preco],T1.[linhatipo], " +
                               "(T1.[descclval]+T1.[desc1val]+T1.[desc2val]+T1.[desc3val]+T1.[descvalor]+T1.[descfval]) AS TotLinDesc,T1.[docrefid],ISNULL(T1.[docrefdt],GETDATE()) AS DocRefDt,T1.[docref],T1.[docrefn],T1.[docrefrazao], " +
                               "T2.[tipoimposto],T2.[taxapais],T2.[taxacode],T2.[taxavalor],T2.[taxaimotivo],T2.[taxanome] " +
                            "FROM [" + GlobalHelper.ano(_DataFrom, 2) + "doclin] T1 LEFT JOIN [cliva] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " AND LEFT(T1.[cliva],2)=T2.[artigo] AND RIGHT(T1.[cliva],2)=T2.[forcli])  " +
                            "WHERE T1.[docid]=" + docId + " ORDER BY T1.[linha]";

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (!dr.HasRows)
                        {
                            setLog("ERRO nas linhas do documento com o ID: " + docId + ". Contacte o suporte tecnico.", false);

                            return WorkLinesAT.ToArray();
                        }

                        while (dr.Read())
                        {
                            if (GlobalHelper.left(GlobalHelper.toString(dr["artigo"]), 1, 0) == "*" || GlobalHelper.toString(dr["linhatipo"]) == "C")
                            {
                                continue;
                            }

                            SourceDocumentsWorkingDocumentsWorkDocumentLine WorkLineAT = new SourceDocumentsWorkingDocumentsWorkDocumentLine();

                            WorkLineAT.LineNumber = GlobalHelper.toString(dr["linha"]);
                            WorkLineAT.ProductCode = GlobalHelper.toString(dr["artigo"]);
                            WorkLineAT.ProductDescription = GlobalHelper.toString(dr["desig1"], 200);
                            WorkLineAT.Quantity = (decimal)dr["quant"];
                            WorkLineAT.UnitOfMeasure = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["unimed"], 20), "Unidade");
                            // With signed values, liquido -20 and quant 2 give unit price -10.
                            WorkLineAT.UnitPrice = WorkLineAT.Quantity == 0 ? 0 : (decimal)dr["liquido"] / WorkLineAT.Quantity;
                            WorkLineAT.TaxPointDate = docData;
                            WorkLineAT.Description = GlobalHelper.toString(dr["desig1"], 60);
                            // A negative net value gives DebitAmount and the amount keeps its
                            // sign, e.g. -20 stays -20.
                            WorkLineAT.ItemElementName = (decimal)dr["liquido"] < 0 ? ItemChoiceType8.DebitAmount : ItemChoiceType8.CreditAmount;
                            WorkLineAT.Item = (decimal)dr["liquido"];

                            WorkLineAT.Tax = new Tax()
                            {
                                TaxType = GlobalHelper.toEnum<TaxType>(dr["tipoimposto"], TaxType.IVA),
                                TaxCountryRegion = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["taxapais"]), "PT"),
                                TaxCode = GlobalHelper.whenEmpty(GlobalHelper.toString(dr["taxacode"]), "ISE")
                            };

                            if (WorkLineAT.Tax.TaxType == TaxType.IVA)
                            {
                                WorkLineAT.Tax.ItemElementName = ItemChoiceType1.TaxPercentage;
                                WorkLineAT.Tax.Item = (decimal)dr["ivatx"];
                            }
                            else
                            {
                                WorkLineAT.Tax.ItemElementName = ItemChoiceType1.TaxAmount;
                                // A direct cast: a line with a non-IVA type and NULL taxavalor
                                // throws.
                                WorkLineAT.Tax.Item = (decimal)dr["taxavalor"];
                            }

                            // An exemption reason is written only when the chosen rate or amount
                            // is zero.
                            if (WorkLineAT.Tax.Item == 0)
                            {
                                WorkLineAT.TaxExemptionReason = GlobalHelper.toString(dr["taxaimotivo"], 60);
                            }

                            WorkLinesAT.Add(WorkLineAT);
                        }
                    }
                }
            }

            return WorkLinesAT.ToArray();
        }

        #endregion

        #region - Payment

        /// <summary>
        /// Builds the Payments section from ccmov customer movements (origem C, movtipo M, tipo 2,
        /// radical starting with C) whose document class maps to sdoctype PD. An aggregate query
        /// gives the count and the debit and credit totals, rounded to two places. With a zero
        /// count the section is returned holding only those figures. Otherwise each movement
        /// becomes one Payment, built from a second query plus per-payment queries for payment
        /// methods and lines.
        /// </summary>
        SourceDocumentsPayments SdPaymentDocuments()
        {
            SourceDocumentsPayments docsSAF_ = new SourceDocumentsPayments();

            // dbcr D adds to debit and any other value to credit. COUNT with ISNULL-wrapped SUMs
            // always yields one row, so empty periods give 0 totals rather than NULL.
            string sqlstr = "SELECT COUNT(*) AS NumDocumentos,ISNULL( SUM( CASE T1.[dbcr] WHEN 'D' THEN T1.[valor] ELSE 0 END ), 0) DbTotal,ISNULL( SUM( CASE T1.[dbcr] WHEN 'D' THEN 0 ELSE T1.[valor] END ), 0) CrTotal " +
                            "FROM [" + GlobalHelper.ano(_DataFrom, 2) + "ccmov] T1 " +
                            "LEFT JOIN [documentos] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " AND T2.[documento]=T1.[doccod]) " +
                            "LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" +
                            _whereString + " AND T1.[origem]='C' AND T1.[movtipo]='M' AND T1.[tipo]=2 AND T3.[sdoctype]=" + GlobalHelper.plicas("PD") + " " +
                            "AND LEFT(T1.[radical],1)='C' AND T3.[sdoctype]=" + GlobalHelper.plicas("PD");

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (!dr.HasRows)
                        {
                            return null;
                        }

                        // Only the single aggregate row is read.
                        dr.Read();

                        docsSAF_.NumberOfEntries = dr["NumDocumentos"].ToString();
                        docsSAF_.TotalDebit = GlobalHelper.round(GlobalHelper.toDecimal(dr["DbTotal"]), 2);
                        docsSAF_.TotalCredit = GlobalHelper.round(GlobalHelper.toDecimal(dr["CrTotal"]), 2);
                    }
                }
            }

            setLog("O presente ficheiro SAFT-PT contém " + docsSAF_.NumberOfEntries + " Documentos de Pagamento.", false);

            setLog($"\tTotais - DÉBITO: {docsSAF_.TotalDebit}, CRÉDITO: {docsSAF_.TotalCredit}", false);

            if (GlobalHelper.toDecimal(docsSAF_.NumberOfEntries) <= 0)
            {
                return docsSAF_;
            }

            // DocRefNo comes from the database function izUDF_DocIdFull applied to code, series
            // and number. The tax number comes from the first clientes row for the movement's
            // entity.
            sqlstr = "SELECT " +
                        "T1.[movimento] AS id" +
                        ", [dbo].[izUDF_DocIdFull]([doccod], [docserie], [docnum]) AS DocRefNo" +
                        ", T1.[data]" +
                        ", T1.[situser] AS [user]" +
                        ", T1.[situacao]" +
                        ", T1.[sitdt]" +
                        ", T1.[sitmot]" +
                        ", T1.[situser]" +
                        ", T1.[valor]" +
                        ", (SELECT TOP 1 [contrib] FROM [clientes] WHERE [cliente]=T1.[entidade]) AS Contrib " +
                    "FROM [" + GlobalHelper.ano(_DataFrom, 2) + "ccmov] T1 " +
                    "LEFT JOIN [documentos] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(_DataFrom, 2)) + " AND T2.[documento]=T1.[doccod]) " +
                    "LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" +
                    _whereString + " AND T1.[origem]='C' AND T1.[movtipo]='M' AND T1.[tipo]=2 AND LEFT(T1.[radical],1)='C' AND T3.[sdoctype]=" + GlobalHelper.plicas("PD") + " ORDER BY T1.[doccod],T1.[docserie],T1.[docnum]";

            List<SourceDocumentsPaymentsPayment> paymentsAT = new List<SourceDocumentsPaymentsPayment>();

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // Every payment has type RG and source P and carries no tax. The
                            // movement value serves as both net and gross total, and the
                            // settlement block is created empty.
                            SourceDocumentsPaymentsPayment paymentAT = new SourceDocumentsPaymentsPayment()
                            {
                                PaymentRefNo = GlobalHelper.toString(dr["DocRefNo"]),
                                Period = GlobalHelper.mes(GlobalHelper.toDateTime(dr["data"]), 2),
                                TransactionDate = GlobalHelper.toDateTime(dr["data"]),
                                PaymentType = SAFTPTPaymentType.RG,
                                DocumentStatus = new SourceDocumentsPaymentsPaymentDocumentStatus()
                                {
                                    PaymentStatus = GlobalHelper.toEnum<PaymentStatus>(dr["situacao"], PaymentStatus.N),
                                    PaymentStatusDate = GlobalHelper.toDateTime(dr["sitdt"]),
                                    Reason = GlobalHelper.toString(dr["sitmot"], 50),
                                    SourceID = GlobalHelper.toString(dr["situser"], 30),
                                    SourcePayment = SAFTPTSourcePayment.P
                                },
                                PaymentMethod = getDocumentPayments("PD", GlobalHelper.toDateTime(dr["data"]), GlobalHelper.toInt(dr["id"])),
                                SourceID = GlobalHelper.toString(dr["user"]),
                                SystemEntryDate = GlobalHelper.toDateTime(dr["data"]),
                                CustomerID = NIFHelper.NifPaisNumero(GlobalHelper.toString(dr["Contrib"], 30), "PT"),
                                Line = SdPaymentLines(GlobalHelper.toDateTime(dr["data"]), GlobalHelper.toInt(dr["id"])),
                                DocumentTotals = new SourceDocumentsPaymentsPaymentDocumentTotals()
                                {
                                    TaxPayable = 0,
                                    NetTotal = GlobalHelper.toDecimal(dr["valor"]),
                                    GrossTotal = GlobalHelper.toDecimal(dr["valor"]),
                                    Settlement = new SourceDocumentsPaymentsPaymentDocumentTotalsSettlement()
                                }
                            };

                            paymentsAT.Add(paymentAT);
                        }
                    }
                }
            }

            docsSAF_.Payment = paymentsAT.ToArray();

            return docsSAF_;
        }

        /// <summary>
        /// Lists the movements settled by one payment: ccmov rows whose liqmov equals the payment's
        /// movement id, joined with ccliq for settled value and discount. ROW_NUMBER orders by
        /// liqmov then date descending, while rows are returned by date ascending, so among rows
        /// with equal liqmov the earliest is read first yet numbered last; three settled documents
        /// come out numbered 3, 2, 1. dbcr C gives DebitAmount, any other value CreditAmount.
        /// </summary>
        SourceDocumentsPaymentsPaymentLine[] SdPaymentLines(DateTime docData, int docId)
        {
            string sqlstr = "SELECT " +
                            "ROW_NUMBER() OVER(ORDER BY T2.[liqmov], T1.[data] DESC) AS Linha,[dbo].[izUDF_DocIdFull]([doccod],[docserie],[docnum]) AS DocRefNo" +
                            ",T1.[data],T1.[dbcr],T2.[liqvalor], T2.[desconto] AS LiqDesconto " +
                            "FROM [" + GlobalHelper.ano(_DataFrom, 2) + "ccmov] T1 " +
                            "LEFT JOIN [" + GlobalHelper.ano(_DataFrom, 2) + "ccliq] T2 ON(T1.[movimento]= T2.[movimento]) " +
                            "WHERE T1.[liqmov]=" + docId +
                            " ORDER BY T2.[liqmov], T1.[data]";

            List<SourceDocumentsPaymentsPaymentLine> PaymLinesAT = new List<SourceDocumentsPaymentsPaymentLine>();

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            SourceDocumentsPaymentsPaymentLine paymLineAT = new SourceDocumentsPaymentsPaymentLine()
                            {
                                LineNumber = GlobalHelper.toString(dr["Linha"]),
                                SourceDocumentID = SdPaymentLineSourceId(GlobalHelper.toDateTime(dr["data"]), GlobalHelper.toString(dr["DocRefNo"])),
                                SettlementAmount = GlobalHelper.toDecimal(dr["LiqDesconto"]),
                                ItemElementName = GlobalHelper.toString(dr["dbcr"]) == "C" ? ItemChoiceType9.DebitAmount : ItemChoiceType9.CreditAmount,
                                Item = GlobalHelper.toDecimal(dr["liqvalor"])
                            };

                            PaymLinesAT.Add(paymLineAT);
                        }
                    }
                }
            }

            return PaymLinesAT.ToArray();
        }

        /// <summary>
        /// Wraps one settled document reference and its date in a single-element array, the shape
        /// SourceDocumentID takes in the serialized type.
        /// </summary>
        SourceDocumentsPaymentsPaymentLineSourceDocumentID[] SdPaymentLineSourceId(DateTime docdata_, string docidstring_)
        {
            List<SourceDocumentsPaymentsPaymentLineSourceDocumentID> PaymLineSourceDocIDs = new List<SourceDocumentsPaymentsPaymentLineSourceDocumentID>();

            SourceDocumentsPaymentsPaymentLineSourceDocumentID PaymLineSourceDocID = new SourceDocumentsPaymentsPaymentLineSourceDocumentID();

            PaymLineSourceDocID.OriginatingON = docidstring_;
            PaymLineSourceDocID.InvoiceDate = docdata_;

            PaymLineSourceDocIDs.Add(PaymLineSourceDocID);

            return PaymLineSourceDocIDs.ToArray();
        }

        #endregion


        /// <summary>
        /// Loads payment methods from the docmpag table chosen by the document date. Payment
        /// documents (PD) are matched on ccid, everything else on docid. Zero-value rows are
        /// skipped, and the mechanism comes from meiospagamento.tipo with NU as fallback when it
        /// cannot be parsed.
        /// </summary>
        PaymentMethod[] getDocumentPayments(string sdtype_, DateTime docdata_, int docid_)
        {
            string sqlstr = "SELECT T1.[valor], T1.[data],(SELECT [tipo] FROM [meiospagamento] WHERE [pagamento]=T1.[meio]) AS Tipo FROM [" + GlobalHelper.ano(docdata_, 2) + "docmpag] T1";

            if (sdtype_ == "PD")
            {
                sqlstr = sqlstr + " WHERE T1.[ccid]=" + docid_;
            }
            else
            {
                sqlstr = sqlstr + " WHERE T1.[docid]=" + docid_;
            }

            List<PaymentMethod> PaymentMethodDocumentsAT = new List<PaymentMethod>();

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            if (GlobalHelper.toDecimal(dr["valor"]) == 0)
                            {
                                continue;
                            }

                            PaymentMethod PaymentMethodAT = new PaymentMethod()
                            {
                                PaymentMechanism = GlobalHelper.toEnum<PaymentMechanism>(dr["Tipo"], PaymentMechanism.NU),
                                PaymentAmount = GlobalHelper.toDecimal(dr["valor"]),
                                PaymentDate = GlobalHelper.toDateTime(dr["data"])
                            };

                            PaymentMethodDocumentsAT.Add(PaymentMethodAT);
                        }
                    }
                }
            }

            return PaymentMethodDocumentsAT.ToArray();
        }

        #endregion

        #endregion

        #region MAIN

        /// <summary>
        /// Entry point. When checkSaft finds no documents it returns silently, with no log line,
        /// run record or file. Otherwise it registers the run to get UnideID, logs the start, sets
        /// _whereString and calls Start. checkSaft builds its own clause because _whereString is
        /// still unset at that point, and the run id must exist before any document is recorded.
        /// </summary>
        public void Criar(bool? autofaturacao_)
        {
            if (!checkSaft())
            {
                return;
            }

            UnideID = getUniqueID();

            setLog("A Iniciar *** SAFT-PT_1.03_01 (" + UnideID + ") ***", false);

            setLog("A gerar ficheiro " + Ficheiro, false);

            // From here on, changes to DataFrom or DataTo no longer affect the queries, which all
            // reuse this string.
            _whereString = getWhere();

            Start(autofaturacao_);
        }

        /// <summary>
        /// Assembles and writes the file in the order header, master files, source documents,
        /// serialization; Header must come first because the source-document builders read its
        /// currency. Any exception adds one to HasErrors and is rethrown to the caller. A true
        /// autofaturacao_ throws NotSupportedException only after the XML has been written.
        /// Otherwise the final log line depends on whether setLog recorded errors, such as invalid
        /// tax numbers.
        /// </summary>
        void Start(bool? autofaturacao_)
        {
            try
            {
                AuditFile AuditFileAT = new AuditFile();

                Header(AuditFileAT);

                MasterFiles(AuditFileAT);

                SourceDocuments(AuditFileAT);

                serializeToXml(AuditFileAT);

                if (autofaturacao_ != null && (bool)autofaturacao_)
                {
                    throw new NotSupportedException();
                }
            }
            catch (Exception)
            {
                _HasErrors++;

                throw;
            }

            setLog(_HasErrors > 0 ? "Ficheiro XML gerado com ERROS" : "Ficheiro XML gerado com SUCESSO!", false);
        }

        /// <summary>
        /// Counts sales and purchase documents (tipo S, T or E) in the period using a fresh
        /// getWhere, and returns true when at least one exists. The count is cast straight to int,
        /// matching the int that SQL Server's COUNT(*) returns.
        /// </summary>
        bool checkSaft()
        {
            string sqlstr = "SELECT COUNT(*) " +
                    "FROM [" + GlobalHelper.ano(DataFrom, 2) + "doccab] T1 " +
                    "LEFT JOIN [documentos] T2 ON (T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom, 2)) + " AND T2.[documento]=T1.[documento]) " +
                    "LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" +
                    getWhere() + " AND T1.[tipo] IN ('S','T','E')";

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (!dr.HasRows)
                        {
                            throw new Exception("Não foram detetados documentos para o periodo de " + DataFrom.ToShortDateString() + " a " + DataTo.ToShortDateString());
                        }

                        dr.Read();

                        return (int)dr[0] > 0;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the output folder when it does not exist and serializes the whole AuditFile with
        /// XmlSerializer. StreamWriter opened on a path overwrites any earlier file at Ficheiro.
        /// </summary>
        void serializeToXml(AuditFile myAF_)
        {
            string saftFold = Path.GetDirectoryName(Ficheiro);

            if (!Directory.Exists(saftFold))
            {
                Directory.CreateDirectory(saftFold);
            }

            XmlSerializer xml = new XmlSerializer(typeof(AuditFile));
            StreamWriter file = new StreamWriter(Ficheiro);

            xml.Serialize(file, myAF_);

            file.Close();
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Derives a reduced copy of the generated XML. It reloads Ficheiro, keeps only Customer
        /// and TaxTable under MasterFiles and only SalesInvoices under SourceDocuments, and saves
        /// the result to newFile_. Nodes are found with the ns prefix bound to the URI registered
        /// below, and a section that is not found is left untouched. Only XmlException is caught
        /// and logged; other failures, such as Ficheiro not existing, reach the caller.
        /// </summary>
        void toSaftDocumentosComerciais(string newFile_)
        {
            setLog("A gerar SAFT-PT resumido (Documentos Comerciais): " + Ficheiro, false);

            try
            {
                // create document instance using xml file path
                XmlDocument doc = new XmlDocument();
                // With a null resolver, loading does not fetch external resources such as DTDs or
                // entities.
                doc.XmlResolver = null;

                XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);

                nsmgr.AddNamespace("ns", "urn:OECD:StandardAuditFile-Tax:PT_1.02_01");

                // load xml document
                doc.Load(Ficheiro);

                //clear MasterFiles
                XmlNode auditFileMG = doc.SelectSingleNode("ns:AuditFile/ns:MasterFiles", nsmgr);

                // Children are walked from last to first, so removing one never shifts an index
                // still to be visited: with three children, removing index 2 leaves 0 and 1 in
                // place.
                if (auditFileMG != null)
                {
                    //get and loop child nodes
                    for (int i = auditFileMG.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        if (auditFileMG.ChildNodes[i].Name != "Customer" && auditFileMG.ChildNodes[i].Name != "TaxTable")
                        {
                            auditFileMG.RemoveChild(auditFileMG.ChildNodes[i]);
                        }
                    }
                }

                //clear SourceDocuments
                auditFileMG = doc.SelectSingleNode("ns:AuditFile/ns:SourceDocuments", nsmgr);

                if (auditFileMG != null)
                {
                    //get and loop child nodes
                    for (int i = auditFileMG.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        // Everything under SourceDocuments except SalesInvoices is removed,
                        // including Payments.
                        if (auditFileMG.ChildNodes[i].Name != "SalesInvoices")
                        {
                            auditFileMG.RemoveChild(auditFileMG.ChildNodes[i]);
                        }
                    }
                }

                // save the output xml
                doc.Save(newFile_);

                setLog("Concluida a criação do ficheiro SAFT-PT resumido (Documentos Comerciais).", false);
            }
            catch (XmlException xml)
            {
                // Logged without the error flag, so this failure does not raise HasErrors.
                setLog("ERRO a gerar SAFT-PT resumido (Documentos Comerciais): " + xml.Message, false);
            }
        }

        /// <summary>
        /// The same reduction for transport documents: keeps Customer and Supplier entries and only
        /// MovementOfGoods. A blank target name throws a plain Exception, which the XmlException
        /// handler does not catch, so it reaches the caller.
        /// </summary>
        void toSaftTDocumentosTransporte(string newFile_)
        {
            setLog("A gerar SAFT-PT resumido (Documentos de Transporte): " + Ficheiro, false);

            try
            {
                if (string.IsNullOrWhiteSpace(newFile_))
                {
                    throw new Exception("Não foi indicado nome de ficheiro a gerar!");
                }

                // create document instance using xml file path
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;

                XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);

                nsmgr.AddNamespace("ns", "urn:OECD:StandardAuditFile-Tax:PT_1.02_01");

                // load xml document
                doc.Load(Ficheiro);

                //clear MasterFiles
                XmlNode auditFileMG = doc.SelectSingleNode("ns:AuditFile/ns:MasterFiles", nsmgr);

                if (auditFileMG != null)
                {
                    //get and loop child nodes
                    for (int i = auditFileMG.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        if (auditFileMG.ChildNodes[i].Name != "Customer" && auditFileMG.ChildNodes[i].Name != "Supplier")
                        {
                            auditFileMG.RemoveChild(auditFileMG.ChildNodes[i]);
                        }
                    }
                }

                //clear SourceDocuments
                auditFileMG = doc.SelectSingleNode("ns:AuditFile/ns:SourceDocuments", nsmgr);

                if (auditFileMG != null)
                {
                    //get and loop child nodes
                    for (int i = auditFileMG.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        if (auditFileMG.ChildNodes[i].Name != "MovementOfGoods")
                        {
                            auditFileMG.RemoveChild(auditFileMG.ChildNodes[i]);
                        }
                    }
                }

                // save the output xml
                doc.Save(newFile_);

                setLog("Concluida a criação do ficheiro SAFT-PT resumido (Documentos de Transporte).", false);
            }
            catch (XmlException xml)
            {
                setLog("Erro a gerar SAFT-PT resumido (Documentos de Transporte): " + xml.Message, false);
            }
        }

        /// <summary>
        /// Counts in-period documents of the given source type: SI counts tipo S and T only, and
        /// any other type also counts E. Documents with docsituacao A or F are counted here but
        /// left out of documentsAmount's totals. The result is also stored in _DocsNum.
        /// </summary>
        int documentsNumber(string SourceDocumentType_)
        {
            _DocsNum = 0;

            string sqlstr = "SELECT COUNT(*) FROM [" + GlobalHelper.ano(DataFrom, 2) + "doccab] T1 LEFT JOIN [documentos] T2 ON (T1.[documento]=T2.[documento] AND T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom, 2)) + ") LEFT JOIN [docsaft] T3 ON (T2.[classe]=T3.[invoicetype])" + _whereString + (SourceDocumentType_ == "SI" ? " AND T1.[tipo] IN ('S','T')" : " AND T1.[tipo] IN ('S','T','E')") + " AND T3.[sdoctype]=" + GlobalHelper.plicas(SourceDocumentType_);

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    // ExecuteScalar returns the single COUNT value; GlobalHelper.toInt reads it as
                    // an int.
                    _DocsNum = GlobalHelper.toInt(cmd.ExecuteScalar());
                }
            }

            return _DocsNum;
        }

        /// <summary>
        /// Returns {line count, total quantity} for a source type, rounded to two places. Because
        /// doclin is LEFT JOINed, a document without lines still adds one row with a NULL quantity:
        /// two documents with 3 and 0 lines give a count of 4. A NULL sum when nothing matches goes
        /// through GlobalHelper.toDecimal.
        /// </summary>
        decimal[] documentsLinesTotals(string SourceDocumentType_)
        {
            decimal[] docsVal = new decimal[2];

            string sqlstr = "SELECT COUNT(*) AS TotLin,SUM(T4.quant) AS TotQuant FROM [" + GlobalHelper.ano(DataFrom, 2) + "doccab] T1 LEFT JOIN [documentos] T2 ON (T1.[documento]=T2.[documento] AND T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom, 2)) + ") LEFT JOIN [docsaft] T3 ON (T2.[classe]=T3.[invoicetype]) LEFT JOIN [" + GlobalHelper.ano(DataFrom, 2) + "doclin] T4 ON (T1.[id]=T4.[docid])" + _whereString + " AND T1.[tipo] IN ('S','T','E') AND T3.[sdoctype]=" + GlobalHelper.plicas(SourceDocumentType_);

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // COUNT with SUM always yields one row, so this single Read always has
                        // data.
                        dr.Read();

                        docsVal[0] = GlobalHelper.round(GlobalHelper.toDecimal(dr[0]), 2);
                        docsVal[1] = GlobalHelper.round(GlobalHelper.toDecimal(dr[1]), 2);
                    }
                }
            }

            return docsVal;
        }

        /// <summary>
        /// Returns {debit, credit} net totals (totliq) for a source type, leaving out documents
        /// with docsituacao A or F. A document counts as debit when its class's ntc is above zero
        /// and as credit when ntc is exactly zero; negative or NULL ntc counts in neither. Invoices
        /// of 100 and 50 with ntc 1 plus a 20 document with ntc 0 give {150, 20}. The new array
        /// also replaces _DocsVal.
        /// </summary>
        decimal[] documentsAmount(string SourceDocumentType_)
        {
            _DocsVal = new decimal[2];

            string sqlstr = "SELECT ISNULL( SUM(CASE WHEN T2.[ntc]>0 THEN T1.[totliq] ELSE 0 END), 0) DBTOTAL,ISNULL( SUM(CASE WHEN T2.[ntc]=0 THEN T1.[totliq] ELSE 0 END), 0) CRTOTAL FROM [" + GlobalHelper.ano(DataFrom, 2) + "doccab] T1 LEFT JOIN [documentos] T2 ON (T1.[documento]=T2.[documento] AND T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom, 2)) + ") LEFT JOIN [docsaft] T3 ON (T2.[classe]=T3.[invoicetype])" + _whereString + (SourceDocumentType_ == "SI" ? " AND T1.[tipo] IN ('S','T')" : " AND T1.[tipo] IN ('S','T','E')") + " AND T1.[docsituacao] NOT IN ('A','F') AND T3.[sdoctype]=" + GlobalHelper.plicas(SourceDocumentType_);

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        dr.Read();

                        // ISNULL in the query keeps both sums non-NULL, which these direct casts
                        // rely on.
                        _DocsVal[0] = GlobalHelper.round((decimal)dr[0], 2);
                        _DocsVal[1] = GlobalHelper.round((decimal)dr[1], 2);
                    }
                }
            }

            return _DocsVal;
        }

        /// <summary>
        /// Logs debit and credit per document code for a source type, with the same rules as
        /// documentsAmount but always restricted to tipo S and T, even for WD. Reading desig,
        /// DbTotal and CrTotal finds the query's aliases through SqlDataReader's case-insensitive
        /// lookup.
        /// </summary>
        void documentsAmountGroupByDocument(string SourceDocumentType_)
        {
            string sqlstr = "SELECT T1.[documento], MAX(T1.[desig]) as Desig,ISNULL( SUM(CASE WHEN T2.[ntc]>0 THEN T1.[totliq] ELSE 0 END), 0) DBTOTAL,ISNULL( SUM(CASE WHEN T2.[ntc]=0 THEN T1.[totliq] ELSE 0 END), 0) CRTOTAL FROM [" + GlobalHelper.ano(DataFrom, 2) + "doccab] T1 LEFT JOIN [documentos] T2 ON (T1.[documento]=T2.[documento] AND T2.[ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom, 2)) + ") LEFT JOIN [docsaft] T3 ON (T2.[classe]=T3.[invoicetype])" + _whereString + " AND T1.[tipo] IN ('S','T') AND T1.[docsituacao] NOT IN ('A','F') AND T3.[sdoctype]=" + GlobalHelper.plicas(SourceDocumentType_) + " GROUP BY T1.[documento] ORDER BY T1.[documento]";

            using (SqlConnection cn = new SqlConnection(_myEmp.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand(sqlstr, cn))
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            setLog($"\tDocumento {GlobalHelper.toString(dr["documento"])} - {GlobalHelper.toString(dr["desig"])}, \tDébito: {GlobalHelper.round((decimal)dr["DbTotal"], 2)}, Crédito: {GlobalHelper.round((decimal)dr["CrTotal"], 2)}", false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes every message to the log file. Only a non-blank message flagged as an error
        /// increments HasErrors and is added to MsgErrors.
        /// </summary>
        void setLog(String message_, bool isError_)
        {
            if (!String.IsNullOrWhiteSpace(message_) & isError_)
            {
                _HasErrors++;
                _MsgErrors.Add(message_);
            }

            LogHelper.SaveLog(message_, FicheiroLogs, false);
        }

        /// <summary>
        /// Builds the shared filter: T1.data between DataFrom and DataTo written as yyyy-MM-dd
        /// HH:mm:ss text, document class not "I", and docsaft.saft above zero. It reads the period
        /// at call time, so the string Criar stores keeps the dates in force at that moment.
        /// </summary>
        String getWhere()
        {
            return " WHERE T1.[data] BETWEEN " + GlobalHelper.plicas(GlobalHelper.toDateTimeString(DataFrom, "yyyy-MM-dd HH:mm:ss")) + " AND " + GlobalHelper.plicas(GlobalHelper.toDateTimeString(DataTo, "yyyy-MM-dd HH:mm:ss")) +
                " AND T2.[classe]<>'I' AND T3.[saft]>0";
        }

        /// <summary>
        /// Records that one document went into run saftid_. It saves a ctAtDoc holding the working
        /// date, the document date and id, the current user and the application name-version,
        /// inside a connection transaction disposed right after. Each call uses its own
        /// transaction, so records saved before a later failure stay in the database.
        /// </summary>
        void docInSaftFile(DateTime docdt_, int docid_, int saftid_)
        {
            ctAtDoc myAtSaft = new ctAtDoc(_myEmp.DataTrabalho,
                                docdt_,
                                docid_,
                                "",
                                null,
                                saftid_,
                                null,
                                "",
                                _myApp.UtilizadorNome,
                                _myApp.NameVersion,
                                ""
                                );

            using (SqlConnectionTransaction cnn = _myEmp.SqlConnectionTransaction)
            {
                myAtSaft.Save(cnn, true, true);
            }
        }

        /// <summary>
        /// Saves a ctAtSaft describing this run (working date, period, output file, format name,
        /// user and application) and returns the id the object holds after Save; Criar stores that
        /// value in UnideID.
        /// </summary>
        int getUniqueID()
        {
            ctAtSaft myAtSaft = new ctAtSaft(_myEmp.DataTrabalho,
                                    DataFrom,
                                    DataTo,
                                    Ficheiro,
                                    "SAFT-PT_1_03_01",
                                    null,
                                    "",
                                    _myApp.UtilizadorNome,
                                    _myApp.NameVersion,
                                    ""
                                    );

            using (SqlConnectionTransaction cnn = _myEmp.SqlConnectionTransaction)
            {
                myAtSaft.Save(cnn, true, true);
            }

            return myAtSaft.id;
        }

        #endregion
    }
}
