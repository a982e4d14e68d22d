/*
 * Tests saving, reading, updating and deleting the single EmpresaDatabase row of a fresh company
 * database, with every path field pointing at the temp folder.
 */
using System;
using System.IO;
using selneRix.Services.Sql;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class EmpresaTests
    {
        [Fact]
        public void Empresa_guarda_le_altera_e_apaga_a_sua_linha()
        {
            var nome = SqlServerFixture.NovoNome("E");
            var cs = SqlServerFixture.CriaEmpresa(nome);
            var conn = new SqlConnectionTransaction(cs);
            var pasta = new DirectoryInfo(Path.GetTempPath());
            var empresa = new EmpresaDatabase { id = Guid.NewGuid(), nome = "Empresa, Lda", nif = "599999993", emailport = 25, ircirstx = 21,
                pathdados = pasta, pathlogos = pasta, pathimagens = pasta, pathdocs = pasta, pathat = pasta, pathpdt = pasta };
            empresa.Save(conn);

            var lida = EmpresaService.Get<EmpresaDatabase>(cs);
            // The test expects the company code to be the last three characters of the database
            // name.
            Assert.Equal(nome.Substring(nome.Length - 3), lida.Codigo);
            Assert.Equal(empresa.id, lida.id);
            Assert.Equal("599999993", lida.nif);
            Assert.Equal(21m, lida.ircirstx);

            lida.nome = "Empresa, SA";
            lida.Save(conn);
            Assert.Equal("Empresa, SA", EmpresaService.Get<EmpresaDatabase>(cs).nome);
            // After Delete, Get returns null rather than an empty object.
            lida.Delete(conn);
            Assert.Null(EmpresaService.Get<EmpresaDatabase>(cs));
        }
    }
}
