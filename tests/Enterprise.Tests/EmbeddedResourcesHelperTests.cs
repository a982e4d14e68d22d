/*
 * Checks the EmbeddedResourcesHelper lookups against a SQL script embedded in this test assembly.
 */
using symeNex.Helpers;
using Xunit;

namespace Enterprise.Tests
{
    public class EmbeddedResourcesHelperTests
    {
        [Fact]
        public void Encontra_e_le_recursos_por_pasta_e_por_nome()
        {
            var assembly = typeof(EmbeddedResourcesHelperTests).Assembly;

            // Resources are listed by folder and extension, and the full manifest name is returned
            // with the assembly's namespace prefix.
            Assert.Equal(new[] { "Enterprise.Tests.Recursos.Scripts.izUDF_Teste.sql" }, EmbeddedResourcesHelper.getEmbededFiles(assembly, "Recursos.Scripts", ".sql"));
            Assert.Equal("SELECT 1", assembly.getStringFromFile("izUDF_Teste.sql").Trim());
            // An unknown resource name returns null rather than throwing.
            Assert.Null(assembly.getResourceStream("naoexiste.sql"));
        }
    }
}
