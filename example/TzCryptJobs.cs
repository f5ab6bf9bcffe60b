using System;
using System.IO;
using System.Security;
using TORMETO.Pay.ClTools;

namespace PayHost
{
    /// <summary>Jobs of the TzCrypt file encryption.</summary>
    public static class TzCryptJobs
    {
        /// <summary>
        /// crypt: TzCryptTools.Encrypt of a text to a file with a password, then Decrypt of that file
        /// (with the same password, or with the one given after it).
        /// </summary>
        public static int Crypt(HostContext host, string[] args)
        {
            // The text and the password are required; a third argument is the password to decrypt
            // with.
            if (args.Length < 2)
            {
                host.Output.WriteLine("crypt: give the text and the password (and optionally the password to decrypt with)");
                return 1;
            }
            // The name is unique per run, so runs never share a file. The finally block deletes it
            // on every return path, and File.Delete does not throw when the file is missing.
            var filePath = Path.Combine(Path.GetTempPath(), "payhost-crypt-" + Guid.NewGuid().ToString("N") + ".tzc");
            try
            {
                var encrypted = TzCryptTools.Encrypt(args[0], filePath, ToSecureString(args[1]));
                if (!string.IsNullOrEmpty(encrypted.ErrorMessage))
                {
                    host.Output.WriteLine("encrypt failed: " + encrypted.ErrorMessage);
                    return 1;
                }
                host.Output.WriteLine("encrypted: " + new FileInfo(filePath).Length + " bytes");
                // A different third argument lets decryption with a wrong password be tried.
                var decrypted = TzCryptTools.Decrypt(filePath, ToSecureString(args.Length > 2 ? args[2] : args[1]));
                if (!string.IsNullOrEmpty(decrypted.ErrorMessage))
                {
                    host.Output.WriteLine("decrypt failed: " + decrypted.ErrorMessage);
                    return 1;
                }
                host.Output.WriteLine("decrypted: " + decrypted.BusinessValue);
                return 0;
            }
            finally
            {
                File.Delete(filePath);
            }
        }

        private static SecureString ToSecureString(string text)
        {
            var secure = new SecureString();
            foreach (var c in text)
            {
                secure.AppendChar(c);
            }
            // Made read-only once filled, so it cannot change after it is handed on.
            secure.MakeReadOnly();
            return secure;
        }
    }
}
