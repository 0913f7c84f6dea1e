/*
 * Encrypts a small semicolon-separated text file with FileUtilities.EncryptFile and checks that
 * the bytes change. It also checks that the stream from DecryptFile reads back as exactly the
 * original text.
 */
using System.IO;
using CoreUtilities;
using Xunit;

namespace WinSkatt.Tests
{
    public class FileUtilitiesTests
    {
        [Fact]
        public void EncryptedFileDecryptsToTheSameText()
        {
            // A random folder under the temp path keeps the files of separate runs apart.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string plain = Path.Combine(dir, "plain.txt"), crypt = Path.Combine(dir, "crypt.bin");
            File.WriteAllText(plain, "7510;1200\r\n7511;3400\r\n");

            FileUtilities.EncryptFile(plain, crypt);
            Assert.NotEqual(File.ReadAllBytes(plain), File.ReadAllBytes(crypt));
            using (var reader = new StreamReader(FileUtilities.DecryptFile(crypt)))
                Assert.Equal(File.ReadAllText(plain), reader.ReadToEnd());
        }
    }
}
