/*
 * Runs end to end against a real SQL Server. Every step is wrapped in Passo, which prints the
 * step's result or its exception and counts failures, so later steps still run after an earlier
 * one fails. The steps share captured locals, so their order matters: the invoice needs artigo,
 * the AT send needs the invoice id in fatura, and the label needs artigo again. A time-stamped
 * database is created, and a temp folder of the same name holds its files, the SAF-T, its log and
 * the PDF.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using daldeVik;
using ixreFen;
using selneRix.Helpers;
using selneRix.Models;
using selneRix.Services.Sql;
using symeNex.Enumerators;
using symeNex.Helpers;
using symeNex.Models;

namespace Exemplo
{
    /// <summary>
    /// Uma empresa nova com um cliente, um artigo e uma fatura; o SAF-T, a comunicação da fatura à AT e uma etiqueta em PDF.
    /// Uso: mono Exemplo.exe [ligação ao SQL Server] [endereço da AT]; sem argumentos lê-os do App.config.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // With a single argument, only the server comes from the command line and the AT
            // address is still read from App.config.
            string servidor = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["SqlServer"];
            string urlAT = args.Length > 1 ? args[1] : ConfigurationManager.AppSettings["ATServicoUrl"];
            DateTime hoje = DateTime.Today;
            string ano = GlobalHelper.ano(hoje, 2);
            // yyMMddHHmmss gives twelve digits, so two runs started within the same second would
            // get the same database and folder name.
            string nome = "EXEMPLO" + DateTime.Now.ToString("yyMMddHHmmss");
            string pasta = Path.Combine(Path.GetTempPath(), nome);
            // Same server and credentials as given, but pointed at the new database; every later
            // step uses this string.
            string cs = new SqlConnectionStringBuilder(servidor) { InitialCatalog = nome }.ConnectionString;
            int erros = 0;
            void Passo(string titulo, Func<object> passo)
            {
                // passo runs inside the try, so any exception it throws is counted in erros and
                // printed with its type name instead of ending Main.
                try { Console.WriteLine(titulo + ": " + passo()); }
                catch (Exception ex) { erros++; Console.WriteLine(titulo + ": ERRO " + ex.GetType().Name + ": " + ex.Message); }
            }

            // 003 selneRix: a base de dados da empresa, criada como o código a cria
            Passo("Base de dados " + nome, () =>
            {
                Directory.CreateDirectory(pasta);
                // CreateDatabase runs on master because the target database does not exist yet;
                // the using disposes that connection before cs is used.
                using (var master = new SqlConnectionTransaction(new SqlConnectionStringBuilder(servidor) { InitialCatalog = "master" }.ConnectionString))
                    SqlDbHelper.CreateDatabase(master, nome, pasta);
                int resultado = DatabaseHelper.Create(cs);
                EmpresaService.CheckUserDefinedFunctions(cs);
                EmpresaService.CheckStoredProcedures(cs);
                EmpresaService.CheckTables(cs);
                return "DatabaseHelper.Create devolveu " + resultado;
            });
            // The NIF passes the mod-11 check that stubs/AT applies: weights 9 down to 2 give 360,
            // 360 mod 11 = 8, and 11 - 8 = 3, which is the last digit. atusername begins with that
            // NIF plus "/", which the same service also requires of the sender.
            var empresa = new EmpresaDatabase
            {
                ConnectionString = cs, DataTrabalho = hoje, nif = "599999993", nome = "Empresa Exemplo Lda", rua = "Rua A", porta = "1", localidade = "Lisboa",
                codpostal = "1000-100", pais = "PT", atusername = "599999993/0037", atpassword = "testes1234", pathat = new DirectoryInfo(pasta), modoexecucao = ModoExecucao.Desenvolvimento
            };
            var app = new AplicacaoBase { Name = "Exemplo", Version = "1.0", CertificadoAT = "0000/AT", ConnectionString = cs };

            // 003 selneRix: um cliente e um artigo pelos serviços
            Passo("Cliente", () =>
            {
                // The customer NIF 501964843 also passes that check: the weighted sum is 184, 184
                // mod 11 = 8, and 11 - 8 = 3, the last digit. So the CustomerTaxID check in
                // stubs/AT accepts it.
                using (var tr = new SqlConnectionTransaction(cs)) new Cliente { cliente = "00000001", nome = "Cliente Exemplo", contrib = "501964843", cliva = "01" }.Save(tr);
                Cliente cliente = ClienteService.Get<Cliente>(cs, "00000001");
                return cliente.cliente + " " + cliente.nome + ", NIF " + cliente.contrib + (cliente.contrib.NifIsValido() ? " (válido)" : " (inválido)");
            });
            // Shared with the invoice and label steps, which read it after this step has run.
            Artigo artigo = null;
            Passo("Artigo", () =>
            {
                using (var tr = new SqlConnectionTransaction(cs))
                {
                    artigo = new Artigo { artigo = "A1", desig1 = "Parafuso", unimed = "UN", cliva = "01", pv1 = 1.5m };
                    artigo.Save(tr, hoje);
                    artigo.AddBarraDefault(tr, hoje);
                }
                // Re-read from the database so the printed values, barras included, are the stored
                // ones.
                artigo = ArtigoService.Get<Artigo>(cs, hoje, "A1");
                return artigo.artigo + " " + artigo.desig1 + ", código de barras " + artigo.barras + ", PVP " + artigo.pv1;
            });

            // 003 selneRix: a fatura FT A/1 do cliente, de duas unidades do artigo com IVA a 23%
            int fatura = 0;
            // The tax class, the currency and the FT series A are created first, in the same
            // transaction, so the company has them before the invoice is inserted.
            Passo("Fatura", () =>
            {
                var doc = new DocumentoCabecalho(hoje) { documento = "FT", numero = 1, serie = "A", tipo = "S", situacao = "N", situser = "exemplo" };
                using (var tr = new SqlConnectionTransaction(cs))
                {
                    new ClasseImposto { ano = ano, tipoimposto = "IVA", artcl = "01", entcl = "01", designacao = "Normal", taxanome = "Taxa normal", taxa = 23, taxapais = "PT", taxaregion = "", taxacode = "NOR", taxaimotivo = "" }.Save(tr, hoje);
                    new Moeda { Ano = ano, Codigo = "EUR", Descricao = "Euro", Decimais = 2, Padrao = 1, Cambio = 1 }.Save(tr);
                    new Documento { ano = ano, codigo = "FT", desig = "Fatura", serie = "A", tipo = "S", classe = "FT" }.Insert(tr);
                    doc.FillWithEntidade(cs, "C", "00000001");
                    // Two units at 1.5 come to 3.00 net; at 23% that is 0.69 of tax and 3.69 in
                    // all, which is what the totals line should show.
                    doc.linhas.Add(new DocumentoLinha(hoje) { linha = 1, artigo = artigo.artigo, desig1 = artigo.desig1, unimed = "UN", quant = 2, preco = artigo.pv1, ivacl = "0101", ivatx = 23 });
                    doc.Calcula();
                    doc.Insert(tr);
                    doc.SaveLinhas(tr);
                }
                // If this step failed, fatura stays 0 and the AT step sends id 0.
                fatura = doc.id;
                return doc.documento + " " + doc.serie + "/" + doc.numero + " (id " + doc.id + ") de " + doc.forclinome + ": líquido " + doc.totliq + ", IVA " + doc.totimp + ", total " + doc.total;
            });

            // 002 ixreFen: o ficheiro SAF-T (PT) 1.04_01 do mês
            Passo("SAF-T", () =>
            {
                var parametros = new Dictionary<string, string>
                {
                    { "DataFrom", GlobalHelper.toDateTimeValue(hoje, DateValue.FirstDayOfMonth).ToString("yyyy-MM-dd") },
                    { "DataTo", GlobalHelper.toDateTimeValue(hoje, DateValue.LastDayOfMonth).ToString("yyyy-MM-dd") },
                    { "PorArmazem", "0" }, { "AutoFaturacao", "0" }, { "SendWebService", "0" }, { "ProductGroup", "0" },
                    { "Ficheiro", Path.Combine(pasta, "SAFT.xml") }, { "FicheiroLogs", Path.Combine(pasta, "SAFT.log") }, { "ValidaSAFT", "0" }
                };
                var saft = new claSAFTPT_1_04_01(app, empresa, parametros, typeof(Program).Assembly);
                saft.Criar();
                // Counts Invoice elements anywhere in the file in the SAF-T 1.04_01 namespace; 1
                // is expected for the single invoice.
                int faturas = XDocument.Load(parametros["Ficheiro"]).Descendants(XName.Get("Invoice", "urn:OECD:StandardAuditFile-Tax:PT_1.04_01")).Count();
                return parametros["Ficheiro"] + " com " + faturas + " fatura(s), " + saft.HasErrors + " erro(s)";
            });

            // 002 ixreFen: a fatura comunicada à AT, com os certificados do stand-in (stubs/AT/Certificados)
            Passo("AT", () =>
            {
                // The DLL is loaded from the folder of this executable, not from the working
                // directory.
                Assembly certificados = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "ATCertificados.dll"));
                // TrimEnd drops trailing slashes, so an address given with or without one ends the
                // same way.
                var envio = new claSendDoc_AT(app, empresa, certificados) { ATServicoUrl = urlAT.TrimEnd('/') };
                envio.SendDocumento(hoje, fatura);
                return envio.CodigoRetorno + " " + envio.MensagemRetorno;
            });

            // 005 daldeVik: a etiqueta do artigo exportada em PDF
            Passo("Etiqueta", () =>
            {
                var pdf = new FileInfo(Path.Combine(pasta, "etiqueta.pdf"));
                TelerikEngine.exportToPDF(Etiquetas.Etiq_5x13_A4(new List<Artigo> { artigo }.listToDataTable(), ""), pdf);
                // Refresh makes Length read the exported file rather than any cached state of the
                // FileInfo.
                pdf.Refresh();
                return pdf.FullName + " (" + pdf.Length + " bytes)";
            });
            return erros == 0 ? 0 : 1;
        }
    }
}
