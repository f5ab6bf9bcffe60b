/*
 * Provides the certificate validity notices: a fixed text for an expired certificate and a
 * formatter for the days remaining.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    internal static class CommonDialogGuideMessage
    {
        /// <summary>電子証明書の有効期限(切れ)通知文</summary>
        public const string NoCeratificateRemainDays = "電子証明書の有効期間が切れています。";

        /// <summary>電子証明書の有効期限通知文の取得</summary>
        public static string GetCeratificateRemainDays(int remainDays)
        {
            // For example, 30 gives "残り 30日". The number is shown as given, with no range check.
            return string.Format("電子証明書の有効期間が残り {0}日です。", remainDays);
        }
    }
}
