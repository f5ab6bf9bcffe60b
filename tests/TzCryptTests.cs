using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using TORMETO.Pay.ClTools;
using Xunit;

namespace PayTests
{
    public class TzCryptTests
    {
        [Fact]
        public void CryptVerbEncryptsTextToFileAndDecryptsItBack()
        {
            var text = HostRun.Verb("crypt", "給与明細 2026年", "秘密のパスワード");
            // 24-byte header + 15 bytes of Shift_JIS + 32-byte tag
            Assert.Contains("encrypted: 71 bytes", text);
            Assert.Contains("decrypted: 給与明細 2026年", text);
        }

        [Fact]
        public void CryptVerbReportsWrongPasswordWithTheLibraryMessage()
        {
            // The third argument is the decrypt password, differing from the encrypt one in its
            // last character.
            var text = HostRun.Verb(out int exitCode, "crypt", "給与明細", "password", "passwore");
            // A wrong password must give a nonzero exit and no decrypted text.
            Assert.Equal(1, exitCode);
            Assert.Contains("decrypt failed: 復号に失敗しました。パスワードが正しくない", text);
            Assert.DoesNotContain("decrypted:", text);
        }

        [Fact]
        public void EncryptedFileDoesNotHoldTheText()
        {
            var path = Path.GetTempFileName();
            try
            {
                const string value = "PLAINTEXT-PLAINTEXT-PLAINTEXT";
                Assert.Null(TzCryptTools.Encrypt(value, path, Secure("pw")).ErrorMessage);
                var file = File.ReadAllBytes(path);
                // Reading the file as ASCII would expose the text if it were stored unencrypted.
                Assert.DoesNotContain("PLAINTEXT", Encoding.ASCII.GetString(file));
                Assert.Equal(value, TzCryptTools.Decrypt(path, Secure("pw")).BusinessValue);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void DecryptOfMissingFileReportsTheFileError()
        {
            // A fresh GUID name ensures the file does not exist.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".tzc");
            var result = TzCryptTools.Decrypt(path, Secure("pw"));
            Assert.StartsWith("ファイルを開けません。(" + path, result.ErrorMessage);
            Assert.Null(result.BusinessValue);
        }

        [Fact]
        public void EncryptToUnwritablePathReportsTheFileError()
        {
            // The GUID directory is never created, so the file cannot be opened for writing.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "out.tzc");
            var result = TzCryptTools.Encrypt("給与", path, Secure("pw"));
            Assert.StartsWith("ファイルを作成できません。(" + path, result.ErrorMessage);
            // A failed encrypt must leave no partial file behind.
            Assert.False(File.Exists(path));
        }

        /// <summary>
        /// Each call builds a new SecureString, so encrypt and decrypt never share one instance.
        /// </summary>
        private static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (var c in text)
            {
                secure.AppendChar(c);
            }
            return secure;
        }
    }
}
