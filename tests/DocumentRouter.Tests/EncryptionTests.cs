using System.IO;
using System.Security.Cryptography;
using LORROTEC.Alchemy.Platform.Support;
using Xunit;

namespace DocumentRouter.Tests
{
    public class EncryptionTests
    {
        [Fact]
        public void MissingKeyFileReportsTheAdministratorMessageWithItsCause()
        {
            string keyFile = Path.Combine(Path.GetTempPath(), "no-such-dir-" + Path.GetRandomFileName(), "AuWSes.blb");
            var ex = Assert.Throws<CryptographicException>(() => new Encryption(keyFile));
            Assert.Contains("administrator", ex.Message);
            Assert.Contains(ex.InnerException.Message, ex.Message);
        }
    }
}
