/*
 * Tests document types, document headers and document lines against a new company database.
 * Document-type tests create a series-A invoice type through EmpresaComFatura and check the
 * running number, the copy counts, listing and deletion. Header tests save lines and payments in
 * one transaction, read them back, save them again and check that nothing is lost. Line tests
 * cover the withholding calculation and the rates a line takes from client, salesperson and
 * supplier classes. The CheckExistencias test needs no database.
 */
using System;
using System.Linq;
using selneRix.Models;
using selneRix.Services.Sql;
using symeNex.Helpers;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class DocumentoTests
    {
        static readonly DateTime hoje = DateTime.Today;
        /// <summary>
        /// Year string that GlobalHelper.ano builds from today with argument 2; it keys the
        /// document types and class rows these tests create.
        /// </summary>
        static readonly string ano = GlobalHelper.ano(hoje, 2);

        /// <summary>
        /// Creates a company database holding one FT document type (series A, vias 2, cc set) and
        /// hands back a connection through conn; the assertions below depend on these exact values.
        /// </summary>
        static string EmpresaComFatura(out SqlConnectionTransaction conn)
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("DOC"));
            conn = new SqlConnectionTransaction(cs);
            var ft = DocumentoService.New<Documento>(cs, ano, "FT");
            ft.ano = ano; ft.codigo = "FT"; ft.desig = "Fatura"; ft.abrev = "FT"; ft.serie = "A"; ft.tipo = "FT"; ft.vias = 2; ft.cc = true;
            ft.Save(conn);
            return cs;
        }

        [Fact]
        public void Tipo_de_documento_numera_em_serie_e_le_as_vias()
        {
            var cs = EmpresaComFatura(out var conn);

            // After one GetNewCSN call, which returns "FT A/1", and one GetNewNumero call, the
            // expected counter is 2, both on the returned id and in registado, with today as
            // registadodt.
            Assert.Equal("FT A/1", DocumentoService.GetNewCSN(conn, hoje, "FT"));
            var id = DocumentoService.GetNewNumero(conn, hoje, "FT");
            var ft = DocumentoService.Get<Documento>(cs, ano, "FT");

            Assert.Equal(2, id.Numero);
            Assert.Equal(2, ft.registado);
            Assert.Equal(hoje, ft.registadodt);
            Assert.Equal(2, DocumentoService.GetVias(cs, ano, "FT"));
            // With the "CC" argument the expected copy count is 1, while the plain call returns
            // the vias value 2 set in EmpresaComFatura.
            Assert.Equal(1, DocumentoService.GetVias(cs, ano, "FT", "CC"));
            Assert.Contains(DocumentoService.GetList(cs), d => d.codigo == "FT" && d.desig == "Fatura");
            ft.Delete(conn);
            Assert.False(DocumentoService.Exists(cs, ano, "FT"));
        }

        [Fact]
        public void Documento_existencias_negativas_bloqueiam_ou_avisam()
        {
            var doc = new Documento { qtnegativ = false };
            // With qtnegativ false, a negative stock is refused by throwing; with qtnegativ and
            // qtavisa true it returns a non-null warning, and a positive stock returns null.
            Assert.Throws<Exception>(() => doc.CheckExistencias(-1));
            doc.qtnegativ = true; doc.qtavisa = true;
            Assert.NotNull(doc.CheckExistencias(-1));
            Assert.Null(doc.CheckExistencias(1));
        }

        [Fact]
        public void Fatura_guarda_e_le_cabecalho_linhas_e_pagamentos()
        {
            var cs = EmpresaComFatura(out var conn);
            var doc = DocumentoCabecalhoService.Get<DocumentoCabecalho>(cs, hoje, "FT");
            doc.forcli = "C1"; doc.forclinome = "Cliente"; doc.total = 24.6m;
            doc.hashstring = hoje.ToString("yyyy-MM-dd") + ";" + hoje.ToString("yyyy-MM-ddTHH:mm:ss") + ";FT A/1;24.60;";
            doc.hash = Convert.ToBase64String(new byte[] { 1, 2, 3 });
            doc.linhas.Add(new DocumentoLinha { artigo = "A1", desig1 = "Artigo", quant = 2, preco = 10, liquido = 20, ivatx = 23, ivaval = 4.6m, desccltx = 1, irsval = 0.5m });
            doc.meiospagamento.Add(new MPagMov { mpag_cod = "NU", valor = 24.6m });

            // SaveNew, SaveLinhas and SaveMeiosPagamento share the transaction opened by the
            // second constructor argument, and are committed together before the reads through cs.
            using (var tr = new SqlConnectionTransaction(cs, true))
            {
                doc.SaveNew(tr);
                doc.SaveLinhas(tr);
                doc.SaveMeiosPagamento(tr);
                tr.Transaction.Commit();
            }

            var lido = DocumentoCabecalhoService.Get<DocumentoCabecalho>(cs, hoje, doc.id);
            lido.FillWithLinhas(cs);
            lido.FillWithMeiosPagamento(cs);
            Assert.Equal("FT A/1", DocumentoIdAT.DocumentoIdFull(lido.documento, lido.serie, lido.numero));
            Assert.Equal(doc.hashstring, lido.hashstring);
            Assert.Equal(24.6m, lido.total);
            Assert.Equal(20m, lido.linhas.Single().liquido);
            Assert.Equal(24.6m, lido.meiospagamento.Single().valor);

            // guardar de novo não perde o que as linhas não mostram, nem os pagamentos do documento com o mesmo id noutro ano
            new MPagMov { ano = GlobalHelper.ano(hoje.AddYears(-1), 2), origem = "FT", origem_id = doc.id, mpag_cod = "NU", valor = 5 }.Save(conn);
            lido.SaveLinhas(conn);
            lido.SaveMeiosPagamento(conn);
            lido.FillWithLinhas(cs);
            // desccltx and irsval come from the first save and are checked only after the resave,
            // so SaveLinhas must write back the values FillWithLinhas read.
            Assert.Equal(1m, lido.linhas.Single().desccltx);
            Assert.Equal(0.5m, lido.linhas.Single().irsval);
            Assert.Equal(2, MPagMovService.GetList(cs, "WHERE [origem_id]=" + doc.id).Count);
        }
    

        [Fact]
        public void Linha_sem_retencao_nem_vendedor_nem_cliente_calcula_e_guarda_se()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("DLV"));
            // Worked case: quant 1 times preco 100 at irstx 25 gives irsval 25; setting irstx to 0
            // and recalculating must bring irsval back to 0.
            var linha = new DocumentoLinha(hoje) { docid = 1, linha = 1, artigo = "A1", quant = 1, preco = 100, irstx = 25 };
            linha.Calcula();
            Assert.Equal(25m, linha.irsval);
            linha.irstx = 0;
            linha.Calcula();
            Assert.Equal(0m, linha.irsval);

            // No vendedor or cliente is set on the line, so these fills have nothing to look up
            // and must still leave a line that saves.
            linha.FillWithVendedor(cs);
            linha.FillWithCliente(cs);
            linha.Save(new SqlConnectionTransaction(cs));
            Assert.True(DocumentoLinhaService.Exists(cs, hoje, 1, 1));
        }

        [Fact]
        public void Documento_com_cliente_soma_o_desconto_da_classe_as_linhas()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("DCD"));
            var conn = new SqlConnectionTransaction(cs);
            new Cliente { cliente = "00000003", nome = "Cliente", cldes = "03", desc1 = 2, cliva = "00" }.Save(conn);
            new ClasseDesconto { ano = ano, artigo = "01", cliente = "03", tx1 = 5 }.Save(conn, hoje);

            var doc = new DocumentoCabecalho(hoje);
            doc.linhas.Add(new DocumentoLinha(hoje) { artigo = "A1", desccl = "0103", ivacl = "0100" });
            doc.FillWithEntidade(cs, "C", "00000003");

            // Expected 7 is the client's own desc1 of 2 plus tx1 of 5 from the ClasseDesconto row
            // whose artigo "01" and cliente "03" match the line's desccl "0103".
            Assert.Equal(7m, doc.linhas.Single().desc1tx);
        }

        [Fact]
        public void Linha_de_fornecedor_guarda_o_fornecedor_e_a_taxa_de_iva()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("DLF"));
            var conn = new SqlConnectionTransaction(cs);
            new Fornecedor { fornecedor = "F1", nome = "Fornecedor", cliva = "01", cldes = "00" }.Save(conn);
            new ClasseImposto { ano = ano, tipoimposto = "IVA", artcl = "02", entcl = "01", taxa = 6 }.Save(conn, hoje);

            var linha = new DocumentoLinha { data = hoje, ivacl = "0200" };
            // The arguments are code then type, unlike doc.FillWithEntidade above. With type "F",
            // fornecedor is filled and cliente is set to empty; ivacl "0200" with the supplier's
            // cliva "01" selects the ClasseImposto row with taxa 6.
            linha.FillWithEntidade(cs, "F1", "F");

            Assert.Equal("F1", linha.fornecedor);
            Assert.Equal("", linha.cliente);
            Assert.Equal(6m, linha.ivatx);
        }
    }
}
