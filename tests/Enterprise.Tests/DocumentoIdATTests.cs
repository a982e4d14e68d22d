/*
 * Checks that DocumentoIdAT parses a document id of the form "code series/number" into its parts
 * and formats it back.
 */
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class DocumentoIdATTests
    {
        [Fact]
        public void Le_e_escreve_codigo_serie_e_numero()
        {
            var id = new DocumentoIdAT("FT A/12");

            Assert.Equal("FT", id.Codigo);
            Assert.Equal("A", id.Serie);
            Assert.Equal(12, id.Numero);
            Assert.Equal("FT A/12", id.CSN);
            Assert.Equal("A/12", id.SN);
            // An id with no series and no slash must format back unchanged.
            Assert.Equal("FT 7", new DocumentoIdAT("FT 7").CSN);
            // A number of 0 is left out of the formatted id, leaving the trailing slash.
            Assert.Equal("FR A/", DocumentoIdAT.DocumentoIdFull("FR", "A", 0));
        }
    }
}
