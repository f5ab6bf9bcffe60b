/*
 * Sends staff (社員) master requests to the integration service under the "JPStaff" path, choosing
 * between the plain and the paginated API by comparing list sizes with
 * JkIntegrationSettings.ApiPagingBlockCount. Reads, Create, Modify and Lock can carry a
 * TargetItemGroup parameter, built by GetTargetItemGroup, so the service works on the item groups
 * the caller asked for. Erase, ChangeCode and the Kaigo update leave that parameter out. For large
 * lists with an existence check, Lock first locks without the check, then confirms the staff
 * through FindByCondition and releases the locks with Unlock if that confirmation fails.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity;
using TORMETO.Pay.BusinessEntity.Tool;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public sealed class JPStaffAccessor : IntegrationAccessor
    {
        /// <summary>
        /// Every query built below begins with this path.
        /// </summary>
        protected override string Uri
        {
            get { return "JPStaff"; }
        }

        #region Constructor
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="integratedApplication">このオブジェクトおよび関係するオブジェクトのために基本処理を提供するオブジェクト。</param>
        internal JPStaffAccessor(IJkAutoIntegratedApplication integratedApplication)
            : base(integratedApplication) { }
        #endregion

        #region Operation
        #region FindByCondition

        /// <summary>
        /// 社員名取得処理呼び出し。
        /// </summary>
        /// <param name="targetItemGroupList">社員の取得項目グループリスト。</param>
        /// <returns>社員エンティティのリストを格納したBusinessEntityResult。</returns>
        public BusinessEntityResult<List<BEJPStaff>> Find(List<StaffTargetItemGroupType> targetItemGroupList)
        {
            // Always uses the paginated core and fetches in blocks of ApiPagingBlockCount. With no
            // item groups the address is just "JPStaff".
            return this.FindUsesPaginationCore<BEJPStaff>(this.GetUri(targetItemGroupList), JkIntegrationSettings.ApiPagingBlockCount);
        }

        /// <summary>
        /// 社員情報取得処理呼び出し。
        /// </summary>
        /// <param name="condition">社員取得条件。</param>
        /// <returns>社員エンティティのリストを格納したBusinessEntityResult。</returns>
        public BusinessEntityResult<List<BEJPStaff>> FindByCondition(BEJPStaffCondition condition)
        {
            // This block size decides both which API is used here and the page size when paging is
            // chosen.
            int blockCount = JkIntegrationSettings.ApiPagingBlockCount;
            // The plain API is used when either the id list or the code list is non-empty and no
            // longer than the block size. Example with a block size of 100: 40 ids go through
            // FindByConditionCore in one call, while 250 ids, or a condition whose lists are both
            // empty, go through the paginated core in blocks of 100.
            if (condition != null &&
                ((condition.IdList != null && 0 < condition.IdList.Count && condition.IdList.Count <= blockCount) ||
                 (condition.CodeList != null && 0 < condition.CodeList.Count && condition.CodeList.Count <= blockCount)))
            {
                // 対象が指定された件数以下の場合、通常のAPIを使用
                return this.FindByConditionCore<List<BEJPStaff>, BEJPStaffCondition>(this.GetUri(condition.JPStaffDataCondition.TargetItemGroupList), condition);
            }

            // 対象が指定された件数より多い場合、ページング付きAPIを使用する
            return this.FindByConditionUsesPaginationCore<BEJPStaff, BEJPStaffCondition>(this.GetUri(condition.JPStaffDataCondition.TargetItemGroupList), condition, blockCount);
        }

        private string GetUri(List<StaffTargetItemGroupType> targetItemGroupList)
        {
            // Null and empty lists are treated the same, so an empty TargetItemGroup parameter is
            // never appended.
            if (targetItemGroupList == null || targetItemGroupList.Count == 0)
            {
                return this.Uri;
            }
            else
            {
                // Example: two groups give "JPStaff?TargetItemGroup=" followed by their two field
                // texts separated by a space.
                return this.Uri + "?TargetItemGroup=" + GetTargetItemGroup(targetItemGroupList);
            }
        }
        #endregion

        #region Create
        /// <summary>
        /// 社員情報を連動先に作成する処理呼び出し。
        /// </summary>
        /// <param name="targetItemGroupList">社員の取得項目グループリスト。</param>
        /// <param name="jpStaff">社員情報エンティティ。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessEntityResult。</returns>
        public BusinessEntityResult<BEJPStaff> Create(List<StaffTargetItemGroupType> targetItemGroupList, BEJPStaff jpStaff, bool isExclusiveProcess)
        {
            // Create and BatchCreate build the same write query. The batch call differs only in
            // its core method and in using BusinessJPStaffResult for the response.
            return this.CreateCore<BEJPStaff>(this.GetWriteActionUri(targetItemGroupList, isExclusiveProcess), jpStaff);
        }

        /// <summary>
        /// 社員情報を連動先に作成する処理呼び出し。
        /// </summary>
        /// <param name="targetItemGroupList">社員の取得項目グループリスト。</param>
        /// <param name="jpStaffList">社員情報エンティティリスト。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessEntityResult。</returns>
        public BusinessEntityResult<List<BEJPStaff>> BatchCreate(List<StaffTargetItemGroupType> targetItemGroupList, List<BEJPStaff> jpStaffList, bool isExclusiveProcess)
        {
            return this.BatchCreateCore<BEJPStaff, BusinessJPStaffResult>(this.GetWriteActionUri(targetItemGroupList, isExclusiveProcess), jpStaffList);
        }

        #endregion
        #region Modify
        /// <summary>
        /// 社員情報を連動先に更新する処理呼び出し。
        /// </summary>
        /// <param name="targetItemGroupList">社員の取得項目グループリスト。</param>
        /// <param name="jpStaff">社員情報エンティティ。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessEntityResult。</returns>
        public BusinessEntityResult<BEJPStaff> Modify(List<StaffTargetItemGroupType> targetItemGroupList, BEJPStaff jpStaff, bool isExclusiveProcess)
        {
            // Modify uses the same write query as Create, item groups included.
            return this.ModifyCore<BEJPStaff>(this.GetWriteActionUri(targetItemGroupList, isExclusiveProcess), jpStaff);
        }

        /// <summary>
        /// 社員情報を連動先に更新する処理呼び出し。
        /// </summary>
        /// <param name="targetItemGroupList">社員の取得項目グループリスト。</param>
        /// <param name="jpStaffList">社員情報エンティティリスト。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessEntityResult。</returns>
        public BusinessEntityResult<List<BEJPStaff>> BatchModify(List<StaffTargetItemGroupType> targetItemGroupList, List<BEJPStaff> jpStaffList, bool isExclusiveProcess)
        {
            return this.BatchModifyCore<BEJPStaff, BusinessJPStaffResult>(this.GetWriteActionUri(targetItemGroupList, isExclusiveProcess), jpStaffList);
        }

        #endregion
        #region Erase

        /// <summary>
        /// 社員情報連動先削除する処理呼び出し。
        /// </summary>
        /// <param name="jpStaff">社員情報エンティティ。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessResult。</returns>
        public BusinessResult Erase(BEJPStaff jpStaff, bool isExclusiveProcess)
        {
            // Passing null leaves out TargetItemGroup, so a delete is sent with only the
            // PayIntegrationChain and ExclusiveProcess parameters.
            string queryString = this.GetWriteActionUri(null, isExclusiveProcess);

            return this.EraseCore<BEJPStaff>(queryString, jpStaff);
        }

        /// <summary>
        /// 社員情報連動先削除する処理呼び出し。
        /// </summary>
        /// <param name="jpStaffList">社員情報エンティティリスト。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessResult。</returns>
        public BusinessResult BatchErase(List<BEJPStaff> jpStaffList, bool isExclusiveProcess)
        {
            string queryString = this.GetWriteActionUri(null, isExclusiveProcess);

            // The whole list goes to the same EraseCore as the single delete, with the list type
            // as the generic argument.
            return this.EraseCore<List<BEJPStaff>>(queryString, jpStaffList);
        }
        #endregion

        #region ChangeCode

        /// <summary>
        /// 社員情報コード変更処理を行います。
        /// </summary>
        /// <param name="jpStaff">社員情報エンティティ。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessEntityResult。</returns>
        public BusinessEntityResult<BEJPStaff> ChangeCode(BEJPStaff jpStaff, bool isExclusiveProcess)
        {
            // As with Erase, a code change carries no item groups.
            string queryString = this.GetWriteActionUri(null, isExclusiveProcess);

            return ChangeCodeCore<BEJPStaff>(queryString, jpStaff);
        }

        /// <summary>
        /// 社員情報コード変更処理を行います。
        /// </summary>
        /// <param name="jpStaffList">社員情報エンティティリスト。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessEntityResult。</returns>
        public BusinessEntityResult<List<BEJPStaff>> BatchChangeCode(List<BEJPStaff> jpStaffList, bool isExclusiveProcess)
        {
            string queryString = this.GetWriteActionUri(null, isExclusiveProcess);

            // The batch code change uses BusinessJPStaffResult for its response, like BatchCreate
            // and BatchModify.
            return BatchChangeCodeCore<BEJPStaff, BusinessJPStaffResult>(queryString, jpStaffList);
        }
        #endregion
        #region BatchModifyKaigoHokenSettei
        /// <summary>
        /// 社員介護保険内容情報の連動を行います。
        /// </summary>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessResult。</returns>
        public BusinessResult BatchUpdateKaigoHokenSettei(bool isExclusiveProcess)
        {
            string queryString = this.GetWriteActionUri(null, isExclusiveProcess);

            // This verb takes no entity data: an empty string is sent as the body, so only the
            // query parameters reach the service.
            return this.InvokeVerb("BatchUpdate_KaigoHokenSettei", queryString, string.Empty);
        }
        #endregion
        #region Lock
        /// <summary>
        /// リストのエンティティをロックを行います。
        /// </summary>
        /// <param name="targetItemGroupList">社員の取得項目グループリスト。</param>
        /// <param name="jpStaffList">社員情報エンティティのリスト。</param>
        /// <param name="isExclusiveProcess">他PCAプログラムとの排他処理を行う場合にTrue。</param>
        /// <param name="isCheckExist">データの存在チェックを行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessEntityResult。</returns>
        public BusinessEntityResult<BILockStaffResult> Lock(
            List<StaffTargetItemGroupType> targetItemGroupList, List<BEJPStaff> jpStaffList, bool isExclusiveProcess, bool isCheckExist)
        {
            // The list is serialized once, and whichever lock path is taken below reuses the same
            // body.
            var json = IntegrationHelper.SerializeToXml(jpStaffList);

            // The count here is the raw list count, duplicates included. Example with a block size
            // of 100: 80 staff with the check, or any number without it, go through one lock call
            // that carries CheckExist, while 150 staff with the check take the lock-then-find path
            // below.
            if (!isCheckExist || jpStaffList.Count <= JkIntegrationSettings.ApiPagingBlockCount)
            {
                // ステータスチェック無しの場合、または対象が指定された件数以下の場合、通常の呼び出し
                var queryString = this.GetLockUri(targetItemGroupList, isExclusiveProcess, isCheckExist);
                // In this single call the CheckExist flag travels in the query, so the existence
                // check, if requested, is part of the same request.
                return LockCore<BILockStaffResult>(queryString, json);
            }

            // ステータスチェック有り、かつ対象が指定された件数より多い場合、全件ロックとFindByConditionを呼び出して
            // 同様の動作を実現する

            // 1回目のLock呼び出しでは、全データをロックしてもらう
            var lockAllUri = this.GetLockUri(targetItemGroupList, isExclusiveProcess, false);
            // CheckExist is False here, so the existence of the staff is confirmed afterwards by
            // this method rather than by this lock request.
            var lockAllResult = LockCore<BILockStaffResult>(lockAllUri, json);

            if (lockAllResult.Status == BusinessStatus.Error)
            {
                // On a lock error the result is returned directly, and no Unlock is attempted.
                return lockAllResult;
            }

            // 社員情報を取得して、データが存在するか確認する
            var jpStaffIdList = jpStaffList.Select(be => be.Id).Distinct().ToList();

            // Ids are made distinct before the lookup, so duplicates in the input don't inflate
            // the count compared below. Example: 150 entities with one id repeated give 149 ids,
            // and the find must return 149 staff.
            var condition = new BEJPStaffCondition
            {
                IdList = jpStaffIdList,
            };
            if (targetItemGroupList != null)
            {
                // The caller's item groups are added so that the fetched staff, which become the
                // result's JPStaffList, cover the same groups the lock query named.
                condition.JPStaffDataCondition.TargetItemGroupList.AddRange(targetItemGroupList);
            }

            // This goes through this class's FindByCondition, so with more ids than the block size
            // the paginated API is used.
            var findResult = this.FindByCondition(condition);

            if (findResult.Status == BusinessStatus.Error)
            {
                // 存在チェック中にエラーが起こった場合
                // Unlockしてエラー情報を返す
                Unlock(lockAllResult.Target.BELockList, isExclusiveProcess);
                // The locks taken by the first call are released first, then the find's error code
                // and message are copied onto the lock result that is returned.
                lockAllResult.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
                return lockAllResult;
            }

            // A shorter result means at least one id has no staff record, which the first lock
            // call did not check. The locks are released and error code "003" with the existence
            // message for 社員 is set.
            if (findResult.Target.Count != jpStaffIdList.Count)
            {
                // 存在チェックでエラーが起こった場合
                // Unlockしてエラー情報を返す
                Unlock(lockAllResult.Target.BELockList, isExclusiveProcess);
                lockAllResult.SetErrorInfo("003", ErrorMessageConstraint.GetExistMessage("社員"));
                return lockAllResult;
            }

            // すでに対象の社員情報を取得済みなので、設定して結果を返す
            lockAllResult.Target.JPStaffList = findResult.Target;

            // On success the result carries the lock list from the first call and the staff
            // fetched by the find, so callers get both from this path.
            return lockAllResult;
        }
        #endregion

        #region Unlock
        /// <summary>
        /// リストのエンティティのロックを解除します。
        /// </summary>
        /// <param name="lockList">BELockのリスト。</param>
        /// <param name="isExclusiveProcess">PCA商魂の他プログラムからの排他処理をうける場合Trueを指定。</param>
        /// <returns>処理結果情報が格納されたBusinessResult。</returns>
        public BusinessResult Unlock(List<BELock> lockList, bool isExclusiveProcess)
        {
            // The lock list, such as BELockList from a Lock result, is sent with the exclusive
            // flag to UnlockCore.
            string queryString = this.GetExclusiveProcessUri(isExclusiveProcess);

            return this.UnlockCore(queryString, lockList);
        }
        #endregion
        #region LockAll
        /// <summary>
        /// 全社員情報をロックを行います。
        /// </summary>
        /// <param name="getTarget">ロック対象の社員情報を取得する場合にTrue。</param>
        /// <param name="targetItemGroupList">社員の取得項目グループリスト。</param>
        /// <param name="isExclusiveProcess">他PCAプログラムとの排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessEntityResult。</returns>
        public BusinessEntityResult<BILockAllStaffResult> LockAll(bool getTarget, List<StaffTargetItemGroupType> targetItemGroupList, bool isExclusiveProcess)
        {
            string queryString = this.GetLockAllUri(getTarget, targetItemGroupList, isExclusiveProcess);

            // LockAll takes its options only from the query string built by GetLockAllUri.
            return this.LockAllCore(queryString);
        }

        private BusinessEntityResult<BILockAllStaffResult> LockAllCore(string uri)
        {
            // A null body is passed, so getTarget, the item groups and the exclusive flag all
            // travel in the query.
            return this.InvokeVerb<BILockAllStaffResult>("LockAll", uri, null);
        }
        #endregion

        #region CheckReferred
        /// <summary>
        /// 社員情報が参照された数を取得します。
        /// </summary>
        /// <param name="jpStaffId">社員ID。</param>
        /// <returns>社員情報の参照に関する情報を格納したBEReferredInfo。</returns>
        public BusinessEntityResult<BEReferredInfo> CheckReferred(int jpStaffId)
        {
            string queryString = this.GetUriCheckReferred(jpStaffId);

            return this.CheckReferredCore(queryString);
        }

        /// <summary>
        /// 社員情報が参照されたことを確認するメソッドのURIを取得します。
        /// </summary>
        /// <param name="jpStaffId">参照回数を確認する社員情報ID。</param>
        /// <returns>社員情報が参照されたことを確認するメソッドのURI。</returns>
        private string GetUriCheckReferred(int jpStaffId)
        {
            // Example: id 42 gives "JPStaff?Id=42".
            return string.Format("{0}?Id={1}", this.Uri, jpStaffId);
        }
        #endregion
        #region Private
        /// <summary>
        /// 書込み処理のURIを取得します。
        /// </summary>
        /// <param name="targetItemGroupList">社員の取得項目グループリスト。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>書込み処理のURI。</returns>
        private string GetWriteActionUri(List<StaffTargetItemGroupType> targetItemGroupList, bool isExclusiveProcess)
        {
            if (targetItemGroupList == null || targetItemGroupList.Count == 0)
            {
                return this.Uri + "?PayIntegrationChain=True&ExclusiveProcess=" + isExclusiveProcess.ToString();
            }
            else
            {
                // When item groups are given they are appended after ExclusiveProcess, e.g.
                // "JPStaff?PayIntegrationChain=True&ExclusiveProcess=False&TargetItemGroup="
                // followed by the group texts.
                return this.Uri + "?PayIntegrationChain=True&ExclusiveProcess=" + isExclusiveProcess.ToString() + "&TargetItemGroup=" + GetTargetItemGroup(targetItemGroupList);
            }
        }

        /// <summary>
        /// ロック処理のURIを取得します。
        /// </summary>
        /// <param name="targetItemGroupList">社員の取得項目グループリスト。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <param name="isCheckExist">データの存在チェックを行う場合にTrue。</param>
        /// <returns>ロック処理のURI。</returns>
        private string GetLockUri(List<StaffTargetItemGroupType> targetItemGroupList, bool isExclusiveProcess, bool isCheckExist)
        {
            if (targetItemGroupList == null || targetItemGroupList.Count == 0)
            {
                // Lock queries carry CheckExist but not PayIntegrationChain, unlike the write
                // queries. Example: exclusive true and check false give
                // "JPStaff?ExclusiveProcess=True&CheckExist=False".
                return this.Uri + "?ExclusiveProcess=" + isExclusiveProcess.ToString() + "&CheckExist=" + isCheckExist.ToString();
            }
            else
            {
                return this.Uri + "?ExclusiveProcess=" + isExclusiveProcess.ToString() + "&CheckExist=" + isCheckExist.ToString() + "&TargetItemGroup=" + GetTargetItemGroup(targetItemGroupList);
            }
        }

        /// <summary>
        /// 全件ロック処理のURIを取得します。
        /// </summary>
        /// <param name="getTarget">ロック対象の社員情報を取得する場合にTrue。</param>
        /// <param name="targetItemGroupList">社員の取得項目グループリスト。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>全件ロック処理のURI。</returns>
        private string GetLockAllUri(bool getTarget, List<StaffTargetItemGroupType> targetItemGroupList, bool isExclusiveProcess)
        {
            if (targetItemGroupList == null || targetItemGroupList.Count == 0)
            {
                return this.Uri + "?GetTarget=" + getTarget.ToString() + "&ExclusiveProcess=" + isExclusiveProcess.ToString();
            }
            else
            {
                // Here TargetItemGroup sits between GetTarget and ExclusiveProcess, so the
                // parameter order differs from the other builders.
                return this.Uri + "?GetTarget=" + getTarget.ToString() + "&TargetItemGroup=" + GetTargetItemGroup(targetItemGroupList) + "&ExclusiveProcess=" + isExclusiveProcess.ToString();
            }
        }

        /// <summary>
        /// 取得項目文字列を取得します。
        /// </summary>
        /// <param name="targetItemGroupList">社員の取得項目リスト。</param>
        /// <returns>取得項目文字列。</returns>
        private static string GetTargetItemGroup(List<StaffTargetItemGroupType> targetItemGroupList)
        {
            // Null gives an empty string, although every caller here checks for null and empty
            // before calling.
            if (targetItemGroupList == null)
            {
                return string.Empty;
            }

            // Each enum value is turned into its field text by Tool.GetEnumFieldText, and the
            // texts are joined with single spaces in list order. An empty list gives an empty
            // string.
            return string.Join(" ", targetItemGroupList.ConvertAll(delegate (StaffTargetItemGroupType targetItemGroup)
            {
                return Tool.GetEnumFieldText(targetItemGroup);
            }));
        }
        #endregion
        #endregion
    }
}
