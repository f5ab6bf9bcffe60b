/*
 * Reads organization history and locks or unlocks it on the Jk side under the base path
 * "OrgHistory". Both Lock overloads call the "Lock" verb with a null body and differ only in their
 * URI: one uses the base class's GetLockUri with the exclusive-process and existence-check flags,
 * the other names one target history Id. Unlock releases a single BELock through UnlockCore with
 * the exclusive-process URI.
 */
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.JkAutoIntegration {
    /// <summary>
    /// 給与自動連携 - ワードの組織履歴連携クラス
    /// </summary>
    public sealed class OrgHistoryAccessor : IntegrationAccessor {
        /// <summary>
        /// ベースURIを取得
        /// </summary>
        protected override string Uri {
            get { return "OrgHistory"; }
        }

        /// <summary>
        /// インスタンスを初期化
        /// </summary>
        /// <param name="integratedApplication">連携アプリケーション情報</param>
        public OrgHistoryAccessor(IJkAutoIntegratedApplication integratedApplication)
            : base(integratedApplication) { }

        /// <summary>
        /// BE給与組織履歴クラスの一覧を取得します。
        /// </summary>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<List<BEOrgHistory>> Find() {
            // Sends the bare path with no filter.
            return this.FindCore<List<BEOrgHistory>>(this.Uri);
        }

        /// <summary>
        /// 組織変更廃止データ処理を進めるにあたり、ワード側で再計算時に更新する情報のロックを行います。
        /// このメソッドは組織変更廃止データ処理を進める際に行われるロック処理です。
        /// 組織変更廃止データ処理以外のタイミングでは使用しないでください。
        /// </summary>
        /// <param name="isExclusiveProcess">排他処理フラグ</param>
        /// <param name="isCheckExist">存在チェックを行うかどうか</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<BILockOrgHistoryResult> Lock(bool isExclusiveProcess, bool isCheckExist) {
            var uri = this.GetLockUri(isExclusiveProcess, isCheckExist);
            // A null body is passed; every parameter travels in the URI.
            return this.InvokeVerb<BILockOrgHistoryResult>("Lock", uri, null);
        }

        /// <summary>
        /// 組織変更廃止データ処理を進めるにあたり、ワード側で再計算時に更新する情報のロックを行います。
        /// このメソッドは組織変更廃止データ処理を進める際に行われるロック処理です。
        /// 組織変更廃止データ処理以外のタイミングでは使用しないでください。
        /// </summary>
        /// <param name="modificationTargetHistoryId">組織変更廃止処理更新対象組織の組織履歴.ID</param>
        /// <param name="isExclusiveProcess">排他処理フラグ</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<BILockOrgHistoryResult> Lock(int modificationTargetHistoryId, bool isExclusiveProcess) {
            var uri = this.GetUriLock(modificationTargetHistoryId, isExclusiveProcess);
            // This overload sends no existence-check flag, only the target Id and the
            // exclusive-process flag.
            return this.InvokeVerb<BILockOrgHistoryResult>("Lock", uri, null);
        }

        /// <summary>
        /// 指定した値に応じたURIを取得
        /// </summary>
        /// <param name="modificationTargetHistoryId">組織変更廃止処理更新対象組織の組織履歴.ID</param>
        /// <param name="isExclusiveProcess">排他処理フラグ</param>
        /// <returns>指定した値に応じたURI</returns>
        private string GetUriLock(int modificationTargetHistoryId, bool isExclusiveProcess) {
            // Example: Id 42 with exclusive processing gives
            // "OrgHistory?ExclusiveProcess=True&ModificationTargetHistoryId=42".
            return string.Format("{0}?ExclusiveProcess={1}&ModificationTargetHistoryId={2}", this.Uri, isExclusiveProcess.ToString(), modificationTargetHistoryId);
        }

        /// <summary>
        /// 給与組織履歴テーブルのロックを解除します。
        /// このメソッドは組織変更廃止データ処理を進める際に行われるロック処理であり、
        /// 組織変更廃止処理以外のタイミングでは使用しないでください。
        /// </summary>
        /// <param name="lockEntity">BELock</param>
        /// <param name="isExclusiveProcess">排他処理フラグ</param>
        /// <returns>業務処理結果</returns>
        public BusinessResult Unlock(BELock lockEntity, bool isExclusiveProcess) {
            var uri = this.GetExclusiveProcessUri(isExclusiveProcess);
            // Takes a single BELock, unlike MasterKindAccessor.Unlock, which takes a list.
            return this.UnlockCore(uri, lockEntity);
        }
    }
}
