/*
 * Checks users and profiles in a new company database for each test. A user is returned only when
 * both login and password match. A profile keeps per-module rights: these can be saved, fetched,
 * changed and saved again, then listed by profile either through a filter or through the module
 * table.
 */
using selneRix.Models;
using selneRix.Services.Sql;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class UtilizadorTests
    {
        [Fact]
        public void Utilizador_entra_so_com_a_sua_senha()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("UTI"));
            using (var conn = new SqlConnectionTransaction(cs))
            {
                var perfil = new Perfil { nome = "Caixa" };
                perfil.Save(conn);
                // The user needs perfil.id, which the profile's own Save filled in just before.
                new Utilizador { entidade_id = 5, perfil_id = perfil.id, login = "ana", password = "s3gr3d0" }.Save(conn);

                Assert.Equal(perfil.id, UtilizadorService.Get<Utilizador>(cs, "ana", "s3gr3d0").perfil_id);
                // A wrong password gives null rather than an exception.
                Assert.Null(UtilizadorService.Get<Utilizador>(cs, "ana", "errada"));
                Assert.Equal("Caixa", PerfilService.Get<Perfil>(cs, perfil.id).nome);
            }
        }

        [Fact]
        public void Perfil_guarda_os_direitos_de_cada_modulo()
        {
            var cs = SqlServerFixture.CriaEmpresa(SqlServerFixture.NovoNome("UTI"));
            using (var conn = new SqlConnectionTransaction(cs))
            {
                var perfil = new Perfil { nome = "Gerente" };
                perfil.Save(conn);
                new ModuloPerfil(1, perfil.id, true, true, false, false, true).Save(conn);
                // Fetching module 1 and saving it again after setting eliminar updates that row,
                // so the list below still holds two rows.
                var direitos = ModuloPerfilService.Get<ModuloPerfil>(cs, 1, perfil.id);
                direitos.eliminar = true;
                direitos.Save(conn);
                new ModuloPerfil(2, perfil.id, false, true, false, false, false).Save(conn);

                // The filter and ORDER BY are passed as raw SQL text, with the profile id joined
                // into the string.
                var modulos = ModuloPerfilService.GetList(cs, "WHERE [perfil_id]=" + perfil.id, "ORDER BY [modulo_id]");
                Assert.Equal(2, modulos.Count);
                Assert.True(modulos[0].gravar && modulos[0].eliminar && modulos[0].imprimir && !modulos[0].regravar);
                Assert.True(modulos[1].aceder && !modulos[1].gravar);
                // Adds two rows to modulos; the overload that takes the transaction and profile id
                // then returns gravar true for module 1 and false for module 2, in that order.
                selneRix.Helpers.SqlDbHelper.ExecutaScript(conn, "INSERT INTO [modulos] ([alias]) VALUES (N'vendas'), (N'compras')");
                Assert.Equal(new[] { true, false }, System.Linq.Enumerable.Select(ModuloPerfilService.GetList(conn, perfil.id), m => m.gravar));
            }
        }
    }
}
