/*
 * Covers payment methods and the cash-session flow, each test on a new company database. The first
 * test shows that MeioPagamento saves are keyed by Codigo, and that the change default is the
 * method with Troco "S". The second test walks a session through several steps: open, a turno, an
 * opening count, close, and deleting a reopened session. Session lookups go through SessaoService.
 * A raw cxmov insert links the payment movement to the session.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using selneRix.Models;
using selneRix.Services.Sql;
using symeNex.Enumerators;
using symeNex.Helpers;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class PagamentoTests
    {
        /// <summary>
        /// Year key for the MPagMov and MPagMovValor rows, derived from today by GlobalHelper.ano.
        /// </summary>
        static readonly string ano = GlobalHelper.ano(DateTime.Today, 2);

        [Fact]
        public void Meio_de_pagamento_guardado_pelo_codigo_e_troco_predefinido()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("MP"));
            var conn = new SqlConnectionTransaction(cs);
            new MeioPagamento { Codigo = "NU", Moeda = "EUR", Descricao = "Numerário", Troco = "S" }.Save(conn);
            new MeioPagamento { Codigo = "MB", Moeda = "EUR", Descricao = "Multibanco", Troco = "N" }.Save(conn);

            // um objeto novo com um código que já existe altera esse registo
            new MeioPagamento { Codigo = "MB", Moeda = "EUR", Descricao = "Cartão", Troco = "N" }.Save(conn);

            Assert.Equal("Cartão", MeioPagamentoService.Get<MeioPagamento>(cs, "MB").Descricao);
            Assert.Equal(2, MeioPagamentoService.GetList(cs).Count);
            // NU is the only method with Troco "S", so it is returned as the change default.
            Assert.Equal("NU", MeioPagamentoService.GetTrocoDefault<MeioPagamento>(cs).Codigo);
        }

        [Fact]
        public void Caixa_sessao_turno_e_contagem_de_abertura()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("CX"));
            var conn = new SqlConnectionTransaction(cs);
            // Seeds the initial caixa rows before any session is opened.
            CaixaService.AddInitialValues(conn);
            Assert.Equal("Caixa Base", CaixaService.GetNome(cs, 1));

            var sessao = SessaoService.Abre<Sessao>(conn, "CX", 1, 2);
            Assert.Equal(sessao.id, SessaoService.GetOpen<Sessao>(cs, "CX", 2).id);
            Assert.Equal(sessao.id, SessaoService.IsSessaoOpen(cs, 2, "CX"));
            // Opening again with the same arguments while the first session is open throws a plain
            // Exception.
            Assert.Throws<Exception>(() => SessaoService.Abre<Sessao>(conn, "CX", 1, 2));

            var turno = new Turno { cxsessao_id = sessao.id, abertura = DateTime.Now, aberturavend = "V1" };
            turno.Save(conn);
            Assert.Equal("V1", TurnoService.Get<Turno>(cs, turno.id).aberturavend);

            // contagem de abertura: movimento de caixa 'A' da sessão com o seu meio de pagamento e as suas moedas
            int cxmov;
            // The cxmov row is written by raw SQL on its own SqlConnection. SELECT @@IDENTITY
            // returns the new id, which becomes origem_id of the payment movement and ties it to
            // the session as type 'A'.
            using (var cmd = new SqlCommand("INSERT INTO [cxmov] ([origem], [tipo], [cxsessao_id]) VALUES ('CX', 'A', @p) SELECT @@IDENTITY", new SqlConnection(cs)))
            {
                cmd.Connection.Open();
                cmd.Parameters.AddWithValue("@p", sessao.id);
                cxmov = GlobalHelper.toInt(cmd.ExecuteScalar());
                cmd.Connection.Close();
            }
            new MeioPagamento { Codigo = "NU", Moeda = "EUR", Descricao = "Numerário" }.Save(conn);
            // valor 25 equals the counted 20 + 5 in ListaValores, which the Sum assert checks
            // after reading back.
            var mov = new MPagMov { ano = ano, origem = "CX", origem_id = cxmov, mpag_cod = "NU", valor = 25,
                ListaValores = new List<MPagMovValor> { new MPagMovValor { ano = ano, desig = "20 €", quant = 1, valor = 20, total = 20 }, new MPagMovValor { ano = ano, desig = "5 €", quant = 1, valor = 5, total = 5 } } };
            mov.Save(conn);
            // Save writes the movement and SaveValores its ListaValores. GetListFromCxMovimento
            // then finds the movement through the cxmov row of this session and type. It takes
            // Descricao from the NU method saved just above.
            mov.SaveValores(conn);

            var lido = MPagMovService.GetListFromCxMovimento(cs, sessao.id, CaixaMovimentoTipo.A).Single();
            Assert.Equal("Numerário", lido.Descricao);
            Assert.Equal(25m, lido.ListaValores.Sum(v => v.total));
            Assert.Equal(2, MPagMovValorService.GetListFromSessao(cs, sessao.id, CaixaMovimentoTipo.A).Count);
            // No closing ('F') movement exists, so the list for F is empty.
            Assert.Empty(MPagMovValorService.GetListFromSessao(cs, sessao.id, CaixaMovimentoTipo.F));

            sessao.Fecha(conn);
            // This two-argument overload is given the session id and returns 0 once the session is
            // closed.
            Assert.Equal(0, SessaoService.IsSessaoOpen(cs, sessao.id));
            Assert.NotNull(SessaoService.Get<Sessao>(cs, sessao.id).fecho);

            // a sessão aberta da origem e do posto, ao lado da fechada; apagar as abertas da origem sem indicar o posto
            var seguinte = SessaoService.Abre<Sessao>(conn, "CX", 1, 2);
            Assert.Equal(seguinte.id, SessaoService.Get<Sessao>(cs, "CX", 1, 2).id);
            // The three-argument lookup then returns null, so the delete also removed the session
            // opened with 2 as its last argument.
            SessaoService.Delete(conn, "CX", 1);
            Assert.Null(SessaoService.Get<Sessao>(cs, "CX", 1, 2));
        }
    }
}
