using symeNex.Helpers;
using Xunit;

namespace Enterprise.Tests
{
    public class CryptografiaHelperTests
    {
        [Fact]
        public void StringEncrypt_volta_ao_texto_so_com_a_mesma_chave()
        {
            string cifrado = CryptografiaHelper.StringEncrypt("palavra-passe AT", null, "chave1");

            Assert.NotEqual("palavra-passe AT", cifrado);
            Assert.Equal("palavra-passe AT", CryptografiaHelper.StringDecrypt(cifrado, null, "chave1"));
            Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => CryptografiaHelper.StringDecrypt(cifrado, null, "outra"));
        }
    }
}
