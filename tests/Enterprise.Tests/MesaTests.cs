/*
 * Each test runs on a new company database. Rows are saved through the models' Save on a
 * SqlConnectionTransaction and read back through the static services on the connection string. The
 * first test checks that a table's visual settings survive a save and reload, and that a Sala
 * counts its tables by situacao. The second checks that a Seccao saved with a given id keeps it
 * and can be looked up in both directions.
 */
using System.Linq;
using selneRix.Models;
using selneRix.Services.Sql;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class MesaTests
    {
        [Fact]
        public void Sala_conta_as_mesas_por_situacao()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("RES"));
            using (var conn = new SqlConnectionTransaction(cs))
            {
                var sala = new Sala { sala = "Esplanada" };
                sala.Save(conn);
                // Situations L, O, O and R give the counts asserted below: one livre, two
                // ocupadas, one reservada and no inativas.
                foreach (var situacao in new[] { "L", "O", "O", "R" })
                    new Mesa { sala_id = sala.id, nome = situacao, situacao = situacao, vset = new VisualSettings { Width = 80, X = 10 } }.Save(conn);
                var mesa = MesaService.GetList(cs).First();
                Assert.Equal(80, mesa.vset.Width);
                // Only Y changes, and the reload must return 5, so vset is written on update as
                // well as on insert.
                mesa.vset.Y = 5;
                mesa.Save(conn);
                Assert.Equal(5, MesaService.Get<Mesa>(cs, mesa.id).vset.Y);

                var contagem = sala.MesasContagem(cs);
                Assert.Equal(1, contagem.livres);
                Assert.Equal(2, contagem.ocupadas);
                Assert.Equal(1, contagem.reservadas);
                Assert.Equal(0, contagem.inativas);
            }
        }

        [Fact]
        public void Seccao_nova_fica_com_o_seu_id_e_codigo()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("RES"));
            using (var conn = new SqlConnectionTransaction(cs))
            {
                // The id is set before Save, and the asserts require it to stay 3.
                var seccao = new Seccao { id = 3, codigo = "BAR", descricao = "Bar" };
                seccao.Save(conn);

                Assert.Equal(3, seccao.id);
                Assert.Equal("BAR", SeccaoService.GetCodigo(cs, 3));
                Assert.Equal(3, SeccaoService.GetId(cs, "BAR"));
            }
        }
    }
}
