using System.Data.SqlClient;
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
                using (var cmd = new SqlCommand("INSERT INTO [mesas] ([sala_id], [nome], [situacao]) VALUES (@p, '1', 'L'), (@p, '2', 'O'), (@p, '3', 'O'), (@p, '4', 'R')", conn.Connection))
                {
                    cmd.Parameters.AddWithValue("@p", sala.id);
                    cmd.ExecuteNonQuery();
                }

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
                var seccao = new Seccao { id = 3, codigo = "BAR", descricao = "Bar" };
                seccao.Save(conn);

                Assert.Equal(3, seccao.id);
                Assert.Equal("BAR", SeccaoService.GetCodigo(cs, 3));
                Assert.Equal(3, SeccaoService.GetId(cs, "BAR"));
            }
        }
    }
}
