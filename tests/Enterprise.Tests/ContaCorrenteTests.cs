/*
 * Settles part of an open customer invoice with a receipt and checks the current account
 * afterwards. The invoice (sinal −1, 100) and the receipt (sinal 1, 60, with a 60 payment-method
 * row) are saved on one connection. Liquida then ties 60 of the receipt to the invoice. This
 * leaves 40 pending, so the invoice stays "N" and the balance of C1 is −40. The receipt lists the
 * invoice among the movements it settled.
 */
using System;
using System.Linq;
using selneRix.Models;
using selneRix.Services.Sql;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class ContaCorrenteTests
    {
        static readonly DateTime hoje = DateTime.Today;

        [Fact]
        public void Fatura_em_aberto_liquidada_por_recibo_baixa_o_saldo()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("CC"));
            var conn = new SqlConnectionTransaction(cs);
            var fatura = new ContaCorrenteMovimento { data = hoje, origem = "FT", radical = "C", entidade = "C1", sinal = -1, valor = 100, docvalor = 100, doccod = "FT", docserie = "A", docnum = 1 };
            fatura.Save(conn);
            // Atualiza runs after Save, once the invoice has its movimento number.
            fatura.Atualiza(conn);
            var recibo = new ContaCorrenteMovimento { data = hoje, origem = "CC", radical = "C", entidade = "C1", sinal = 1, valor = 60, situacao = "N" };
            recibo.Save(conn);
            // The payment-method row points at the receipt through origem "CC" and the receipt's
            // movimento.
            new MPagMov { ano = symeNex.Helpers.GlobalHelper.ano(hoje, 2), origem = "CC", origem_id = recibo.movimento, mpag_cod = "NU", valor = 60 }.Save(conn);

            // The 60 here is the part of the invoice paid by this receipt; the two zeros are the
            // other amount arguments of Liquida.
            fatura.Liquida(conn, recibo.movimento, 60, 0, 0);

            var lida = ContaCorrenteMovimentoService.Get<ContaCorrenteMovimento>(cs, hoje, fatura.movimento);
            Assert.Equal("N", lida.situacao);
            Assert.Equal(40m, lida.ValorPendente);
            // The 40 still owed carries the invoice's sign of −1.
            Assert.Equal(-40m, ContaCorrenteMovimentoService.GetSaldo(cs, hoje, "C", "C1"));
            Assert.Equal(fatura.movimento, ContaCorrenteMovimentoService.GetListLiquidados(cs, hoje, recibo.movimento).Single().movimento);
            Assert.Equal(60m, recibo.GetMeiosPagamento(cs).Single().valor);
            Assert.Equal(1, lida.Printed(conn));
            // The test expects Printed with a count to return that count, and without one to
            // return 1.
            Assert.Equal(3, lida.Printed(conn, 3));
            Assert.Equal(2, ContaCorrenteMovimentoService.GetList<ContaCorrenteMovimento>(cs, hoje, "WHERE [entidade]='C1'").Count);
        }
    }
}
