/*
 * Checks the helpers that keep the application name and the user name together in Application Name
 * as "app|user", and that carry them across a change of Initial Catalog. It also checks whether a
 * connection string actually opens against the server, with the right and the wrong password.
 */
using System.Data.SqlClient;
using symeNex.Helpers;
using Xunit;

namespace Enterprise.Tests
{
    public class SqlConnectionStringBuilderHelperTests
    {
        [Fact]
        public void Application_Name_guarda_aplicacao_e_utilizador()
        {
            var csb = new SqlConnectionStringBuilder("Data Source=127.0.0.1;Initial Catalog=master;Application Name=ERP|ana");

            Assert.Equal("ERP", csb.appName());
            Assert.Equal("ana", csb.appUserName());
            csb.SetApplicationUserName("rui");
            Assert.Equal("ERP|rui", csb.ApplicationName);

            var outra = new SqlConnectionStringBuilder(csb.GetConnectionStringToDatabase("EMP001"));
            Assert.Equal("EMP001", outra.InitialCatalog);
            Assert.Equal("rui", outra.appUserName());
        }

        [Fact]
        public void Ligacao_so_e_valida_com_a_senha_certa()
        {
            var csb = new SqlConnectionStringBuilder(SqlServerFixture.ConnectionString("master"));
            Assert.True(csb.IsConnectionStringValid());
            csb.Password = "errada";
            Assert.False(csb.IsConnectionStringValid());
            // Servidor is not a keyword that SqlConnectionStringBuilder accepts, so the string
            // overload must answer false instead of throwing.
            Assert.False(SqlConnectionStringBuilderHelper.IsConnectionStringValid("Servidor=127.0.0.1"));
        }
    }
}
