/*
 * Logs one SAF-T submission (ctAtSaft) and one AT document (ctAtDoc) linked to it by atsaft_id,
 * then updates, reads and deletes both. The submission reads back by its id, by the AT return id
 * and by its file path. The document is deleted before the submission that it points to.
 */
using System;
using ixreFen;
using ixreFen.Tabelas;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class AtLogTests
    {
        [Fact]
        public void Registo_atsaft_e_atdoc_gravado_alterado_lido_e_apagado()
        {
            string cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("ATL"));
            var saft = new ctAtSaft(DateTime.Today, DateTime.Today, DateTime.Today, "/tmp/SAFT.xml", "SAFT-PT_1_04_01", null, "", "teste", "Enterprise 1.0", "");
            using (var cn = new SqlConnectionTransaction(cs)) saft.Save(cn);
            var doc = new ctAtDoc(DateTime.Today, DateTime.Today, 7, "", null, saft.id, null, "", "teste", "Enterprise 1.0", "");
            using (var cn = new SqlConnectionTransaction(cs, true)) { doc.Save(cn); cn.Transaction.Commit(); }
            saft.atenviotipo = "A"; saft.atreturnid = "4711";
            // A second Save on a submission that already has an id is expected to change the same
            // row, which the reads below check.
            using (var cn = new SqlConnectionTransaction(cs)) saft.Save(cn);

            using (var cn = new SqlConnectionTransaction(cs))
            {
                Assert.Equal("A", new ctAtSaft(cn, saft.id).atenviotipo);
                // atreturnid was stored as the text "4711" but is looked up by the number 4711.
                Assert.Equal(saft.id, ctAtSaft.FillFromAtId(cn, 4711).id);
                Assert.Equal(saft.id, new ctAtSaft(cn, "/tmp/SAFT.xml").id);
                Assert.Equal(saft.id, new ctAtDoc(cn, doc.id).atsaft_id);
                doc.Delete(cn);
                saft.Delete(cn);
                // Reading a deleted submission is expected to give an id of 0 or less rather than
                // throw.
                Assert.True(new ctAtSaft(cn, saft.id).id <= 0);
            }
        }
    }
}
