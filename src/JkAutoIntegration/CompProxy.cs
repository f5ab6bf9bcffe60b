/*
 * Gives the integration side access to the single company record and its organization history:
 * reading, locking, unlocking and modifying. Each method builds a fresh accessor over the
 * IntegratedApplication held by ProxyBase, so no state is kept between calls. Lock and Unlock work
 * as a pair. Lock takes the company lock first and then the history lock, and the BELock values in
 * its result are what Unlock takes back. When the second lock fails, Lock releases the first one
 * itself before it reports the error.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 連携用法人プロキシクラスです。
    /// </summary>
    public sealed class CompProxy : ProxyBase
    {
        #region コンストラクタ

        /// <summary>
        /// 連携用法人プロキシクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="payProcessInfo">給与計算情報。</param>
        /// <param name="integratedApplication">総合アプリケーション。</param>
        internal CompProxy(IJkAutoIntegrationPayProcessInfo payProcessInfo, IJkAutoIntegratedApplication integratedApplication)
            : base(payProcessInfo, integratedApplication)
        {
            // スーパークラスのコンストラクタで初期化済
        }

        #endregion コンストラクタ

        #region パブリック メソッド

        #region 取得

        /// <summary>
        /// 法人の情報を取得します。
        /// </summary>
        /// <returns>1 件の法人情報を含むビジネスエンティティ。</returns>
        public BusinessEntityResult<BEJPComp> Get()
        {
            // Returns the accessor's result unchanged, including its status and error information.
            return new JPCompAccessor(IntegratedApplication).Find();
        }

        #endregion 取得

        #region ロック

        /// <summary>
        /// 法人情報と組織履歴をロックします。
        /// </summary>
        /// <param name="isCheckExist">ロック対象の存在チェックフラグ。</param>
        /// <returns>法人情報と組織履歴のロック結果が格納されているビジネスエンティティ。</returns>
        public BusinessEntitiesResult<BILockJPCompResult, BILockOrgHistoryResult> Lock(bool isCheckExist = true)
        {
            // Target is set as soon as the company lock succeeds. Target2 is filled only when both
            // locks succeed.
            BusinessEntitiesResult<BILockJPCompResult, BILockOrgHistoryResult> returnResult = new BusinessEntitiesResult<BILockJPCompResult, BILockOrgHistoryResult>();

            // 法人情報のロック
            BusinessEntityResult<BILockJPCompResult> lockCompResult = new JPCompAccessor(IntegratedApplication).Lock(false, isCheckExist);
            // If the company lock fails, nothing is held yet, so the error is copied and returned
            // with no unlock.
            if (lockCompResult.Status == BusinessStatus.Error)
            {
                returnResult.SetErrorInfo(lockCompResult.ErrorCode, lockCompResult.ErrorMessage);
                return returnResult;
            }
            returnResult.Target = lockCompResult.Target;

            // 組織履歴のロック
            BusinessEntityResult<BILockOrgHistoryResult> lockHistoryResult = new OrgHistoryAccessor(IntegratedApplication).Lock(false, isCheckExist);
            // At this point the company lock is already held. A failed history lock must therefore
            // release it before returning, or the company record would stay locked while no caller
            // holds its BELock.
            if (lockHistoryResult.Status == BusinessStatus.Error)
            {
                // Passing null for the history lock makes Unlock release only the company lock.
                // The error reported is the history lock's, not this unlock's.
                Unlock(lockCompResult.Target.BELock, null);
                returnResult.SetErrorInfo(lockHistoryResult.ErrorCode, lockHistoryResult.ErrorMessage);
                return returnResult;
            }
            returnResult.Target2 = lockHistoryResult.Target;

            return returnResult;
        }

        #endregion ロック

        #region ロック解除

        /// <summary>
        /// 法人情報と組織履歴のロックを解除します。
        /// </summary>
        /// <param name="compLock">法人情報のロック情報。</param>
        /// <param name="historyLock">組織履歴のロック情報。</param>
        /// <returns>ビジネスリザルト。</returns>
        public BusinessResult Unlock(BELock compLock, BELock historyLock)
        {
            // Both unlocks are attempted before any result is checked, so a failed company unlock
            // does not stop the history lock from being released. A null lock skips its accessor
            // call, so null for both returns an empty, successful BusinessResult.
            BusinessResult compResult = null;
            if (compLock != null)
            {
                compResult = new JPCompAccessor(IntegratedApplication).Unlock(compLock, false);
            }

            BusinessResult historyResult = null;
            if (historyLock != null)
            {
                historyResult = new OrgHistoryAccessor(IntegratedApplication).Unlock(historyLock, false);
            }

            // When both unlocks fail, the company error is returned and the history error is
            // dropped.
            if (compResult != null && compResult.Status == BusinessStatus.Error)
            {
                return compResult;
            }

            if (historyResult != null && historyResult.Status == BusinessStatus.Error)
            {
                return historyResult;
            }

            return new BusinessResult();
        }

        #endregion ロック解除

        #region 修正

        /// <summary>
        /// 法人情報を修正します。
        /// </summary>
        /// <param name="beJPComp">修正法人情報。</param>
        /// <returns>ビジネスエンティティ。</returns>
        public BusinessEntityResult<BEJPComp> Modify(BEJPComp beJPComp)
        {
            // A null argument is rejected with an exception rather than returned as an error
            // result.
            if (beJPComp == null)
            {
                throw new ArgumentNullException("beJPComp", "'beJPComp'をnullにすることはできません。");
            }

            // The update goes through BasicInfoAccessor, not the JPCompAccessor that Get and Lock
            // use.
            return new BasicInfoAccessor(IntegratedApplication).Modify(beJPComp, false);
        }
        #endregion 修正

        #endregion パブリック メソッド
    }
}
