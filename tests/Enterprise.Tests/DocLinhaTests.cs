/*
 * Round-trips DocLinha rows through SQL Server, on a new company database for each test. A line
 * with an attached Ficheiro is saved, then read back through both DocLinhaService.GetList and Get.
 * It is saved again from each read path to check that no column is dropped, and then deleted along
 * with its file. A second test checks that FillWithVendedor rewrites the commission class from the
 * salesperson's class and picks up the matching rate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using selneRix.Models;
using selneRix.Services.Sql;
using selneRix.Tabelas.Services.Sql;
using symeNex.Models;
using symeNex.ObservableCollections;
using Xunit;

namespace Enterprise.Tests
{
    public class DocLinhaTests
    {
        /// <summary>
        /// Computed once, when the class is first used, and passed as the date to every DocLinha
        /// and ClasseComissao in these tests.
        /// </summary>
        static readonly DateTime hoje = DateTime.Today;

        [Fact]
        public void Linha_com_ficheiro_guarda_le_e_apaga()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("DLN"));
            var conn = new SqlConnectionTransaction(cs);
            var linha = new DocLinha(hoje) { obra_id = 7, tarefa_id = 3, linha = 1, artigo = "A1", quant = 2, preco = 10, desccltx = 5, descclval = 1, irsval = 0.5m, arredval = 0.01m };
            linha.ficheiros = new ObservableCollectionWithRemoving<Ficheiro>(new List<Ficheiro> { new Ficheiro("Orçamento", "/tmp", "orcamento.pdf") });
            linha.Save(conn);

            // The second argument is a raw SQL WHERE fragment; Single fails the test if the save
            // left zero rows, or several, for obra 7.
            var lida = DocLinhaService.GetList(cs, "WHERE [obra_id]=7").Single();
            lida.FillFicheiros(conn, "/tmp");
            Assert.Equal("orcamento.pdf", lida.ficheiros.Single().name);

            // guardar o que a lista leu não perde valores
            lida.Save(conn);
            Assert.Equal(0.5m, DocLinhaService.Get<DocLinha>(cs, linha.id).irsval);
            Assert.Equal(0.01m, DocLinhaService.Get<DocLinha>(cs, linha.id).arredval);
            DocLinhaService.Get<DocLinha>(cs, linha.id).Save(conn);
            var guardada = DocLinhaService.GetList(cs, "WHERE [obra_id]=7").Single();
            Assert.Equal(3, guardada.tarefa_id);
            Assert.Equal(5m, guardada.desccltx);
            Assert.Equal(1m, guardada.descclval);

            lida.Delete(conn);
            Assert.Null(DocLinhaService.Get<DocLinha>(cs, linha.id));
            // The in-memory ficheiros list still holds the file's id after Delete, so this checks
            // that deleting the line also removed its Ficheiro row.
            Assert.Null(FicheiroService.Get<Ficheiro>(cs, lida.ficheiros.Single().id));
        }

        [Fact]
        public void Linha_toma_a_classe_de_comissao_do_vendedor()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("DLV"));
            var conn = new SqlConnectionTransaction(cs);
            new Vendedor { vendedor = "V1", nome = "Vendedor", clcom = "03" }.Save(conn);
            new ClasseComissao { artcl = "01", entcl = "03", taxa = 5 }.Save(conn, hoje);

            var linha = new DocLinha(hoje) { comcl = "0100" };
            linha.FillWithVendedor(cs, "V1");

            // Worked case: comcl "0100" keeps its first part "01" and takes the salesperson's
            // clcom "03", giving "0103"; ClasseComissao 01/03 then supplies taxa 5.
            Assert.Equal("0103", linha.comcl);
            Assert.Equal(5m, linha.comtx);
        }
    }
}
