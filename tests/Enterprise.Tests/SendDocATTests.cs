/*
 * Drives claSendDoc_AT against an HTTP service at ENTERPRISE_AT_URL, or at a local default
 * address. Each test builds its own company database with FT and GT document types and an IVA
 * class row, stores a one-line document and sends it. It then checks CodigoRetorno together with
 * what was recorded in atdoc. Further tests write a small SAF-T XML file, send it through
 * sendSAFT, and check the atsaft row and the exception text for a wrong month or password.
 * Database values are read back with raw scalar queries through Valor.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using ixreFen;
using selneRix.Models;
using selneRix.Services.Sql;
using symeNex.Enumerators;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    // claSendDoc_AT against the AT stand-ins (stubs/AT) started by tests/run.sh, on a company database made by SqlServerFixture.CriaEmpresa
    public class SendDocATTests
    {
        /// <summary>
        /// Folder of the test assembly; ATCertificados.dll is loaded from there once and passed to
        /// every claSendDoc_AT constructor and sendSAFT call.
        /// </summary>
        static readonly string Pasta = Path.GetDirectoryName(typeof(SendDocATTests).Assembly.Location);
        static readonly Assembly Certificados = Assembly.LoadFrom(Path.Combine(Pasta, "ATCertificados.dll"));
        /// <summary>
        /// Two-digit current year, used as ano both for the document types and for the cliva row
        /// that Empresa inserts.
        /// </summary>
        static readonly string Yy = DateTime.Today.ToString("yy");

        static EmpresaDatabase Empresa(string prefixo)
        {
            string cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome(prefixo));
            SqlConnectionTransaction cn = new SqlConnectionTransaction(cs);
            // FT and GT types are inserted for the current year because Documento below stores FT
            // and GT documents dated today.
            new Documento { ano = Yy, codigo = "FT", classe = "FT" }.Insert(cn);
            new Documento { ano = Yy, codigo = "GT", classe = "GT" }.Insert(cn);
            // tabela de referência sem serviço no projeto: a classe de IVA 01/01
            SaftEmpresa.Sql(cs, "INSERT INTO [cliva] ([ano],[artigo],[forcli],[tipoimposto],[taxapais],[taxaregion],[taxacode],[taxaimotivo]) VALUES ('" + Yy + "','01','01','IVA','PT','','NOR','')");
            return new EmpresaDatabase
            {
                ConnectionString = cs, DataTrabalho = DateTime.Today, nif = "599999993", nome = "Empresa Teste", rua = "Rua A", porta = "1", localidade = "Lisboa",
                codpostal = "1000-100", pais = "PT", atusername = "599999993/0037", atpassword = "testes1234",
                pathat = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "at_" + Guid.NewGuid().ToString("N"))), modoexecucao = ModoExecucao.Desenvolvimento
            };
        }

        static object Valor(EmpresaDatabase emp, string sql)
        {
            // ExecuteScalar returns the first column of the first row, or null when no row
            // matches, so a missing atdoc or atsaft row shows up as a failed assertion.
            using (SqlConnection cn = new SqlConnection(emp.ConnectionString)) { cn.Open(); return new SqlCommand(sql, cn).ExecuteScalar(); }
        }

        // um documento de uma linha (2 unidades, IVA 23%) guardado por DocumentoCabecalhoService; total diferente de 0 substitui o calculado
        static int Documento(EmpresaDatabase emp, string documento, int numero, decimal preco, decimal total = 0)
        {
            DocumentoCabecalho doc = new DocumentoCabecalho(DateTime.Today)
            {
                documento = documento, numero = numero, serie = "A", tipo = "S", forclinipc = "PT999999990", situacao = "N",
                cargarua = "Rua da Carga", lcarga = "Lisboa", cargacodp = "1000-100", cargapais = "PT",
                dtcarga = DateTime.Today.AddHours(23), dtdescarga = DateTime.Today.AddHours(23.5), mexp = "AA-00-00"
            };
            doc.linhas.Add(new DocumentoLinha { linha = 1, artigo = "A1", desig1 = "Artigo", unimed = "UN", quant = 2, preco = preco, ivacl = "0101", ivatx = 23 });
            doc.Calcula();
            if (total != 0) doc.total = total;
            SqlConnectionTransaction cn = new SqlConnectionTransaction(emp.ConnectionString);
            doc.Insert(cn);
            doc.SaveLinhas(cn);
            return doc.id;
        }

        static claSendDoc_AT Envio(EmpresaDatabase emp)
        {
            return new claSendDoc_AT(new AplicacaoBase { Name = "Testes", Version = "1.0" }, emp, Certificados)
            {
                // ENTERPRISE_AT_URL overrides the local default, and TrimEnd strips any trailing
                // slash from whichever address is used.
                ATServicoUrl = (Environment.GetEnvironmentVariable("ENTERPRISE_AT_URL") ?? "http://127.0.0.1:14380").TrimEnd('/')
            };
        }

        [Fact]
        public void SendDocumento_fatura_aceite_fica_em_atdoc_e_a_resposta_guardada_le_se_de_novo()
        {
            EmpresaDatabase emp = Empresa("ATFT");
            int id = Documento(emp, "FT", 1, 50m);
            claSendDoc_AT envio = Envio(emp);

            envio.SendDocumento(DateTime.Today, id);

            Assert.Equal(0, envio.CodigoRetorno);
            Assert.Equal("P", Valor(emp, "SELECT [atsendsit] FROM [atdoc] WHERE [atsenddoc_id]=" + id));
            // The response is stored under pathat/eComunicacoes/<year>/ResponseFile; a second
            // claSendDoc_AT parsing that file must return the same MensagemRetorno the send
            // produced.
            string resposta = Path.Combine(emp.pathat.FullName, "eComunicacoes", DateTime.Today.Year.ToString(), envio.ResponseFile);
            Assert.Equal(envio.MensagemRetorno, Envio(emp).readSoapEnvelopeResponseFile(resposta));
            Assert.Contains("Documento registado com sucesso.", envio.MensagemRetorno);
        }

        [Fact]
        public void SendDocumento_fatura_com_totais_que_nao_somam_guarda_a_recusa_em_atdoc()
        {
            EmpresaDatabase emp = Empresa("ATFT");
            // A total of 130 is forced over the computed one, so the header no longer agrees with
            // its line, and the expected answer is -9 with a GrossTotal message saved in observ.
            int id = Documento(emp, "FT", 2, 50m, 130m);
            claSendDoc_AT envio = Envio(emp);

            envio.SendDocumento(DateTime.Today, id);

            Assert.Equal(-9, envio.CodigoRetorno);
            Assert.Equal("-9", Valor(emp, "SELECT [atreturnid] FROM [atdoc] WHERE [atsenddoc_id]=" + id));
            Assert.Contains("GrossTotal", (string)Valor(emp, "SELECT [observ] FROM [atdoc] WHERE [atsenddoc_id]=" + id));
        }

        [Fact]
        public void SendDocumento_sem_ligacao_ao_servico_guarda_o_erro_em_atdoc()
        {
            EmpresaDatabase emp = Empresa("ATFT");
            int id = Documento(emp, "FT", 3, 50m);
            claSendDoc_AT envio = Envio(emp);
            // Nothing listens on port 1, so the connection fails; -500 is expected both on the
            // object and in atdoc.atreturnid.
            envio.ATServicoUrl = "http://127.0.0.1:1";

            envio.SendDocumento(DateTime.Today, id);

            Assert.Equal(-500, envio.CodigoRetorno);
            Assert.Equal("-500", Valor(emp, "SELECT [atreturnid] FROM [atdoc] WHERE [atsenddoc_id]=" + id));
        }

        [Fact]
        public void SendDocumento_guia_de_transporte_recebe_ATDocCodeID_que_volta_no_reenvio()
        {
            EmpresaDatabase emp = Empresa("ATGT");
            int id = Documento(emp, "GT", 7, 1.5m);

            claSendDoc_AT envio = Envio(emp);
            envio.SendDocumento(DateTime.Today, id);
            claSendDoc_AT reenvio = Envio(emp);
            // Sent twice from new objects: the second send must return the same nine-digit
            // ATDocCodeID that the first one received.
            reenvio.SendDocumento(DateTime.Today, id);

            Assert.Equal(0, envio.CodigoRetorno);
            Assert.Equal("GT A/7", envio.ATDocNumero);
            Assert.Matches("^[0-9]{9}$", envio.ATDocCodeID);
            Assert.Equal(0, reenvio.CodigoRetorno);
            Assert.Equal(envio.ATDocCodeID, reenvio.ATDocCodeID);

            // uma linha sem quantidade chega ao serviço, que a recusa
            new DocumentoLinha(DateTime.Today) { docid = id, linha = 2, artigo = "A2", desig1 = "Artigo sem quantidade", unimed = "UN" }.Save(new SqlConnectionTransaction(emp.ConnectionString));
            claSendDoc_AT semQuantidade = Envio(emp);
            semQuantidade.SendDocumento(DateTime.Today, id);
            Assert.Equal(-8, semQuantidade.CodigoRetorno);
        }

        static string FicheiroSaft(int mes)
        {
            string ficheiro = Path.Combine(Path.GetTempPath(), "saft_" + Guid.NewGuid().ToString("N") + ".xml");
            // A minimal SAF-T file with fixed year 2024 and one invoice. "2024-0" + mes forms a
            // valid month only for 1 to 9, and the period always ends on day 28.
            File.WriteAllText(ficheiro, "<?xml version=\"1.0\" encoding=\"utf-8\"?><AuditFile xmlns=\"urn:OECD:StandardAuditFile-Tax:PT_1.04_01\"><Header><TaxRegistrationNumber>599999993</TaxRegistrationNumber>"
                + "<FiscalYear>2024</FiscalYear><StartDate>2024-0" + mes + "-01</StartDate><EndDate>2024-0" + mes + "-28</EndDate></Header><SourceDocuments><SalesInvoices><NumberOfEntries>1</NumberOfEntries>"
                + "<TotalDebit>0.00</TotalDebit><TotalCredit>100.00</TotalCredit><Invoice><InvoiceNo>FT A/1</InvoiceNo></Invoice></SalesInvoices></SourceDocuments></AuditFile>");
            return ficheiro;
        }

        [Fact]
        public void sendSAFT_envia_pelo_jar_e_regista_o_envio_em_atsaft()
        {
            EmpresaDatabase emp = Empresa("ATSAFT");
            string ficheiro = FicheiroSaft(3);

            // 31 March 2024 falls in the file's month 3, and the expected record is atenviotipo
            // "A" with the invoice count in observ.
            Envio(emp).sendSAFT(new DateTime(2024, 3, 31), ficheiro, ficheiro + ".resposta.xml", Certificados);

            Assert.Equal("A", Valor(emp, "SELECT [atenviotipo] FROM [atsaft] WHERE [ficheiro]='" + ficheiro + "'"));
            Assert.Contains("totalFaturas:  1", (string)Valor(emp, "SELECT [observ] FROM [atsaft] WHERE [ficheiro]='" + ficheiro + "'"));
        }

        [Fact]
        public void sendSAFT_de_outro_mes_ou_com_senha_errada_e_recusado_e_registado()
        {
            EmpresaDatabase emp = Empresa("ATSAFT");
            string ficheiro = FicheiroSaft(3);

            // 30 April does not match the file's March period, so sendSAFT is expected to throw
            // with "2024-04" in the message and to record -1 in atsaft.
            Exception erro = Assert.ThrowsAny<Exception>(() => Envio(emp).sendSAFT(new DateTime(2024, 4, 30), ficheiro, ficheiro + ".resposta.xml", Certificados));

            Assert.Contains("2024-04", erro.Message);
            Assert.Equal("-1", Valor(emp, "SELECT [atreturnid] FROM [atsaft] WHERE [ficheiro]='" + ficheiro + "'"));

            emp.atpassword = "errada";
            // Same file and the matching month, but a changed atpassword; the exception text must
            // be stored unchanged in atsaft.observ.
            erro = Assert.ThrowsAny<Exception>(() => Envio(emp).sendSAFT(new DateTime(2024, 3, 31), ficheiro, ficheiro + ".resposta.xml", Certificados));

            Assert.Contains("Autenticacao falhou", erro.Message);
            Assert.Equal(erro.Message, Valor(emp, "SELECT [observ] FROM [atsaft] WHERE [ficheiro]='" + ficheiro + "'"));
        }

        [Fact]
        public void readSoapEnvelopeResponseFile_sem_ficheiro_diz_que_nao_o_encontrou()
        {
            // An empty EmpresaDatabase is enough here, because the path does not exist and only
            // the not-found message is checked.
            Assert.Equal("Ficheiro de resposta não localizado.", Envio(new EmpresaDatabase()).readSoapEnvelopeResponseFile(Path.Combine(Pasta, "nao-existe_R.xml")));
        }
    }
}
