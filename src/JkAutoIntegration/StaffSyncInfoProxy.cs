/*
 * Lets callers fetch HR staff sync information and submit HR staff sync results. Each method
 * creates a new StaffSyncInfoAccessor from the IntegratedApplication held by ProxyBase and returns
 * that accessor's result, so the proxy keeps no state between calls. The constructor is internal,
 * so instances can only be created within this assembly.
 */
using TORMETO.BaseFramework;
using TORMETO.ClientTemplates.MyNumberLinkage;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 人事システム職員同期情報リクエストプロキシクラス
    /// </summary>
    public sealed class StaffSyncInfoProxy : ProxyBase
    {
        /// <summary>
        /// Both arguments go to ProxyBase. The methods below use only IntegratedApplication.
        /// </summary>
        internal StaffSyncInfoProxy(IJkAutoIntegrationPayProcessInfo payProcessInfo, IJkAutoIntegratedApplication integratedApplication) : base(payProcessInfo, integratedApplication)
        {
        }

        /// <summary>
        /// 職員連携情報取得処理
        /// </summary>
        /// <param name="condition">人事システム職員同期検索条件</param>
        /// <returns>処理結果</returns>
        public BusinessEntityResult<BEApiStaffSyncInfo> GetStaffSyncInfo(BEApiStaffSyncInfoCondition condition)
        {
            var accessor = new StaffSyncInfoAccessor(IntegratedApplication);
            return accessor.GetStaffSyncInfo(condition);
        }

        /// <summary>
        /// 人事システム職員同期処理
        /// </summary>
        /// <param name="syncResult">人事システム職員同期結果</param>
        /// <returns>処理結果</returns>
        public BusinessResult Sync(BIApiStaffSyncResult syncResult)
        {
            // A new accessor is created here too, independent of any created by GetStaffSyncInfo.
            var accessor = new StaffSyncInfoAccessor(IntegratedApplication);
            return accessor.Sync(syncResult);
        }
    }
}
