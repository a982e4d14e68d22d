/*
 * Reads a weighed-article EAN-13 (prefix 26, code, value), which is split only when the check
 * digit is correct.
 */
using symeNex.Helpers;
using symeNex.Models;
using Xunit;

namespace Enterprise.Tests
{
    public class CodigoBarrasTests
    {
        [Fact]
        public void Artigo_pesado_separa_codigo_e_valor_so_com_digito_de_controlo_certo()
        {
            var cb = new CodigoBarras("2612345012341");

            Assert.Equal(CodigoBarrasHelper.BarcodeMode.ValorKilo, cb.Mode);
            Assert.Equal("26", cb.Prefix);
            Assert.Equal("12345", cb.Code);
            Assert.Equal("12.34", cb.Value);
            // Weights 1,3,1,3… on the first 12 digits of 2612345012341 sum to 69, so the check
            // digit is 10 − 9 = 1; a final 0 drops the code to Base.
            Assert.Equal(CodigoBarrasHelper.BarcodeMode.Base, new CodigoBarras("2612345012340").Mode);
        }
    }
}
