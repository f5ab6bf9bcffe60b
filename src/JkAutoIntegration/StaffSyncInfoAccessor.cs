/*
 * Fetches staff sync information from the Jk side and sends sync results back, under the base path
 * "StaffSyncInfo". Both calls serialize their argument to XML and call a named verb with the same
 * "ProcessType=SyncStaff" query.
 */
using TORMETO.BaseFramework;
using BaseIntegration = TORMETO.BaseFramework.IntegrationHelper;
using TORMETO.ClientTemplates.MyNumberLinkage;
using TORMETO.ApplicationIntegration;

namespace TORMETO.Pay.ClTools.JkAutoIntegration {
    /// <summary>
    /// マイナンバー連携 - ワードの社員マスタ連携クラス
    /// </summary>
    public sealed class StaffSyncInfoAccessor : IntegrationAccessor {
        /// <summary>
        /// ベースURIを取得
        /// </summary>
        protected override string Uri {
            get { return "StaffSyncInfo"; }
        }

        /// <summary>
        /// インスタンスを初期化
        /// </summary>
        /// <param name="integratedApplication">連携アプリケーション情報</param>
        internal StaffSyncInfoAccessor(IJkAutoIntegratedApplication integratedApplication)
            : base(integratedApplication){
        }

        /// <summary>
        /// ワードの社員マスタを検索する
        /// </summary>
        /// <param name="condition">社員連携情報 検索条件 BEクラス</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<BEApiStaffSyncInfo> GetStaffSyncInfo(BEApiStaffSyncInfoCondition condition) {
            var entityXml = BaseIntegration.SerializeToXml(condition);
            // Returns one BEApiStaffSyncInfo for the condition, not a list.
            return this.InvokeVerb<BEApiStaffSyncInfo>("GetStaffSyncInfo", Uri + "?ProcessType=SyncStaff", entityXml);
        }

        /// <summary>
        /// 社員の連携結果をワードへ同期します。
        /// </summary>
        /// <param name="staffSyncResult">社員連携結果</param>
        /// <returns>業務処理結果</returns>
        public BusinessResult Sync(BIApiStaffSyncResult staffSyncResult) {
            string resultXml = BaseIntegration.SerializeToXml(staffSyncResult);
            // Only success or the error comes back; no entity is returned.
            return this.InvokeVerb("Sync", Uri + "?ProcessType=SyncStaff", resultXml);
        }
    }
}
