/*
 * Runs stock and document posting against a new company database for each test. The first test
 * saves an item with opening quantity 10, records an outgoing movement of 3 and applies it to
 * stock. The second test saves an invoice type that moves stock and the current account. It posts
 * a two-unit invoice, checks stock and balance, then cancels the invoice and checks that stock
 * returns to 10.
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
    public class StocksTests
    {
        static readonly DateTime hoje = DateTime.Today;
        /// <summary>
        /// Year code for the Documento record, taken from today by GlobalHelper.ano.
        /// </summary>
        static readonly string ano = GlobalHelper.ano(hoje, 2);

        [Fact]
        public void Movimento_de_stock_atualiza_a_existencia_do_artigo()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("STO"));
            var conn = new SqlConnectionTransaction(cs);
            new Artigo { artigo = "A1", desig1 = "Artigo", eiqt = 10 }.Save(conn, hoje);

            // With sart '-' the movement lowers stock: the opening 10 minus 3 gives the expected
            // etqt of 7.
            var mov = new HistoricoStocks { data = hoje, artigo = "A1", quant = 3, art = true, sart = "-" };
            mov.Save(conn);
            mov.actualizaStocks(conn);

            Assert.Equal(7m, ArtigoService.Get<Artigo>(cs, hoje, "A1").etqt);
            Assert.Equal(3m, HistoricoStocksService.Get<HistoricoStocks>(cs, hoje, mov.movimento).quant);
            Assert.Single(HistoricoStocksService.GetList(cs, hoje, "WHERE [artigo]='A1'"));
        }

        [Fact]
        public void Fatura_lancada_gera_stock_e_conta_corrente_e_anulada_repoe()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("DOA"));
            var conn = new SqlConnectionTransaction(cs);
            new Artigo { artigo = "A1", desig1 = "Artigo", eiqt = 10 }.Save(conn, hoje);
            // The flags sto, art, sart '-' and cc make posting this type touch both stock and the
            // customer's current account, as the checks below show.
            new Documento { ano = ano, codigo = "FT", desig = "Fatura", serie = "A", sto = true, art = true, sart = "-", cc = true }.Save(conn);
            var doc = DocumentoCabecalhoService.Get<DocumentoCabecalho>(cs, hoje, "FT");
            doc.forcli = "C1"; doc.total = 20;
            doc.linhas.Add(new DocumentoLinha { artigo = "A1", quant = 2, preco = 10, liquido = 20 });
            doc.SaveNew(conn);
            doc.SaveLinhas(conn);

            doc.Atualiza(conn);
            // One movement is generated for each kind, stock drops from 10 by 2 to 8, and customer
            // C1's balance becomes -20.
            Assert.Equal(new[] { 1, 1 }, doc.MovimentosGerados);
            Assert.Equal(8m, ArtigoService.Get<Artigo>(cs, hoje, "A1").etqt);
            Assert.Equal(-20m, ContaCorrenteMovimentoService.GetSaldo(cs, hoje, "C", "C1"));
            Assert.Equal(1, doc.Printed(conn));

            // Cancelling sets situacao to 'A' and puts the 2 units back, so etqt returns to 10.
            doc.Anula(conn);
            Assert.Equal("A", DocumentoCabecalhoService.Get<DocumentoCabecalho>(cs, hoje, doc.id).situacao);
            Assert.Equal(10m, ArtigoService.Get<Artigo>(cs, hoje, "A1").etqt);
        }
    }
}
