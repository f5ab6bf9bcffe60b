/*
 * Gives the integration side read and write access to pay item names. It covers listing, filtered
 * lookup, create, modify, batch modify, erase, code change, list locking and reference checks.
 * Each call builds a new PayItemNameAccessor over the shared IntegratedApplication and returns its
 * result, so callers see the accessor's status and errors directly. BatchLock and Unlock work as a
 * pair on lists: the BELock list from a lock result is what Unlock takes back, and Unlock treats a
 * null or empty list as nothing to release.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 連携用給与項目名プロキシクラスです。
    /// </summary>
    public sealed class PayItemNameProxy : ProxyBase
    {
        #region コンストラクタ

        /// <summary>
        /// 連携用給与項目名プロキシクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="payProcessInfo">給与計算情報。</param>
        /// <param name="integratedApplication">総合アプリケーション。</param>
        internal PayItemNameProxy(IJkAutoIntegrationPayProcessInfo payProcessInfo, IJkAutoIntegratedApplication integratedApplication)
            : base(payProcessInfo, integratedApplication)
        {
            // スーパークラスのコンストラクタで初期化済
        }

        #endregion コンストラクタ

        #region パブリック メソッド

        #region 抽出

        /// <summary>
        /// 給与項目名を取得します。
        /// </summary>
        /// <returns>ビジネスエンティティ。</returns>
        public BusinessEntityResult<List<BEPayItemName>> Find()
        {
            // Reads all pay item names with no condition.
            return new PayItemNameAccessor(IntegratedApplication).Find();
        }

        /// <summary>
        /// 給与項目名を取得します。
        /// </summary>
        /// <param name="payItemNameIdList">給与項目名IDリスト。</param>
        /// <returns>ビジネスエンティティ。</returns>
        public BusinessEntityResult<List<BEPayItemName>> FindByCondition(List<int> payItemNameIdList)
        {
            // A new condition starts with no ID filter.
            var condition = new BEPayItemNameCondition();

            // IDリストの設定
            if (payItemNameIdList != null && payItemNameIdList.Count > 0)
            {
                // Null and empty lists both leave IdList unset, so the lookup is not narrowed by
                // ID. A list such as {4, 9} limits it to those two IDs.
                condition.IdList = payItemNameIdList;
            }

            return new PayItemNameAccessor(IntegratedApplication).FindByCondition(condition);
        }

        #endregion 抽出

        #region 生成
        /// <summary>
        /// 給与項目名を生成します。
        /// </summary>
        /// <param name="payItemName">給与項目名BE。</param>
        /// <returns>ビジネスエンティティ。</returns>
        public BusinessEntityResult<BEPayItemName> Create(BEPayItemName payItemName)
        {
           // Passes the same fixed false as the second accessor argument that the other write
           // calls use.
           return new PayItemNameAccessor(IntegratedApplication).Create(payItemName, false);
        }
        #endregion

        #region 修正
        /// <summary>
        /// 給与項目名を修正します。
        /// </summary>
        /// <param name="payItemName">給与項目名BE。</param>
        /// <returns>ビジネスエンティティ。</returns>
        public BusinessEntityResult<BEPayItemName> Modify(BEPayItemName payItemName)
        {
            return new PayItemNameAccessor(IntegratedApplication).Modify(payItemName, false);
        }

        /// <summary>
        /// 給与項目名を一括修正します。
        /// </summary>
        /// <param name="payItemNameList">給与項目名リスト。</param>
        /// <returns>ビジネスエンティティ。</returns>
        public BusinessEntityResult<List<BEPayItemName>> BatchModify(List<BEPayItemName> payItemNameList)
        {
            // The whole list goes to the accessor in one call, rather than one Modify per item.
            return new PayItemNameAccessor(IntegratedApplication).BatchModify(payItemNameList, false);
        }
        #endregion

        #region 削除
        /// <summary>
        /// 給与項目名を削除します。
        /// </summary>
        /// <param name="payItemName">給与項目名BE。</param>
        /// <returns>ビジネスリザルト。</returns>
        public BusinessResult Erase(BEPayItemName payItemName)
        {
            return new PayItemNameAccessor(IntegratedApplication).Erase(payItemName, false);
        }
        #endregion

        #region コード修正

        /// <summary>
        /// 給与項目名のコードを変更します。
        /// </summary>
        /// <param name="afterPayItemName">更新する給与項目名BE。</param>
        /// <returns>ビジネスエンティティ。</returns>
        public BusinessEntityResult<BEPayItemName> ChangeCode(BEPayItemName afterPayItemName)
        {
            return new PayItemNameAccessor(IntegratedApplication).ChangeCode(afterPayItemName, false);
        }

        #endregion コード修正

        #region ロック

        /// <summary>
        /// 給与項目名をロックします。
        /// </summary>
        /// <param name="payItemNameList">ロック対象の給与項目名のリスト。</param>
        /// <param name="isCheckExist">ロック対象の給与項目名の存在チェックフラグ。</param>
        /// <returns>ロック対象の給与項目名とロック情報が格納されているビジネスエンティティ。</returns>
        public BusinessEntityResult<BILockPayItemNameResult> BatchLock(List<BEPayItemName> payItemNameList, bool isCheckExist = true)
        {
            // All items in the list are locked in one accessor call. isCheckExist defaults to true
            // and is forwarded unchanged.
            return new PayItemNameAccessor(IntegratedApplication).Lock(payItemNameList, false, isCheckExist);
        }

        #endregion ロック

        #region ロック解除

        /// <summary>
        /// 給与項目名をロック解除します。
        /// </summary>
        /// <param name="lockList">ロック解除対象のロックリスト。</param>
        /// <returns>ビジネスリザルト。</returns>
        public BusinessResult Unlock(List<BELock> lockList)
        {
            // A null or empty list returns success without calling the accessor, so callers can
            // hand over a lock list that may be empty.
            if (lockList != null && lockList.Count > 0)
            {
                BusinessResult businessResult = new PayItemNameAccessor(IntegratedApplication).Unlock(lockList, false);
                // An error result is returned exactly as the accessor produced it. A success
                // result is replaced by a new, empty BusinessResult.
                if (businessResult.Status == BusinessStatus.Error)
                    return businessResult;
            }

            return new BusinessResult();
        }

        #endregion ロック解除

        #region 参照確認

        /// <summary>
        /// 指定した給与項目名が、他テーブルで参照されているかチェックします。
        /// </summary>
        /// <param name="id">指定した給与項目名ID</param>
        /// <returns>参照先存在フラグを格納したビジネスエンティティ。</returns>
        public BusinessEntityResult<BEReferredInfo> CheckReferred(int id)
        {
            // id is forwarded unchecked, and the reference flag comes back in the result's
            // BEReferredInfo.
            return new PayItemNameAccessor(IntegratedApplication).CheckReferred(id);
        }

        #endregion 参照確認

        #endregion パブリック メソッド
    }
}
