/*
 * Builds a SAF-T (PT) audit XML file of a company's sales invoices for a date range, reading them
 * from SQL Server. Criar checks that qualifying documents exist, registers the export through
 * ctAtSaft to get an id, and then Start fills one AuditFile in this order: Header, MasterFiles
 * (customers, plus products and the tax table in the full variant), and SourceDocuments with their
 * lines; it then serializes the result to Ficheiro. Every document query reads tables prefixed
 * with DataFrom's year and applies the same filter on document type, class and docsaft settings.
 * Messages go to FicheiroLogs through setLog, which also counts the errors and keeps them for
 * HasErrors and MsgErrors.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Xml.Serialization;

using symeNex.Enumerators;
using symeNex.Helpers;
using symeNex.Models;
using ixreFen.Tabelas;
using SAFTPT_1_01_01;

namespace ixreFen
{
    public class claSAFTPT_1_01_01
    {
        /// <summary>
        /// Counts the messages logged with isError true since the instance was created. Start reads
        /// it to choose between the success and error final messages.
        /// </summary>
        private int hasErrors = 0;
        /// <summary>
        /// Holds the text of each error message after setLog has swapped apostrophes for backticks.
        /// It is exposed as MsgErrors.
        /// </summary>
        private List<string> msgErrors = new List<string>();

        //
        // Variáveis da Instancia
        //
        AplicacaoBase _myApp;
        /// <summary>
        /// Supplies the install path, the connection string, the company identity fields and the
        /// working date (DataTrabalho) used throughout.
        /// </summary>
        EmpresaDatabase _myEmp;
        /// <summary>
        /// Written into the header, and with dots changed to underscores it also names the output
        /// and log files.
        /// </summary>
        private const string versaoSaft = "1.01_01";
        /// <summary>
        /// Criar overwrites this with its own argument before Start runs, so the field's initial
        /// value is never what MasterFiles sees after a call to Criar.
        /// </summary>
        private bool _saftResumido = true;
        //
        private DateTime dataFrom = GlobalHelper.toDateTimeValue(DateTime.Now, DateValue.MesZero);
        /// <summary>
        /// Both bounds start from the current date through GlobalHelper.toDateTimeValue. Callers
        /// normally replace them through the DataFrom and DataTo setters.
        /// </summary>
        private DateTime dataTo = GlobalHelper.toDateTimeValue(DateTime.Now, DateValue.MesFim);
        //
        public decimal[] DocsVal { get; private set; } = new decimal[2];
        //
        public claSAFTPT_1_01_01(AplicacaoBase myApp, EmpresaDatabase myEmp)
        {
            _myApp = myApp;
            _myEmp = myEmp;
            // With versaoSaft "1.01_01", the Replace gives "1_01_01", so the file is
            // SAFT-PT_1_01_01.xml in a SAFT-PT folder under the company path. SerializeToXML
            // creates that folder if it does not exist.
            this.Ficheiro = DirectoryHelper.Combine(_myEmp.pathat, @"\SAFT-PT\SAFT-PT_" + versaoSaft.Replace(".", "_") + ".xml");
            // The log sits beside the XML with the same base name, so a new run writes to the same
            // log file and, on serialization, to the same XML file.
            this.FicheiroLogs = DirectoryHelper.Combine(_myEmp.pathat, @"\SAFT-PT\SAFT-PT_" + versaoSaft.Replace(".", "_") + ".log");
        }
        //
        public DateTime DataFrom
        {
            get { return dataFrom; }
            // Assigned values are normalized with DateValue.DataZero, and DataTo's setter uses
            // DataFim. Queries compare against the normalized values with BETWEEN in "yyyy-MM-dd
            // HH:mm:ss" form.
            set { dataFrom = GlobalHelper.toDateTimeValue(value, DateValue.DataZero); }
        }
        public DateTime DataTo
        {
            get { return dataTo; }
            set { dataTo = GlobalHelper.toDateTimeValue(value, DateValue.DataFim); }
        }
        public string VersaoSaft { get { return versaoSaft; } }
        public string Ficheiro { get; set; }
        public string FicheiroLogs { get; set; }
        /// <summary>
        /// Set by Criar from getUniqueID. Header writes it into HeaderComment and docInSaftFile
        /// stores it with every exported document, so it links the file to its documents.
        /// </summary>
        public int UnideID { get; set; }
        /// <summary>
        /// Set by DocumentsNumber from a separate count query, not from the number of invoices
        /// actually serialized.
        /// </summary>
        public int DocsNum { get; private set; }
        public int HasErrors { get { return hasErrors; } }
        public List<string> MsgErrors { get { return msgErrors; } }

        //
        // Métodos
        //
        private bool checkSAFT()
        {
            // Either returns true or throws, so Criar's if never sees false. When no qualifying
            // document is found, the exception message gives the period and reaches the caller.
            try
            {
                SqlConnection cn = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString);
                cn.Open();

                //
                //Query
                //
                SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM [" + DataFrom.ano() + "doccab] T1 " +
                                                " LEFT JOIN [documentos] T2 ON (T2.[ano]=" + DataFrom.ano().plicas() + " AND T2.[documento]=T1.[documento]) " +
                                                " LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe]) " +
                                                " WHERE T1.[data] BETWEEN " + DataFrom.toDateTimeString("yyyy-MM-dd HH:mm:ss").plicas() + " AND " + DataTo.toDateTimeString("yyyy-MM-dd HH:mm:ss").plicas() +
                                                " AND T1.[tipo] IN ('S','T') AND T2.[classe]<>'I' AND T3.[saft]>0 AND T3.[sdoctype]='SI'", cn);
                SqlDataReader reader = null;
                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    reader.Read();
                    // COUNT(*) comes back as an int, so the direct cast holds. One row is always
                    // returned, even when the count is zero.
                    if ((int)reader[0] > 0)
                    {
                        return true;
                    }
                }

                throw new Exception("Não foram detetados documentos para o periodo de " + DataFrom.ToShortDateString() + " a " + DataTo.ToShortDateString());
            }
            catch (Exception)
            {
                throw;
            }
        }
        //
        public void Criar(bool resumido = false)
        {
            // The order matters: the id must exist before Start because Header and SourceDocuments
            // both use UnideID, and _saftResumido must be set before Start because MasterFiles
            // branches on it.
            if (this.checkSAFT())
            {
                //
                // Gerar ID único
                //
                UnideID = getUniqueID();
                //
                // inicia o log
                //
                setLog("A Iniciar *** SAFT-PT_" + VersaoSaft + " (" + UnideID.ToString() + ") ***", false);
                if (resumido)
                {
                    setLog("A gerar ficheiro SAFT-PT resumido: " + Ficheiro, false);
                }
                else
                {
                    setLog("A gerar ficheiro SAFT-PT: " + Ficheiro, false);
                }
                _saftResumido = resumido;
                // Any failure inside Start is logged as an error and rethrown to Criar's caller.
                Start();
            }
        }
        private void Start()
        {
            //
            // Iniciar a criação do Ficheiro
            //
            try
            {
                // The AuditFile is filled in the same order as the sections of the XML.
                // SourceDocuments also writes database records, through docInSaftFile, before
                // serialization is attempted.
                AuditFile myAF = new AuditFile();
                Header(myAF);

                MasterFiles(myAF);

                SourceDocuments(myAF);

                SerializeToXML(myAF);
            }
            catch (Exception ex)
            {
                // Logging before rethrowing means the cause reaches FicheiroLogs and MsgErrors
                // even when the caller does not handle the exception.
                setLog(ex.Message, true);
                throw;
            }
            //
            // log
            //
            if (hasErrors > 0)
            {
                setLog("Ficheiro XML gerado com ERROS", false);
            }
            else
            {
                setLog("Ficheiro XML gerado com SUCESSO!", false);
            }
        }
        private void Header(AuditFile myAF)
        {
            //
            myAF.Header = new Header();
            myAF.Header.AuditFileVersion = VersaoSaft;

            // In C#, a null string concatenates as empty, so this takes the NIF only when both
            // conservatoria and matricula are null or empty.
            if (string.IsNullOrEmpty(_myEmp.conservatoria + _myEmp.matricula))
            {
                myAF.Header.CompanyID = _myEmp.nif;
            }
            else
            {
                // The length counts the joining space. For example, 30 characters of conservatoria
                // plus 25 of matricula give 56, which is over 50 and throws, so the run stops
                // before any file is written.
                if ((_myEmp.conservatoria + " " + _myEmp.matricula).Length > 50)
                {
                    throw new ArgumentException("CONSERVATORIA + MATRICULA da EMPRESA excede o limite máximo de carateres");
                }
                myAF.Header.CompanyID = _myEmp.conservatoria + " " + _myEmp.matricula;
            }
            myAF.Header.TaxRegistrationNumber = _myEmp.nif;
            myAF.Header.TaxAccountingBasis = TaxAccountingBasis.F;
            myAF.Header.CompanyName = _myEmp.nome;
            myAF.Header.BusinessName = _myEmp.nomecomercial;
            myAF.Header.CompanyAddress = new AddressStructurePT();
            myAF.Header.CompanyAddress.AddressDetail = _myEmp.rua;
            myAF.Header.CompanyAddress.City = _myEmp.localidade;
            myAF.Header.CompanyAddress.PostalCode = _myEmp.codpostal;
            myAF.Header.CompanyAddress.Country = _myEmp.pais;

            // The fiscal year comes from the company's working date, not from DataFrom, so it can
            // differ from the year whose tables are read.
            myAF.Header.FiscalYear = _myEmp.DataTrabalho.Year.ToString();
            myAF.Header.StartDate = DataFrom;
            myAF.Header.EndDate = DataTo;
            myAF.Header.CurrencyCode = "EUR";
            // DateCreated is also the company's working date rather than the current clock time.
            myAF.Header.DateCreated = _myEmp.DataTrabalho;
            myAF.Header.TaxEntity = "Global";
            //
            // ATENÇÃO
            // Nestes 3 campos é obrigatório preencher com a informação real.
            //
            myAF.Header.ProductCompanyTaxID = "123456789"; // NIF do produtor do software de faturação.
            // The certificate number, product name and version come from the application object.
            // Only the producer tax ID, telephone and email are literals here.
            myAF.Header.SoftwareCertificateNumber = _myApp.CertificadoAT; // n.º do nosso certificado na AT. Ex.:1000
            myAF.Header.ProductID = _myApp.Name + "/cyvoNo de Rui Pereira Costa"; // Nome da aplicação / produtor do software.
            myAF.Header.ProductVersion = _myApp.Version; // Versão do programa ou revisão da aplicação que faz a exportação do ficheiro SAF-T(PT)
            //
            myAF.Header.Telephone = "900000000";
            myAF.Header.Email = "geral@cyvono.example";
            //
            myAF.Header.HeaderComment = UnideID.ToString();
        }
        private void MasterFiles(AuditFile myAF)
        {
            //
            try
            {
                //
                List<object> listMF = new List<object>();
                //
                // preencher os dados de Customers, Products e Taxtable
                // verificando as regras da AT
                //
                if (!_saftResumido)
                {
                    // The full variant lists every customer, every product in the year table and
                    // the year's tax table, whether or not a document uses them.
                    Customers(listMF);

                    Products(listMF);

                    TaxTable(listMF);
                }
                else//apenas os que foram usados em documentos
                {
                    // The summary variant adds only customers referenced by qualifying documents
                    // and writes neither products nor a tax table.
                    Customers(listMF, true);
                }
                //
                myAF.MasterFiles = listMF.ToArray();
                //
            }
            catch (Exception)
            {
                throw;
            }
        }
        private void Customers(List<object> myMF, bool conFaturacao = false)
        {
            try
            {
                SqlConnection cn = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString);
                cn.Open();
                //
                //Query
                //
                string Instruccao = "SELECT T1.[cliente],T1.[contrib],T1.[nome],RTRIM(T1.[morada1]) + ' ' +  RTRIM(T1.[morada2]) AS Morada,T1.[localidade],T1.[postal],T1.[telefone],T1.[fax],T1.[mail],T1.[site],T1.[autofactura],T1.[pais] FROM [clientes] T1";
                // The subquery repeats the document filter of checkSAFT, so in summary mode the
                // customer set matches the invoices exported in SourceDocuments.
                if (conFaturacao)
                {
                    Instruccao += " WHERE T1.[cliente] IN ( " +
                                  "SELECT T1.[forcli] FROM [" + DataFrom.ano() + "doccab] T1 " +
                                  "LEFT JOIN [documentos] T2 ON (T2.[ano]=" + DataFrom.ano().plicas() + " AND T2.[documento]=T1.[documento]) " +
                                  "LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe]) " +
                                  "WHERE T1.[data] BETWEEN " + DataFrom.toDateTimeString("yyyy-MM-dd HH:mm:ss").plicas() + " AND " + DataTo.toDateTimeString("yyyy-MM-dd HH:mm:ss").plicas() +
                                  " AND T1.[tipo] IN ('S','T') AND T2.[classe]<>'I' AND T3.[saft]>0 AND T3.[sdoctype]='SI')";
                }
                Instruccao += " ORDER BY [cliente]";
                //
                SqlCommand cmd = new SqlCommand(Instruccao, cn);
                SqlDataReader reader = null;
                reader = cmd.ExecuteReader();
                // An empty customer list is logged as an error but does not stop the run. The loop
                // below then adds no customers.
                if (!reader.HasRows)
                {
                    setLog("ERRO Não foi detectada lista de clientes. \n\nContacte o suporte tecnico.", true);
                }
                while (reader.Read())
                {
                    Customer CTM = new Customer();
                    //
                    CTM.CustomerID = reader["cliente"].toString();
                    // Every customer gets the same fixed AccountID.
                    CTM.AccountID = "Desconhecido";
                    //
                    CTM.CustomerTaxID = reader["contrib"].toString().whenEmpty("999999990");
                    if (!NIFHelper.NifPaisNumero(CTM.CustomerTaxID, reader["pais"].toString().whenEmpty("PT")).NifIsValido())
                    {
                        setLog("O NIF " + CTM.CustomerTaxID + " do cliente: " + CTM.CustomerID + " é inválido.", true);
                    }
                    //
                    CTM.CompanyName = reader["nome"].toString();
                    CTM.BillingAddress = new AddressStructure();
                    //
                    if (string.IsNullOrEmpty(reader["morada"].toString()) || reader["contrib"].toString() == "999999990")
                    {
                        CTM.BillingAddress.AddressDetail = "Desconhecido";
                    }
                    else
                    {
                        // The address is cut to 60 characters with left(). City and postal code
                        // are copied without length limits.
                        CTM.BillingAddress.AddressDetail = reader["morada"].toString().left(60);
                    }
                    //
                    if (string.IsNullOrEmpty(reader["localidade"].toString()) || reader["contrib"].toString() == "999999990")
                    {
                        CTM.BillingAddress.City = "Desconhecido";
                    }
                    else
                    {
                        CTM.BillingAddress.City = reader["localidade"].toString();
                    }
                    //
                    if (string.IsNullOrEmpty(reader["postal"].toString()) || reader["contrib"].toString() == "999999990")
                    {
                        CTM.BillingAddress.PostalCode = "Desconhecido";
                    }
                    else
                    {
                        CTM.BillingAddress.PostalCode = reader["postal"].toString();
                    }
                    //
                    if (string.IsNullOrEmpty(reader["pais"].toString()) || reader["contrib"].toString() == "999999990")
                    {
                        CTM.BillingAddress.Country = "Desconhecido";
                    }
                    else
                    {
                        CTM.BillingAddress.Country = reader["pais"].toString();
                    }
                    // Envio
                    CTM.ShipToAddress = new AddressStructure();
                    if (string.IsNullOrEmpty(reader["morada"].toString()) || reader["contrib"].toString() == "999999990")
                    {
                        CTM.ShipToAddress.AddressDetail = "Desconhecido";
                    }
                    else
                    {
                        CTM.ShipToAddress.AddressDetail = reader["morada"].toString().left(60);
                    }
                    //
                    if (string.IsNullOrEmpty(reader["localidade"].toString()) || reader["contrib"].toString() == "999999990")
                    {
                        CTM.ShipToAddress.City = "Desconhecido";
                    }
                    else
                    {
                        CTM.ShipToAddress.City = reader["localidade"].toString();
                    }
                    //
                    if (string.IsNullOrEmpty(reader["postal"].toString()) || reader["contrib"].toString() == "999999990")
                    {
                        CTM.ShipToAddress.PostalCode = "Desconhecido";
                    }
                    else
                    {
                        CTM.ShipToAddress.PostalCode = reader["postal"].toString();
                    }
                    //
                    if (string.IsNullOrEmpty(reader["pais"].toString()) || reader["contrib"].toString() == "999999990")
                    {
                        CTM.ShipToAddress.Country = "Desconhecido";
                    }
                    else
                    {
                        CTM.ShipToAddress.Country = reader["pais"].toString();
                    }
                    //
                    CTM.SelfBillingIndicator = reader["autofactura"].toString();
                    //
                    myMF.Add(CTM);
                }
                cn.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }
        private void Products(List<object> myMF)
        {
            try
            {
                SqlConnection cn = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString);
                cn.Open();
                //
                //Query
                //
                SqlCommand cmd = new SqlCommand("SELECT T1.[artigo],T1.[desig1],T1.[barras],T2.[descricao] AS Familia,T3.[producttype] FROM [" + DataFrom.ano() + "artigos] T1 " +
                                                " LEFT JOIN [familias] T2 ON (T2.[familia]=T1.[familia]) " +
                                                " LEFT JOIN [artigostipo] T3 ON (T3.[ano]=" + DataFrom.ano() + " AND T3.[tipo]=T1.[tipo]) " +
                                                " ORDER BY [artigo]", cn);
                SqlDataReader reader = null;
                reader = cmd.ExecuteReader();
                // As with customers, an empty product list is only logged as an error and the run
                // continues.
                if (!reader.HasRows)
                {
                    setLog("ERRO Não foram detectados produtos. \n\nContacte o suporte tecnico.", true);
                }
                while (reader.Read())
                {
                    Product PDT = new Product();
                    //
                    PDT.ProductType = reader["producttype"].toEnum<ProductType>(ProductType.P);
                    PDT.ProductCode = reader["artigo"].toString();
                    PDT.ProductGroup = reader["familia"].toString().whenEmpty("Geral");
                    // The description is limited to 60 characters by toString(60) before the
                    // empty-text fallback is applied.
                    PDT.ProductDescription = reader["desig1"].toString(60).whenEmpty("Artigo diverso");
                    // An article without a barcode uses its own code as ProductNumberCode.
                    PDT.ProductNumberCode = reader["barras"].toString().whenEmpty(PDT.ProductCode);
                    //
                    myMF.Add(PDT);
                }
                cn.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }
        private void TaxTable(List<object> myMF)
        {
            try
            {
                SqlConnection cn = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString);
                cn.Open();
                //
                //Query
                //
                SqlCommand cmd = new SqlCommand("SELECT [tipoimposto],[taxapais],[taxacode],[designacao],[vigenciadt],[taxavalor],[taxanome],[taxa] " +
                                                " FROM [cliva] WHERE [ano]=" + DataFrom.ano().plicas() + " ORDER BY [tipoimposto], [forcli], [artigo]", cn);
                SqlDataReader reader = null;
                reader = cmd.ExecuteReader();
                // When no tax rows exist, an error is logged and no TaxTable object is added to
                // the master files at all, not even an empty one.
                if (!reader.HasRows)
                {
                    setLog("ERRO Não foram detectados taxas de IVA. \n\nContacte o suporte tecnico.", true);
                }
                else
                {
                    TaxTable taxtable = new TaxTable();
                    List<TaxTableEntry> lstTTE = new List<TaxTableEntry>();
                    while (reader.Read())
                    {
                        TaxTableEntry TTE = new TaxTableEntry();
                        //
                        TTE.TaxType = reader["tipoimposto"].toEnum<TaxType>(TaxType.IVA);
                        TTE.TaxCountryRegion = reader["taxapais"].toString();
                        TTE.TaxCode = reader["taxacode"].toString();
                        TTE.Description = reader["taxanome"].toString();
                        //
                        if (!reader["vigenciadt"].isNullObject())
                        {
                            TTE.TaxExpirationDate = (DateTime)reader["vigenciadt"];
                        }
                        //
                        TTE.ItemElementName = reader["tipoimposto"].toEnum<TaxType>(TaxType.IVA) == TaxType.IVA ? ItemChoiceType.TaxPercentage : ItemChoiceType.TaxAmount;
                        if (reader["tipoimposto"].toEnum<TaxType>(TaxType.IVA) == TaxType.IVA)
                        {
                            TTE.Item = (decimal)reader["taxa"];
                        }
                        else
                        {
                            TTE.Item = (decimal)reader["taxavalor"];
                        }
                        lstTTE.Add(TTE);
                    }
                    taxtable.TaxTableEntry = lstTTE.ToArray();
                    //
                    myMF.Add(taxtable);
                    //
                    cn.Close();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Exports one Invoice per qualifying header. It then adds the entry count and debit and
        /// credit totals, which come from separate queries rather than from the invoices collected
        /// here.
        /// </summary>
        private void SourceDocuments(AuditFile myAF)
        {
            //
            myAF.SourceDocuments = new SourceDocuments();
            // This connection stays open with its reader while SourceDocumentsLines opens its own
            // connection per document. A SqlConnection cannot run a second command while a reader
            // is open on it, unless multiple active result sets are enabled.
            myAF.SourceDocuments.SalesInvoices = new SourceDocumentsSalesInvoices();
            //
            SqlConnection cn = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString);
            cn.Open();
            //
            //Query
            //
            SqlCommand cmd = new SqlCommand("SELECT T1.[id],T1.[documento],T1.[numero],T1.[serie],T1.[data],T1.[desig],T1.[dtcarga],T1.[lcarga],T1.[dtdescarga],T1.[ldescarga],T1.[forcli],T1.[forclinome],T1.[forclimor1],T1.[forclimor2],T1.[forclipost],T1.[forcliloc],T1.[totimp],T1.[totliq],T1.[total],T1.[anulado],T1.[forclinipc],T1.[abrev],T1.[docsituacao],T1.[hash],T1.[hashcontrol]," +
                                            "T2.[classe],T2.[ntc],T5.[abrev] AS Moeda" +
                                            " FROM [" + DataFrom.ano() + "doccab] T1 " +
                                            " LEFT JOIN [documentos] T2 ON (T2.[ano]=" + DataFrom.ano().plicas() + " AND T2.[documento]=T1.[documento]) " +
                                            " LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe]) " +
                                            " LEFT JOIN [moedas] T5 ON (T5.[ano]=" + DataFrom.ano().plicas() + " AND T5.[moeda]=T1.[moeda]) " +
                                            " WHERE T1.[data] BETWEEN " + DataFrom.toDateTimeString("yyyy-MM-dd HH:mm:ss").plicas() + " AND " + DataTo.toDateTimeString("yyyy-MM-dd HH:mm:ss").plicas() +
                                            " AND T1.[tipo] IN ('S','T') AND T2.[classe]<>'I' AND T3.[saft]>0 AND T3.[sdoctype]='SI' ORDER BY T1.[documento],T1.[serie],T1.[numero]", cn);
            SqlDataReader reader = null;
            reader = cmd.ExecuteReader();
            //
            if (!reader.HasRows)
            {
                // checkSAFT has just found documents, so this throw fires only if the data changed
                // between the two queries.
                throw new Exception("Não foram detetados documentos para o periodo de" + DataFrom.ToShortDateString() + " a " + DataTo.ToShortDateString());
            }
            //
            List<SourceDocumentsSalesInvoicesInvoice> SDSI = new List<SourceDocumentsSalesInvoicesInvoice>();
            while (reader.Read())
            {
                SourceDocumentsSalesInvoicesInvoice Inv = new SourceDocumentsSalesInvoicesInvoice();
                //
                Inv.InvoiceNo = reader["documento"].toString() + " " + reader["serie"].toString() + "/" + reader["numero"].toString();
                // The status, hash and hash control come straight from the header row. Empty
                // hashes become "0".
                Inv.InvoiceStatus = reader["docsituacao"].toEnum<InvoiceStatus>(InvoiceStatus.N);
                Inv.Hash = reader["hash"].toString().whenEmpty("0");
                Inv.HashControl = reader["hashcontrol"].toString().whenEmpty("0");
                // Period is the month number of the document date without padding, so a March
                // document gives "3".
                Inv.Period = ((DateTime)reader["data"]).Month.ToString();
                Inv.InvoiceDate = (DateTime)reader["data"];
                Inv.InvoiceType = reader["classe"].toEnum<InvoiceType>(InvoiceType.VD);
                // Derived from the parsed InvoiceStatus being S, not from the customer's
                // autofactura flag used in the master files.
                Inv.SelfBillingIndicator = Inv.InvoiceStatus == InvoiceStatus.S ? "1" : "0";
                Inv.SystemEntryDate = (DateTime)reader["data"];
                // A header without a customer code exports "00000000". In summary mode, such a
                // code has no matching customer.
                Inv.CustomerID = reader["forcli"].toString().whenEmpty("00000000");
                //
                // linhas
                //
                if ("NC,ND,TD".IndexOf(reader["classe"].toString()) != -1 || (bool)reader["ntc"])
                {
                    // Lines are fetched one document at a time, with one query and one connection
                    // per invoice.
                    Inv.Line = SourceDocumentsLines((int)reader["id"], (DateTime)reader["data"], true).ToArray();
                }
                else
                {
                    Inv.Line = SourceDocumentsLines((int)reader["id"], (DateTime)reader["data"]).ToArray();
                }

                //
                // Totais
                //
                Inv.DocumentTotals = new SourceDocumentsSalesInvoicesInvoiceDocumentTotals();
                // Totals are copied from the header columns, not recomputed from the exported
                // lines, so lines skipped by SourceDocumentsLines do not change them.
                Inv.DocumentTotals.TaxPayable = (decimal)reader["totimp"];
                Inv.DocumentTotals.NetTotal = (decimal)reader["totliq"];
                Inv.DocumentTotals.GrossTotal = (decimal)reader["total"];
                //
                SDSI.Add(Inv);
                //
                // registar no SAFT
                //
                docInSaftFile(Inv.InvoiceDate, (int)reader["id"], UnideID);
            }
            myAF.SourceDocuments.SalesInvoices.Invoice = SDSI.ToArray();
            //
            cn.Close();
            //
            // Contador de Documentos
            //
            myAF.SourceDocuments.SalesInvoices.NumberOfEntries = DocumentsNumber().ToString();
            this.setLog("O presente ficheiro SAFT-PT contém " + myAF.SourceDocuments.SalesInvoices.NumberOfEntries + " documentos.", false);
            //
            // Totais
            //
            myAF.SourceDocuments.SalesInvoices.TotalDebit = DocumentsAmount()[0];
            myAF.SourceDocuments.SalesInvoices.TotalCredit = DocumentsAmount()[1];
            // Only writes a per-document breakdown to the log. It does not change the AuditFile.
            DocumentsAmounGroupByDocument();
            this.setLog("O presente ficheiro SAFT-PT contém documentos a CREDITO no valor total liquido de: " + myAF.SourceDocuments.SalesInvoices.TotalCredit, false);
            this.setLog("O presente ficheiro SAFT-PT contém documentos a DÉBITO no valor total liquido de: " + myAF.SourceDocuments.SalesInvoices.TotalDebit, false);
        }
        /// <summary>
        /// Returns the exportable lines of one document, using a connection of its own. It may
        /// return an empty list, and for one application name it may change the database before
        /// returning.
        /// </summary>
        private List<SourceDocumentsSalesInvoicesInvoiceLine> SourceDocumentsLines(int docId, DateTime docData, bool isNotaCredito = false)
        {
            List<SourceDocumentsSalesInvoicesInvoiceLine> lstSDSIIL = new List<SourceDocumentsSalesInvoicesInvoiceLine>();
            SqlConnectionTransaction cn = new SqlConnectionTransaction(_myEmp.SqlConnectionTransaction.ConnectionString);
            cn.Open();
            //
            do
            {
                //
                //Query
                //
                string Instruccao = "";
                // The discount columns are summed into TotLinDesc, and a null docrefdt becomes the
                // server's current date. The ntc subquery looks up the document type's flag
                // through the header id, so every row of the result carries the same value.
                Instruccao = "SELECT T1.[docid],T1.[linha],T1.[artigo],T1.[desig1],T1.[unimed],T1.[liquido],T1.[ivatx],T1.[quant],T1.[preco],T1.[linhatipo],(T1.[descclval]+T1.[desc1val]+T1.[desc2val]+T1.[desc3val]+T1.[descvalor]+T1.[descfval]) AS TotLinDesc," +
                             "T1.[docrefid],ISNULL(T1.[docrefdt],GETDATE()) AS DocRefDt,T1.[docref],T1.[docrefn],T1.[docrefrazao],T2.[tipoimposto],T2.[taxapais],T2.[taxacode],T2.[taxavalor],T2.[taxaimotivo],T2.[taxanome]," +
                             "(SELECT [ntc] FROM [documentos] WHERE [ano]=" + DataFrom.ano().plicas() + " AND [documento]=(SELECT TOP 1 [documento] FROM [" + DataFrom.ano() + "doccab] WHERE [id]=" + docId.ToString() + ")) AS ntc " +
                             "FROM [" + DataFrom.ano() + "doclin] T1 " +
                             "LEFT JOIN [cliva] T2 ON (T2.[ano]=" + DataFrom.ano().plicas() + " AND LEFT(T1.[cliva],2)=T2.[artigo] AND RIGHT(T1.[cliva],2)=T2.[forcli]) " +
                             " WHERE T1.[docid]=" + docId.ToString() + " ORDER BY T1.[linha]";
                using (SqlCommand cmd = new SqlCommand(Instruccao, cn.Connection))
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    // A document without lines is logged with isError false, so it does not count
                    // in HasErrors.
                    if (!reader.HasRows)
                    {
                        setLog("ERRO nas linhas do documento com o ID: " + docId.ToString() + ". \n\nContacte o suporte tecnico.", false);
                        //
                        // Acerto de dados na base
                        // para responder ao erro
                        // Não pode ficar FACT sem nada
                        //
                        if (_myApp.Name.ToLower() == "maxpos xps")
                        {
                            // The reader must be closed before the same command and connection can
                            // run the INSERT and UPDATE.
                            reader.Close();
                            Instruccao = "INSERT INTO [" + DataFrom.ano() + "doclin] ([docid], [linha], [artigo], [desig1], [quant], [cliva], [ivatx]) VALUES (" +
                                            docId.toString() + ",1,'1','Pao',1,'0100',6)";
                            cmd.CommandText = Instruccao;
                            cmd.ExecuteNonQuery();
                            //
                            Instruccao = "UPDATE [" + DataFrom.ano() + "doccab] SET [anulado]=1,[docsituacao]='A',[anuldata]=[data],[anulmot]='ERRO' WHERE [id]=" + docId.toString();
                            cmd.CommandText = Instruccao;
                            cmd.ExecuteNonQuery();
                            continue;
                        }
                    }
                    SourceDocumentsSalesInvoicesInvoiceLine SDSIIL = null;
                    while (reader.Read())
                    {
                        // Lines whose article code starts with "*" and lines of type C are
                        // skipped, and their line numbers are left out of the output.
                        if (reader["artigo"].toString().left(1) != "*" && reader["linhatipo"].toString() != "C")
                        {
                            //
                            SDSIIL = new SourceDocumentsSalesInvoicesInvoiceLine();
                            //
                            SDSIIL.LineNumber = reader["linha"].toString();
                            SDSIIL.ProductCode = reader["artigo"].toString();
                            SDSIIL.ProductDescription = reader["desig1"].toString(60);
                            // The quantity and the net amount both pass through positive() before
                            // use, so UnitPrice is derived from those adjusted values.
                            SDSIIL.Quantity = reader["quant"].toDecimal().positive();
                            SDSIIL.UnitOfMeasure = reader["unimed"].toString().whenEmpty("Unidade");
                            // The unit price is the net line value divided by the quantity, and it
                            // is zero when the quantity is zero. For example, liquido 30 with
                            // quant 4 gives 7.5.
                            SDSIIL.UnitPrice = SDSIIL.Quantity == 0 ? 0 : reader["liquido"].toDecimal().positive() / SDSIIL.Quantity;
                            SDSIIL.TaxPointDate = docData;
                            //
                            // Notas de credito referencias aos documentos
                            //
                            if (isNotaCredito && (int)reader["docrefid"] > 0)
                            {
                                References refs = new References();
                                refs.CreditNote = new CreditNote();
                                refs.CreditNote.Reference = reader["docref"].toString();
                                if (!string.IsNullOrEmpty(reader["docrefrazao"].toString()))
                                {
                                    refs.CreditNote.Reason = reader["docrefrazao"].toString();
                                }

                                SDSIIL.References = refs;
                            }
                            //
                            SDSIIL.Description = reader["desig1"].toString(60);
                            // The flag of the document's type decides the side: ntc above 0 writes
                            // the line as DebitAmount and anything else as CreditAmount.
                            // DocumentsAmount splits its totals the same way.
                            SDSIIL.ItemElementName = (reader["ntc"].toInt() > 0) ? ItemChoiceType2.DebitAmount : ItemChoiceType2.CreditAmount;
                            SDSIIL.Item = reader["liquido"].toDecimal().positive();
                            //
                            SDSIIL.Tax = new Tax();
                            SDSIIL.Tax.TaxType = reader["tipoimposto"].toEnum<TaxType>(TaxType.IVA);
                            // The tax type and code come from the joined cliva row. When no row
                            // matches, the type defaults to IVA and the country to PT.
                            SDSIIL.Tax.TaxCountryRegion = reader["taxapais"].toString().whenEmpty("PT");
                            SDSIIL.Tax.TaxCode = reader["taxacode"].toString();
                            if (SDSIIL.Tax.TaxType == TaxType.IVA)
                            {
                                // For IVA, the rate stored on the line (ivatx) is used, not the
                                // rate in cliva. Other taxes take the fixed amount from cliva.
                                SDSIIL.Tax.ItemElementName = ItemChoiceType3.TaxPercentage;
                                SDSIIL.Tax.Item = (decimal)reader["ivatx"];
                            }
                            else
                            {
                                SDSIIL.Tax.ItemElementName = ItemChoiceType3.TaxAmount;
                                SDSIIL.Tax.Item = (decimal)reader["taxavalor"];
                            }
                            //
                            if (SDSIIL.Tax.Item == 0)
                            {
                                SDSIIL.TaxExemptionReason = reader["taxaimotivo"].toString();
                            }
                            //
                            lstSDSIIL.Add(SDSIIL);
                        }
                    }
                    break;
                }
            } while (true);
            //
            cn.Close();
            //
            return lstSDSIIL;
        }
        private void SerializeToXML(AuditFile myAF)
        {
            try
            {
                //
                // verificar a path do ficheiro
                //
                string tmpPath = Path.GetDirectoryName(this.Ficheiro);
                // The target folder is created on demand, so the first export for a company does
                // not fail on a missing SAFT-PT directory.
                if (!Directory.Exists(tmpPath))
                {
                    Directory.CreateDirectory(tmpPath);
                }
                //
                // iniciar a serialização
                //
                XmlSerializer serializer = new XmlSerializer(typeof(AuditFile));
                //
                TextWriter writer = new StreamWriter(this.Ficheiro);
                serializer.Serialize(writer, myAF);
                writer.Close();
                //
            }
            catch (Exception)
            {
                throw;
            }
        }

        private int DocumentsNumber()//total de documentos
        {
            // Reset first so that, if the query fails, the property does not keep a count from an
            // earlier call.
            DocsNum = 0;
            try
            {
                SqlConnection cn = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString);
                cn.Open();

                //
                //Query
                //
                SqlCommand cmd = new SqlCommand("SELECT COUNT(*) AS DOCTOTAL FROM [" + DataFrom.ano() + "doccab] T1 " +
                                                "LEFT JOIN [documentos] T2 ON (T1.[documento]=T2.[documento] AND T2.[ano]=" + DataFrom.ano().plicas() + ") " +
                                                "LEFT JOIN [docsaft] T3 ON (T2.[classe]=T3.[invoicetype]) " +
                                                "WHERE T1.[data] BETWEEN " + DataFrom.toDateTimeString("yyyy-MM-dd HH:mm:ss").plicas() + " AND " + DataTo.toDateTimeString("yyyy-MM-dd HH:mm:ss").plicas() +
                                                " AND T1.[tipo] IN ('S','T') AND T2.[classe]<>'I' AND T3.[saft]>0 AND T3.[sdoctype]='SI'", cn);
                SqlDataReader reader = null;
                reader = cmd.ExecuteReader();
                reader.Read();
                // COUNT(*) always returns one row, so Read and the int cast need no further check.
                DocsNum = (int)reader[0];

                cn.Close();

                // A zero count is treated as fatal, and Start logs the exception and rethrows it.
                if (DocsNum < 1)
                {
                    throw new Exception("O total de documentos para o periodo de" + DataFrom.ToShortDateString() + " a " + DataTo.ToShortDateString() + " é nulo ou inválido");
                }

            }
            catch (Exception)
            {
                throw;
            }

            return DocsNum;
        }
        private decimal[] DocumentsAmount()//débitos e créditos
        {
            //
            DocsVal = new decimal[2];
            //
            try
            {
                SqlConnection cn = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString);
                cn.Open();

                //
                //Query
                //
                SqlCommand cmd = new SqlCommand("SELECT ISNULL( SUM(CASE WHEN T2.[ntc]>0 THEN T1.[totliq] ELSE 0 END), 0) DBTOTAL,ISNULL( SUM(CASE WHEN T2.[ntc]=0 THEN T1.[totliq] ELSE 0 END), 0) CRTOTAL FROM [" + DataFrom.ano() + "doccab] T1 " +
                                                "LEFT JOIN [documentos] T2 ON (T1.[documento]=T2.[documento] AND T2.[ano]=" + DataFrom.ano().plicas() + ") " +
                                                "LEFT JOIN [docsaft] T3 ON (T2.[classe]=T3.[invoicetype]) " +
                                                "WHERE T1.[data] BETWEEN " + DataFrom.toDateTimeString("yyyy-MM-dd HH:mm:ss").plicas() + " AND " + DataTo.toDateTimeString("yyyy-MM-dd HH:mm:ss").plicas() +
                                                " AND T1.[tipo] IN ('S','T') AND T1.[docsituacao] NOT IN ('A','F') AND T2.[classe]<>'I' AND T3.[saft]>0 AND T3.[sdoctype]='SI'", cn);
                SqlDataReader reader = null;
                reader = cmd.ExecuteReader();
                reader.Read();
                // Both sums are rounded to two decimals before being stored. Index 0 is debit and
                // index 1 is credit, which is how SourceDocuments reads them.
                DocsVal[0] = ((decimal)reader[0]).round(2);
                DocsVal[1] = ((decimal)reader[1]).round(2);

                cn.Close();

            }
            catch (Exception)
            {
                throw;
            }

            return DocsVal;

        }
        private void DocumentsAmounGroupByDocument()//débitos e créditos
        {
            //
            try
            {
                SqlConnection cn = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString);
                cn.Open();

                //
                //Query
                //
                SqlCommand cmd = new SqlCommand("SELECT T1.[documento], MAX(T1.[desig]) as Desig,ISNULL( SUM(CASE WHEN T2.[ntc]>0 THEN T1.[totliq] ELSE 0 END), 0) DBTOTAL,ISNULL( SUM(CASE WHEN T2.[ntc]=0 THEN T1.[totliq] ELSE 0 END), 0) CRTOTAL FROM [" + DataFrom.ano() + "doccab] T1 " +
                                                "LEFT JOIN [documentos] T2 ON (T1.[documento]=T2.[documento] AND T2.[ano]=" + DataFrom.ano().plicas() + ") " +
                                                "LEFT JOIN [docsaft] T3 ON (T2.[classe]=T3.[invoicetype]) " +
                                                "WHERE T1.[data] BETWEEN " + DataFrom.toDateTimeString("yyyy-MM-dd HH:mm:ss").plicas() + " AND " + DataTo.toDateTimeString("yyyy-MM-dd HH:mm:ss").plicas() +
                                                " AND T1.[tipo] IN ('S','T') AND T1.[docsituacao] NOT IN ('A','F') AND T2.[classe]<>'I' AND T3.[saft]>0 AND T3.[sdoctype]='SI' " +
                                                "GROUP BY T1.[documento] ORDER BY T1.[documento]", cn);
                SqlDataReader reader = null;
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // The names used here differ in case from the query aliases. SqlDataReader
                    // falls back to a case-insensitive match when looking up a column by name, so
                    // the lookups still resolve.
                    this.setLog("Documento " + reader["documento"].toString() + " - " + reader["desig"].toString() + ", totais a Débito: " + ((decimal)reader["DbTotal"]).round(2).ToString() + " a Crédito: " + ((decimal)reader["CrTotal"]).round(2).ToString(), false);
                }

                cn.Close();

            }
            catch (Exception)
            {
                throw;
            }

        }

        private void setLog(string message, bool isError)
        {
            // Null or empty messages are dropped entirely: they are neither counted nor written.
            if (!string.IsNullOrEmpty(message))
            {
                //
                message = message.Replace("'", "`");
                //
                if (isError)
                {
                    // Counting happens only for isError true. Messages with isError false are
                    // written to the log without affecting HasErrors.
                    hasErrors++;
                    msgErrors.Add(message);
                }

                //
                // Escrever na log final
                //
                LogHelper.SaveLog(message, FicheiroLogs, false);
                //
            }
        }

        private void docInSaftFile(DateTime _docdt, int _docid, int _saftid)
        {
            try
            {
                //
                ctAtDoc AtDoc = new ctAtDoc(_myEmp.DataTrabalho,
                                            _docdt,
                                            _docid,
                                            "",
                                            null,
                                            _saftid,
                                            null,
                                            "",
                                            _myApp.UtilizadorNome,
                                            _myApp.NameVersion,
                                            "");
                // Saving through the company's SqlConnectionTransaction writes the record before
                // the XML exists. Failures propagate up to Start.
                AtDoc.Save(_myEmp.SqlConnectionTransaction, true, true);
            }
            catch (Exception)
            {
                throw;
            }
        }
        private int getUniqueID()
        {
            try
            {
                //
                ctAtSaft AtSaft = new ctAtSaft(_myEmp.DataTrabalho,
                                                DataFrom,
                                                DataTo,
                                                Ficheiro,
                                                "SAFT-PT_1_01_01",
                                                null,
                                                "",
                                                _myApp.UtilizadorNome,
                                                _myApp.NameVersion,
                                                "");
                AtSaft.Save(_myEmp.SqlConnectionTransaction, true, true);
                // The id is read from the object after Save and is the value that ties the header
                // comment and the ctAtDoc records to this export.
                return AtSaft.id;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
