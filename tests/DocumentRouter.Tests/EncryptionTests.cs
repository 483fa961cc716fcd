/*
 * Checks that Encryption fails with a readable message when its key file is missing, and that a
 * name with an accented letter survives an encrypt and decrypt through Base64.
 */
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
            // The folder in the path does not exist, so the key file cannot be read. The resulting
            // message must mention the administrator and include the inner exception's own
            // message.
            string keyFile = Path.Combine(Path.GetTempPath(), "no-such-dir-" + Path.GetRandomFileName(), "AuWSes.blb");
            var ex = Assert.Throws<CryptographicException>(() => new Encryption(keyFile));
            Assert.Contains("administrator", ex.Message);
            Assert.Contains(ex.InnerException.Message, ex.Message);
        }

        [Fact]
        public void UserWithAccentedNameComesBackUnchanged()
        {
            string keyFile = Path.GetTempFileName();
            File.WriteAllBytes(keyFile, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17 });
            var encryption = new Encryption(keyFile);
            // The ë checks that text outside ASCII comes back unchanged from the round trip.
            Assert.Equal("DOCROUTER\\zoë", encryption.DecryptFromBase64String(encryption.EncryptToBase64String("DOCROUTER\\zoë")));
            File.Delete(keyFile);
        }
    }
}
