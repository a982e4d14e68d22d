/*
 * Checks that a MatriculaAuto built from one dotted string or from a separate country and code
 * exposes the joined matricula and the bare codigo, and that two instances never share state.
 */
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class MatriculaAutoTests
    {
        [Fact]
        public void Cada_matricula_guarda_o_seu_pais_e_codigo()
        {
            var pt = new MatriculaAuto("PT.AA-00-00");
            var es = new MatriculaAuto("ES", "1234BCD");

            Assert.Equal("PT.AA-00-00", pt.matricula);
            Assert.Equal("AA-00-00", pt.codigo);
            Assert.Equal("ES.1234BCD", es.matricula);
            Assert.False(pt.Equals(es));

            // Setting codigo alone rebuilds matricula with the same country prefix, while pt keeps
            // its own value.
            es.codigo = "5678FGH";
            Assert.Equal("ES.5678FGH", es.matricula);
            Assert.Equal("PT.AA-00-00", pt.matricula);
        }
    }
}
