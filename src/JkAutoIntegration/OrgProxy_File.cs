/*
 * Groups the accessors for organisation history and organisation records behind one proxy built
 * from the process info and the integrated application. Each method creates a fresh accessor over
 * IntegratedApplication, passes false as the accessor's flag argument, and copies any error code
 * and message into its own result object. Find and LockAll share one lookup: take the final
 * organisation history entry and search organisations with that entry's StartDate as the use date.
 * A successful LockAll must be followed by Unlock in the same process. LockAll releases the lock
 * by itself only when its follow-up search fails.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 部課データの操作を行うアクセサと、 <br></br>
    /// その他必要な情報を扱うアクセサをまとめて処理を行います。
    /// </summary>
    public sealed class OrgProxy : ProxyBase
    {
        /// <summary>
        /// 部課代理クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="payProcessInfo">業務処理情報。</param>
        /// <param name="integratedApplication">連携アプリケーションの共通的な機能を提供します。</param>
        internal OrgProxy(IJkAutoIntegrationPayProcessInfo payProcessInfo, IJkAutoIntegratedApplication integratedApplication) : base(payProcessInfo, integratedApplication) { }

        /// <summary>
        /// 部課履歴に関する情報と部課情報を検索します。
        /// </summary>
        /// <returns>
        /// 部課履歴情報と部課情報。
        /// </returns>
        public BusinessEntitiesResult<BEOrgHistory, List<BEJPOrg>> Find()
        {
            // The combined result carries the history in Target and the organisation list in
            // Target2, so a caller reads both from one object.
            BusinessEntitiesResult<BEOrgHistory, List<BEJPOrg>> target = new BusinessEntitiesResult<BEOrgHistory, List<BEJPOrg>>();
            OrgHistoryAccessor orgHistoryAccessor = new OrgHistoryAccessor(IntegratedApplication);

            //最新の部課履歴を取得
            BusinessEntityResult<List<BEOrgHistory>> findResult = orgHistoryAccessor.Find();
            // On a failed history search the organisation search is skipped, and both Target and
            // Target2 stay at their defaults.
            if (findResult.Status == BusinessStatus.Error)
            {
                target.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
                return target;
            }
            // Treats the final list element as the latest history. On an empty list, Last() throws
            // InvalidOperationException instead of returning an error result.
            BEOrgHistory history = findResult.Target.Last();
            // Set before the organisation search, so a result that fails at the next step still
            // carries the history alongside the error info.
            target.Target = history;
            BEJPOrgCondition condition = new BEJPOrgCondition();

            //適用開始日を使用日に設定
            condition.UseDate = history.StartDate;

            //使用日の部課を検索
            BusinessEntityResult<List<BEJPOrg>> jpOrgResult = new JPOrgAccessor(IntegratedApplication).FindByCondition(condition);

            if (jpOrgResult.Status == BusinessStatus.Error)
            {
                target.SetErrorInfo(jpOrgResult.ErrorCode, jpOrgResult.ErrorMessage);
                return target;
            }
            // Target2 is filled only when both searches succeed.
            target.Target2 = jpOrgResult.Target;
            return target;
        }

        /// <summary>
        /// 部課データをロックします。
        /// </summary>
        /// <param name="isCheckExist">ロックしたのち、データが存在するかチェックするか</param>
        /// <returns>
        /// ロックの結果、部課履歴情報。
        /// </returns>
        /// <remarks>
        /// ロックに成功した場合、<br></br>
        /// 本プロセスで確実にアンロックする必要があります。
        /// </remarks>
        public BusinessEntityResult<BILockOrgHistoryResult> LockAll(bool isCheckExist = true)
        {
            // The same accessor instance is used for both the lock and the follow-up history
            // search.
            OrgHistoryAccessor orgHistoryAccessor = new OrgHistoryAccessor(IntegratedApplication);
            //ロック
            BusinessEntityResult<BILockOrgHistoryResult> lockResult = orgHistoryAccessor.Lock(false, isCheckExist);
            // When locking fails, nothing is searched and no unlock is attempted.
            if (lockResult.Status == BusinessStatus.Error)
            {
                //ロックに失敗した場合はそのまま結果を返す
                return lockResult;
            }
            // With isCheckExist false the caller gets only what the lock returned, and JPOrgList
            // is not filled here.
            if (isCheckExist)
            {
                //ロックした上でデータが存在するか調べる

                //最新の部課履歴を取得
                BusinessEntityResult<List<BEOrgHistory>> findResult = orgHistoryAccessor.Find();
                if (findResult.Status == BusinessStatus.Error)
                {
                    //検索に失敗した場合はエラーを返す
                    lockResult.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
                    //アンロックして結果は返さない
                    Unlock(lockResult.Target.BELock);
                    // The returned result holds the search error, and the lock has already been
                    // released. The caller must not call Unlock again for this failure.
                    return lockResult;
                }
                BEOrgHistory history = findResult.Target.Last();
                // The latest history is appended to the list already held by the lock result
                // rather than replacing it.
                lockResult.Target.OrgHistoryList.Add(history);
                // Same use-date lookup as in Find. For example, a history starting on the first of
                // a month yields the organisations valid on that day.
                BEJPOrgCondition condition = new BEJPOrgCondition();

                //適用開始日を使用日に設定
                condition.UseDate = history.StartDate;

                //使用日の部課を検索
                BusinessEntityResult<List<BEJPOrg>> jpOrgResult = new JPOrgAccessor(IntegratedApplication).FindByCondition(condition);

                if (jpOrgResult.Status == BusinessStatus.Error)
                {
                    //検索に失敗した場合はエラーを返す
                    lockResult.SetErrorInfo(jpOrgResult.ErrorCode, jpOrgResult.ErrorMessage);
                    //アンロックして結果は返さない
                    Unlock(lockResult.Target.BELock);
                    // As with the history failure, the lock is released before returning, so
                    // callers only need to unlock after a successful LockAll.
                    return lockResult;
                }
                // JPOrgList is set only after both searches succeed while the lock is held.
                lockResult.Target.JPOrgList = jpOrgResult.Target;
            }
            return lockResult;
        }

        /// <summary>
        /// 部課データのロックを解除します。
        /// </summary>
        /// <param name="belock">アンロック対象行のテーブルID、行ID。</param>
        /// <returns>
        /// アンロックの結果。
        /// </returns>
        public BusinessResult Unlock(BELock belock)
        {
            // A null lock, such as one from a failed lock attempt, is treated as nothing to
            // release. A new BusinessResult is returned without calling the accessor.
            if (belock == null)
            {
                return new BusinessResult();
            }
            return new OrgHistoryAccessor(IntegratedApplication).Unlock(belock, false);
        }

        /// <summary>
        /// 一括で部課を更新します。
        /// </summary>
        /// <param name="jpOrgList">変更後の部課の情報リスト。</param>
        /// <param name="orgHistoryId">参照先の部課履歴のＩＤ。</param>
        /// <returns>
        /// 一括更新の結果。
        /// </returns>
        public BusinessEntityResult<List<BEJPOrg>> BatchUpdate(List<BEJPOrg> jpOrgList, int orgHistoryId)
        {
            // Passes straight through to the accessor. The accessor's result, including any error
            // status, is returned unchanged.
            return new JPOrgAccessor(IntegratedApplication).BatchUpdate(jpOrgList, orgHistoryId, false);
        }

        /// <summary>
        /// 部課参照情報チェック処理で共通利用する情報を取得します。
        /// </summary>
        /// <param name="oldId">判定対象となる部課のId</param>
        /// <param name="orgHistoryId">対象となる部課の部課履歴Id</param>
        /// <returns>
        /// 部課参照情報の検索結果。
        /// </returns>
        public BusinessEntityResult<BEReferredInfo> CheckReferred(int oldId, int orgHistoryId)
        {
            // Also a direct pass-through; no null or range check is made on the ids here.
            return new JPOrgAccessor(IntegratedApplication).CheckReferred(oldId, orgHistoryId);
        }

        /// <summary>
        /// 部課データの登録を行います。
        /// </summary>
        /// <param name="org">登録する部課の情報。</param>
        /// <returns>
        /// 登録の結果、登録した行の値が返される。
        /// </returns>
        /// <exception cref="TORMETO.BaseFramework.TormetoArgumentException"/>
        public BusinessEntityResult<BEJPOrg> Create(BEJPOrg org)
        {
            // The result is prepared with an empty entity before the null check. On an accessor
            // error, the caller receives an empty BEJPOrg rather than a null Target.
            BusinessEntityResult<BEJPOrg> target = new BusinessEntityResult<BEJPOrg>()
            {
                Target = new BEJPOrg()
            };
            // A null argument raises an exception instead of producing an error result, unlike
            // accessor failures.
            if (org == null)
            {
                throw new TormetoArgumentException("orgにnullが設定されています。機能の対象となるエンティティを指定する必要があります。");
            }
            JPOrgAccessor accessor = new JPOrgAccessor(IntegratedApplication);
            BusinessEntityResult<BEJPOrg> createResult = accessor.Create(org, false);
            if (createResult.Status == BusinessStatus.Error)
            {
                target.SetErrorInfo(createResult.ErrorCode, createResult.ErrorMessage);
                return target;
            }
            // On success the accessor's returned row replaces the empty placeholder.
            target.Target = createResult.Target;
            return target;
        }

        /// <summary>
        /// 部課データのコードと名称を変更します。
        /// </summary>
        /// <param name="org">変更する部課の情報。</param>
        /// <returns>変更の結果、変更した行の値が返される。</returns>
        /// <exception cref="TORMETO.BaseFramework.TormetoArgumentException"/>
        public BusinessEntityResult<BEJPOrg> Modify(BEJPOrg org)
        {
            // Here the null check comes before the result is built, but the outcome for callers
            // matches Create.
            if (org == null)
            {
                throw new TormetoArgumentException("orgにnullが設定されています。機能の対象となるエンティティを指定する必要があります。");
            }
            BusinessEntityResult<BEJPOrg> target = new BusinessEntityResult<BEJPOrg>()
            {
                Target = new BEJPOrg()
            };
            JPOrgAccessor accessor = new JPOrgAccessor(IntegratedApplication);
            // Modify and ChangeCode call different accessor operations but wrap the outcome
            // identically.
            BusinessEntityResult<BEJPOrg> modifyResult = accessor.Modify(org, false);
            if (modifyResult.Status == BusinessStatus.Error)
            {
                target.SetErrorInfo(modifyResult.ErrorCode, modifyResult.ErrorMessage);
                return target;
            }
            // Only the entity is copied from the accessor result; on success the status is
            // whatever a new result holds by default.
            target.Target = modifyResult.Target;
            return target;
        }

        /// <summary>
        /// 部課データのコードを変更します。
        /// </summary>
        /// <param name="org">変更する部課の情報。</param>
        /// <returns>変更の結果、変更した行の値が返される。</returns>
        /// <exception cref="TORMETO.BaseFramework.TormetoArgumentException"/>
        public BusinessEntityResult<BEJPOrg> ChangeCode(BEJPOrg org)
        {
            if (org == null)
            {
                throw new TormetoArgumentException("orgにnullが設定されています。機能の対象となるエンティティを指定する必要があります。");
            }
            BusinessEntityResult<BEJPOrg> target = new BusinessEntityResult<BEJPOrg>()
            {
                Target = new BEJPOrg()
            };
            JPOrgAccessor accessor = new JPOrgAccessor(IntegratedApplication);
            // The variable name is shared with Modify, but this result comes from the code-change
            // operation.
            BusinessEntityResult<BEJPOrg> modifyResult = accessor.ChangeCode(org, false);
            if (modifyResult.Status == BusinessStatus.Error)
            {
                target.SetErrorInfo(modifyResult.ErrorCode, modifyResult.ErrorMessage);
                return target;
            }
            target.Target = modifyResult.Target;
            return target;
        }

        /// <summary>
        /// 部課データの削除を行います。
        /// </summary>
        /// <param name="org">削除する部課の情報。</param>
        /// <returns>削除の結果。</returns>
        /// <exception cref="TORMETO.BaseFramework.TormetoArgumentException"/>
        public BusinessResult Erase(BEJPOrg org)
        {
            if (org == null)
            {
                throw new TormetoArgumentException("orgにnullが設定されています。機能の対象となるエンティティを指定する必要があります。");
            }
            // Erase returns its own fresh result instead of the accessor's. Only the error code
            // and message are carried over.
            BusinessResult target = new BusinessResult();
            JPOrgAccessor accessor = new JPOrgAccessor(IntegratedApplication);
            BusinessResult eraseResult = accessor.Erase(org, false);
            if (eraseResult.Status == BusinessStatus.Error)
            {
                target.SetErrorInfo(eraseResult.ErrorCode, eraseResult.ErrorMessage);
                return target;
            }
            // On success the accessor's result object is dropped, and the caller gets the newly
            // created BusinessResult.
            return target;
        }
    }
}
