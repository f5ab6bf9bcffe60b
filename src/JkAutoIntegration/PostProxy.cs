/*
 * Narrows MasterProxy to the division master kind with definition number 27 and its master data.
 * Find and FindByCondition call the base list-based lookups with {27} and unwrap the kind list to
 * its first entry. FindMasterKind does the same for the kind alone. Lock locks the given kind and,
 * when isCheckExist is true, reads the data for definition number 27 without locking it. Unlock
 * releases a kind lock, and on a failed data read Lock releases it itself, using the first entry
 * of the lock result's BELockList.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity;
using TORMETO.Pay.ClCommon;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 連携用役職プロキシクラスです。
    /// </summary>
    public sealed class PostProxy : MasterProxy
    {
        #region コンストラクタ

        /// <summary>
        /// 連携用役職プロキシクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="payProcessInfo">給与計算情報。</param>
        /// <param name="integratedApplication">総合アプリケーション。</param>
        internal PostProxy(IJkAutoIntegrationPayProcessInfo payProcessInfo, IJkAutoIntegratedApplication integratedApplication)
            : base(payProcessInfo, integratedApplication)
        {
            // スーパークラスのコンストラクタで初期化済
        }

        #endregion コンストラクタ

        #region パブリック メソッド

        #region 取得

        /// <summary>
        /// 役職区分マスタ種別とマスタデータリストを取得します。
        /// </summary>
        /// <returns>役職区分マスタ種別とマスタデータリストが格納されているタプル。</returns>
        public BusinessEntitiesResult<BEMasterKind, List<BEMasterData>> Find()
        {
            BusinessEntitiesResult<BEMasterKind, List<BEMasterData>> returnResult = new BusinessEntitiesResult<BEMasterKind, List<BEMasterData>>();

            // Calls the base Find with definition number 27, so no data ID filter applies.
            BusinessEntitiesResult<List<BEMasterKind>, List<BEMasterData>> findResult = Find(new List<int> { 27 });
            if (findResult.Status == BusinessStatus.Error)
            {
                returnResult.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
                return returnResult;
            }
            // Only the first kind returned is kept, while the data list is passed through whole.
            returnResult.Target = findResult.Target[0];
            returnResult.Target2 = findResult.Target2;

            return returnResult;
        }

        /// <summary>
        /// 役職区分マスタ種別とマスタデータリストを取得します。
        /// </summary>
        /// <param name="idList">役職区分マスタのID。</param>
        /// <returns>役職区分マスタ種別とマスタデータリストが格納されているタプル。</returns>
        public BusinessEntitiesResult<BEMasterKind, List<BEMasterData>> FindByCondition(List<int> idList)
        {
            BusinessEntitiesResult<BEMasterKind, List<BEMasterData>> returnResult = new BusinessEntitiesResult<BEMasterKind, List<BEMasterData>>();

            // 区分マスタ種別の取得
            BusinessEntitiesResult<List<BEMasterKind>, List<BEMasterData>> findResult = this.FindByCondition(new List<int> { 27 }, idList);
            // idList goes to the base FindByCondition, which ignores it when null or empty and
            // otherwise limits the data rows to those IDs. The kind lookup is not affected by
            // idList.
            if (findResult.Status == BusinessStatus.Error)
            {
                returnResult.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
                return returnResult;
            }
            returnResult.Target = findResult.Target[0];
            returnResult.Target2 = findResult.Target2;

            return returnResult;
        }

        /// <summary>
        /// 役職区分マスタ種別を取得します。
        /// </summary>
        /// <returns>ビジネスエンティティ。</returns>
        public BusinessEntityResult<BEMasterKind> FindMasterKind()
        {
            BusinessEntityResult<BEMasterKind> returnResult = new BusinessEntityResult<BEMasterKind>();

            // 区分マスタ種別の取得しかしないのでここで処理完了
            BusinessEntityResult<List<BEMasterKind>> findResult = FindMasterKind(new List<int> { 27 });
            if (findResult.Status == BusinessStatus.Error)
            {
                returnResult.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
                return returnResult;
            }
            // Only the first kind in the list is returned.
            returnResult.Target = findResult.Target[0];

            return returnResult;
        }

        #endregion 取得

        #region ロック

        /// <summary>
        /// 役職区分マスタをロックします。
        /// </summary>
        /// <param name="masterKind">役職区分マスタ。</param>
        /// <param name="isCheckExist">ロック対象の役職区分マスタの存在チェックフラグ。</param>
        /// <returns>役職区分マスタ情報、ロック情報が格納されているビジネスエンティティ。</returns>
        public BusinessEntitiesResult<BILockMasterKindResult, List<BEMasterData>> Lock(BEMasterKind masterKind, bool isCheckExist = true)
        {
            // Target holds the kind lock result. Target2 holds the data list and is set in both
            // branches below.
            BusinessEntitiesResult<BILockMasterKindResult, List<BEMasterData>> returnResult = new BusinessEntitiesResult<BILockMasterKindResult, List<BEMasterData>>();

            // 区分マスタ種別のロック
            BusinessEntityResult<BILockMasterKindResult> lockMkBvResult = new MasterKindAccessor(IntegratedApplication).Lock(new List<BEMasterKind> { masterKind }, false, isCheckExist);
            // The kind is wrapped in a one-element list for the list-based
            // MasterKindAccessor.Lock.
            if (lockMkBvResult.Status == BusinessStatus.Error)
            {
                returnResult.SetErrorInfo(lockMkBvResult.ErrorCode, lockMkBvResult.ErrorMessage);
                return returnResult;
            }
            returnResult.Target = lockMkBvResult.Target;

            BusinessEntityResult<List<BEMasterData>> findMdBvResult;
            // isCheckExist is forwarded to the accessor's existence check, and it also decides
            // whether the data rows are read at all. When it is false, Target2 becomes an empty
            // list.
            if (isCheckExist)
            {
                // 区分マスタデータの取得（ロックしないので、findの呼び出し）
                findMdBvResult = FindMasterData(new List<int> { 27 });
                // The kind is already locked here. A failed data read therefore releases it
                // through Unlock, using the first BELock of the lock result, before the error is
                // returned.
                if (findMdBvResult.Status == BusinessStatus.Error)
                {
                    Unlock(lockMkBvResult.Target.BELockList[0]);
                    returnResult.SetErrorInfo(findMdBvResult.ErrorCode, findMdBvResult.ErrorMessage);
                    return returnResult;
                }
                returnResult.Target2 = findMdBvResult.Target;
            }
            else
            {
                // nullを返すのは設計的に問題があるので、空を返す
                returnResult.Target2 = new List<BEMasterData>();
            }

            return returnResult;
        }

        #endregion ロック

        #region ロック解除

        /// <summary>
        /// 役職区分マスタをアンロックします。
        /// </summary>
        /// <param name="beLock">ロック対象のロック情報。</param>
        /// <returns>ビジネスリザルト。</returns>
        public BusinessResult Unlock(BELock beLock)
        {
            // A null lock is treated as nothing to release and reported as success, without
            // touching the accessor.
            if (beLock == null)
            {
                return new BusinessResult();
            }

            // 区分マスタ種別のアンロック
            return new MasterKindAccessor(IntegratedApplication).Unlock(new List<BELock> { beLock }, false);
        }

        #endregion ロック解除

        #endregion パブリック メソッド
    }
}
