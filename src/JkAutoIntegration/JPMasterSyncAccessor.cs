/*
 * Reads and updates master sync records on the Jk side under the base path "JPMasterSync".
 * FindByCondition hands its condition to FindByConditionCore on the bare path. BatchUpdate
 * serializes its condition to XML itself and calls the named "BatchUpdate" verb, while Modify
 * sends a whole list through ModifyCore. Both writes start from the base class's
 * GetExclusiveProcessUri, and Modify adds the AutoSetUpdateTime flag on top of it.
 */
using System.Collections.Generic;
using BaseIntegration = TORMETO.BaseFramework.IntegrationHelper;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Rendo;

namespace TORMETO.Pay.ClTools.JkAutoIntegration {
    /// <summary>
    /// 給与自動連携 - ワードのマスタ同期連携クラス
    /// </summary>
    public sealed class JPMasterSyncAccessor : IntegrationAccessor {
        /// <summary>
        /// ベースURIを取得
        /// </summary>
        protected override string Uri {
            get { return "JPMasterSync"; }
        }

        /// <summary>
        /// インスタンスを初期化
        /// </summary>
        /// <param name="integratedApplication">連携アプリケーション情報</param>
        public JPMasterSyncAccessor(IJkAutoIntegratedApplication integratedApplication)
            : base(integratedApplication) { }

        /// <summary>
        /// マスタ同期テーブル(PayIntegrationMasterSync)一覧検索処理。
        /// </summary>
        /// <param name="condition">BEマスタ同期検索条件</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<List<BEIntegrationMasterSync>> FindByCondition(BEIntegrationMasterSyncCondition condition) {
            // The bare base path is used; every filter travels inside the condition.
            return this.FindByConditionCore<List<BEIntegrationMasterSync>, BEIntegrationMasterSyncCondition>(Uri, condition);
        }

        /// <summary>
        /// 給与、ワード間のマスタの同期済情報を一括で更新します。
        /// </summary>
        /// <param name="condition">BEマスタ同期一括更新条件</param>
        /// <param name="isExclusiveProcess">排他制御を行うかどうか</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<List<BEIntegrationMasterSync>> BatchUpdate(BEIntegrationMasterSyncBatchUpdateCondition condition, bool isExclusiveProcess) {
            // InvokeVerb takes raw XML rather than an entity, unlike the Core helpers, so the
            // condition is serialized here.
            var entityXml = BaseIntegration.SerializeToXml(condition);
            var uri = this.GetExclusiveProcessUri(isExclusiveProcess);
            return this.InvokeVerb<List<BEIntegrationMasterSync>>("BatchUpdate", uri, entityXml);
        }

        /// <summary>
        /// 連携済のデータの更新を行います。(マスタの中で更新日時を保持していない、JPMasterKindテーブルでのマスタ更新日時管理用)
        /// </summary>
        /// <param name="jpMasterSyncList">BEマスタ同期リスト</param>
        /// <param name="isExclusiveProcess">排他制御を行うかどうか</param>
        /// <param name="autoSetUpdateTime">更新日時を自動で更新するかフラグ</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<List<BEIntegrationMasterSync>> Modify(List<BEIntegrationMasterSync> jpMasterSyncList, bool isExclusiveProcess, bool autoSetUpdateTime) {
            var uri = this.GetUriModify(isExclusiveProcess, autoSetUpdateTime);
            return this.ModifyCore<List<BEIntegrationMasterSync>>(uri, jpMasterSyncList);
        }

        /// <summary>
        /// 排他を行うかどうかのフラグを指定して、マスタ情報の参照または編集を行うURIを取得
        /// </summary>
        /// <param name="isExclusiveProcess">排他制御を行うかどうか</param>
        /// <param name="autoSetUpdateTime">更新日時を自動で更新するかフラグ</param>
        /// <returns>マスタ情報の参照または編集を行うURI</returns>
        private string GetUriModify(bool isExclusiveProcess, bool autoSetUpdateTime) {
            // Appends with "&", so the query is only well formed when the URI from
            // GetExclusiveProcessUri already contains "?"; with false it ends in
            // "&AutoSetUpdateTime=False".
            return this.GetExclusiveProcessUri(isExclusiveProcess) + "&AutoSetUpdateTime=" + autoSetUpdateTime.ToString();
        }
    }
}
