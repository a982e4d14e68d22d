/*
 * Saves vehicles, works and registration plates in a new company database and reads them back. The
 * first test fetches a vehicle by its plate and counts the works linked to each vehicle. The
 * second saves a plate record that receives a new vehicle id and attaches a file to that vehicle.
 * It then reads back the plate's code without the leading 'PT.'.
 */
using System;
using selneRix.Models;
using selneRix.Services.Sql;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class VeiculoTests
    {
        [Fact]
        public void Veiculo_grava_le_pela_matricula_e_conta_as_suas_obras()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("VEI"));
            using (var conn = new SqlConnectionTransaction(cs))
            {
                var veiculo = new Veiculo { matricula = "12-AB-34", marca = "Renault", modelo = "Clio", lugares = 5 };
                veiculo.Save(conn);
                var outro = new Veiculo { matricula = "56-CD-78" };
                outro.Save(conn);
                // Each work holds the Veiculo object itself; two linked works give HasObrasAtivas
                // 2, and the vehicle with none gives 0.
                new Obra { codigo = "OB1", veiculo = veiculo }.Save(conn);
                new Obra { codigo = "OB2", veiculo = veiculo }.Save(conn);

                Assert.Equal("Clio", VeiculoService.Get<Veiculo>(cs, "12-AB-34").modelo);
                Assert.Equal(2, veiculo.HasObrasAtivas(conn));
                Assert.Equal(0, outro.HasObrasAtivas(conn));
            }
        }

        [Fact]
        public void Matricula_nova_recebe_o_id_do_veiculo_e_os_ficheiros_ficam_no_veiculo()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("VEI"));
            using (var conn = new SqlConnectionTransaction(cs))
            {
                var matricula = new VeiculoMatricula { matricula = "PT.12-AB-34", marca = "Opel" };
                // Saving the plate fills veiculo_id with a positive id whose vehicle carries the
                // plate's marca, so the file below can point to it.
                matricula.Save(conn);
                new VeiculoFicheiro { id = 1, veiculo_id = matricula.veiculo_id, data = DateTime.Today, descricao = "Livrete", ficheiro = "livrete.pdf" }.Save(conn);

                Assert.True(matricula.veiculo_id > 0);
                Assert.Equal("Opel", VeiculoService.Get<Veiculo>(cs, matricula.veiculo_id).marca);
                // The codigo read back for 'PT.12-AB-34' is '12-AB-34', the text after 'PT.'.
                Assert.Equal("12-AB-34", VeiculoMatriculaService.Get<VeiculoMatricula>(cs, "PT.12-AB-34").codigo);
                Assert.Equal("livrete.pdf", VeiculoFicheiroService.GetList(cs, "WHERE [veiculo_id]=" + matricula.veiculo_id)[0].ficheiro);
            }
        }
    }
}
