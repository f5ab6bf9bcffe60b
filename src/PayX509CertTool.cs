/*
 * Loads an X509 certificate from a file with a password. It either returns the certificate in a
 * BusinessResult or only checks that the certificate can be opened. A CryptographicException
 * becomes an error code and message, while other exceptions pass through.
 */
using TORMETO.BaseFramework;
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 証明書取得クラス
    /// </summary>
    public static class PayX509CertTool
    {
        /// <summary>
        /// 証明書を取得する
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <param name="password">パスワード</param>
        /// <returns>証明書</returns>
        public static BusinessResult<X509Certificate2> Get(string filePath, SecureString password)
        {
            var result = new BusinessResult<X509Certificate2>();

            try
            {
                // Exportable lets the private key be exported later. The caller owns the returned
                // certificate and is responsible for disposing of it.
                result.BusinessValue = new X509Certificate2(filePath, password, X509KeyStorageFlags.Exportable);
            }
            catch (System.Security.Cryptography.CryptographicException ex)
            {
                // On failure BusinessValue is left unset, and ErrorCode holds the HResult as a
                // decimal string.
                result.ErrorCode = ex.HResult.ToString();
                result.ErrorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 証明書を妥当性チェックする
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <param name="password">パスワード</param>
        /// <returns>結果</returns>
        public static BusinessResult Validate(string filePath, SecureString password)
        {
            X509Certificate2 cert = null;
            try
            {
                cert = new X509Certificate2(filePath, password);
            }
            catch (System.Security.Cryptography.CryptographicException ex)
            {
                return new BusinessResult()
                {
                    ErrorCode = ex.HResult.ToString()
                    , ErrorMessage = ex.Message
                };
            }
            finally
            {
                // The certificate is opened only to show that the file and password work, then
                // disposed. No chain or expiry check is made, and success is an empty
                // BusinessResult.
                cert?.Dispose();
            }

            return new BusinessResult();
        }
    }
}
