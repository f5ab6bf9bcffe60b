// Stand-in for the members of the maker's framework TORMETO.BaseFramework that MyNumberIntegrationManager uses: the
// application alias constants (agcls: the Pay alias and the encrypted identities of Pay's My Number modules),
// the link parameter names of the My Number application (agclsMynbr), Tool.DecodeByTripleDES (Triple DES with the
// framework's key, Base64 in), the application certification type, and the client's alias, emergency-setup flag and
// certification type.
using System;
using System.Security.Cryptography;
using System.Text;

namespace TORMETO.BaseFramework
{
    /// <summary>アプリケーションの別名と連動モジュールの識別子（暗号化されたもの）。</summary>
    public static partial class agcls
    {
        /// <summary>給与（単体）の別名。</summary>
        public const string AGPAYALIAS_KYUYO = "Kyuyo";
        /// <summary>給与（単体）のマイナンバー連動モジュール区分（DecodeByTripleDES で復号します）。</summary>
        public const string AGPAYALIAS_MYNBRKYU = "1VgUR3xLyUhSkNFfEEtWnZaBgt6JnTKS23BzSXFuSjs=";
        /// <summary>給与（その他の別名）のマイナンバー連動モジュール区分（DecodeByTripleDES で復号します）。</summary>
        public const string AGPAYALIAS_MYNBR = "1VgUR3xLyUiYrJsT2uB4XjsNrQ3wB0kQ";
    }

    /// <summary>マイナンバー管理ツールとの連動パラメーター名。</summary>
    public static partial class agclsMynbr
    {
        /// <summary>連動するアプリケーションの識別子。</summary>
        public const string AGLACOOPPARAM_APPIDENTITY = "AppIdentity";
    }

    public static partial class Tool
    {
        private static readonly byte[] s_TripleDesKey = Encoding.ASCII.GetBytes("TORMETO-BaseFramework-3D");
        private static readonly byte[] s_TripleDesIv = Encoding.ASCII.GetBytes("PayMnIV8");

        /// <summary>Base64 の Triple DES 暗号文をフレームワークの鍵で復号します。</summary>
        public static string DecodeByTripleDES(string encoded)
        {
            var cipher = Convert.FromBase64String(encoded);
            using (var des = TripleDES.Create())
            using (var decryptor = des.CreateDecryptor(s_TripleDesKey, s_TripleDesIv))
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }

    /// <summary>アプリケーションの認証方法。</summary>
    public enum ApplicationCertifyType
    {
        /// <summary>アプリケーション独自のユーザーとパスワード。</summary>
        Application,
        /// <summary>Windows 認証。</summary>
        Windows,
    }

    public partial class ClientProcessInfo
    {
        /// <summary>アプリケーションの別名。</summary>
        public string AppAlias { get; set; }
        /// <summary>緊急セットアップで起動されたか。</summary>
        public bool EmergencySetup { get; set; }
    }

    public partial class CallReceiver
    {
        /// <summary>ホストのアプリケーション認証方法。</summary>
        public ApplicationCertifyType CertifyType { get; set; }
    }
}
