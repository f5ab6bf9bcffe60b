/*
 * Lists, searches, locks and unlocks master kinds on the Jk side under the base path "MasterKind".
 * Reads go to FindCore or FindByConditionCore on the bare path. Lock serializes the given kinds
 * itself and calls LockCore with a URI carrying the exclusive-process and existence-check flags.
 * Unlock takes a list of BELock entries, so several locks are released in one call through
 * UnlockCore.
 */
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.JkAutoIntegration {
    /// <summary>
    /// 給与自動連携 - ワードのマスタ種類連携クラス
    /// </summary>
    public sealed class MasterKindAccessor : IntegrationAccessor {
        /// <summary>
        /// ベースURIを取得
        /// </summary>
        protected override string Uri {
            get { return "MasterKind"; }
        }

        /// <summary>
        /// インスタンスを初期化
        /// </summary>
        /// <param name="integratedApplication">連携アプリケーション情報</param>
        internal MasterKindAccessor(IJkAutoIntegratedApplication integratedApplication)
            : base(integratedApplication) {}

        /// <summary>
        /// ワードのマスタ種類の一覧を取得する
        /// </summary>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<List<BEMasterKind>> Find() {
            // Sends the bare path with no filter.
            return this.FindCore<List<BEMasterKind>>(this.Uri);
        }

        /// <summary>
        /// ワードのマスタ区分を検索する
        /// </summary>
        /// <param name="condition">給与マスタ区分 検索条件 BEクラス</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<List<BEMasterKind>> FindByCondition(BEMasterKindCondition condition) {
            return this.FindByConditionCore<List<BEMasterKind>, BEMasterKindCondition>(this.Uri, condition);
        }

        /// <summary>
        /// マスタ区分のロックを行います。
        /// </summary>
        /// <param name="entityList">指定された給与マスタ区分</param>
        /// <param name="isExclusiveProcess">排他処理フラグ</param>
        /// <param name="isCheckExist">存在チェックを行うかどうか</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<BILockMasterKindResult> Lock(List<BEMasterKind> entityList, bool isExclusiveProcess, bool isCheckExist) {
            var uri = this.GetLockUri(isExclusiveProcess, isCheckExist);
            // The list is serialized here because LockCore is given XML, whereas UnlockCore below
            // is given the entities.
            var entityXml = TORMETO.BaseFramework.IntegrationHelper.SerializeToXml(entityList);
            return this.LockCore<BILockMasterKindResult>(uri, entityXml);
        }

        /// <summary>
        /// マスタ区分のロックを解除します。
        /// </summary>
        /// <param name="lockList">BEロックリスト</param>
        /// <param name="isExclusiveProcess">排他処理フラグ</param>
        /// <returns>業務処理結果</returns>
        public BusinessResult Unlock(List<BELock> lockList, bool isExclusiveProcess) {
            var uri = this.GetExclusiveProcessUri(isExclusiveProcess);
            // The URI carries only the exclusive-process flag; no existence check is requested
            // when unlocking.
            return this.UnlockCore(uri, lockList);
        }
    }
}
