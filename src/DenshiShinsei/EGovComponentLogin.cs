using TORMETO.BaseFramework;
using System.Security.Cryptography.X509Certificates;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// システム接続サービスとe-Govシステム間の認証情報を格納するためのクラスです。
    /// </summary>
    internal class EGovLoginresult : BusinessResult
    {
        /// <summary>
        /// ログインがキャンセルされたかどうか
        /// </summary>
        public bool Cancellation { get; set; }

        /// <summary>
        /// システム接続サービスから取得された追加証明書
        /// </summary>
        public X509Certificate2 AdditionalCertificate { get; set; }
    }
}
