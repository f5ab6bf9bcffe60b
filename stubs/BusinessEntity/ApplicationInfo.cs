// Stand-in for TORMETO.Pay.BusinessEntity.Tool.ApplicationInfo: the product names the Pay program is installed under.
namespace TORMETO.Pay.BusinessEntity.Tool
{
    public static partial class ApplicationInfo
    {
        /// <summary>給与のアプリケーション名（ホストが設定します）。</summary>
        public static string AppName { get; set; } = "TORMETO給与";

        /// <summary>連動する人事のアプリケーション名（ホストが設定します）。</summary>
        public static string IntegrationAppName { get; set; } = "TORMETO人事";

        public static string GetAppName() => AppName;

        public static string GetIntegrationAppName() => IntegrationAppName;
    }
}
