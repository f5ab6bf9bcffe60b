// Stand-in for TORMETO.Pay.BusinessEntity.Tool.ApplicationInfo: the product names the Pay program is installed under.
namespace TORMETO.Pay.BusinessEntity.Tool
{
    public static partial class ApplicationInfo
    {
        /// <summary>給与のアプリケーション名。</summary>
        public static string GetAppName() => "TORMETO給与";

        /// <summary>連動する人事のアプリケーション名。</summary>
        public static string GetIntegrationAppName() => "TORMETO人事";
    }
}
