/*
 * Checks that ExecuteCommandSync waits for a shell command that closes its output, then sleeps 1.5
 * seconds.
 */
using symeNex.Helpers;
using Xunit;

namespace Enterprise.Tests
{
    public class SystemHelperTests
    {
        [Fact]
        public void ExecuteCommandSync_espera_pelo_fim_de_um_comando_que_demora_mais_de_um_segundo()
        {
            Assert.Equal("fim\n", SystemHelper.ExecuteCommandSync("/bin/sh", "-c \"echo fim; exec >&- 2>&-; sleep 1.5\"", true));
        }
    }
}
