/*
 * Saves an Obra with its vehicle, situation, tasks, sections, module movements and an attached
 * file in one SaveFull. It then reads the Obra back through ObraService and the Fill methods and
 * checks each part. An unrelated Ficheiro, saved first in the same folder, makes sure the file
 * list returns only the obra's own file. The test ends by editing the loaded situation and
 * removing the only task, then checks that SaveTarefas deletes that task's row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using selneRix.Models;
using selneRix.Services.Sql;
using selneRix.Tabelas.Services.Sql;
using symeNex.Models;
using symeNex.ObservableCollections;
using Xunit;

namespace Enterprise.Tests
{
    public class ObraTests
    {
        [Fact]
        public void Obra_grava_tarefas_movimentos_seccoes_e_ficheiros_e_le_so_os_seus()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("OBR"));
            // A unique temp folder holds a real file, because the obra's Ficheiro is built from a
            // path on disk.
            var pasta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), SqlServerFixture.NovoNome("OBR"))).FullName;
            File.WriteAllText(Path.Combine(pasta, "orcamento.pdf"), "pdf");
            using (var conn = new SqlConnectionTransaction(cs))
            {
                var veiculo = new Veiculo { matricula = "12-AB-34" };
                veiculo.Save(conn);
                // Saved before the obra and in the same folder, so FillFicheiros has to filter
                // this one out.
                new Ficheiro("outro", pasta, "outro.txt").Save(conn);

                var situacao = new Situacao { tabela = "obras", codigo = "A", designacao = "Aberta", ativo = true, vset = new VisualSettings { Height = 30 } };
                situacao.Save(conn);
                var obra = new Obra { codigo = "OB1", desig = "Revisão", veiculo = veiculo, aberturadt = DateTime.Today, situacao = situacao };
                obra.tarefas = new ObservableCollectionWithRemoving<Tarefa>(new List<Tarefa> { new Tarefa { tarefa = "Mudar óleo", ordem = 1 } });
                obra.seccoes = new ObservableCollectionWithRemoving<ObraSeccao>(new List<ObraSeccao> { new ObraSeccao { tempo = 90, valor = 12.5m } });
                // Module 1 has a debit of 100 and a credit of 40, and module 2 a debit of 30. The
                // asserts expect moduloTotal(1) to be 100 and moduloTotal(1, "C") to be 40. So the
                // one-argument call totals only that module's debits, not the net 60 or the sum
                // 140.
                obra.modulosmov = new ObservableCollectionWithRemoving<ObraModuloMov>(new List<ObraModuloMov> {
                    new ObraModuloMov { obramod_id = 1, dbcr = "D", valor = 100 },
                    new ObraModuloMov { obramod_id = 1, dbcr = "C", valor = 40 },
                    new ObraModuloMov { obramod_id = 2, dbcr = "D", valor = 30 } });
                obra.ficheiros = new ObservableCollectionWithRemoving<Ficheiro>(new List<Ficheiro> { new Ficheiro(Path.Combine(pasta, "orcamento.pdf"), null) });
                obra.SaveFull(conn);

                var lida = ObraService.Get<Obra>(cs, obra.id);
                lida.FillTarefas(cs);
                lida.FillSeccoes(cs);
                lida.FillModulosMov(cs);
                // FillFicheiros takes the open connection, while the other Fill calls take the
                // connection string.
                lida.FillFicheiros(conn);

                Assert.Equal("12-AB-34", lida.veiculo.matricula);
                Assert.Equal(30, lida.situacao.vset.Height);
                lida.situacao.designacao = "Em curso";
                lida.situacao.Save(conn);
                Assert.Equal("Mudar óleo", lida.tarefas.Single().tarefa);
                Assert.Equal(12.5m, lida.seccoes.Single().valor);
                Assert.Equal(100m, lida.moduloTotal(1));
                Assert.Equal(40m, lida.moduloTotal(1, "C"));
                Assert.Equal("orcamento.pdf", lida.ficheiros.Single().name);

                // The removal reaches the database only through SaveTarefas. Afterwards, no task
                // row remains with modulo_id equal to the obra's id.
                lida.tarefas.RemoveAt(0);
                lida.SaveTarefas(conn);
                Assert.Empty(TarefaService.GetList(cs, "WHERE [modulo_id]=" + obra.id));
            }
        }
    }
}
