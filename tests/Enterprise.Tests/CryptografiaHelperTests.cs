/*
 * Encryption round trips of CryptografiaHelper, for a string and for a file. A string encrypted
 * with one key decrypts only with the same key; any other key throws CryptographicException. A
 * file encrypts to a .ifx beside it, and decrypting that file writes a .txt beside it with the
 * first content. A file that is already .ifx gives −1 instead of being encrypted again.
 */
using System;
using System.IO;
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

        [Fact]
        public void FileEncrypt_e_FileDecrypt_devolvem_o_conteudo()
        {
            // A new Guid folder keeps saft.ifx and saft.txt from clashing with files of other
            // runs.
            string pasta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            string original = Path.Combine(pasta, "saft.xml");
            File.WriteAllText(original, "<AuditFile/>");

            Assert.Equal(1, CryptografiaHelper.FileEncrypt(original, "", "chave1"));
            string cifrado = Path.Combine(pasta, "saft.ifx");
            Assert.NotEqual("<AuditFile/>", File.ReadAllText(cifrado));
            // The .ifx file is refused with −1.
            Assert.Equal(-1, CryptografiaHelper.FileEncrypt(cifrado, "", "chave1"));

            Assert.Equal(1, CryptografiaHelper.FileDecrypt(cifrado, "", "chave1"));
            // Decrypting writes saft.txt, not saft.xml, so the original file is left as it was.
            Assert.Equal("<AuditFile/>", File.ReadAllText(Path.Combine(pasta, "saft.txt")));
        }
    }
}
