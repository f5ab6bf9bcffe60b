/*
 * Reads, modifies, locks and unlocks the integration setting on the Jk side under the base path
 * "PayIntegrationSetting". Find returns a single entity, not a list. Modify sends the entity with
 * a URI carrying the exclusive-process and operation-log flags. Lock and Unlock both build their
 * URI with the base GetExclusiveProcessUri, and Lock sends no entity.
 */
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration {
    /// <summary>
    /// 給与自動連携 - ワード連携設定クラス
    /// </summary>
    public sealed class PayIntegrationSettingAccessor : IntegrationAccessor {
        /// <summary>
        /// ベースURIを取得
        /// </summary>
        protected override string Uri {
            get { return "PayIntegrationSetting"; }
        }

        /// <summary>
        /// インスタンスを初期化
        /// </summary>
        /// <param name="integratedApplication">連携アプリケーション情報</param>
        public PayIntegrationSettingAccessor(IJkAutoIntegratedApplication integratedApplication)
            : base(integratedApplication) { }

        /// <summary>
        /// 指定した値に応じたURIを取得
        /// </summary>
        /// <param name="isExclusiveProcess">排他処理フラグ</param>
        /// <param name="outputOpLog">操作ログ出力フラグ</param>
        /// <returns>指定した値に応じたURI</returns>
        private string GetUriModify(bool isExclusiveProcess, bool outputOpLog) {
            // Example: exclusive true and logging false give
            // "PayIntegrationSetting?ExclusiveProcess=True&OutputOpLog=False"; unlike the write
            // URIs in other accessors, no PayIntegrationChain flag is sent.
            return this.Uri + "?ExclusiveProcess=" + isExclusiveProcess.ToString() + "&OutputOpLog=" + outputOpLog.ToString();
        }

        /// <summary>
        /// ワードの給与設定情報を取得する
        /// </summary>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<BEPayIntegrationSetting> Find() {
            // Sends the bare path and expects one setting entity back.
            return FindCore<BEPayIntegrationSetting>(Uri);
        }

        /// <summary>
        /// 自動連携設定をワードに変更する
        /// </summary>
        /// <param name="entity">給与設定 BEクラス</param>
        /// <param name="isExclusiveProcess">排他処理を行うかどうか</param>
        /// <param name="outputOpLog">操作ログ出力フラグ</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<BEPayIntegrationSetting> Modify(BEPayIntegrationSetting entity, bool isExclusiveProcess, bool outputOpLog) {
            var uri = GetUriModify(isExclusiveProcess, outputOpLog);
            // The whole setting entity is sent; ModifyCore returns the entity from the response in
            // the result.
            return this.ModifyCore<BEPayIntegrationSetting>(uri, entity);
        }

        /// <summary>
        /// 給与設定テーブルのロックを行います。
        /// </summary>
        /// <param name="isExclusiveProcess">排他処理を行うかどうか</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<BILockPayIntegrationSettingResult> Lock(bool isExclusiveProcess) {
            var uri = this.GetExclusiveProcessUri(isExclusiveProcess);
            // LockCore is called without an entity, so the request names no particular row.
            return this.LockCore<BILockPayIntegrationSettingResult>(uri);
        }

        /// <summary>
        /// 給与設定テーブルのロックを解除します。
        /// </summary>
        /// <param name="beLock">BEロック</param>
        /// <param name="isExclusiveProcess">排他処理を行うかどうか</param>
        /// <returns>業務処理結果</returns>
        public BusinessResult Unlock(BELock beLock, bool isExclusiveProcess) {
            var uri = this.GetExclusiveProcessUri(isExclusiveProcess);
            // The BELock to release is passed as the body, with only the exclusive-process flag in
            // the URI.
            return this.UnlockCore(uri, beLock);
        }
    }
}
