/*
 * Wraps a native encryption library through NativeMethods to write a string or bytes to an
 * encrypted file and read the text back. Strings are converted with Shift_JIS in both directions,
 * so characters that encoding cannot represent do not survive. Nothing is thrown on failure: each
 * native call's status is compared with success, and on failure the library's last error text goes
 * into the result's ErrorMessage. The SecureString password is turned into a managed string just
 * before each native call.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools {
    /// <summary>
    /// TzCryptクラスを提供します。
    /// </summary>
    public class TzCryptTools {
        /// <summary>
        /// Status codes of the native calls; any value other than TZCRYPT_ERROR_SUCCESS is treated
        /// as failure.
        /// </summary>
        private static class ErrorCode {
            public const int TZCRYPT_ERROR_SUCCESS = 0;
            public const int TZCRYPT_ERROR_FAIL = 1;
            public const int TZCRYPT_ERROR_FILE_ERROR = 2;
            public const int TZCRYPT_ERROR_MEMORY_ERROR = 3;
            public const int TZCRYPT_ERROR_ENCRYPT_FAILED = 4;
            public const int TZCRYPT_ERROR_DECRYPT_FAILED = 5;
        }

        /// <summary>
        /// メモリ内にある文字列を暗号化し、暗号化ファイルとして指定されたファイルパスに保存します。
        /// </summary>
        /// <param name="value">暗号化対象となる文字列</param>
        /// <param name="filePath">暗号化ファイルのパス</param>
        /// <param name="password">暗号化を行うパスワード</param>
        /// <returns>業務処理結果インスタンス</returns>
        public static BusinessResult Encrypt(string value, string filePath, SecureString password) {
            // Must use the same Shift_JIS encoding as Decrypt, or the decrypted text will not
            // match.
            return Encrypt(Encoding.GetEncoding("Shift_JIS").GetBytes(value), filePath, password);
        }

        /// <summary>
        /// メモリ内にあるバイト配列を暗号化し、暗号化ファイルとして指定されたファイルパスに保存します。
        /// </summary>
        /// <param name="value">暗号化対象となるバイト配列</param>
        /// <param name="filePath">暗号化ファイルのパス</param>
        /// <param name="password">暗号化を行うパスワード</param>
        /// <returns>業務処理結果インスタンス</returns>
        public static BusinessResult Encrypt(byte[] value, string filePath, SecureString password) {
            var result = new BusinessResult();

            // The length is passed separately so that the whole array is encrypted.
            if (NativeMethods.TzCryptEncryptMemToFile(value, value.Length, filePath, ConvertToString(password)) != ErrorCode.TZCRYPT_ERROR_SUCCESS) {
                result.ErrorMessage = GetLastErrorMessage();
                return result;
            }
            return result;
        }

        /// <summary>
        /// 指定されたファイルパスに保存されている暗号化ファイルを復号化し、復号化された文字列を業務処理結果インスタンスに設定します。
        /// </summary>
        /// <param name="filePath">復号化対象のファイルパス</param>
        /// <param name="password">復号化を行うパスワード</param>
        /// <returns>業務処理結果インスタンス</returns>
        public static BusinessStringResult Decrypt(string filePath, SecureString password) {
            var result = new BusinessStringResult();
            var blockSize = 0;
            // 1.復号に必要なバイト配列の長さを調べます
            if (NativeMethods.TzCryptDecryptFileToMem(filePath, null, ref blockSize, null) != ErrorCode.TZCRYPT_ERROR_SUCCESS) {
                result.ErrorMessage = GetLastErrorMessage();
                return result;
            }
            // Sized from the first call; a reported size of zero gives an empty buffer.
            var buffer = new byte[blockSize];
            // 2.復号に必要なバイト配列の長さを取得したので、確保した領域にバイト配列を格納します
            if (NativeMethods.TzCryptDecryptFileToMem(filePath, buffer, ref blockSize, ConvertToString(password)) != ErrorCode.TZCRYPT_ERROR_SUCCESS) {
                result.ErrorMessage = GetLastErrorMessage();
                return result;
            }
            // Keeps only the first blockSize bytes; a 64-byte buffer with 50 reported keeps 50.
            buffer = buffer.Take(blockSize).ToArray();
            result.BusinessValue = Encoding.GetEncoding("Shift_JIS").GetString(buffer);
            return result;
        }

        /// <summary>
        /// 直前の暗号化通知ライブラリの処理で発生したエラーメッセージを返します。
        /// </summary>
        /// <returns>直前の暗号化通知ライブラリの処理で発生したエラーメッセージを返します。</returns>
        private static string GetLastErrorMessage() {
            // The first call with a null buffer and length 0 returns the length the message needs,
            // which then sizes the StringBuilder for the second call.
            var length = NativeMethods.TzCryptGetLastErrorMessage(null, 0);
            var message = new StringBuilder(length);
            NativeMethods.TzCryptGetLastErrorMessage(message, length);
            return message.ToString();
        }

        /// <summary>
        /// SecureString をアンマネージ メモリ ブロックにコピーし、その内容を文字列として返します。
        /// </summary>
        /// <param name="secureString">変換対象の SecureString</param>
        /// <returns>変換後の文字列</returns>
        private static string ConvertToString(SecureString secureString) {
            var pResult = IntPtr.Zero;
            try {
                // Sized from the SecureString's length in characters, so Copy reads exactly that
                // many UTF-16 characters.
                var charArray = new char[secureString.Length];
                pResult = Marshal.SecureStringToCoTaskMemUnicode(secureString);
                Marshal.Copy(pResult, charArray, 0, charArray.Length);
                return new string(charArray);
            }
            finally {
                if (pResult != IntPtr.Zero) {
                    // ZeroFreeCoTaskMemUnicode wipes the unmanaged copy before freeing it; the
                    // returned managed string still holds the password.
                    Marshal.ZeroFreeCoTaskMemUnicode(pResult);
                }
            }
        }
    }
}
