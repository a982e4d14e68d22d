/*
 * Builds one shared company database on first use and exports it with each SAF-T PT generator
 * version. Every output is validated against the XSD found under shared/spec/saft-pt, and the XML
 * is checked for counts and totals. SaftEmpresa inserts configuration rows by raw SQL and saves
 * customers, an address and an article through the models. It then creates documents and two
 * receipts through the document and current-account services. All tests read the same data, so
 * every count asserted depends on exactly what Cria writes. SAFTTests covers 1.01 to 1.03 by date
 * range, and 1.04 split by armazem through a parameter dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ixreFen;
using selneRix.Models;
using selneRix.Services.Sql;
using symeNex.Helpers;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>Company database with a customer (PT, with a saved address, and foreign), an article and documents saved by the document services, for the SAF-T exports.</summary>
    public static class SaftEmpresa
    {
        /// <summary>
        /// Lazy runs Cria once, on the first read of Empresa, and every test then shares that
        /// database. The default Lazy mode is thread-safe, so tests running in parallel wait for
        /// the same instance.
        /// </summary>
        static readonly Lazy<EmpresaDatabase> empresa = new Lazy<EmpresaDatabase>(Cria);
        public static EmpresaDatabase Empresa => empresa.Value;
        /// <summary>
        /// A new AplicacaoBase is built on each read, with the shared database's connection string.
        /// </summary>
        public static AplicacaoBase App => new AplicacaoBase { Name = "Enterprise", Version = "1.0", CertificadoAT = "0000/AT", ConnectionString = Empresa.ConnectionString };
        public static readonly DateTime Hoje = DateTime.Today;
        /// <summary>
        /// A January date moves one month on and any other month moves one month back. For example,
        /// 15 January gives 15 February, and 10 May gives 10 April.
        /// </summary>
        public static readonly DateTime OutroMes = Hoje.Month == 1 ? Hoje.AddMonths(1) : Hoje.AddMonths(-1); // mesmo ano, só com uma fatura

        /// <summary>
        /// Walks up from the test assembly's folder to the first ancestor that contains
        /// shared/spec/saft-pt, and returns the named schema's path there. It does not check that
        /// the schema file itself exists. Reaching the root without a match throws
        /// FileNotFoundException.
        /// </summary>
        public static string Xsd(string ficheiro)
        {
            for (var d = new DirectoryInfo(Path.GetDirectoryName(typeof(SaftEmpresa).Assembly.Location)); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "shared", "spec", "saft-pt"))) return Path.Combine(d.FullName, "shared", "spec", "saft-pt", ficheiro);
            throw new FileNotFoundException(ficheiro);
        }

        /// <summary>
        /// Runs one statement on its own connection, outside any SqlConnectionTransaction, so the
        /// change is committed when the call returns.
        /// </summary>
        public static void Sql(string cs, string sql)
        {
            using (var cn = new SqlConnection(cs)) { cn.Open(); new SqlCommand(sql, cn).ExecuteNonQuery(); }
        }

        /// <summary>
        /// Creates the database and fills it in a fixed order: the company row, the configuration
        /// tables, entities and the article, then documents, then receipts. The receipts settle an
        /// invoice saved earlier, so each step depends on the rows written before it.
        /// </summary>
        static EmpresaDatabase Cria()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("SAFT"));
            string ano = GlobalHelper.ano(Hoje, 2);
            // pathat is a unique temp path. The SELECT copies it into every path column, and the
            // 1.04 test writes its output under it.
            string pathat = Path.Combine(Path.GetTempPath(), SqlServerFixture.NovoNome("at"));
            Sql(cs, "INSERT INTO [empresa] ([id],[nome],[nomecom],[morada],[localidade],[codpostal],[pais],[nif],[pathdados],[pathlogos],[pathimagens],[pathdocs],[pathat],[pathpdt],[modoexecucao]) " +
                "SELECT NEWID(),'Empresa Teste Lda','Teste','Rua A 1','Lisboa','1000-001','PT','500000000',P,P,P,P,P,P,1 FROM (SELECT '" + pathat + "' AS P) T");
            // tabelas de configuração: documentos, taxas, moeda, tipos de artigo, meios de pagamento
            Sql(cs, "INSERT INTO [documentos] ([ano],[documento],[desig],[abrev],[serie],[tipo],[classe],[ntc],[cc],[sto],[art],[sart],[armref],[registado]) VALUES " +
                "('" + ano + "','FT','Fatura','FT','A','S','FT',0,1,1,1,'-','A1',0),('" + ano + "','GT','Guia de transporte','GT','A','T','GT',0,0,0,0,'','A2',0)," +
                "('" + ano + "','OR','Orçamento','OR','A','S','OR',0,0,0,0,'','A1',0),('" + ano + "','RC','Recibo','RC','A','S','RG',1,0,0,0,'','A1',0)," +
                "('" + ano + "','NC','Nota de crédito','NC','A','S','NC',1,0,0,0,'','A1',0)");
            // One IVA rate of 23 for artigo 01 and forcli 00, the codes the article and customers
            // below point to. It is the single TaxTableEntry the 1.03 test expects.
            Sql(cs, "INSERT INTO [cliva] ([ano],[tipoimposto],[artigo],[forcli],[designacao],[taxa],[taxacode],[taxanome],[taxapais],[taxaimotivo]) VALUES ('" + ano + "','IVA','01','00','Normal',23,'NOR','Taxa normal','PT','')");
            Sql(cs, "INSERT INTO [moedas] ([ano],[codigo],[moeda],[abrev],[descricao]) VALUES ('" + ano + "','EUR','EUR','EUR','Euro')");
            Sql(cs, "INSERT INTO [artigostipo] ([ano],[tipo],[producttype],[productcategory],[desig]) VALUES ('" + ano + "',1,'P','M','Mercadorias')");
            Sql(cs, "INSERT INTO [meiospagamento] ([codigo],[pagamento],[descricao],[tipo]) VALUES ('NU','NU','Numerário','NU')");

            using (var cn = new SqlConnectionTransaction(cs))
            {
                // The PT customer. The 1.03 export writes its CustomerID as PT123456789 and takes
                // AddressDetail from the default Endereco saved next.
                new Cliente { cliente = "00000001", nome = "Cliente Nacional", contrib = "123456789", cliva = "00" }.Save(cn);
                new Endereco { entclasse_id = "C", entidade = "00000001", endereco = "Sede", rua = "Rua das Flores 10", codpostal = "4000-001", localidade = "Porto", predef = true }.Save(cn);
                new Cliente { cliente = "00000002", nome = "Cliente Espanhol", contrib = "B12345678", cliva = "00" }.Save(cn);
                new Artigo { artigo = "A1", desig1 = "Artigo um", tipo_id = 1, unimed = "UN", cliva = "01" }.Save(cn, Hoje);
            }
            Sql(cs, "UPDATE [clientes] SET [pais]='ES' WHERE [cliente]='00000002'"); // o serviço de clientes não escreve o país
            // Today gets two FT, one GT, one OR and one NC. For the date-range exports these give
            // three Invoice entries (both FT and the NC), one StockMovement and one WorkDocument.
            Documento(cs, Hoje, "FT", "00000001", 2, 10m);
            Documento(cs, Hoje, "FT", "00000002", 1, 20m);
            Documento(cs, Hoje, "GT", "00000001", 3, 10m);
            Documento(cs, Hoje, "OR", "00000001", 1, 10m);
            Documento(cs, Hoje, "NC", "00000001", 1, 5m);
            // The only document in OutroMes, so a run for that month has no working documents.
            Documento(cs, OutroMes, "FT", "00000001", 1, 20m);
            Recibo(cs, "CC", 1); // dois recibos da fatura de 24,60 do cliente espanhol: o 1.04 lê os de origem 'CC', o 1.03 os de origem 'C'
            Recibo(cs, "C", 2);

            return EmpresaService.Get<EmpresaDatabase>(cs);
        }

        /// <summary>
        /// Saves a 12.3 receipt movement for the ES customer with the given origin and number. It
        /// also saves a cash payment movement linked by recibo.movimento, and settles the
        /// customer's FT current-account entry by that amount, all in one SqlConnectionTransaction.
        /// Two calls of 12.3 each cover the 24.6 invoice: 20 net plus 23% IVA.
        /// </summary>
        static void Recibo(string cs, string origem, int numero)
        {
            using (var cn = new SqlConnectionTransaction(cs))
            {
                var recibo = new ContaCorrenteMovimento { data = Hoje, origem = origem, movtipo = "M", tipo = 2, radical = "C", entidade = "00000002", sinal = 1, doccod = "RC", docserie = "A", docnum = numero, valor = 12.3m, situacao = "N", sitdt = Hoje, situser = "teste" };
                recibo.Save(cn);
                new MPagMov { ano = GlobalHelper.ano(Hoje, 2), origem = "CC", origem_id = recibo.movimento, mpag_cod = "NU", valor = 12.3m }.Save(cn);
                // Single() requires exactly one FT movement for the ES customer on Hoje. Liquida
                // links it to this receipt for 12.3, with 0 for its last two amounts.
                ContaCorrenteMovimentoService.GetList<ContaCorrenteMovimento>(cs, Hoje, "WHERE [origem]='FT' AND [entidade]='00000002'").Single().Liquida(cn, recibo.movimento, 12.3m, 0, 0);
            }
        }

        /// <summary>
        /// Builds a header from the documentos row for the given code and adds one article line:
        /// net quant × preco, IVA 23%. For FT it also adds a comment line. It then fills the
        /// customer, sets the totals by hand and saves. For example, quant 2 at 10 gives totliq 20,
        /// totimp 4.6 and total 24.6.
        /// </summary>
        static void Documento(string cs, DateTime data, string documento, string cliente, decimal quant, decimal preco)
        {
            var doc = new DocumentoCabecalho(data);
            doc.FillWithDocumento(cs, documento);
            doc.linhas.Add(new DocumentoLinha(data) { artigo = "A1", desig1 = "Artigo um", quant = quant, preco = preco, ivacl = "0100", ivatx = 23, unimed = "UN", liquido = quant * preco, ivaval = quant * preco * 0.23m });
            // The 1.03 test expects exactly two Line/CreditAmount elements under Invoice, one per
            // FT article line, so these comment lines add none.
            if (documento == "FT") doc.linhas.Add(new DocumentoLinha(data) { linhatipo = "C", desig1 = "Linha de comentário", ivacl = "0100" });
            doc.FillWithEntidade(cs, "C", cliente);
            doc.totliq = quant * preco; doc.totimp = quant * preco * 0.23m; doc.total = doc.totliq + doc.totimp;
            using (var cn = new SqlConnectionTransaction(cs))
            {
                // The hash string is built after SaveNew and reads doc.documento, doc.serie and
                // doc.numero from the saved document.
                doc.SaveNew(cn);
                doc.situser = "teste";
                // Date, date-time, the "documento serie/numero" text and the total with two
                // decimals in invariant culture, each followed by ';', for example ending in
                // ";24.60;". The hash is the Base64 of this text's UTF-8 bytes.
                doc.hashstring = data.ToString("yyyy-MM-dd") + ";" + data.ToString("yyyy-MM-ddTHH:mm:ss") + ";" + doc.documento + " " + doc.serie + "/" + doc.numero + ";" + doc.total.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ";";
                doc.hash = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(doc.hashstring));
                doc.Save(cn);
                doc.SaveLinhas(cn);
                // Save, SaveLinhas and Atualiza run in this order on the same transaction, after
                // the header has its hash.
                doc.Atualiza(cn);
            }
        }
    }

    public class SAFTTests
    {
        static readonly XNamespace ns103 = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01";

        // a nota de crédito (ntc) conta a débito, nas linhas como nos totais
        static void NotaCreditoADebito(XDocument xml, XNamespace ns)
        {
            // The 5 is the NC's single line, 1 × 5 net. It is the only debit amount, and
            // TotalDebit and TotalCredit must each equal the sum of their lines.
            var vendas = xml.Descendants(ns + "SalesInvoices").Single();
            Assert.Equal(5m, vendas.Descendants(ns + "DebitAmount").Sum(v => (decimal)v));
            Assert.Equal((decimal)vendas.Element(ns + "TotalDebit"), vendas.Descendants(ns + "DebitAmount").Sum(v => (decimal)v));
            Assert.Equal((decimal)vendas.Element(ns + "TotalCredit"), vendas.Descendants(ns + "CreditAmount").Sum(v => (decimal)v));
        }

        [Fact]
        public void SAFT_1_01_01_exporta_faturas()
        {
            // The range is today only, so the OutroMes invoice is left out. Criar writes to the
            // path read back through Ficheiro.
            var saft = new claSAFTPT_1_01_01(SaftEmpresa.App, SaftEmpresa.Empresa) { DataFrom = SaftEmpresa.Hoje, DataTo = SaftEmpresa.Hoje };
            saft.Criar();

            Assert.True(XmlHelper.Validate(saft.Ficheiro, SaftEmpresa.Xsd("SAFTPT1.01_01.xsd")));
            XNamespace ns = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01";
            Assert.Equal(3, XDocument.Load(saft.Ficheiro).Descendants(ns + "Invoice").Count());
            NotaCreditoADebito(XDocument.Load(saft.Ficheiro), ns);
            // The export must also finish with HasErrors at 0.
            Assert.Equal(0, saft.HasErrors);
        }

        [Fact]
        public void SAFT_1_02_01_exporta_faturas_guias_e_orcamentos()
        {
            // From 1.02 on, the constructor also takes the test assembly, and Criar is called with
            // false in every test here.
            var saft = new claSAFTPT_1_02_01(SaftEmpresa.App, SaftEmpresa.Empresa, typeof(SAFTTests).Assembly) { DataFrom = SaftEmpresa.Hoje, DataTo = SaftEmpresa.Hoje };
            saft.Criar(false);

            Assert.True(XmlHelper.Validate(saft.Ficheiro, SaftEmpresa.Xsd("SAFTPT1.02_01.xsd")));
            XNamespace ns = "urn:OECD:StandardAuditFile-Tax:PT_1.02_01";
            var xml = XDocument.Load(saft.Ficheiro);
            Assert.Equal(3, xml.Descendants(ns + "Invoice").Count());
            NotaCreditoADebito(xml, ns);
            // The GT gives the one StockMovement and the OR the one WorkDocument.
            Assert.Single(xml.Descendants(ns + "StockMovement"));
            Assert.Single(xml.Descendants(ns + "WorkDocument"));
        }

        [Fact]
        public void SAFT_1_02_01_mes_sem_documentos_de_conferencia()
        {
            // The range covers only OutroMes, which holds one FT. The WorkingDocuments section
            // must still be written, with NumberOfEntries 0, and the file must still validate.
            var saft = new claSAFTPT_1_02_01(SaftEmpresa.App, SaftEmpresa.Empresa, typeof(SAFTTests).Assembly) { DataFrom = SaftEmpresa.OutroMes, DataTo = SaftEmpresa.OutroMes };
            saft.Criar(false);

            Assert.True(XmlHelper.Validate(saft.Ficheiro, SaftEmpresa.Xsd("SAFTPT1.02_01.xsd")));
            XNamespace ns = "urn:OECD:StandardAuditFile-Tax:PT_1.02_01";
            Assert.Equal("0", XDocument.Load(saft.Ficheiro).Descendants(ns + "WorkingDocuments").Single().Element(ns + "NumberOfEntries").Value);
        }

        [Fact]
        public void SAFT_1_03_01_exporta_faturas_guias_e_orcamentos()
        {
            var saft = new claSAFTPT_1_03_01(SaftEmpresa.App, SaftEmpresa.Empresa, typeof(SAFTTests).Assembly) { DataFrom = SaftEmpresa.Hoje, DataTo = SaftEmpresa.Hoje };
            saft.Criar(false);

            Assert.True(XmlHelper.Validate(saft.Ficheiro, SaftEmpresa.Xsd("SAFTPT1.03_01.xsd")));
            var xml = XDocument.Load(saft.Ficheiro);
            Assert.Equal(3, xml.Descendants(ns103 + "Invoice").Count());
            // One CreditAmount line comes from each of the two FT invoices. The FT comment lines
            // and the NC line add none.
            Assert.Equal(2, xml.Descendants(ns103 + "Invoice").Elements(ns103 + "Line").Elements(ns103 + "CreditAmount").Count());
            NotaCreditoADebito(xml, ns103);
            Assert.Single(xml.Descendants(ns103 + "StockMovement"));
            Assert.Single(xml.Descendants(ns103 + "WorkDocument"));
            // Only one cliva row exists, so the tax table has a single entry at 23.
            Assert.Equal(23m, (decimal)xml.Descendants(ns103 + "TaxTableEntry").Single().Element(ns103 + "TaxPercentage"));
            // Only one 12.3 receipt appears in Payments, and nothing is on the debit side.
            Assert.Equal(0m, (decimal)xml.Descendants(ns103 + "Payments").Single().Element(ns103 + "TotalDebit"));
            Assert.Equal(12.3m, (decimal)xml.Descendants(ns103 + "Payments").Single().Element(ns103 + "TotalCredit"));
            // The ES country comes from the raw UPDATE in Cria. The PT customer is found by PT
            // followed by its contrib.
            Assert.Equal("ES", xml.Descendants(ns103 + "Customer").Single(c => (string)c.Element(ns103 + "CustomerTaxID") == "B12345678").Element(ns103 + "BillingAddress").Element(ns103 + "Country").Value);
            Assert.Equal("Rua das Flores 10", xml.Descendants(ns103 + "Customer").Single(c => (string)c.Element(ns103 + "CustomerID") == "PT123456789").Element(ns103 + "BillingAddress").Element(ns103 + "AddressDetail").Value);
            // The receipt belongs to the ES customer, and its CustomerID is written as PT followed
            // by that contrib.
            Assert.Equal("PTB12345678", xml.Descendants(ns103 + "Payment").Single().Element(ns103 + "CustomerID").Value);
            Assert.Equal(0, saft.HasErrors);
        }

        [Fact]
        public void SAFT_1_04_01_por_armazem_escreve_um_ficheiro_por_armazem()
        {
            // 1.04 takes its options as a string dictionary. With PorArmazem "1" it writes one
            // file per armazem, adding _A1 or _A2 to the base file name.
            string ficheiro = Path.Combine(SaftEmpresa.Empresa.pathat.FullName, "SAFT-PT", "armazem.xml");
            var parametros = new Dictionary<string, string> { ["DataFrom"] = SaftEmpresa.Hoje.ToString("yyyy-MM-dd"), ["DataTo"] = SaftEmpresa.Hoje.ToString("yyyy-MM-dd"), ["PorArmazem"] = "1",
                ["ProductGroup"] = "0", ["Ficheiro"] = ficheiro, ["FicheiroLogs"] = Path.ChangeExtension(ficheiro, ".log"), ["ValidaSAFT"] = "1" };
            new claSAFTPT_1_04_01(SaftEmpresa.App, SaftEmpresa.Empresa, parametros, typeof(SAFTTests).Assembly).Criar();

            XNamespace ns = "urn:OECD:StandardAuditFile-Tax:PT_1.04_01";
            // FT, OR, RC and NC use armref A1 and GT uses A2. So the invoices and the receipt go
            // to the A1 file and the stock movement to A2.
            string a1 = ficheiro.Replace(".xml", "_A1.xml"), a2 = ficheiro.Replace(".xml", "_A2.xml");
            Assert.True(XmlHelper.Validate(a1, SaftEmpresa.Xsd("SAFTPT1.04_01.xsd")));
            Assert.Equal(3, XDocument.Load(a1).Descendants(ns + "Invoice").Count());
            Assert.True(XmlHelper.Validate(a2, SaftEmpresa.Xsd("SAFTPT1.04_01.xsd")));
            Assert.Single(XDocument.Load(a2).Descendants(ns + "StockMovement"));
            // In 1.04 the 12.3 receipt appears once in the A1 file, dated Hoje like its
            // ContaCorrenteMovimento.
            var recibo = XDocument.Load(a1).Descendants(ns + "Payments").Elements(ns + "Payment").Single();
            Assert.Equal(12.3m, (decimal)recibo.Element(ns + "Line").Element(ns + "CreditAmount"));
            Assert.Equal(SaftEmpresa.Hoje, (DateTime)recibo.Element(ns + "PaymentMethod").Element(ns + "PaymentDate"));
        }
    }
}
