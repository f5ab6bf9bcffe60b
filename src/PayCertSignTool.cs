/*
 * Supplies an RSA key for XML signatures that use RSA with SHA-256. The signature method is
 * registered with CryptoConfig only when CryptoConfig cannot already create it from
 * XmlDsigRSASHA256Url. GetRSASHA256Key performs that registration first, then copies the
 * certificate's private key into a new RSACryptoServiceProvider.
 * RSAPKCS1SHA256SignatureDescription then tells the framework to build PKCS#1 formatters and
 * deformatters that hash with SHA-256.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;


namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// PCA給与Cert署名ツール
    /// </summary>
    public static class PayCertSignTool
    {
        /// <summary>
        /// RSA SHA256署名URL
        /// </summary>
        public const string XmlDsigRSASHA256Url = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";

        /// <summary>
        /// SHA256署名URL
        /// </summary>
        public const string XmlDsigSHA256Url = "http://www.w3.org/2001/04/xmlenc#sha256";

        /// <summary>
        /// SHA256署名用のKeyを作成し提供します。
        /// </summary>
        /// <param name="cert">証明書</param>
        public static RSA GetRSASHA256Key(X509Certificate2 cert)
        {

            //初めて呼ぶ場合は実行時登録を行う
            AddRSASHA256Algorithm();

            //24 = PROV_RSA_AES
            RSACryptoServiceProvider sp = new RSACryptoServiceProvider(new System.Security.Cryptography.CspParameters(24));
            // The key is not kept in the CSP key container once the provider is released.
            sp.PersistKeyInCsp = false;
            // Copying through XML moves the key into a provider of type 24 whatever provider held
            // it before. It needs the certificate's private key to be present and exportable.
            sp.FromXmlString(cert.PrivateKey.ToXmlString(true));
            // The caller owns the returned key and should dispose it.
            return sp;
        }

        /// <summary>Clientで初めて、RSAでのSHA256署名を行う際に呼ぶ</summary>
        private static void AddRSASHA256Algorithm()
        {
            // CreateFromName returns null while the identifier is unknown, so repeated calls do
            // not register it again.
            if (CryptoConfig.CreateFromName(PayCertSignTool.XmlDsigRSASHA256Url) == null)
            {
                CryptoConfig.AddAlgorithm(typeof(RSAPKCS1SHA256SignatureDescription), PayCertSignTool.XmlDsigRSASHA256Url);
            }
        }
    }

    /// <summary>
    /// RSAアルゴリズムのSHA256署名を実行するためのインフラクラス
    /// </summary>
    /// <remarks>
    /// .Netのバージョン4.0と4.5では提供する署名方式が異なる。さらにXPとWindows7でももう少し違う。
    /// なので、3.5以前でCryptoServiceProviderクラスを使用して署名すると4.0以降で使えなくなる。
    /// http://social.msdn.microsoft.com/Forums/vstudio/en-US/6a345e1b-f081-4217-848b-c12edf5fbaed/csharp-rsacryptoserviceprovider-signature-appear-different-on-xp-vs-vista-or-win-7?forum=csharpgeneral
    /// なので、上記サイトで紹介されている方式に変更する。さらにここにさらに改造したものがあった。
    /// http://www.codeproject.com/Articles/30142/SignedXml-plus-RSACryptoServiceProvider-plus-SHA256
    /// </remarks>
    public sealed class RSAPKCS1SHA256SignatureDescription : SignatureDescription
    {
         /// <summary>
         /// コンストラクタで署名に使用するクラスを指定する。
         /// </summary>
        public RSAPKCS1SHA256SignatureDescription()
        {
            // CryptoConfig uses these type names to create the key, digest, formatter and
            // deformatter objects for this signature method.
            KeyAlgorithm = typeof(RSACryptoServiceProvider).FullName;
            DigestAlgorithm = typeof(SHA256Cng).FullName;
            FormatterAlgorithm = typeof(RSAPKCS1SignatureFormatter).FullName;
            DeformatterAlgorithm = typeof(RSAPKCS1SignatureDeformatter).FullName;
        }

         /// <summary>
         /// Deformatterの作成
         /// </summary>
        public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            RSAPKCS1SignatureDeformatter item = new RSAPKCS1SignatureDeformatter(key);
            // Setting the hash explicitly makes verification expect SHA-256 digests, just as
            // signing does.
            item.SetHashAlgorithm("SHA256");
            return item;
        }
        
        /// <summary>
        /// Formatterの作成
        /// </summary>
        public override AsymmetricSignatureFormatter CreateFormatter(AsymmetricAlgorithm key)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            RSAPKCS1SignatureFormatter item = new RSAPKCS1SignatureFormatter(key);
            item.SetHashAlgorithm("SHA256");
            return item;
        }
    }
}
