/*
 * Saves and reads back the lookup tables of one company database shared by the whole class: banks,
 * calendars, report layouts, countries, currencies with their coin and note values, types, groups,
 * statuses, settings, tax, commission and discount classes, and control values. Each test writes
 * through a SqlConnectionTransaction inside a using block. After the block it reads through the
 * service classes using the connection string, so the writes must be visible to a separate
 * connection.
 */
using System;
using System.Linq;
using selneRix.Models;
using selneRix.Services.Sql;
using symeNex.Enumerators;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class TabelasServiceTests
    {
        /// <summary>
        /// Created once in the static initialiser, so every test shares this database; checks such
        /// as Assert.Single rely on no other test writing the same keys.
        /// </summary>
        static readonly string cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("EMP"));
        static readonly DateTime dt = DateTime.Today;

        [Fact]
        public void Banco_calendario_desenho_e_pais_sao_gravados_e_lidos()
        {
            var banco = new Banco { banco = "CGD", nome = "Caixa Geral" };
            var calendario = new Calendario { nome = "Feriados" };
            var desenho = new Desenho { nome = "Fatura A4", reportfile = "fatura.trdx", vias = 2 };
            // Saving banco, calendario and desenho fills in the ids that the reads below use; Pais
            // is keyed by its given id 'PT'.
            using (var tr = new SqlConnectionTransaction(cs))
            {
                banco.Save(tr);
                calendario.Save(tr);
                desenho.Save(tr);
                new Pais { id = "PT", pais = "Portugal" }.Save(tr);
            }
            Assert.Equal("Caixa Geral", BancoService.Get<Banco>(cs, banco.id).nome);
            Assert.Equal("Feriados", CalendarioService.Get<Calendario>(cs, calendario.id).nome);
            // The desenho id is cast to short for the lookup, and vias comes back as a short.
            Assert.Equal((short)2, DesenhoService.Get<Desenho>(cs, (short)desenho.id).vias);
            Assert.Equal("Portugal", PaisService.Get<Pais>(cs, "PT").pais);
        }

        [Fact]
        public void Moeda_predefinida_e_moedas_e_notas_de_euro()
        {
            using (var tr = new SqlConnectionTransaction(cs))
            {
                // Padrao 1 marks this currency as the default that GetMoedaDefault returns for
                // today; Ano is the two-digit year.
                new Moeda { Ano = dt.ToString("yy"), Codigo = "EUR", Descricao = "Euro", Decimais = 2, Padrao = 1, Cambio = 1 }.Save(tr);
                MoedaValoresService.InicialValuesEuro(tr, "EUR");
                // Read through the same transaction object while the block is still open.
                Assert.Equal("Euro", MoedaService.GetList(tr).Single(m => m.Codigo == "EUR").Descricao);
            }
            Assert.Equal("EUR", MoedaService.GetMoedaDefault(cs, dt));
            var valores = MoedaValoresService.GetList(cs, "WHERE [moeda]='EUR'");
            // Seeding the euro creates 15 denominations: 2 is a coin, 5 is a note, and 0.05 has
            // the designation 'Cinco Centimos'.
            Assert.Equal(15, valores.Count);
            Assert.False(valores.Single(v => v.valor == 2m).moedapapel);
            Assert.True(valores.Single(v => v.valor == 5m).moedapapel);
            Assert.Equal("Cinco Centimos", valores.Single(v => v.valor == 0.05m).designacao);
        }

        [Fact]
        public void Tipo_grupo_situacao_e_setting_sao_gravados_e_lidos()
        {
            var tipo = new Tipo { tabela = "entidades", codigo = "S", designacao = "Sócio", ativo = true };
            var grupo = new Grupo { tabela = "artigos", codigo = "G1", designacao = "Grupo 1", ativo = true };
            var setting = new Setting { user_id = 1, codigo = "tema", value = "escuro" };
            using (var tr = new SqlConnectionTransaction(cs))
            {
                tipo.Save(tr);
                grupo.Save(tr);
                new Situacao { tabela = "obras", codigo = "F", designacao = "Fechada", plural = "Fechadas", ativo = true }.Save(tr);
                setting.Save(tr);
            }
            Assert.Equal("Sócio", TipoService.Get<Tipo>(cs, tipo.id).designacao);
            Assert.Equal("G1", Assert.Single(GrupoService.GetList(cs, "artigos")).codigo);
            // The final true asks for the plural designation, so 'Fechadas' comes back rather than
            // 'Fechada'.
            Assert.Equal("Fechadas", SituacaoService.GetDesignacao(cs, "obras", "F", true));
            Assert.Equal("escuro", SettingService.Get<Setting>(cs, setting.id).value);
        }

        [Fact]
        public void ClasseImposto_taxa_e_alterada_no_lugar()
        {
            // Saving twice with the same year, artcl, entcl and tipoimposto must change the rate
            // in place; the single-row check below depends on no second row being added.
            var classe = new ClasseImposto { ano = dt.ToString("yy"), tipoimposto = "IVA", artcl = "02", entcl = "01", designacao = "Normal", taxa = 23 };
            using (var tr = new SqlConnectionTransaction(cs))
            {
                classe.Save(tr, dt);
                classe.taxa = 22;
                classe.Save(tr, dt);
            }
            // The lookup takes artcl '02', entcl '01', then 'IVA'; the list filter names the same
            // columns artigo and forcli.
            Assert.Equal(22, ClasseImpostoService.Get<ClasseImposto>(cs, dt, "02", "01", "IVA").taxa);
            Assert.Single(ClasseImpostoService.GetList(cs, "WHERE [artigo]='02' AND [forcli]='01'"));
        }

        [Fact]
        public void ClasseComissao_e_ClasseDesconto_sao_lidas_pelas_suas_classes()
        {
            using (var tr = new SqlConnectionTransaction(cs))
            {
                new ClasseComissao { ano = dt.ToString("yy"), entcl = "01", artcl = "03", taxa = 5 }.Save(tr, dt);
                new ClasseDesconto { ano = dt.ToString("yy"), cliente = "01", artigo = "03", tx1 = 10 }.Save(tr, dt);
            }
            // ClasseComissao is fetched by one key that joins artcl and entcl, '03' + '01' =
            // '0301'. ClasseDesconto takes artigo '03' and cliente '01' as separate arguments.
            Assert.Equal(5, ClasseComissaoService.Get<ClasseComissao>(cs, dt, "0301").taxa);
            Assert.Equal(10, ClasseDescontoService.Get<ClasseDesconto>(cs, dt, "03", "01").tx1);
        }

        [Fact]
        public void Controlo_valores_por_tipo_e_anos_ativos()
        {
            using (var tr = new SqlConnectionTransaction(cs))
            {
                // One control code holds a number, a text and a name side by side, and each is
                // read back by its own getter.
                ControloService.SaveNumero(tr, ControloCodigo.gestao_stocks, 1);
                ControloService.SaveTexto(tr, ControloCodigo.gestao_stocks, "sim");
                ControloService.SaveNome(tr, ControloCodigo.gestao_stocks, "Stocks");
                // Storing AnoEncerradoStocks for today's date is followed by a check that
                // GetActiveYears, called with true, lists today's two-digit year.
                ControloService.SaveNumero(tr, ControloCodigo.AnoEncerradoStocks, 0, 0, dt);
            }
            Assert.Equal(1, ControloService.GetNumero(cs, ControloCodigo.gestao_stocks));
            Assert.Equal("sim", ControloService.GetTexto(cs, ControloCodigo.gestao_stocks));
            Assert.Equal("Stocks", ControloService.GetNome(cs, ControloCodigo.gestao_stocks));
            using (var tr = new SqlConnectionTransaction(cs)) Assert.Contains(dt.ToString("yy"), ControloService.GetActiveYears(tr, true));
        }
    }
}
