/*
 * Builds a Portuguese SAF-T tax audit file in the 1.04_01 layout from the company's SQL Server
 * tables for a date range, and writes it as XML. Criar is the entry point. It calls checkSaft,
 * then produces either one file or one file per warehouse reference; for each file it registers a
 * run id, sets the shared _whereString filter and calls Start. Start fills Header, MasterFiles and
 * SourceDocuments in that order and serializes the result only if every step succeeds. Every query
 * reads _whereString and table names prefixed by GlobalHelper.ano(DataFrom). Messages go through
 * setLog, which counts errors, and each exported document is recorded against the run id UnideID.
 */
using symeNex.Helpers;
using symeNex.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using static ixreFen.SAFTPT_1_04_01;

namespace ixreFen
{
    /// <summary>
    /// One instance carries the parameters, the date range and the error counters across a whole
    /// Criar call. _whereString, _FicheiroAGerar and UnideID change for each generated file, so
    /// every section builder depends on Criar having set them before it calls Start.
    /// </summary>
    public class claSAFTPT_1_04_01
    {
        //*********************************************
        //CONSTANTS
        //*********************************************
        public const string _VERSAOSAFT = "1.04_01";

        //*********************************************
        //CLASS MEMBERS
        //*********************************************
        private AplicacaoBase _myApp;
        /// <summary>
        /// Company context that supplies the connection string each query opens, the header
        /// identity fields, the working date DataTrabalho and the transaction objects used by the
        /// tracking-table saves.
        /// </summary>
        private EmpresaDatabase _myEmp;
        /// <summary>
        /// Only its assembly version is read, in Header, to build the generator tag written into
        /// HeaderComment.
        /// </summary>
        private Assembly _callAssembly;
        /// <summary>
        /// Default keys, but the constructor replaces this dictionary with the caller's. The
        /// caller's dictionary must therefore hold every key read here (DataFrom, DataTo,
        /// PorArmazem, ProductGroup, Ficheiro, FicheiroLogs, ValidaSAFT), because the Dictionary
        /// indexer throws KeyNotFoundException for a missing key.
        /// </summary>
        private Dictionary<string, string> _parametros = new Dictionary<string, string>
        {
            { "DataFrom", "" },
            { "DataTo", "" },
            { "PorArmazem", "" },
            { "AutoFaturacao", ""},
            { "SendWebService", "" },
            { "ProductGroup", "" },
            { "Ficheiro", "" },
            { "FicheiroLogs", "" },
            { "ValidaSAFT", "1" }
        };

        /// <summary>
        /// Filter fragment that starts with " WHERE" and refers to aliases T1, T2 and T3. Every
        /// query that appends it must alias its header or movement table as T1, documentos as T2
        /// and docsaft as T3. The queries add " AND ..." right after it, so they rely on Criar
        /// having set it through getWhere before Start runs.
        /// </summary>
        private string _whereString = "";
        /// <summary>
        /// Output path for the file being built. In per-warehouse mode it is derived from the
        /// Ficheiro parameter with the warehouse reference added. getUniqueID and serializeToXml
        /// both read it, so it must be assigned first.
        /// </summary>
        private string _FicheiroAGerar = "";
        /// <summary>
        /// Placeholder range spanning the current decade. The constructor always overwrites both
        /// bounds through the private property setters.
        /// </summary>
        private DateTime _DataFrom = GlobalHelper.toDateTimeValue(DateTime.Now, Enumerators.DateValue.FirstDayOfDecade);
        private DateTime _DataTo = GlobalHelper.toDateTimeValue(DateTime.Now, Enumerators.DateValue.LastDayOfDecade);

        //*********************************************
        //CLASS PROPERTIES
        //*********************************************
        //-------------------------------
        //Public
        public DateTime DataFrom
        {
            get => _DataFrom;
            // The setter is private, so the range is fixed once in the constructor. Table names
            // everywhere come from GlobalHelper.ano(DataFrom), so DataTo never selects tables; it
            // only bounds the BETWEEN filter and fills the header EndDate.
            private set => _DataFrom = GlobalHelper.toDateTimeValue(value, Enumerators.DateValue.DataZero);
        }

        public DateTime DataTo
        {
            get => _DataTo;
            // Normalized with DataFim and used as the inclusive upper bound of the BETWEEN in
            // getWhere, so its time part decides which documents from the last day are included.
            private set => _DataTo = GlobalHelper.toDateTimeValue(value, Enumerators.DateValue.DataFim);
        }

        /// <summary>
        /// Id of the run row saved by getUniqueID. Header writes it into HeaderComment and
        /// docInSaftFile links every exported document to it, so it must be assigned before Start
        /// is called for each file.
        /// </summary>
        public int UnideID { get; private set; }
        /// <summary>
        /// Holds the count returned by the most recent documentsNumber call. It is overwritten for
        /// SI, MG and WD in turn, so after a run it holds the last category counted.
        /// </summary>
        public int DocsNum { get; private set; }
        /// <summary>
        /// Debit/credit pair from the most recent documentsAmount call: index 0 sums totliq where
        /// ntc is greater than 0, index 1 where ntc equals 0. Each call replaces the array rather
        /// than adding to it.
        /// </summary>
        public decimal[] DocsVal { get; private set; } = new decimal[2];
        /// <summary>
        /// Collects every non-blank message logged with isError true. It is never cleared, so in
        /// per-warehouse mode it accumulates across all files of the run.
        /// </summary>
        public List<string> MsgErrors { get; private set; } = new List<string>();
        /// <summary>
        /// Incremented by setLog for error messages and by Start when a section throws. It is not
        /// reset between files, so Start's final message reflects errors from every file generated
        /// so far by this instance.
        /// </summary>
        public int HasErrors { get; private set; }

        //*********************************************
        //CONSTRUCTOR
        //*********************************************
        public claSAFTPT_1_04_01(AplicacaoBase myApp_, EmpresaDatabase myEmp_, Dictionary<string, string> parametros_, Assembly callassembly_)
        {
            _myApp = myApp_;
            _myEmp = myEmp_;
            // The caller's dictionary replaces the default one wholesale; keys that the caller
            // omits are not filled in from the defaults.
            _parametros = parametros_;
            _callAssembly = callassembly_;
            // Both bounds are parsed from the parameter strings and then normalized by the private
            // setters, so they are fixed before any query builds its table prefix or filter.
            DataFrom = GlobalHelper.toDateTime(_parametros["DataFrom"]);
            DataTo = GlobalHelper.toDateTime(_parametros["DataTo"]);
        }

        //*********************************************
        //CLASS METHODS
        //*********************************************
        private void Header(AuditFile myAF)
        {
            // Fills the header section. It reads UnideID and the normalized range, so it must run
            // after getUniqueID; Start calls it first so the later sections can compare currencies
            // against Header.CurrencyCode.
            myAF.Header = new SAFTPT_1_04_01.Header();
            myAF.Header.AuditFileVersion = _VERSAOSAFT;
            // CompanyID falls back to the NIF when either the registry office or the registration
            // number is blank. Otherwise the two are joined with one space, and the joined text
            // may be at most 50 characters: 30 characters plus 1 space plus 20 characters gives 51
            // and throws.
            if (string.IsNullOrWhiteSpace(_myEmp.conservatoria) || string.IsNullOrWhiteSpace(_myEmp.matricula))
            {
                myAF.Header.CompanyID = _myEmp.nif;
            }
            else
            {
                if ((_myEmp.conservatoria + " " + _myEmp.matricula).Length > 50)
                {
                    throw new ArgumentException("CONSERVATORIA + MATRICULA da EMPRESA excede o limite máximo de carateres");
                }
                myAF.Header.CompanyID = _myEmp.conservatoria + " " + _myEmp.matricula;
            }
            // Stores only the number part of the company NIF, as returned by NIFHelper.NifNumero,
            // while CompanyID may hold the full stored value.
            myAF.Header.TaxRegistrationNumber = NIFHelper.NifNumero(_myEmp.nif);
            // Uses the F member of TaxAccountingBasis, the billing basis in the SAF-T enumeration,
            // which matches the file carrying only billing source documents and no accounting
            // entries.
            myAF.Header.TaxAccountingBasis = TaxAccountingBasis.F;
            myAF.Header.CompanyName = _myEmp.nome;
            myAF.Header.BusinessName = _myEmp.nomecomercial;
            myAF.Header.CompanyAddress = new AddressStructurePT()
            {
                AddressDetail = _myEmp.rua,
                City = _myEmp.localidade,
                PostalCode = _myEmp.codpostal,
                Country = _myEmp.pais
            };
            // FiscalYear comes from the company's working date, not from DataFrom, so a range
            // outside the working year still reports the working year.
            myAF.Header.FiscalYear = _myEmp.DataTrabalho.Year.ToString();
            myAF.Header.StartDate = this.DataFrom;
            myAF.Header.EndDate = this.DataTo;
            myAF.Header.CurrencyCode = "EUR";
            // DateCreated is the company working date rather than the clock time of generation.
            myAF.Header.DateCreated = _myEmp.DataTrabalho;
            myAF.Header.TaxEntity = "Global";
            myAF.Header.ProductCompanyTaxID = "123456789";
            // Keeps only the digits of the application's certificate text; for example "Nº
            // 1234/AT" becomes "1234".
            myAF.Header.SoftwareCertificateNumber = Regex.Replace(_myApp.CertificadoAT, "[^0-9]", "");
            myAF.Header.ProductID = _myApp.Name + "/cyvoNo de Pedro Exemplo";
            myAF.Header.ProductVersion = _myApp.Version;
            myAF.Header.Telephone = "900000000";
            myAF.Header.Email = "software@cyvono.example";
            Version v = _callAssembly.GetName().Version;
            // With an assembly version of 2.1.5 and run id 42 this produces "Gerador SAFT-PT
            // v2.1.5 (42)"; the revision part of the version is dropped.
            myAF.Header.HeaderComment = string.Format("Gerador SAFT-PT v{0}.{1}.{2} ({3})", v.Major, v.Minor, v.Build, UnideID.ToString());
        }

        private void MasterFiles(AuditFile myAF)
        {
            // The four master-file queries run in this order, each on its own connection.
            // Customers returns null when its query yields no rows, and that null is assigned to
            // Customer as it stands.
            AuditFileMasterFiles auditFileMasterFiles = new AuditFileMasterFiles()
            {
                Customer = Customers(),
                Supplier = Suppliers(),
                Product = Products(),
                TaxTable = TaxTable()
            };
            myAF.MasterFiles = auditFileMasterFiles;
        }

        private Customer[] Customers()
        {
            // Unions the parties found on document headers (doccab, tipo S or T) with customers of
            // current-account movements (ccmov from origin CC, movtipo M, tipo 2, radical starting
            // with C). Spaces are removed from the tax number before grouping, so each stripped
            // number yields one row. MAX picks each column independently within a group, so name
            // and address can come from different source rows. Both branches use aliases T1, T2
            // and T3 so the shared filter fits each of them.
            string sqlQuery = "SELECT T0.[forclinipc], MAX(T0.[autofatura]) AS AutoFatura, MAX(T0.[forcli]) as ForCli, MAX(T0.[forclinome]) as ForCliNome, MAX(T0.[forclimor1]) as ForCliMor1, MAX(T0.[forclimor2]) as ForCliMor2, MAX(T0.[forclipost]) as ForCliPost, MAX(T0.[forcliloc]) as ForCliLoc, MAX(Origem), MAX(T5.[pais]) AS Pais " +
                "FROM (" +
                    "SELECT T1.[autofatura], REPLACE(T1.[forclinipc], ' ', '') AS forclinipc, T1.[forcli] AS ForCli, T1.[forclinome] AS ForCliNome, T1.[forclimor1] AS ForCliMor1, T1.[forclimor2] AS ForCliMor2, T1.[forclipost] AS ForCliPost, T1.[forcliloc] AS ForCliLoc, 'FT' AS Origem " +
                    "FROM [" + GlobalHelper.ano(DataFrom) + "doccab] T1 " +
                        "LEFT JOIN [documentos] T2 ON (T2.[ano] = " + GlobalHelper.plicas(GlobalHelper.ano(DataFrom)) + "AND T2.[documento] = T1.[documento]) " +
                        "LEFT JOIN [docsaft] T3 ON (T3.[invoicetype] = T2.[classe])" + _whereString + " AND T1.[tipo] IN('S', 'T') " +
                    "UNION " +
                    "SELECT 0 AS AutoFatura, REPLACE(T4.[contrib], ' ', '') AS ForCliNipc, T1.[entidade] AS ForCli, T4.[nome] AS ForCliNome, T4.[morada1] AS ForCliMor1, T4.[morada2] AS ForCliMor2, T4.[postal] AS ForCliPost, T4.[localidade] AS ForCliLoc, 'CC' AS Origem " +
                    "FROM [" + GlobalHelper.ano(DataFrom) + "ccmov] T1 " +
                        "LEFT JOIN[documentos] T2 ON (T2.[ano] = " + GlobalHelper.plicas(GlobalHelper.ano(DataFrom)) + " AND T2.[documento] = T1.doccod) " +
                        "LEFT JOIN[docsaft] T3 ON (T3.[invoicetype] = T2.[classe]) " +
                        "LEFT JOIN [v_clientes] T4 ON (T4.[cliente] = T1.[entidade])" + _whereString + " AND T1.[origem] = 'CC' AND T1.[movtipo] = 'M' AND T1.[tipo] = 2 AND LEFT(T1.[radical], 1) = 'C' " +
                    ") T0 LEFT JOIN [clientes] T5 ON (T5.[cliente] = T0.[ForCli]) " +
                "GROUP BY T0.[forclinipc] " +
                "ORDER BY T0.[forclinipc]";
            List<Customer> resultado = new List<Customer>();

            // Each query opens its own connection from the company connection string, and the
            // using blocks close it even when reading throws.
            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        // This is the one master-file method that returns null instead of an empty
                        // array when nothing matches; the message is logged as informational, not
                        // as an error.
                        if (!sqlReader.HasRows)
                        {
                            setLog(string.Format("Não foi detectada lista de clientes. Contacte o suporte tecnico."), false);
                            return null;
                        }
                        else
                        {
                            // Tracks whether the final-consumer row has already been emitted, so
                            // that at most one Customer uses that id.
                            bool condConsFinalFound = false;
                            while (sqlReader.Read())
                            {
                                // NifPaisNumero turns the stored value into a country-prefixed
                                // form, defaulting to PT. That is why the comparison with
                                // "PT999999990" below works for values stored with or without the
                                // prefix.
                                string NIF = NIFHelper.NifPaisNumero(GlobalHelper.toString(sqlReader["forclinipc"]), "PT");
                                // The country comes from the clientes row joined on ForCli, or,
                                // when that is empty, from the prefix of the normalized NIF.
                                string Pais = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["Pais"]), NIFHelper.NifPais(NIF, "PT"));
                                // Validity is checked on the chosen country plus the bare number.
                                // An invalid NIF is logged as an error, but the customer is still
                                // exported.
                                if (!NIFHelper.NifIsValido(Pais + NIFHelper.NifNumero(NIF)))
                                {
                                    setLog("O NIF " + NIF + " do cliente: " + GlobalHelper.substring(NIF, 2, 8) + " é inválido.", true);
                                }
                                Customer customer = new Customer()
                                {
                                    CustomerID = NIF,
                                    AccountID = "Desconhecido",
                                    CustomerTaxID = NIFHelper.NifNumero(NIF)
                                };
                                // Grouping runs on the raw stripped text, so "999999990" and
                                // "PT999999990" form separate groups that normalize to the same
                                // id. The flag below keeps only the first of them.
                                if (NIF == "PT999999990")
                                {
                                    if (condConsFinalFound) continue;
                                    condConsFinalFound = true;
                                    customer.CompanyName = "Consumidor Final";
                                    customer.BillingAddress = new AddressStructure()
                                    {
                                        AddressDetail = "Desconhecido",
                                        City = "Desconhecido",
                                        PostalCode = "Desconhecido",
                                        Country = "Desconhecido"
                                    };
                                    customer.SelfBillingIndicator = "0";
                                }
                                else
                                {
                                    // A blank name is exported as "Consumidor Final" even when the
                                    // NIF is a real one.
                                    customer.CompanyName = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["ForCliNome"]), "Consumidor Final");
                                    // Joins the two address lines with a space and trims the end,
                                    // so a blank second line leaves no trailing space: "Rua A"
                                    // plus "" gives "Rua A". The parts are then cut to 210, 50 and
                                    // 20 characters.
                                    string rua = (GlobalHelper.toString(sqlReader["ForCliMor1"]) + " " + GlobalHelper.toString(sqlReader["ForCliMor2"])).TrimEnd();
                                    customer.BillingAddress = new AddressStructure()
                                    {
                                        AddressDetail = GlobalHelper.left(GlobalHelper.whenEmpty(rua, "Desconhecido"), 210),
                                        City = GlobalHelper.left(GlobalHelper.toString(sqlReader["ForCliLoc"], "Desconhecido"), 50),
                                        PostalCode = GlobalHelper.left(GlobalHelper.toString(sqlReader["ForCliPost"], "Desconhecido"), 20),
                                        Country = Pais
                                    };
                                    // Takes MAX(autofatura) over the group; rows from the
                                    // current-account branch contribute 0.
                                    customer.SelfBillingIndicator = GlobalHelper.toString(sqlReader["autofatura"]);
                                }
                                resultado.Add(customer);
                            }
                        }
                    }
                }
            }
            return resultado.ToArray();
        }

        private Supplier[] Suppliers()
        {
            // Reads only doccab headers of tipo E and groups by stripped NIF together with
            // autofatura. A supplier whose documents carry two different autofatura values
            // therefore yields two rows, and two Supplier entries with the same SupplierID.
            string sqlQuery =
                "SELECT T1.[autofatura],REPLACE(T1.[forclinipc],' ','') as forclinipc,MAX(T1.[forcli]) as forcli,MAX(T1.[forclinome]) as ForCliNome,MAX(T1.[forclimor1]) as ForCliMor1,MAX(T1.[forclimor2]) as ForCliMor2,MAX(T1.[forclipost]) as ForCliPost,MAX(T1.[forcliloc]) as ForCliLoc " +
                $"FROM [{GlobalHelper.ano(DataFrom)}doccab] T1 " +
                $"LEFT JOIN [documentos] T2 ON (T2.[ano]={ GlobalHelper.plicas(GlobalHelper.ano(DataFrom))}AND T2.[documento]=T1.[documento]) " +
                $"LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" + _whereString + " AND T1.[tipo] IN ('E') " +
                $"GROUP BY REPLACE(T1.[forclinipc],' ',''),T1.[autofatura] " +
                $"ORDER BY REPLACE(T1.[forclinipc],' ',''),T1.[autofatura]";
            List<Supplier> resultado = new List<Supplier>();

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        // There is no HasRows check here, so an empty result gives an empty array
                        // rather than null.
                        bool condConsFinalFound = false;
                        while (sqlReader.Read())
                        {
                            string NIF = NIFHelper.NifPaisNumero(GlobalHelper.toString(sqlReader["forclinipc"]), "PT");
                            // Unlike Customers, validity is checked on the normalized NIF
                            // directly, without a country column from a master table.
                            if (!NIFHelper.NifIsValido(NIF))
                            {
                                setLog("O NIF " + NIF + " do fornecedor: " + GlobalHelper.substring(NIF, 2, 8) + " é inválido.", true);
                            }

                            Supplier supplier = new Supplier()
                            {
                                SupplierID = NIF,
                                AccountID = "Desconhecido",
                                SupplierTaxID = NIFHelper.NifNumero(NIF)
                            };

                            if (NIF == "PT999999990")
                            {
                                if (condConsFinalFound) continue;
                                condConsFinalFound = true;
                                supplier.CompanyName = "Consumidor Final";
                                supplier.BillingAddress = new SupplierAddressStructure()
                                {
                                    AddressDetail = "Desconhecido",
                                    City = "Desconhecido",
                                    PostalCode = "Desconhecido",
                                    Country = "Desconhecido"
                                };
                                supplier.SelfBillingIndicator = "0";
                            }
                            else
                            {
                                supplier.CompanyName = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["ForCliNome"]), "Consumidor Final");
                                string rua = (GlobalHelper.toString(sqlReader["ForCliMor1"]) + " " + GlobalHelper.toString(sqlReader["ForCliMor2"])).TrimEnd();
                                supplier.BillingAddress = new SupplierAddressStructure()
                                {
                                    AddressDetail = GlobalHelper.left(GlobalHelper.whenEmpty(rua, "Desconhecido"), 210),
                                    City = GlobalHelper.left(GlobalHelper.toString(sqlReader["ForCliLoc"], "Desconhecido"), 50),
                                    PostalCode = GlobalHelper.left(GlobalHelper.toString(sqlReader["ForCliPost"], "Desconhecido"), 20),
                                    Country = GlobalHelper.whenEmpty(NIFHelper.NifPais(NIF, "PT"), "Desconhecido")
                                };
                                supplier.SelfBillingIndicator = GlobalHelper.toString(sqlReader["autofatura"]);
                            }

                            resultado.Add(supplier);
                        }
                    }
                }
            }
            return resultado.ToArray();
        }

        private Product[] Products()
        {
            // Selects articles from the year-prefixed artigos table that appear on any doclin line
            // of a document passing _whereString. The inner filter has no tipo condition, so
            // articles on documents of any type count. Family and type descriptions are joined for
            // ProductGroup.
            string sqlQuery =
                "SELECT Ta.[artigo],Ta.[desig1],Ta.[barras],Tf.[descricao] AS Familia, Tf.[agregador],Tt.[producttype],Tt.[desig] AS TipoDesig " +
                $"FROM [{GlobalHelper.ano(DataFrom)}artigos] Ta " +
                $"LEFT JOIN [familias] Tf ON (Tf.[familia]=Ta.[familia]) " +
                $"LEFT JOIN [artigostipo] Tt ON (Tt.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))} AND Tt.[tipo]=Ta.[tipo]) " +
                $"WHERE Ta.[artigo] IN (" +
                    $"SELECT [artigo] FROM [{GlobalHelper.ano(DataFrom)}doclin] WHERE [docid] IN ( " +
                        $"SELECT T1.[id] " +
                            $"FROM [{GlobalHelper.ano(DataFrom)}doccab] T1 " +
                            $"LEFT JOIN [documentos] T2 ON(T2.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))} AND T2.[documento]= T1.[documento]) " +
                            $"LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" + _whereString +
                        $")) " +
                $"ORDER BY [artigo]";
            List<Product> resultado = new List<Product>();

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        // With no products the method returns an empty array and logs an
                        // informational message, not an error.
                        if (!sqlReader.HasRows)
                        {
                            setLog("Não foram detectados produtos. Contacte o suporte tecnico.", false);
                            return resultado.ToArray();
                        }

                        while (sqlReader.Read())
                        {
                            Product product = new Product()
                            {
                                ProductType = GlobalHelper.toEnum(sqlReader["producttype"], ProductType.P),
                                ProductCode = GlobalHelper.toString(sqlReader["artigo"], 60),
                                ProductDescription = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["desig1"], 200), "Artigos diversos"),
                                ProductNumberCode = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["barras"], 50), GlobalHelper.toString(sqlReader["artigo"], 30))
                            };

                            // A ProductGroup parameter of 1 groups by article type description.
                            // Any other value uses the family's agregador when it is non-blank,
                            // and otherwise the family description. "Geral" is the fallback in
                            // every branch.
                            if (GlobalHelper.toInt(_parametros["ProductGroup"]) == 1)
                            {
                                product.ProductGroup = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["TipoDesig"], 50), "Geral");
                            }
                            else
                            {
                                if (string.IsNullOrWhiteSpace(GlobalHelper.toString(sqlReader["agregador"])))
                                {
                                    product.ProductGroup = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["familia"], 50), "Geral");
                                }
                                else
                                {
                                    product.ProductGroup = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["agregador"], 50), "Geral");
                                }
                            }

                            resultado.Add(product);
                        }
                    }
                }
            }

            return resultado.ToArray();
        }

        private TaxTableEntry[] TaxTable()
        {
            // Loads every tax row of the cliva table for the GlobalHelper.ano(DataFrom) key; this
            // is not limited to rates actually used on the exported lines.
            string sqlQuery =
                "SELECT [tipoimposto],[taxapais],[taxacode],[designacao],[vigenciadt],[taxavalor],[taxanome],[taxa] " +
                $"FROM [cliva] WHERE [ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))} " +
                $"ORDER BY [tipoimposto], [forcli], [artigo]";
            List<TaxTableEntry> resultado = new List<TaxTableEntry>();

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        if (!sqlReader.HasRows)
                        {
                            // Missing tax rows are logged as an error, but generation continues
                            // with an empty TaxTable.
                            setLog("Não foram detectados taxas de IVA. Contacte o suporte tecnico.", true);
                            return resultado.ToArray();
                        }
                        while (sqlReader.Read())
                        {
                            TaxTableEntry taxtableentry = new TaxTableEntry()
                            {
                                TaxType = GlobalHelper.toEnum(sqlReader["tipoimposto"], TaxType.IVA),
                                TaxCountryRegion = GlobalHelper.toString(sqlReader["taxapais"], 5),
                                TaxCode = GlobalHelper.toString(sqlReader["taxacode"], 10),
                                Description = GlobalHelper.toString(sqlReader["taxanome"], 255)
                            };
                            // An expiration date is written only when vigenciadt is not null;
                            // otherwise the element stays unset.
                            if (!GlobalHelper.isNullObject(sqlReader["vigenciadt"]))
                            {
                                taxtableentry.TaxExpirationDate = GlobalHelper.toDateTime(sqlReader["vigenciadt"]);
                            }
                            // Stamp-duty (IS) entries carry a fixed amount from taxavalor, and all
                            // other types carry a percentage from taxa. ItemElementName tells
                            // XmlSerializer which element name Item is written as. The direct
                            // decimal casts throw InvalidCastException if the chosen column is
                            // DBNull.
                            if (GlobalHelper.toEnum(sqlReader["tipoimposto"], TaxType.IVA) == TaxType.IS)
                            {
                                taxtableentry.ItemElementName = ItemChoiceType2.TaxAmount;
                                taxtableentry.Item = (decimal)sqlReader["taxavalor"];
                            }
                            else
                            {
                                taxtableentry.ItemElementName = ItemChoiceType2.TaxPercentage;
                                taxtableentry.Item = (decimal)sqlReader["taxa"];
                            }
                            resultado.Add(taxtableentry);
                        }
                    }
                }
            }

            return resultado.ToArray();
        }

        private void SourceDocuments(AuditFile myAF)
        {
            // The order matters: SdSalesInvoices creates myAF.SourceDocuments, and the other three
            // assign into that object, so they would fail with a null reference if run first.
            SdSalesInvoices(myAF);
            SdMovementofGoods(myAF);
            SdWorkingDocuments(myAF);
            // Payments can be null, either when there are no payment entries or when the aggregate
            // query returns no rows.
            myAF.SourceDocuments.Payments = SdPaymentDocuments();

            // The check sums invoice entries, movement lines (not movement documents), work
            // document entries and payment entries. For example, 0 invoices, 3 movement lines, 0
            // work documents and null payments gives 3, so nothing is thrown. Only a total below 1
            // aborts.
            if ((GlobalHelper.toInt(myAF.SourceDocuments.SalesInvoices.NumberOfEntries)
                + GlobalHelper.toInt(myAF.SourceDocuments.MovementOfGoods.NumberOfMovementLines)
                + GlobalHelper.toInt(myAF.SourceDocuments.WorkingDocuments.NumberOfEntries)
                + (myAF.SourceDocuments.Payments != null ? GlobalHelper.toInt(myAF.SourceDocuments.Payments.NumberOfEntries) : 0)) < 1)
            {
                throw new Exception("Não foram detetados documentos para o periodo de " + DataFrom.ToShortDateString() + " a " + DataTo.ToShortDateString());
            }
        }

        private void SdSalesInvoices(AuditFile myAF)
        {
            // Creates the SourceDocuments container that the later section builders rely on.
            myAF.SourceDocuments = new SAFTPT_1_04_01.SourceDocuments();
            // NumberOfEntries counts every SI document, cancelled ones included, while the totals
            // exclude docsituacao A and F. documentsAmount runs its query twice here, once for
            // each index.
            myAF.SourceDocuments.SalesInvoices = new SourceDocumentsSalesInvoices
            {
                NumberOfEntries = documentsNumber("SI").ToString(),
                TotalDebit = documentsAmount("SI")[0],
                TotalCredit = documentsAmount("SI")[1]
            };
            setLog("O presente ficheiro SAFT-PT contém " + myAF.SourceDocuments.SalesInvoices.NumberOfEntries + " Documentos Comerciais.", false);
            // Only logs the per-document-code debit and credit breakdown; it does not change the
            // file.
            documentsAmountGroupByDocument("SI");
            setLog($"\tTotais - DÉBITO: {myAF.SourceDocuments.SalesInvoices.TotalDebit}, CREDITO: {myAF.SourceDocuments.SalesInvoices.TotalCredit}", false);
            // With a count of 0 the method returns before the detail query, leaving Invoice null.
            if (GlobalHelper.toDecimal(myAF.SourceDocuments.SalesInvoices.NumberOfEntries) <= 0) return;

            // Same filter as the counters plus tipo S or T and sdoctype SI, with moedas joined for
            // the currency abbreviation. Rows are ordered by document code, series and number, the
            // order in which invoices appear in the file.
            string sqlQuery =
                "SELECT T1.[id],T1.[documento],T1.[numero],T1.[serie],T1.[data],T1.[desig],T1.[abrev],T1.[dtcarga],T1.[cargarua],T1.[cargaporta],T1.[cargacodp],T1.[lcarga],T1.[cargapais],T1.[dtdescarga],T1.[dcargarua],T1.[dcargaporta],T1.[dcargacodp],T1.[ldescarga],T1.[dcargapais],T1.[forcli],T1.[forclinipc],T1.[forclinome],T1.[forclimor1],T1.[forclimor2],T1.[forclipost],T1.[forcliloc],T1.[totimp],T1.[totliq],T1.[total],T1.[docsituacao],T1.[docsitdt],T1.[docsitmot],T1.[docsituser],T1.[hashstring],T1.[hash],T1.[hashcontrol],T1.[autofatura],T1.[tipo],T1.[docori],T1.[docref],T1.[docrefob],T1.[util],T2.[classe],T5.[abrev] AS Moeda " +
                $"FROM [{GlobalHelper.ano(DataFrom)}doccab] T1 " +
                    $"LEFT JOIN [documentos] T2 ON (T2.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))} AND T2.[documento]=T1.[documento]) " +
                    $"LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe]) " +
                    $"LEFT JOIN [moedas] T5 ON (T5.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))} AND T5.[moeda]=T1.[moeda])" + _whereString +
                    $" AND T1.[tipo] IN ('S','T') AND T3.[sdoctype]={GlobalHelper.plicas("SI")} " +
                $"ORDER BY T1.[documento],T1.[serie],T1.[numero]";
            List<SourceDocumentsSalesInvoicesInvoice> resultado = new List<SourceDocumentsSalesInvoicesInvoice>();

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        // An empty reader still sets Invoice to an empty array, so the section
                        // keeps its totals and has no entries.
                        if (!sqlReader.HasRows)
                        {
                            setLog("Não foram detectados Documentos Comerciais. Contacte o suporte tecnico.", false);
                            myAF.SourceDocuments.SalesInvoices.Invoice = resultado.ToArray();
                            return;
                        }
                        // One validator instance is reused for every row of this reader.
                        claAT_Hash atHash = new claAT_Hash();
                        while (sqlReader.Read())
                        {
                            SourceDocumentsSalesInvoicesInvoice SDSICI = new SourceDocumentsSalesInvoicesInvoice();
                            // The number is document code, a space, the series, a slash and the
                            // number; code FT, series A and number 15 give "FT A/15". None of the
                            // parts is trimmed here.
                            SDSICI.InvoiceNo = GlobalHelper.toString(sqlReader["documento"]) + " " + GlobalHelper.toString(sqlReader["serie"]) + "/" + GlobalHelper.toString(sqlReader["numero"]);
                            SDSICI.ATCUD = "0";
                            SDSICI.DocumentStatus = new SourceDocumentsSalesInvoicesInvoiceDocumentStatus();
                            // A status other than N takes its date, user and reason from the
                            // situation columns. N uses the document date and the situation user,
                            // falling back to util.
                            SDSICI.DocumentStatus.InvoiceStatus = GlobalHelper.toEnum(sqlReader["docsituacao"], InvoiceStatus.N);
                            if (SDSICI.DocumentStatus.InvoiceStatus != InvoiceStatus.N)
                            {
                                SDSICI.DocumentStatus.InvoiceStatusDate = GlobalHelper.toDateTime(sqlReader["docsitdt"]);
                                SDSICI.DocumentStatus.SourceID = GlobalHelper.toString(sqlReader["docsituser"], 30);
                                SDSICI.DocumentStatus.Reason = GlobalHelper.toString(sqlReader["docsitmot"], 50);
                            }
                            else
                            {
                                SDSICI.DocumentStatus.InvoiceStatusDate = GlobalHelper.toDateTime(sqlReader["data"]);
                                SDSICI.DocumentStatus.SourceID = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["docsituser"], 30), GlobalHelper.toString(sqlReader["util"], 30));
                            }
                            SDSICI.DocumentStatus.SourceBilling = GlobalHelper.toEnum(sqlReader["docori"], SAFTPTSourceBilling.P);

                            // A blank stored hash becomes "0", and that value is what ValidaHash
                            // receives below.
                            SDSICI.Hash = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["hash"]), "0");
                            SDSICI.HashControl = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["hashcontrol"]), "0");
                            // Hash validation runs only when ValidaSAFT converts to true (its
                            // default is "1"). Any exception from ValidaHash is caught and logged
                            // as an error, so the invoice is still exported.
                            if (GlobalHelper.toBool(_parametros["ValidaSAFT"]))
                            {
                                try
                                {
                                    atHash.ValidaHash(GlobalHelper.toDateTime(sqlReader["data"]),
                                                    GlobalHelper.toString(sqlReader["documento"]),
                                                    GlobalHelper.toString(sqlReader["serie"]),
                                                    GlobalHelper.toInt(sqlReader["numero"]),
                                                    GlobalHelper.toDecimal(sqlReader["total"]),
                                                    SDSICI.Hash,
                                                    GlobalHelper.toString(sqlReader["hashstring"]));
                                }
                                catch (Exception ex)
                                {
                                    setLog(ex.Message, true);
                                }
                            }

                            // Period is the month number without padding, for example "3";
                            // payments use GlobalHelper.mes with 2 instead.
                            SDSICI.Period = GlobalHelper.toDateTime(sqlReader["data"]).Month.ToString();
                            SDSICI.InvoiceDate = GlobalHelper.toDateTime(sqlReader["data"]);
                            // A document class that does not map to InvoiceType falls back to FT.
                            SDSICI.InvoiceType = GlobalHelper.toEnum(sqlReader["classe"], InvoiceType.FT);
                            SDSICI.SpecialRegimes = new SpecialRegimes()
                            {
                                SelfBillingIndicator = GlobalHelper.toString(sqlReader["autofatura"]),//AUTO FATURAÇÃO
                                CashVATSchemeIndicator = "0",//IVA de Caixa
                                ThirdPartiesBillingIndicator = "0",//faturação a terceiros
                            };
                            // SourceID prefers the situation user and falls back to util, the same
                            // choice as for a normal-status DocumentStatus.
                            SDSICI.SourceID = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["docsituser"], 30), GlobalHelper.toString(sqlReader["util"], 30));//Util
                            SDSICI.SystemEntryDate = GlobalHelper.toDateTime(sqlReader["data"]);
                            SDSICI.CustomerID = NIFHelper.NifPaisNumero(GlobalHelper.toString(sqlReader["forclinipc"], 30), "PT");
                            // ShipTo is written only when street or door is non-blank. The address
                            // detail is cut to 210 characters, and a blank country defaults to PT.
                            if (!string.IsNullOrWhiteSpace(GlobalHelper.toString(sqlReader["dcargarua"]).TrimEnd() + GlobalHelper.toString(sqlReader["dcargaporta"]).TrimEnd()))
                            {
                                SDSICI.ShipTo = new ShippingPointStructure()
                                {
                                    DeliveryDate = GlobalHelper.toDateTime(sqlReader["dtdescarga"]),
                                    Address = new AddressStructure
                                    {
                                        AddressDetail = GlobalHelper.left((GlobalHelper.toString(sqlReader["dcargarua"]).TrimEnd() + " " + GlobalHelper.toString(sqlReader["dcargaporta"]).TrimEnd()), 210),
                                        City = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["ldescarga"], 50), "Desconhecido"),
                                        PostalCode = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["dcargacodp"], 20), "Desconhecido"),
                                        Country = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["dcargapais"], 2), "PT")
                                    }
                                };
                            }
                            if (!string.IsNullOrWhiteSpace(GlobalHelper.toString(sqlReader["cargarua"]).TrimEnd() + GlobalHelper.toString(sqlReader["cargaporta"]).TrimEnd()))
                            {
                                SDSICI.ShipFrom = new ShippingPointStructure()
                                {
                                    DeliveryDate = GlobalHelper.toDateTime(sqlReader["dtcarga"]),
                                    Address = new AddressStructure
                                    {
                                        AddressDetail = GlobalHelper.left((GlobalHelper.toString(sqlReader["cargarua"]).TrimEnd() + " " + GlobalHelper.toString(sqlReader["cargaporta"]).TrimEnd()), 210),
                                        City = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["lcarga"], 50), "Desconhecido"),
                                        PostalCode = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["cargacodp"], 20), "Desconhecido"),
                                        Country = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["cargapais"], 2), "PT")
                                    }
                                };
                            }
                            // MovementStartTime is taken from dtcarga whether or not a ShipFrom
                            // block was written.
                            SDSICI.MovementStartTime = GlobalHelper.toDateTime(sqlReader["dtcarga"]);
                            // The lines are read on a separate connection while this reader stays
                            // open, which works because every helper opens its own SqlConnection.
                            // The direct casts throw if data or id is null.
                            SDSICI.Line = SdSalesInvoicesLines((DateTime)sqlReader["data"], (int)sqlReader["id"]);

                            SDSICI.DocumentTotals = new SourceDocumentsSalesInvoicesInvoiceDocumentTotals
                            {
                                TaxPayable = (decimal)sqlReader["totimp"],
                                NetTotal = (decimal)sqlReader["totliq"],
                                GrossTotal = (decimal)sqlReader["total"]
                            };
                            // A Currency block is added whenever the joined currency abbreviation
                            // differs from the header's EUR. It carries the document total, not a
                            // converted amount.
                            if (GlobalHelper.toString(sqlReader["moeda"]) != myAF.Header.CurrencyCode.ToString())
                            {
                                SDSICI.DocumentTotals.Currency = new Currency
                                {
                                    CurrencyCode = GlobalHelper.toString(sqlReader["moeda"]),
                                    CurrencyAmount = (decimal)sqlReader["total"]
                                };
                            }
                            // Payment methods come from mpagmov rows of origin FT keyed by this
                            // document id.
                            SDSICI.DocumentTotals.Payment = getDocumentPayments("SI", GlobalHelper.toDateTime(sqlReader["data"]), GlobalHelper.toInt(sqlReader["id"]));

                            SDSICI.WithholdingTax = SdSalesInvoicesRetencaoFonte(GlobalHelper.toDateTime(sqlReader["data"]), GlobalHelper.toInt(sqlReader["id"]));

                            resultado.Add(SDSICI);

                            // Records the exported document against the current run id. This
                            // happens once per invoice, each time in its own transaction object.
                            docInSaftFile(SDSICI.InvoiceDate, (int)sqlReader["id"], this.UnideID);
                        }
                    }
                }
            }

            myAF.SourceDocuments.SalesInvoices.Invoice = resultado.ToArray();
        }

        private SourceDocumentsSalesInvoicesInvoiceLine[] SdSalesInvoicesLines(DateTime data_, int docid_)
        {

            // Reads one document's lines and joins cliva by splitting the line's cliva code: the
            // first two characters match artigo and the last two match forcli, so "0312" looks up
            // artigo "03" and forcli "12". The ntc subquery fetches the document class flag that
            // decides debit or credit.
            string sqlQuery =
                "SELECT T1.[docid],T1.[linha],T1.[artigo],T1.[desig1],T1.[unimed],T1.[liquido],T1.[ivatx],T1.[quant],T1.[preco],T1.[linhatipo],(T1.[descclval]+T1.[desc1val]+T1.[desc2val]+T1.[desc3val]+T1.[descvalor]+T1.[descfval]) AS TotLinDesc,T1.[docrefid],ISNULL(T1.[docrefdt],GETDATE()) AS DocRefDt,T1.[docref],T1.[docrefob],T2.[tipoimposto],T2.[taxapais],T2.[taxacode],T2.[taxavalor],T1.[ivaimotivo],T2.[taxaimotivo],T2.[taxanome],(SELECT [ntc] FROM [documentos] WHERE [ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom)) + " AND [documento]=(SELECT TOP 1 [documento] FROM [" + GlobalHelper.ano(DataFrom) + "doccab] WHERE [id]=" + docid_.ToString() + ")) AS ntc " +
                $"FROM [{GlobalHelper.ano(DataFrom)}doclin] T1 " +
                $"LEFT JOIN [cliva] T2 ON (T2.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))} AND LEFT(T1.[cliva],2)=T2.[artigo] AND RIGHT(T1.[cliva],2)=T2.[forcli]) " +
                $"WHERE T1.[docid]={docid_.ToString()} " +
                $"ORDER BY T1.[linha]";
            List<SourceDocumentsSalesInvoicesInvoiceLine> resultado = new List<SourceDocumentsSalesInvoicesInvoiceLine>();

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        while (sqlReader.Read())
                        {
                            // Lines whose article starts with "*" or whose linhatipo is C are
                            // skipped. LineNumber keeps the stored numbering, so the exported
                            // lines can have gaps.
                            if (GlobalHelper.left(GlobalHelper.toString(sqlReader["artigo"]), 1) == "*" || GlobalHelper.toString(sqlReader["linhatipo"]) == "C") continue;
                            SourceDocumentsSalesInvoicesInvoiceLine SDSICIL = new SourceDocumentsSalesInvoicesInvoiceLine();
                            SDSICIL.LineNumber = GlobalHelper.toString(sqlReader["linha"]);
                            SDSICIL.ProductCode = GlobalHelper.toString(sqlReader["artigo"], 60);
                            SDSICIL.ProductDescription = GlobalHelper.toString(sqlReader["desig1"], 200);
                            // GlobalHelper.positive is applied to both quantity and liquido, so
                            // the stored sign is not carried into the file; direction comes only
                            // from ItemElementName.
                            SDSICIL.Quantity = GlobalHelper.positive(GlobalHelper.toDecimal(sqlReader["quant"]));
                            SDSICIL.UnitOfMeasure = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["unimed"], 20), "Unidade");
                            // The unit price is derived from the net line value rather than the
                            // stored price: liquido 30 over quantity 4 gives 7.5. A zero quantity
                            // yields 0 instead of dividing by zero.
                            SDSICIL.UnitPrice = SDSICIL.Quantity == 0 ? 0 : GlobalHelper.positive(GlobalHelper.toDecimal(sqlReader["liquido"])) / SDSICIL.Quantity;
                            SDSICIL.TaxPointDate = data_;
                            SDSICIL.Description = GlobalHelper.toString(sqlReader["desig1"], 200);
                            // Documents whose class has ntc greater than 0 put the amount on the
                            // debit side, all others on the credit side, the same split
                            // documentsAmount uses.
                            SDSICIL.ItemElementName = GlobalHelper.toInt(sqlReader["ntc"]) > 0 ? ItemChoiceType4.DebitAmount : ItemChoiceType4.CreditAmount;
                            SDSICIL.Item = GlobalHelper.positive(GlobalHelper.toDecimal(sqlReader["liquido"]));
                            // A line without a matching cliva row defaults to IVA, region PT and
                            // code ISE.
                            SDSICIL.Tax = new Tax()
                            {
                                TaxType = GlobalHelper.toEnum(sqlReader["tipoimposto"], TaxType.IVA),
                                TaxCountryRegion = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["taxapais"]), "PT"),
                                TaxCode = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["taxacode"], 10), "ISE")
                            };
                            // For IVA the rate comes from the line's ivatx. A zero rate needs an
                            // exemption: the line motive is used, or the cliva motive when the
                            // line's is blank, with the first three characters as the code and the
                            // text from position 5, capped at 60, as the reason.
                            if (SDSICIL.Tax.TaxType == TaxType.IVA)
                            {
                                SDSICIL.Tax.ItemElementName = ItemChoiceType1.TaxPercentage;
                                SDSICIL.Tax.Item = (decimal)sqlReader["ivatx"];
                                if (SDSICIL.Tax.Item == 0)
                                {
                                    string motivo = GlobalHelper.toString(sqlReader["ivaimotivo"], GlobalHelper.toString(sqlReader["taxaimotivo"]));
                                    SDSICIL.TaxExemptionCode = GlobalHelper.left(motivo, 3);
                                    SDSICIL.TaxExemptionReason = GlobalHelper.left(GlobalHelper.substring(motivo, 5), 60);
                                }
                            }
                            else
                            {
                                // Other tax types carry an amount from taxavalor, and a zero
                                // amount gets the fixed M99 exemption.
                                SDSICIL.Tax.ItemElementName = ItemChoiceType1.TaxAmount;
                                SDSICIL.Tax.Item = GlobalHelper.toDecimal(sqlReader["taxavalor"]);
                                if (SDSICIL.Tax.Item == 0)
                                {
                                    SDSICIL.TaxExemptionCode = "M99";
                                    SDSICIL.TaxExemptionReason = "Não sujeito";
                                }
                            }
                            resultado.Add(SDSICIL);
                        }
                    }
                }
            }

            return resultado.ToArray();
        }

        private WithholdingTax[] SdSalesInvoicesRetencaoFonte(DateTime data_, int docid_)
        {

            // Reads the withholding total from the document header; a single row is expected,
            // since the query filters by id.
            string sqlQuery = "SELECT T1.[totliqirs],T1.[totirs] " +
                $"FROM [{GlobalHelper.ano(DataFrom)}doccab] T1 " +
                $"WHERE T1.[id]={docid_.ToString()}";
            List<WithholdingTax> resultado = new List<WithholdingTax>();

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        while (sqlReader.Read())
                        {
                            // A zero withholding total yields an empty array, so no WithholdingTax
                            // element is written for that invoice.
                            if (GlobalHelper.toDecimal(sqlReader["totirs"]) == 0) continue;
                            WithholdingTax SDSIW = new WithholdingTax
                            {
                                WithholdingTaxType = WithholdingTaxType.IRS,
                                WithholdingTaxAmount = GlobalHelper.toDecimal(sqlReader["totirs"])
                            };
                            resultado.Add(SDSIW);
                        }
                    }
                }
            }

            return resultado.ToArray();
        }

        private Settlement[] SdSalesInvoicesAcordosPagamento(DateTime data_, int docid_)
        {

            // Reads the same header withholding columns as SdSalesInvoicesRetencaoFonte. For a
            // non-zero totirs it builds one Settlement with amount 0, the given date and empty
            // terms.
            string sqlQuery = "SELECT T1.[totliqirs],T1.[totirs] " +
                $"FROM [{GlobalHelper.ano(DataFrom)}doccab] T1 " +
                $"WHERE T1.[id]={docid_.ToString()}";
            List<Settlement> resultado = new List<Settlement>();

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        while (sqlReader.Read())
                        {
                            if (GlobalHelper.toDecimal(sqlReader["totirs"]) == 0) continue;
                            Settlement D = new Settlement
                            {
                                SettlementAmount = 0,
                                SettlementDate = data_,
                                PaymentTerms = ""
                            };
                            resultado.Add(D);
                        }
                    }
                }
            }

            return resultado.ToArray();
        }

        private void SdMovementofGoods(AuditFile myAF_)
        {
            // Assumes SdSalesInvoices has already created SourceDocuments.
            myAF_.SourceDocuments.MovementOfGoods = new SourceDocumentsMovementOfGoods();
            // The count comes from a LEFT JOIN to doclin, so every joined row counts, including
            // lines that SdMovementofGoodsLines later skips. A header with no lines still adds one
            // row with a null quantity.
            decimal[] valores = documentsLinesTotals("MG");
            myAF_.SourceDocuments.MovementOfGoods.NumberOfMovementLines = GlobalHelper.toString(valores[0]);
            myAF_.SourceDocuments.MovementOfGoods.TotalQuantityIssued = valores[1];
            // The logged number of movement documents comes from a separate count query, which
            // also overwrites DocsNum.
            setLog("O presente ficheiro SAFT-PT contém " + this.documentsNumber("MG").ToString() + " Documentos de Movimentação de Mercadorias.", false);
            setLog($"\tTotais - Linhas: {myAF_.SourceDocuments.MovementOfGoods.NumberOfMovementLines}, Artigos Quant.: {myAF_.SourceDocuments.MovementOfGoods.TotalQuantityIssued}.", false);
            // The early exit is decided by the line count, so with 0 lines StockMovement stays
            // null.
            if (GlobalHelper.toDecimal(myAF_.SourceDocuments.MovementOfGoods.NumberOfMovementLines) <= 0) return;

            // Movements include document types S, T and E, unlike sales invoices, which include
            // only S and T.
            string sqlQuery =
                "SELECT T1.[id],T1.[documento],T1.[numero],T1.[serie],T1.[data],T1.[desig],T1.[abrev],T1.[dtcarga],T1.[cargarua],T1.[cargaporta],T1.[cargacodp],T1.[lcarga],T1.[cargapais],T1.[dtdescarga],T1.[dcargarua],T1.[dcargaporta],T1.[dcargacodp],T1.[ldescarga],T1.[dcargapais],T1.[forcli],T1.[forclinipc],T1.[forclinome],T1.[forclimor1],T1.[forclimor2],T1.[forclipost],T1.[forcliloc],T1.[totimp],T1.[totliq],T1.[total],T1.[docsituacao],T1.[docsitdt],T1.[docsitmot],T1.[docsituser],T1.[hashstring],T1.[hash],T1.[hashcontrol],T1.[tipo],T1.[docori],T1.[docref],T1.[docrefob],T1.[util],T2.[classe],T5.[abrev] AS Moeda " +
                    $"FROM [{GlobalHelper.ano(DataFrom)}doccab] T1 " +
                        $"LEFT JOIN [documentos] T2 ON (T2.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))} AND T2.[documento]=T1.[documento]) " +
                        $"LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe]) " +
                        $"LEFT JOIN [moedas] T5 ON (T5.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))} AND T5.[moeda]=T1.[moeda])" + _whereString +
                        $" AND T1.[tipo] IN ('S','T','E') AND T3.[sdoctype]={GlobalHelper.plicas("MG")} " +
                    $"ORDER BY T1.[documento],T1.[serie],T1.[numero]";
            List<SourceDocumentsMovementOfGoodsStockMovement> resultado = new List<SourceDocumentsMovementOfGoodsStockMovement>();

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        if (!sqlReader.HasRows)
                        {
                            setLog("Não foram detectados Documentos Comerciais. Contacte o suporte tecnico.", false);
                            myAF_.SourceDocuments.MovementOfGoods.StockMovement = resultado.ToArray();
                            return;
                        }

                        claAT_Hash atHash = new claAT_Hash();
                        while (sqlReader.Read())
                        {
                            SourceDocumentsMovementOfGoodsStockMovement SDMOGSM = new SourceDocumentsMovementOfGoodsStockMovement();
                            // The document code is trimmed here but the series is not; work
                            // documents trim both and invoices trim neither.
                            SDMOGSM.DocumentNumber = GlobalHelper.toString(sqlReader["documento"]).TrimEnd() + " " + GlobalHelper.toString(sqlReader["serie"]) + "/" + GlobalHelper.toString(sqlReader["numero"]);
                            SDMOGSM.ATCUD = "0";
                            SDMOGSM.DocumentStatus = new SourceDocumentsMovementOfGoodsStockMovementDocumentStatus();
                            SDMOGSM.DocumentStatus.MovementStatus = GlobalHelper.toEnum(sqlReader["docsituacao"], MovementStatus.N);
                            if (SDMOGSM.DocumentStatus.MovementStatus != MovementStatus.N)
                            {
                                SDMOGSM.DocumentStatus.MovementStatusDate = GlobalHelper.toDateTime(sqlReader["docsitdt"]);
                                SDMOGSM.DocumentStatus.Reason = GlobalHelper.toString(sqlReader["docsitmot"], 50);
                                SDMOGSM.DocumentStatus.SourceID = GlobalHelper.toString(sqlReader["docsituser"], 30);
                            }
                            else
                            {
                                SDMOGSM.DocumentStatus.MovementStatusDate = GlobalHelper.toDateTime(sqlReader["data"]);
                                SDMOGSM.DocumentStatus.SourceID = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["docsituser"], 30), GlobalHelper.toString(sqlReader["util"], 30));
                            }
                            SDMOGSM.DocumentStatus.SourceBilling = GlobalHelper.toEnum(sqlReader["docori"], SAFTPTSourceBilling.P);

                            SDMOGSM.Hash = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["hash"]), "0");
                            SDMOGSM.HashControl = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["hashcontrol"]), "0");
                            if (GlobalHelper.toBool(_parametros["ValidaSAFT"]))
                            {
                                try
                                {
                                    atHash.ValidaHash(GlobalHelper.toDateTime(sqlReader["data"]),
                                                    GlobalHelper.toString(sqlReader["documento"]),
                                                    GlobalHelper.toString(sqlReader["serie"]),
                                                    GlobalHelper.toInt(sqlReader["numero"]),
                                                    GlobalHelper.toDecimal(sqlReader["total"]),
                                                    SDMOGSM.Hash,
                                                    GlobalHelper.toString(sqlReader["hashstring"]));
                                }
                                catch (Exception ex)
                                {
                                    setLog(ex.Message, true);
                                }
                            }

                            // The direct DateTime cast throws if data is null, whereas
                            // SystemEntryDate below goes through GlobalHelper.toDateTime.
                            SDMOGSM.Period = ((DateTime)sqlReader["data"]).Month.ToString();
                            SDMOGSM.MovementDate = (DateTime)sqlReader["data"];
                            SDMOGSM.MovementType = GlobalHelper.toEnum(sqlReader["classe"], MovementType.GR);
                            SDMOGSM.SystemEntryDate = GlobalHelper.toDateTime(sqlReader["data"]);
                            // Types S and T make Item a customer id and type E a supplier id. Any
                            // other type throws, and because Start rethrows, that aborts the whole
                            // file.
                            if (GlobalHelper.toString(sqlReader["tipo"]) == "S" || GlobalHelper.toString(sqlReader["tipo"]) == "T")
                            {
                                SDMOGSM.ItemElementName = ItemChoiceType5.CustomerID;
                            }
                            else if (GlobalHelper.toString(sqlReader["tipo"]) == "E")
                            {
                                SDMOGSM.ItemElementName = ItemChoiceType5.SupplierID;
                            }
                            else
                            {
                                throw new Exception("Tipo de documento inválido para SAFT.");
                            }
                            // A blank tax number is exported as the final-consumer id instead of
                            // an empty value.
                            SDMOGSM.Item = NIFHelper.NifPaisNumero(GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["forclinipc"], 30), "PT999999990"), "PT");
                            SDMOGSM.SourceID = GlobalHelper.toString(sqlReader["util"], 30);
                            // Unlike invoices, these address details are not cut to 210
                            // characters.
                            if (!string.IsNullOrWhiteSpace(GlobalHelper.toString(sqlReader["dcargarua"]).TrimEnd() + GlobalHelper.toString(sqlReader["dcargaporta"]).TrimEnd()))
                            {
                                SDMOGSM.ShipTo = new ShippingPointStructure()
                                {
                                    DeliveryDate = GlobalHelper.toDateTime(sqlReader["dtdescarga"]),
                                    Address = new AddressStructure
                                    {
                                        AddressDetail = GlobalHelper.toString(sqlReader["dcargarua"]).TrimEnd() + " " + GlobalHelper.toString(sqlReader["dcargaporta"]).TrimEnd(),
                                        City = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["ldescarga"], 50), "Desconhecido"),
                                        PostalCode = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["dcargacodp"], 20), "Desconhecido"),
                                        Country = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["dcargapais"], 2), "PT")
                                    }
                                };
                            }
                            if (!string.IsNullOrWhiteSpace(GlobalHelper.toString(sqlReader["cargarua"]).TrimEnd() + GlobalHelper.toString(sqlReader["cargaporta"]).TrimEnd()))
                            {
                                SDMOGSM.ShipFrom = new ShippingPointStructure()
                                {
                                    DeliveryDate = GlobalHelper.toDateTime(sqlReader["dtcarga"]),
                                    Address = new AddressStructure
                                    {
                                        AddressDetail = GlobalHelper.toString(sqlReader["cargarua"]).TrimEnd() + " " + GlobalHelper.toString(sqlReader["cargaporta"]).TrimEnd(),
                                        City = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["lcarga"], 50), "Desconhecido"),
                                        PostalCode = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["cargacodp"], 20), "Desconhecido"),
                                        Country = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["cargapais"], 2), "PT")
                                    }
                                };
                            }
                            SDMOGSM.MovementStartTime = GlobalHelper.toDateTime(sqlReader["dtcarga"]);
                            // The argument order here is id then date, the reverse of
                            // SdSalesInvoicesLines.
                            SDMOGSM.Line = SdMovementofGoodsLines((int)sqlReader["id"], (DateTime)sqlReader["data"]);

                            SDMOGSM.DocumentTotals = new SourceDocumentsMovementOfGoodsStockMovementDocumentTotals
                            {
                                TaxPayable = (decimal)sqlReader["totimp"],
                                NetTotal = (decimal)sqlReader["totliq"],
                                GrossTotal = (decimal)sqlReader["total"]
                            };
                            if (GlobalHelper.toString(sqlReader["moeda"]) != myAF_.Header.CurrencyCode.ToString())
                            {
                                SDMOGSM.DocumentTotals.Currency = new Currency
                                {
                                    CurrencyCode = GlobalHelper.toString(sqlReader["moeda"]),
                                    CurrencyAmount = (decimal)sqlReader["total"]
                                };
                            }

                            resultado.Add(SDMOGSM);

                            // Each exported movement is recorded against the current run id, like
                            // the invoices.
                            docInSaftFile(SDMOGSM.MovementDate, GlobalHelper.toInt(sqlReader["id"]), this.UnideID);
                        }
                    }
                }
            }

            myAF_.SourceDocuments.MovementOfGoods.StockMovement = resultado.ToArray();
        }

        private SourceDocumentsMovementOfGoodsStockMovementLine[] SdMovementofGoodsLines(int docId, DateTime docData)
        {
            List<SourceDocumentsMovementOfGoodsStockMovementLine> resultado = new List<SourceDocumentsMovementOfGoodsStockMovementLine>();

            string sqlQuery =
                "SELECT T1.[docid],T1.[linha],T1.[artigo],T1.[desig1],T1.[unimed],T1.[liquido],T1.[ivatx],T1.[quant],T1.[preco],T1.[linhatipo],(T1.[descclval]+T1.[desc1val]+T1.[desc2val]+T1.[desc3val]+T1.[descvalor]+T1.[descfval]) AS TotLinDesc,T1.[docrefid],ISNULL(T1.[docrefdt],GETDATE()) AS DocRefDt,T1.[docref],T1.[docrefn],T1.[docrefrazao],T2.[tipoimposto],T2.[taxapais],T2.[taxacode],T2.[taxavalor],T1.[ivaimotivo],T2.[taxaimotivo],T2.[taxanome],(SELECT [ntc] FROM [documentos] WHERE [ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom)) + " AND [documento]=(SELECT TOP 1 [documento] FROM [" + GlobalHelper.ano(DataFrom) + "doccab] WHERE [id]=" + docId.ToString() + ")) AS ntc " +
                $"FROM [{GlobalHelper.ano(DataFrom)}doclin] T1 " +
                $"LEFT JOIN [cliva] T2 ON (T2.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))} AND LEFT(T1.[cliva],2)=T2.[artigo] AND RIGHT(T1.[cliva],2)=T2.[forcli]) " +
                $"WHERE T1.[docid]={docId.ToString()} " +
                $"ORDER BY T1.[linha]";
            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        // A document without lines is logged as an error here, while the
                        // work-document version logs the same case as informational.
                        if (!sqlReader.HasRows)
                        {
                            setLog("ERRO nas linhas do documento com o ID: " + docId.ToString() + ". Contacte o suporte tecnico.", true);
                            return resultado.ToArray();
                        }
                        while (sqlReader.Read())
                        {
                            if (GlobalHelper.left(GlobalHelper.toString(sqlReader["artigo"]), 1) == "*" || GlobalHelper.toString(sqlReader["linhatipo"]) == "C") continue;
                            SourceDocumentsMovementOfGoodsStockMovementLine SDMOGSMLine = new SourceDocumentsMovementOfGoodsStockMovementLine();
                            SDMOGSMLine.LineNumber = GlobalHelper.toString(sqlReader["linha"]);
                            SDMOGSMLine.ProductCode = GlobalHelper.toString(sqlReader["artigo"], 60);
                            SDMOGSMLine.ProductDescription = GlobalHelper.toString(sqlReader["desig1"], 200);
                            SDMOGSMLine.Quantity = GlobalHelper.positive(GlobalHelper.toDecimal(sqlReader["quant"]));
                            SDMOGSMLine.UnitOfMeasure = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["unimed"], 20), "Unidade");
                            SDMOGSMLine.UnitPrice = SDMOGSMLine.Quantity == 0 ? 0 : GlobalHelper.positive(GlobalHelper.toDecimal(sqlReader["liquido"])) / SDMOGSMLine.Quantity;
                            SDMOGSMLine.Description = GlobalHelper.toString(sqlReader["desig1"], 200);
                            SDMOGSMLine.ItemElementName = GlobalHelper.toInt(sqlReader["ntc"]) > 0 ? ItemChoiceType6.DebitAmount : ItemChoiceType6.CreditAmount;
                            SDMOGSMLine.Item = GlobalHelper.positive(GlobalHelper.toDecimal(sqlReader["liquido"]));
                            SDMOGSMLine.Tax = new MovementTax
                            {
                                TaxType = GlobalHelper.toEnum(sqlReader["tipoimposto"], SAFTPTMovementTaxType.IVA),
                                TaxCountryRegion = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["taxapais"]), "PT"),
                                TaxCode = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["taxacode"]), "ISE")
                            };
                            // MovementTax has only a percentage. Non-IVA types are forced to 0, so
                            // they always take the M99 exemption; the test after the assignment is
                            // therefore always true.
                            if (SDMOGSMLine.Tax.TaxType == SAFTPTMovementTaxType.IVA)
                            {
                                SDMOGSMLine.Tax.TaxPercentage = GlobalHelper.toDecimal(sqlReader["ivatx"]);
                                if (SDMOGSMLine.Tax.TaxPercentage == 0)
                                {
                                    string motivo = GlobalHelper.toString(sqlReader["ivaimotivo"], GlobalHelper.toString(sqlReader["taxaimotivo"]));
                                    SDMOGSMLine.TaxExemptionCode = GlobalHelper.left(motivo, 3);
                                    SDMOGSMLine.TaxExemptionReason = GlobalHelper.left(GlobalHelper.substring(motivo, 5), 60);
                                }
                            }
                            else
                            {
                                SDMOGSMLine.Tax.TaxPercentage = 0;
                                if (SDMOGSMLine.Tax.TaxPercentage == 0)
                                {
                                    SDMOGSMLine.TaxExemptionCode = "M99";
                                    SDMOGSMLine.TaxExemptionReason = "Não sujeito; não tributado (ou similar)";
                                }
                            }
                            resultado.Add(SDMOGSMLine);
                        }
                    }
                }
            }

            return resultado.ToArray();
        }

        private void SdWorkingDocuments(AuditFile myAF_)
        {
            // Same counting scheme as sales invoices, but the WD counters include type E
            // documents. The per-code breakdown, however, filters only S and T.
            myAF_.SourceDocuments.WorkingDocuments = new SourceDocumentsWorkingDocuments
            {
                NumberOfEntries = documentsNumber("WD").ToString(),
                TotalDebit = documentsAmount("WD")[0],
                TotalCredit = documentsAmount("WD")[1]
            };
            setLog("O presente ficheiro SAFT-PT contém " + myAF_.SourceDocuments.WorkingDocuments.NumberOfEntries + " Documentos de Conferencia.", false);
            documentsAmountGroupByDocument("WD");
            setLog($"\tTotais - DÉBITO: {myAF_.SourceDocuments.WorkingDocuments.TotalDebit}, CRÉDITO: {myAF_.SourceDocuments.WorkingDocuments.TotalCredit}", false);
            // A zero count returns before the detail query, leaving WorkDocument null.
            if (GlobalHelper.toDecimal(myAF_.SourceDocuments.WorkingDocuments.NumberOfEntries) <= 0) return;

            string sqlQuery =
                "SELECT T1.[id],T1.[documento],T1.[numero],T1.[serie],T1.[data],T1.[desig],T1.[abrev],T1.[dtcarga],T1.[cargarua],T1.[cargaporta],T1.[cargacodp],T1.[lcarga],T1.[cargapais],T1.[dtdescarga],T1.[dcargarua],T1.[dcargaporta],T1.[dcargacodp],T1.[ldescarga],T1.[dcargapais],T1.[forcli],T1.[forclinipc],T1.[forclinome],T1.[forclimor1],T1.[forclimor2],T1.[forclipost],T1.[forcliloc],T1.[totimp],T1.[totliq],T1.[total],T1.[docsituacao],T1.[docsitdt],T1.[docsitmot],T1.[docsituser],T1.[hashstring],T1.[hash],T1.[hashcontrol],T1.[tipo],T1.[docori],T1.[docref],T1.[docrefob],T1.[util],T2.[classe],T5.[abrev] AS Moeda " +
                    $"FROM [{GlobalHelper.ano(DataFrom)}doccab] T1 " +
                        $"LEFT JOIN [documentos] T2 ON (T2.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))} AND T2.[documento]=T1.[documento]) " +
                        $"LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe]) " +
                        $"LEFT JOIN [moedas] T5 ON (T5.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))} AND T5.[moeda]=T1.[moeda])" + _whereString +
                        $" AND T1.[tipo] IN ('S','T','E') AND T3.[sdoctype]={GlobalHelper.plicas("WD")} " +
                    $"ORDER BY T1.[documento],T1.[serie],T1.[numero]";
            List<SourceDocumentsWorkingDocumentsWorkDocument> resultado = new List<SourceDocumentsWorkingDocumentsWorkDocument>();

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        // There is no HasRows check, so an empty result leaves an empty
                        // WorkDocument array.
                        claAT_Hash atHash = new claAT_Hash();
                        while (sqlReader.Read())
                        {
                            SourceDocumentsWorkingDocumentsWorkDocument SDWDWD = new SourceDocumentsWorkingDocumentsWorkDocument();
                            SDWDWD.DocumentNumber = GlobalHelper.toString(sqlReader["documento"]).TrimEnd() + " " + GlobalHelper.toString(sqlReader["serie"]).TrimEnd() + "/" + GlobalHelper.toString(sqlReader["numero"]);
                            SDWDWD.ATCUD = "0";
                            SDWDWD.DocumentStatus = new SourceDocumentsWorkingDocumentsWorkDocumentDocumentStatus();
                            SDWDWD.DocumentStatus.WorkStatus = GlobalHelper.toEnum(sqlReader["docsituacao"], WorkStatus.N);
                            // The branches are ordered the other way round from invoices but mean
                            // the same: a normal status uses the document date and the situation
                            // or util user, and any other status uses the situation columns.
                            if (SDWDWD.DocumentStatus.WorkStatus == WorkStatus.N)
                            {
                                SDWDWD.DocumentStatus.WorkStatusDate = GlobalHelper.toDateTime(sqlReader["data"]);
                                SDWDWD.DocumentStatus.SourceID = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["docsituser"], 30), GlobalHelper.toString(sqlReader["util"], 30));
                            }
                            else
                            {
                                SDWDWD.DocumentStatus.WorkStatusDate = GlobalHelper.toDateTime(sqlReader["docsitdt"]);
                                SDWDWD.DocumentStatus.Reason = GlobalHelper.toString(sqlReader["docsitmot"], 50);
                                SDWDWD.DocumentStatus.SourceID = GlobalHelper.toString(sqlReader["docsituser"], 30);
                            }
                            SDWDWD.DocumentStatus.SourceBilling = GlobalHelper.toEnum(sqlReader["docori"], SAFTPTSourceBilling.P);

                            SDWDWD.Hash = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["hash"]), "0");
                            SDWDWD.HashControl = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["hashcontrol"]), "0");
                            if (GlobalHelper.toBool(_parametros["ValidaSAFT"]))
                            {
                                try
                                {
                                    atHash.ValidaHash(GlobalHelper.toDateTime(sqlReader["data"]),
                                                    GlobalHelper.toString(sqlReader["documento"]),
                                                    GlobalHelper.toString(sqlReader["serie"]),
                                                    GlobalHelper.toInt(sqlReader["numero"]),
                                                    GlobalHelper.toDecimal(sqlReader["total"]),
                                                    SDWDWD.Hash,
                                                    GlobalHelper.toString(sqlReader["hashstring"]));
                                }
                                catch (Exception ex)
                                {
                                    setLog(ex.Message, true);
                                }
                            }

                            SDWDWD.Period = ((DateTime)sqlReader["data"]).Month.ToString();
                            SDWDWD.WorkDate = (DateTime)sqlReader["data"];
                            SDWDWD.WorkType = GlobalHelper.toEnum(sqlReader["classe"], WorkType.DC);
                            // The document SourceID uses util only, while the status SourceID may
                            // use the situation user.
                            SDWDWD.SourceID = GlobalHelper.toString(sqlReader["util"], 30);
                            SDWDWD.SystemEntryDate = GlobalHelper.toDateTime(sqlReader["data"]);
                            // CustomerID is filled from the party NIF even for type E documents;
                            // there is no supplier choice as there is in movements.
                            SDWDWD.CustomerID = NIFHelper.NifPaisNumero(GlobalHelper.toString(sqlReader["forclinipc"], 30), "PT");

                            SDWDWD.Line = SdWorkingDocumentsLines((int)sqlReader["id"], (DateTime)sqlReader["data"]);

                            SDWDWD.DocumentTotals = new SourceDocumentsWorkingDocumentsWorkDocumentDocumentTotals
                            {
                                TaxPayable = (decimal)sqlReader["totimp"],
                                NetTotal = (decimal)sqlReader["totliq"],
                                GrossTotal = (decimal)sqlReader["total"]
                            };
                            if (GlobalHelper.toString(sqlReader["moeda"]) != myAF_.Header.CurrencyCode.ToString())
                            {
                                SDWDWD.DocumentTotals.Currency = new Currency
                                {
                                    CurrencyCode = GlobalHelper.toString(sqlReader["moeda"]),
                                    CurrencyAmount = (decimal)sqlReader["total"]
                                };
                            }

                            resultado.Add(SDWDWD);

                            docInSaftFile(SDWDWD.WorkDate, (int)sqlReader["id"], this.UnideID);
                        }
                    }
                }
            }

            myAF_.SourceDocuments.WorkingDocuments.WorkDocument = resultado.ToArray();
        }

        private SourceDocumentsWorkingDocumentsWorkDocumentLine[] SdWorkingDocumentsLines(int docId, DateTime docData)
        {
            List<SourceDocumentsWorkingDocumentsWorkDocumentLine> resultado = new List<SourceDocumentsWorkingDocumentsWorkDocumentLine>();

            string sqlQuery =
                "SELECT T1.[docid],T1.[linha],T1.[artigo],T1.[desig1],T1.[unimed],T1.[liquido],T1.[ivatx],T1.[quant],T1.[preco],T1.[linhatipo],(T1.[descclval]+T1.[desc1val]+T1.[desc2val]+T1.[desc3val]+T1.[descvalor]+T1.[descfval]) AS TotLinDesc,T1.[docrefid],ISNULL(T1.[docrefdt],GETDATE()) AS DocRefDt,T1.[docref],T1.[docrefn],T1.[docrefrazao],T2.[tipoimposto],T2.[taxapais],T2.[taxacode],T2.[taxavalor],T1.[ivaimotivo],T2.[taxaimotivo],T2.[taxanome],(SELECT [ntc] FROM [documentos] WHERE [ano]=" + GlobalHelper.plicas(GlobalHelper.ano(DataFrom)) + " AND [documento]=(SELECT TOP 1 [documento] FROM [" + GlobalHelper.ano(DataFrom) + "doccab] WHERE [id]=" + docId.ToString() + ")) AS ntc " +
                $"FROM [{GlobalHelper.ano(DataFrom)}doclin] T1 " +
                $"LEFT JOIN [cliva] T2 ON (T2.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))} AND LEFT(T1.[cliva],2)=T2.[artigo] AND RIGHT(T1.[cliva],2)=T2.[forcli]) " +
                $"WHERE T1.[docid]={docId.ToString()} " +
                $"ORDER BY T1.[linha]";
            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        if (!sqlReader.HasRows)
                        {
                            setLog("ERRO nas linhas do documento com o ID: " + docId.ToString() + ". Contacte o suporte tecnico.", false);
                            return resultado.ToArray();
                        }
                        while (sqlReader.Read())
                        {
                            if (GlobalHelper.left(GlobalHelper.toString(sqlReader["artigo"]), 1) == "*" || GlobalHelper.toString(sqlReader["linhatipo"]) == "C") continue;
                            SourceDocumentsWorkingDocumentsWorkDocumentLine SDWDWDL = new SourceDocumentsWorkingDocumentsWorkDocumentLine();
                            SDWDWDL.LineNumber = GlobalHelper.toString(sqlReader["linha"]);
                            SDWDWDL.ProductCode = GlobalHelper.toString(sqlReader["artigo"], 60);
                            SDWDWDL.ProductDescription = GlobalHelper.toString(sqlReader["desig1"], 200);
                            // Unlike the invoice and movement lines, quantity and amount keep
                            // their stored sign here, so negative lines stay negative. The direct
                            // casts throw on null.
                            SDWDWDL.Quantity = (decimal)sqlReader["quant"];
                            SDWDWDL.UnitOfMeasure = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["unimed"], 20), "Unidade");
                            // The same net-value division as for invoices, applied to signed
                            // values; liquido -20 over quantity -4 gives 5.
                            SDWDWDL.UnitPrice = SDWDWDL.Quantity == 0 ? 0 : (decimal)sqlReader["liquido"] / SDWDWDL.Quantity;
                            SDWDWDL.TaxPointDate = docData;
                            SDWDWDL.Description = GlobalHelper.toString(sqlReader["desig1"], 200);
                            SDWDWDL.ItemElementName = GlobalHelper.toInt(sqlReader["ntc"]) > 0 ? ItemChoiceType7.DebitAmount : ItemChoiceType7.CreditAmount;
                            SDWDWDL.Item = (decimal)sqlReader["liquido"];
                            SDWDWDL.Tax = new Tax
                            {
                                TaxType = GlobalHelper.toEnum(sqlReader["tipoimposto"], TaxType.IVA),
                                TaxCountryRegion = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["taxapais"]), "PT"),
                                TaxCode = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["taxacode"]), "ISE")
                            };
                            if (SDWDWDL.Tax.TaxType == TaxType.IVA)
                            {
                                SDWDWDL.Tax.ItemElementName = ItemChoiceType1.TaxPercentage;
                                SDWDWDL.Tax.Item = (decimal)sqlReader["ivatx"];
                                if (SDWDWDL.Tax.Item == 0)
                                {
                                    string motivo = GlobalHelper.toString(sqlReader["ivaimotivo"], GlobalHelper.toString(sqlReader["taxaimotivo"]));
                                    SDWDWDL.TaxExemptionCode = GlobalHelper.left(motivo, 3);
                                    SDWDWDL.TaxExemptionReason = GlobalHelper.left(GlobalHelper.substring(motivo, 5), 60);
                                }
                            }
                            else
                            {
                                SDWDWDL.Tax.ItemElementName = ItemChoiceType1.TaxAmount;
                                // A direct cast is used here, so a null taxavalor from a missing
                                // cliva match throws, where the invoice lines use
                                // GlobalHelper.toDecimal.
                                SDWDWDL.Tax.Item = (decimal)sqlReader["taxavalor"];
                                if (SDWDWDL.Tax.Item == 0)
                                {
                                    SDWDWDL.TaxExemptionCode = "M99";
                                    SDWDWDL.TaxExemptionReason = "Não sujeito; não tributado (ou similar)";
                                }
                            }
                            resultado.Add(SDWDWDL);
                        }
                    }
                }
            }

            return resultado.ToArray();
        }

        private SourceDocumentsPayments SdPaymentDocuments()
        {
            SourceDocumentsPayments sdpayments = new SourceDocumentsPayments();
            // Counts and totals current-account movements of class PD. A D flag adds to the debit
            // total and any other flag to the credit total. An aggregate without GROUP BY returns
            // exactly one row, with null sums when nothing matches, so the reader normally has a
            // row.
            string sqlQuery = "SELECT COUNT(*) AS NumDocumentos,SUM( CASE [dbcr] WHEN 'D' THEN T1.[valor] ELSE 0 END ) DbTotal,SUM( CASE [dbcr] WHEN 'D' THEN 0 ELSE T1.[valor] END ) CrTotal " +
                $"FROM [{GlobalHelper.ano(DataFrom)}ccmov] T1 " +
                $"LEFT JOIN [documentos] T2 ON (T2.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))} AND T2.[documento]=T1.[doccod]) " +
                $"LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" + _whereString +
                $" AND T1.[origem]='CC' AND T1.[movtipo]='M' AND T1.[tipo]=2 AND LEFT(T1.[radical],1)='C' AND T3.[sdoctype]={GlobalHelper.plicas("PD")} ";

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        if (!sqlReader.HasRows)
                        {
                            return null;
                        }
                        sqlReader.Read();
                        sdpayments.NumberOfEntries = GlobalHelper.toString(sqlReader["NumDocumentos"]);
                        // Null sums convert through GlobalHelper.toDecimal and are rounded to 2
                        // decimals.
                        sdpayments.TotalDebit = GlobalHelper.round(GlobalHelper.toDecimal(sqlReader["DbTotal"]), 2);
                        sdpayments.TotalCredit = GlobalHelper.round(GlobalHelper.toDecimal(sqlReader["CrTotal"]), 2);
                    }
                }
            }

            setLog("O presente ficheiro SAFT-PT contém " + sdpayments.NumberOfEntries + " Documentos de Pagamento.", false);
            setLog($"\tTotais - DÉBITO: {sdpayments.TotalDebit}, CRÉDITO: {sdpayments.TotalCredit}", false);
            // A count of 0 returns null, so SourceDocuments treats payments as absent.
            if (GlobalHelper.toDecimal(sdpayments.NumberOfEntries) <= 0) return null;

            // Lists the same movements in document order. The receipt reference comes from the
            // izUDF_DocIdFull database function and the customer tax number from the first
            // matching clientes row.
            sqlQuery = "SELECT T1.[movimento],[dbo].[izUDF_DocIdFull]([doccod],[docserie],[docnum]) AS DocRefNo,T1.[data],T1.[situacao],T1.[sitdt],T1.[sitmot],T1.[situser],T1.[valor],(SELECT TOP 1 [contrib] FROM [clientes] WHERE [cliente]=T1.[entidade]) AS Contrib " +
                $"FROM [{GlobalHelper.ano(DataFrom)}ccmov] T1 " +
                $"LEFT JOIN [documentos] T2 ON (T2.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))} AND T2.[documento]=T1.[doccod]) " +
                $"LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" + _whereString +
                $" AND T1.[origem]='CC' AND T1.[movtipo]='M' AND T1.[tipo]=2 AND LEFT(T1.[radical],1)='C' AND T3.[sdoctype]={GlobalHelper.plicas("PD")} " +
                $"ORDER BY T1.[doccod],T1.[docserie],T1.[docnum]";
            List<SourceDocumentsPaymentsPayment> resultado = new List<SourceDocumentsPaymentsPayment>();
            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        while (sqlReader.Read())
                        {
                            SourceDocumentsPaymentsPayment SDP = new SourceDocumentsPaymentsPayment()
                            {
                                PaymentRefNo = GlobalHelper.toString(sqlReader["DocRefNo"], 60),
                                ATCUD = "0",
                                Period = GlobalHelper.mes(GlobalHelper.toDateTime(sqlReader["data"]), 2),
                                TransactionDate = GlobalHelper.toDateTime(sqlReader["data"]),
                                PaymentType = SAFTPTPaymentType.RG,
                                DocumentStatus = new SourceDocumentsPaymentsPaymentDocumentStatus
                                {
                                    PaymentStatus = GlobalHelper.toEnum(sqlReader["situacao"], PaymentStatus.N),
                                    PaymentStatusDate = GlobalHelper.toDateTime(sqlReader["sitdt"]),
                                    Reason = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["sitmot"], 50), null),
                                    SourceID = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["situser"], 30), "001"),
                                    SourcePayment = SAFTPTSourcePayment.P
                                },
                                PaymentMethod = getDocumentPayments("PD", GlobalHelper.toDateTime(sqlReader["data"]), GlobalHelper.toInt(sqlReader["movimento"])),
                                SourceID = GlobalHelper.whenEmpty(GlobalHelper.toString(sqlReader["situser"]), "001"),
                                SystemEntryDate = GlobalHelper.toDateTime(sqlReader["data"]),
                                CustomerID = NIFHelper.NifPaisNumero(GlobalHelper.toString(sqlReader["Contrib"], 30), "PT"),
                                Line = getPaymentLines(GlobalHelper.toDateTime(sqlReader["data"]), GlobalHelper.toInt(sqlReader["movimento"])),
                                DocumentTotals = new SourceDocumentsPaymentsPaymentDocumentTotals
                                {
                                    TaxPayable = 0,
                                    NetTotal = GlobalHelper.toDecimal(sqlReader["valor"]),
                                    GrossTotal = GlobalHelper.toDecimal(sqlReader["valor"])
                                }
                            };
                            resultado.Add(SDP);
                        }
                        sdpayments.Payment = resultado.ToArray();
                    }
                }
            }

            return sdpayments;
        }

        private SourceDocumentsPaymentsPaymentLine[] getPaymentLines(DateTime data_, int docid_)
        {

            // Joins each movement to its settlement rows in ccliq, filtered by liqmov equal to the
            // receipt's movement. ROW_NUMBER orders by date descending while the result set is
            // ordered by date ascending. For two settled documents, one early and one late, the
            // late one is numbered 1, and the rows come out as 2 then 1.
            string sqlQuery = "SELECT ROW_NUMBER() OVER(ORDER BY T2.[liqmov], T1.[data] DESC) AS Linha,[dbo].[izUDF_DocIdFull]([doccod],[docserie],[docnum]) AS DocRefNo,T1.[data],T1.[dbcr],T2.[liqvalor], T2.[desconto] AS LiqDesconto " +
                $"FROM [{GlobalHelper.ano(DataFrom)}ccmov] T1 " +
                $"LEFT JOIN [{GlobalHelper.ano(DataFrom)}ccliq] T2 ON(T1.[movimento]= T2.[movimento]) " +
                $"WHERE T2.[liqmov]={docid_.ToString()} " +
                $"ORDER BY T2.[liqmov], T1.[data]";
            List<SourceDocumentsPaymentsPaymentLine> resultado = new List<SourceDocumentsPaymentsPaymentLine>();

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        while (sqlReader.Read())
                        {
                            SourceDocumentsPaymentsPaymentLine SDPPL = new SourceDocumentsPaymentsPaymentLine
                            {
                                LineNumber = GlobalHelper.toString(sqlReader["Linha"]),
                                SourceDocumentID = getPaymentLineSourceId(GlobalHelper.toDateTime(sqlReader["data"]), GlobalHelper.toString(sqlReader["DocRefNo"])),
                                SettlementAmount = GlobalHelper.toDecimal(sqlReader["LiqDesconto"]),
                                ItemElementName = GlobalHelper.toString(sqlReader["dbcr"]) == "C" ? ItemChoiceType8.DebitAmount : ItemChoiceType8.CreditAmount,
                                Item = GlobalHelper.toDecimal(sqlReader["liqvalor"])
                            };
                            resultado.Add(SDPPL);
                        }
                    }
                }
            }
            return resultado.ToArray();
        }

        private SourceDocumentsPaymentsPaymentLineSourceDocumentID[] getPaymentLineSourceId(DateTime docdata_, string docidstring_)
        {
            // Always returns a one-element array carrying the settled document's reference and
            // date.
            List<SourceDocumentsPaymentsPaymentLineSourceDocumentID> resultado = new List<SourceDocumentsPaymentsPaymentLineSourceDocumentID>();
            SourceDocumentsPaymentsPaymentLineSourceDocumentID SDPPLSDID = new SourceDocumentsPaymentsPaymentLineSourceDocumentID();
            SDPPLSDID.OriginatingON = docidstring_;
            SDPPLSDID.InvoiceDate = docdata_;
            resultado.Add(SDPPLSDID);
            return resultado.ToArray();
        }

        private PaymentMethod[] getDocumentPayments(string sdtype_, DateTime docdata_, int docid_)
        {
            // The table key comes from the document's own date, not DataFrom, unlike the other
            // queries.
            string sqlQuery = "SELECT T1.[valor], T1.[data],(SELECT [tipo] FROM [meiospagamento] WHERE [codigo]=T1.[mpag_cod]) AS Tipo " +
                $"FROM [mpagmov] T1 " +
                $"WHERE T1.[ano]={GlobalHelper.plicas(GlobalHelper.ano(docdata_))}";
            // PD selects current-account payments (origin CC), and every other type selects
            // billing payments (origin FT). origem_id is the document id or movement number that
            // the caller passes.
            if (sdtype_ == "PD")
            {
                sqlQuery += " AND T1.[origem]='CC'";
            }
            else
            {
                sqlQuery += " AND T1.[origem]='FT'";
            }
            sqlQuery += $" AND T1.[origem_id]={docid_.ToString()}";

            List<PaymentMethod> resultado = new List<PaymentMethod>();
            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        while (sqlReader.Read())
                        {
                            // Zero-value rows are skipped, and the remaining amounts are made
                            // positive by GlobalHelper.positive.
                            if (GlobalHelper.toDecimal(sqlReader["valor"]) == 0) continue;
                            PaymentMethod D = new PaymentMethod()
                            {
                                PaymentMechanism = GlobalHelper.toEnum(sqlReader["Tipo"], PaymentMechanism.NU),
                                PaymentAmount = GlobalHelper.positive(GlobalHelper.toDecimal(sqlReader["valor"])),
                                PaymentDate = GlobalHelper.toDateTime(sqlReader["data"], docdata_)
                            };
                            resultado.Add(D);
                        }
                    }
                }
            }
            return resultado.ToArray();
        }

        public void Criar()
        {
            // checkSaft uses the filter without the warehouse clause. A count of 0 makes Criar
            // return without any log or file.
            if (!checkSaft()) return;

            // In per-warehouse mode one file is built for each distinct armref of the year in
            // documentos.
            if (GlobalHelper.toBool(_parametros["PorArmazem"]))
            {
                foreach (string armref in GetListArmazensRef(_myEmp.ConnectionString, GlobalHelper.ano(DataFrom)))
                {
                    // The reference is inserted before the extension: "C:\saft\out.xml" with
                    // reference "A1" becomes "C:\saft\out_A1.xml".
                    _FicheiroAGerar = Path.Combine(Path.GetDirectoryName(_parametros["Ficheiro"]), Path.GetFileNameWithoutExtension(_parametros["Ficheiro"]) + "_" + armref + Path.GetExtension(_parametros["Ficheiro"]));
                    // The run row is saved with the current file path, so _FicheiroAGerar must be
                    // assigned first.
                    UnideID = getUniqueID();
                    setLog("A Iniciar *** SAFT-PT_1.04_01 (" + UnideID.ToString() + ") ***", false);
                    setLog("A gerar ficheiro " + _FicheiroAGerar, false);
                    // A blank warehouse reference throws here, after its run row has been saved
                    // and after any earlier warehouses' files were written.
                    _whereString = getWhere(armref);
                    // An exception from Start propagates out of Criar and stops the remaining
                    // warehouses.
                    Start();
                }
            }
            else
            {
                _FicheiroAGerar = _parametros["Ficheiro"];
                UnideID = getUniqueID();
                setLog("A Iniciar *** SAFT-PT_1.04_01 (" + UnideID.ToString() + ") ***", false);
                setLog("A gerar ficheiro " + _FicheiroAGerar, false);
                _whereString = getWhere();
                Start();
            }
        }

        private void Start()
        {
            try
            {
                // A new AuditFile is built for each call, so per-warehouse files share no section
                // data.
                AuditFile myAF = new AuditFile();
                Header(myAF);
                MasterFiles(myAF);
                SourceDocuments(myAF);

                // The XML is written only after all three sections have been built without
                // throwing.
                serializeToXml(myAF);
            }
            catch (Exception)
            {
                // Counts the failure and rethrows with the original stack, so the success message
                // below is reached only when no exception occurred.
                HasErrors += 1;
                throw;
            }
            setLog((HasErrors > 0 ? "Ficheiro XML gerado com ERROS" : "Ficheiro XML gerado com SUCESSO!"), false);
        }

        private bool checkSaft()
        {
            // Counts S, T and E documents matching the date and class filter; the warehouse clause
            // is not included.
            string sqlQuery = $"SELECT COUNT(*) FROM [{GlobalHelper.ano(DataFrom)}doccab] T1 " +
                $"LEFT JOIN [documentos] T2 ON (T2.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))} AND T2.[documento]=T1.[documento]) " +
                $"LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe])" + getWhere() +
                $" AND T1.[tipo] IN ('S','T','E')";

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        // COUNT(*) always yields one row, so in practice the result is decided by
                        // the count check below.
                        if (!sqlReader.HasRows)
                        {
                            throw new Exception("Não foram detetados documentos para o periodo de " + DataFrom.ToShortDateString() + " a " + DataTo.ToShortDateString());
                        }

                        sqlReader.Read();
                        // The unboxing cast to int matches the int type SQL Server returns for
                        // COUNT(*).
                        return ((int)sqlReader[0] > 0);
                    }
                }
            }
        }

        private void serializeToXml(AuditFile myAF_)
        {
            // Creates the target folder when it is missing. A bare file name has an empty folder
            // part and is written relative to the current directory.
            string folderpath = Path.GetDirectoryName(_FicheiroAGerar);
            if (!string.IsNullOrEmpty(folderpath) && !Directory.Exists(folderpath))
            {
                Directory.CreateDirectory(folderpath);
            }
            XmlSerializer writer = new XmlSerializer(typeof(AuditFile));
            // StreamWriter overwrites an existing file at this path and writes UTF-8. The writer
            // is not closed if Serialize throws.
            StreamWriter output = new StreamWriter(_FicheiroAGerar);
            writer.Serialize(output, myAF_);
            output.Close();
        }

        private void toSaftDocumentosComerciais(string newFile_)
        {
            // Derives a reduced copy from the file already written at _FicheiroAGerar, so this
            // must run after serializeToXml.
            setLog("A gerar SAFT-PT resumido (Documentos Comerciais): " + _FicheiroAGerar, false);
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                // The XPath queries below resolve only if the loaded root uses this namespace URI.
                // When a node is not found, the loops are skipped and the document is saved
                // unchanged.
                nsmgr.AddNamespace("ns", "urn:OECD:StandardAuditFile-Tax:PT_1.02_01");
                doc.Load(_FicheiroAGerar);

                XmlNode node = doc.SelectSingleNode("ns:AuditFile/ns:MasterFiles", nsmgr);
                if (node != null)
                {
                    // Iterates backwards because RemoveChild shifts the indexes of the later
                    // children.
                    for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        // Under MasterFiles only Customer and TaxTable are kept, and under
                        // SourceDocuments only SalesInvoices.
                        if (node.ChildNodes[i].Name != "Customer" && node.ChildNodes[i].Name != "TaxTable")
                        {
                            node.RemoveChild(node.ChildNodes[i]);
                        }
                    }
                }
                node = doc.SelectSingleNode("ns:AuditFile/ns:SourceDocuments", nsmgr);
                if (node != null)
                {
                    for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        if (node.ChildNodes[i].Name != "SalesInvoices")
                        {
                            node.RemoveChild(node.ChildNodes[i]);
                        }
                    }
                }
                doc.Save(newFile_);
                setLog("Concluida a criação do ficheiro SAFT-PT resumido (Documentos Comerciais).", false);
            }
            catch (XmlException ex)
            {
                setLog("ERRO a gerar SAFT-PT resumido (Documentos Comerciais): " + ex.Message, false);
            }
        }

        private void toSaftTDocumentosTransporte(string newFile_)
        {
            setLog("A gerar SAFT-PT resumido (Documentos de Transporte): " + _FicheiroAGerar, false);
            try
            {
                // This plain Exception is not an XmlException, so it escapes the catch below and
                // reaches the caller.
                if (string.IsNullOrWhiteSpace(newFile_)) { throw new Exception("Não foi indicado nome de ficheiro a gerar!"); }
                XmlDocument doc = new XmlDocument();
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                nsmgr.AddNamespace("ns", "urn:OECD:StandardAuditFile-Tax:PT_1.02_01");
                doc.Load(_FicheiroAGerar);

                XmlNode node = doc.SelectSingleNode("ns:AuditFile/ns:MasterFiles", nsmgr);
                if (node != null)
                {
                    for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        // This copy keeps Customer and Supplier master data and only the
                        // MovementOfGoods section.
                        if (node.ChildNodes[i].Name != "Customer" && node.ChildNodes[i].Name != "Supplier")
                        {
                            node.RemoveChild(node.ChildNodes[i]);
                        }
                    }
                }
                node = doc.SelectSingleNode("ns:AuditFile/ns:SourceDocuments", nsmgr);
                if (node != null)
                {
                    for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        if (node.ChildNodes[i].Name != "MovementOfGoods")
                        {
                            node.RemoveChild(node.ChildNodes[i]);
                        }
                    }
                }
                doc.Save(newFile_);
                setLog("Concluida a criação do ficheiro SAFT-PT resumido (Documentos de Transporte).", false);
            }
            catch (XmlException e)
            {
                setLog("Erro a gerar SAFT-PT resumido (Documentos de Transporte): " + e.Message, false);
            }
        }

        private int documentsNumber(string SourceDocumentType_)
        {
            DocsNum = 0;
            // SI counts only types S and T, and every other category also counts E. Cancelled
            // documents are counted, while documentsAmount excludes them.
            string sqlQuery = $"SELECT COUNT(*) FROM [{GlobalHelper.ano(DataFrom)}doccab] T1 " +
                $"LEFT JOIN [documentos] T2 ON (T1.[documento]=T2.[documento] AND T2.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))}) " +
                $"LEFT JOIN [docsaft] T3 ON (T2.[classe]=T3.[invoicetype])" + _whereString + 
                " AND T1.[tipo] IN " + (SourceDocumentType_ == "SI" ? "('S','T')" : "('S','T','E')") + $" AND T3.[sdoctype]={GlobalHelper.plicas(SourceDocumentType_)}";

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    DocsNum = GlobalHelper.toInt(sqlComm.ExecuteScalar());
                }
            }

            return DocsNum;
        }

        private decimal[] documentsLinesTotals(string SourceDocumentType_)
        {
            decimal[] vlrtot = new decimal[2];
            // Returns [line count, quantity sum], both rounded to 2 decimals. A null SUM converts
            // through GlobalHelper.toDecimal.
            string sqlQuery = $"SELECT COUNT(*) AS TotLin,SUM(T4.quant) AS TotQuant FROM [{GlobalHelper.ano(DataFrom)}doccab] T1 " +
                $"LEFT JOIN [documentos] T2 ON (T1.[documento]=T2.[documento] AND T2.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))}) " +
                $"LEFT JOIN [docsaft] T3 ON (T2.[classe]=T3.[invoicetype]) " +
                $"LEFT JOIN [{GlobalHelper.ano(DataFrom)}doclin] T4 ON (T1.[id]=T4.[docid])" + _whereString +
                $" AND T1.[tipo] IN ('S','T','E') AND T3.[sdoctype]={GlobalHelper.plicas(SourceDocumentType_)}";

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        sqlReader.Read();
                        vlrtot[0] = GlobalHelper.round(GlobalHelper.toDecimal(sqlReader[0]), 2);
                        vlrtot[1] = GlobalHelper.round(GlobalHelper.toDecimal(sqlReader[1]), 2);
                    }
                }
            }

            return vlrtot;
        }

        private decimal[] documentsAmount(string SourceDocumentType_)
        {
            DocsVal = new decimal[2];
            // Class flag ntc greater than 0 goes to debit and ntc equal to 0 to credit; a row with
            // no documentos match adds to neither. Example: an invoice with ntc 1 and 100, a
            // credit note with ntc 0 and 40, and a cancelled invoice of 50 give [100, 40]. ISNULL
            // keeps both columns decimal, which is what makes the direct casts safe for an empty
            // set.
            string sqlQuery = $"SELECT " +
                $"ISNULL( SUM(CASE WHEN T2.[ntc]>0 THEN T1.[totliq] ELSE 0 END), 0) DBTOTAL," +
                $"ISNULL( SUM(CASE WHEN T2.[ntc]=0 THEN T1.[totliq] ELSE 0 END), 0) CRTOTAL " +
                $"FROM [{GlobalHelper.ano(DataFrom)}doccab] T1 " +
                $"LEFT JOIN [documentos] T2 ON (T1.[documento]=T2.[documento] AND T2.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))}) " +
                $"LEFT JOIN [docsaft] T3 ON (T2.[classe]=T3.[invoicetype])" + _whereString +
                " AND T1.[tipo] IN " + (SourceDocumentType_ == "SI" ? "('S','T')" : "('S','T','E')") + $" AND T1.[docsituacao] NOT IN ('A','F') AND T3.[sdoctype]={GlobalHelper.plicas(SourceDocumentType_)}";

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        sqlReader.Read();
                        DocsVal[0] = GlobalHelper.round((decimal)sqlReader[0], 2);
                        DocsVal[1] = GlobalHelper.round((decimal)sqlReader[1], 2);
                    }
                }
            }

            return DocsVal;
        }

        private void documentsAmountGroupByDocument(string SourceDocumentType_)
        {
            // Gives the same debit/credit split per document code, used only for logging. The type
            // filter is fixed at S and T whichever category is passed.
            string sqlQuery = $"SELECT T1.[documento], MAX(T1.[desig]) as Desig, " +
                $"ISNULL( SUM(CASE WHEN T2.[ntc]>0 THEN T1.[totliq] ELSE 0 END), 0) DBTOTAL," +
                $"ISNULL( SUM(CASE WHEN T2.[ntc]=0 THEN T1.[totliq] ELSE 0 END), 0) CRTOTAL " +
                $"FROM [{GlobalHelper.ano(DataFrom)}doccab] T1 " +
                $"LEFT JOIN [documentos] T2 ON (T1.[documento]=T2.[documento] AND T2.[ano]={GlobalHelper.plicas(GlobalHelper.ano(DataFrom))}) " +
                $"LEFT JOIN [docsaft] T3 ON (T2.[classe]=T3.[invoicetype])" + _whereString +
                $" AND T1.[tipo] IN ('S','T') AND T1.[docsituacao] NOT IN ('A','F') AND T3.[sdoctype]={GlobalHelper.plicas(SourceDocumentType_)} " +
                $"GROUP BY T1.[documento] ORDER BY T1.[documento]";

            using (SqlConnection sqlCon = new SqlConnection(_myEmp.ConnectionString))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand(sqlQuery, sqlCon))
                {
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        while (sqlReader.Read())
                        {
                            setLog($"\tDocumento {GlobalHelper.toString(sqlReader["documento"])} - {GlobalHelper.toString(sqlReader["desig"])}, " +
                                $"\tDébito: {GlobalHelper.round((decimal)sqlReader["DbTotal"], 2)}, Crédito: {GlobalHelper.round((decimal)sqlReader["CrTotal"], 2)}", false);
                        }
                    }
                }
            }
        }

        private void setLog(string message_, bool isError_)
        {
            // Only non-blank error messages are counted and kept. Every message, error or not, is
            // passed to the FicheiroLogs log.
            if (!string.IsNullOrWhiteSpace(message_) & isError_)
            {
                HasErrors += 1;
                MsgErrors.Add(message_);
            }
            LogHelper.SaveLog(message_, _parametros["FicheiroLogs"], false);
        }

        private void docInSaftFile(DateTime docdt_, int docid_, int saftid_)
        {
            // Saves a tracking row linking the document id and date to the run id, stamped with
            // the working date, the user name and the application name and version.
            Tabelas.ctAtDoc atdoc = new Tabelas.ctAtDoc(_myEmp.DataTrabalho, docdt_, docid_, "", null, saftid_, null, "", _myApp.UtilizadorNome, _myApp.NameVersion, "");
            // Each call uses its own transaction object from the company, so the documents
            // recorded before a later failure keep their rows.
            using (SqlConnectionTransaction cmd = _myEmp.SqlConnectionTransaction)
            {
                atdoc.Save(cmd, true, true);
            }
        }

        private int getUniqueID()
        {
            // Saves the run row with the date range, output path and layout label; its id, read
            // after Save, becomes UnideID.
            Tabelas.ctAtSaft atsaft = new Tabelas.ctAtSaft(_myEmp.DataTrabalho, DataFrom, DataTo, _FicheiroAGerar, "SAFT-PT_1_04_01", null, "", _myApp.UtilizadorNome, _myApp.NameVersion, "");
            using (SqlConnectionTransaction cmd = _myEmp.SqlConnectionTransaction)
            {
                atsaft.Save(cmd, true, true);
            }
            return atsaft.id;
        }

        private List<string> GetListArmazensRef(string connectionString_, string ano_)
        {
            List<string> items = new List<string>();

            using (SqlConnection sqlCon = new SqlConnection(connectionString_))
            {
                sqlCon.Open();
                using (SqlCommand sqlComm = new SqlCommand())
                {
                    sqlComm.Connection = sqlCon;
                    sqlComm.CommandText = "SELECT [armref] FROM [documentos] WHERE [ano]=" + GlobalHelper.plicas(ano_) + " AND [classe]<>'I' GROUP BY [armref] ORDER BY [armref]";
                    using (SqlDataReader sqlReader = sqlComm.ExecuteReader())
                    {
                        while (sqlReader.Read())
                        {
                            items.Add(GlobalHelper.toString(sqlReader["armref"]));
                        }
                    }
                }
            }
            return items;
        }

        private string getWhere()
        {
            // BETWEEN includes both bounds, and the bounds are formatted as "yyyy-MM-dd HH:mm:ss"
            // text. Because the T2 and T3 columns are tested in the WHERE, rows without a
            // documentos or docsaft match fail the test, and the LEFT JOINs then behave like inner
            // joins.
            string resultado = " WHERE T1.[data] BETWEEN " + GlobalHelper.plicas(GlobalHelper.toDateTimeString(DataFrom, "yyyy-MM-dd HH:mm:ss")) + " AND " + GlobalHelper.plicas(GlobalHelper.toDateTimeString(DataTo, "yyyy-MM-dd HH:mm:ss"));
            resultado += " AND T2.[classe]<>'I' AND T3.[saft]>0";
            return resultado;
        }

        private string getWhere(string armazem_)
        {
            string resultado = getWhere();
            // A blank reference throws instead of producing a filter that would match documents
            // with an empty armref.
            if (string.IsNullOrWhiteSpace(armazem_)) { throw new Exception("Existem documentos sem armazem de referência. \nCorrija a situação e tente novamente!"); }
            resultado += " AND T2.[armref]=" + GlobalHelper.plicas(armazem_);
            return resultado;
        }
    }
}
