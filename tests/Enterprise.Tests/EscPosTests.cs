/*
 * Checks the default EscPos command strings. Ascii turns a list of decimal codes into the
 * characters the strings are compared against.
 */
using System.Linq;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class EscPosTests
    {
        private static string Ascii(params int[] codes) => new string(codes.Select(c => (char)c).ToArray());

        [Fact]
        public void Comandos_por_defeito_passam_de_decimais_a_caracteres()
        {
            var pos = new EscPos();

            Assert.Equal(Ascii(27, 64, 27, 116, 16), pos.Reset);
            // EndReport ends with the Reset sequence.
            Assert.Equal(Ascii(10, 10, 10, 10, 10, 27, 105, 0, 25) + pos.Reset, pos.EndReport);
            Assert.Equal(Ascii(27, 29), pos.GroupSeparator);
            Assert.Equal(Ascii(27, 45, 0, 49), pos.SublinhadoOn);
            Assert.Equal(pos.BarCodeEAN13 + "4006381333931", pos.BarCode("4006381333931"));
            // A 13-digit code returns the EAN13 command followed by the digits. A 3-digit code
            // returns an empty string.
            Assert.Equal("", pos.BarCode("123"));
        }
    }
}
