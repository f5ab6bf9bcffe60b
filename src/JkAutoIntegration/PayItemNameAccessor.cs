/*
 * Sends pay item name (支給項目名) master requests to the integration service under the "PayItemName"
 * path. Each public method builds a query string and passes it, with the entity, list or
 * condition, to an IntegrationAccessor core method. Create, Modify, Erase, ChangeCode and
 * BatchModify share one write query from GetWriteActionUri, while Find and FindByCondition read
 * with the bare path. Lock and Unlock form a pair: the BELock list in a lock result is what Unlock
 * takes back. Lock always makes a single call, whatever the list size.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 支給項目名アクセスクラス。
    /// </summary>
    public sealed class PayItemNameAccessor : IntegrationAccessor
    {
        protected override string Uri
        {
            // Every query in this class begins with this path.
            get { return "PayItemName"; }
        }

        #region Constructor
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="integratedApplication">このオブジェクトおよび関係するオブジェクトのために基本処理を提供するオブジェクト。</param>
        internal PayItemNameAccessor(IJkAutoIntegratedApplication integratedApplication)
            : base(integratedApplication) { }
        #endregion

        #region Operation
        #region Private
        private string GetWriteActionUri(bool isExclusiveProcess)
        {
            // Example: false gives "PayItemName?PayIntegrationChain=True&ExclusiveProcess=False",
            // with the bool written as "True" or "False".
            return this.Uri + "?PayIntegrationChain=True&ExclusiveProcess=" + isExclusiveProcess.ToString();
        }
        #endregion
        #region Public
        #region Find
        /// <summary>
        /// エンティティのリストを取得します。
        /// </summary>
        /// <returns>支給項目名エンティティのリストを格納したBusinessEntityResult。</returns>
        public BusinessEntityResult<List<BEPayItemName>> Find()
        {
            // This read has no condition and no query parameters: the bare path is read through
            // FindCore.
            return this.FindCore<List<BEPayItemName>>(this.Uri);
        }
        #endregion
        #region FindByCondition
        /// <summary>
        /// 支給項目名情報を取得します。
        /// </summary>
        /// <param name="condition">支給項目名取得条件。</param>
        /// <returns>支給項目名エンティティのリストを格納したBusinessEntityResult。</returns>
        public BusinessEntityResult<List<BEPayItemName>> FindByCondition(BEPayItemNameCondition condition)
        {
            // It uses the same path as Find, and the filtering is carried by the condition object
            // given to FindByConditionCore.
            return this.FindByConditionCore<List<BEPayItemName>, BEPayItemNameCondition>(this.Uri, condition);
        }
        #endregion
        #region Create
        /// <summary>
        /// 支給項目名エンティティを生成します。
        /// </summary>
        /// <param name="entity">支給項目名エンティティ。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessEntityResult。</returns>
        public BusinessEntityResult<BEPayItemName> Create(BEPayItemName entity, bool isExclusiveProcess)
        {
            // Create, Modify, Erase and ChangeCode build the identical query, so they differ only
            // in which base core method receives it.
            string queryString = this.GetWriteActionUri(isExclusiveProcess);

            return this.CreateCore<BEPayItemName>(queryString, entity);
        }
        #endregion
        #region Modify
        /// <summary>
        /// 支給項目名エンティティを更新します。
        /// </summary>
        /// <param name="entity">支給項目名エンティティ。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessEntityResult。</returns>
        public BusinessEntityResult<BEPayItemName> Modify(BEPayItemName entity, bool isExclusiveProcess)
        {
            string queryString = this.GetWriteActionUri(isExclusiveProcess);

            return this.ModifyCore<BEPayItemName>(queryString, entity);
        }
        #endregion
        #region Erase
        /// <summary>
        /// 支給項目名エンティティを削除します。
        /// </summary>
        /// <param name="entity">支給項目名エンティティ。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessResult。</returns>
        public BusinessResult Erase(BEPayItemName entity, bool isExclusiveProcess)
        {
            string queryString = this.GetWriteActionUri(isExclusiveProcess);

            // The single entity is the generic argument and the body of the delete, and the
            // exclusive flag travels in the query.
            return this.EraseCore<BEPayItemName>(queryString, entity);
        }
        #endregion
        #region ChangeCode
        /// <summary>
        /// 支給項目名コードを変更します。
        /// </summary>
        /// <param name="entity">変更する情報が入ったエンティティ。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessEntityResult。</returns>
        public BusinessEntityResult<BEPayItemName> ChangeCode(BEPayItemName entity, bool isExclusiveProcess)
        {
            string queryString = this.GetWriteActionUri(isExclusiveProcess);

            return this.ChangeCodeCore<BEPayItemName>(queryString, entity);
        }
        #endregion
        #region Lock
        /// <summary>
        /// リストのエンティティをロックします。
        /// </summary>
        /// <param name="entityList">支給項目名エンティティのリスト。</param>
        /// <param name="isExclusiveProcess">他PCAプログラムとの排他処理を行う場合にTrue。</param>
        /// <param name="isCheckExist">データの存在チェックを行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessEntityResult。</returns>
        public BusinessEntityResult<BILockPayItemNameResult> Lock(
            List<BEPayItemName> entityList, bool isExclusiveProcess, bool isCheckExist)
        {
            // GetLockUri here takes only the two flags, with no item groups. No list-size branch
            // is made, so the existence check travels with a single request for any list length.
            var queryString = this.GetLockUri(isExclusiveProcess, isCheckExist);
            // The list is serialized and sent as the body of the lock request.
            var json = IntegrationHelper.SerializeToXml(entityList);

            return this.LockCore<BILockPayItemNameResult>(queryString, json);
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
            // Takes BELock entries, such as those held by a lock result, and sends them with the
            // exclusive flag to UnlockCore.
            var queryString = this.GetExclusiveProcessUri(isExclusiveProcess);

            return this.UnlockCore(queryString, lockList);
        }
        #endregion
        #region CheckReferred
        /// <summary>
        /// 支給項目名が参照された数を取得します。
        /// </summary>
        /// <param name="payItemNameId">支給項目名ID。</param>
        /// <returns>支給項目名の参照に関する情報を格納したBEReferredInfo。</returns>
        public BusinessEntityResult<BEReferredInfo> CheckReferred(int payItemNameId)
        {
            string queryString = this.GetUriCheckReferred(payItemNameId);

            return this.CheckReferredCore(queryString);
        }
        /// <summary>
        /// 支給項目名が参照されたことを確認するメソッドのURIを取得します。
        /// </summary>
        /// <param name="payItemNameId">参照回数を確認する支給項目名ID。</param>
        /// <returns>支給項目名が参照されたことを確認するメソッドのURI。</returns>
        private string GetUriCheckReferred(int payItemNameId)
        {
            // Example: id 7 gives "PayItemName?Id=7". No exclusive flag is sent for this read.
            return string.Format("{0}?Id={1}", this.Uri, payItemNameId);
        }
        #endregion
        #region BatchModify

        /// <summary>
        /// リストのエンティティをバッチ更新を行います。
        /// </summary>
        /// <param name="entityList">支給項目名エンティティのリスト。</param>
        /// <param name="isExclusiveProcess">他PCAプログラムとの排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessEntityResult。</returns>
        public BusinessEntityResult<List<BEPayItemName>> BatchModify(List<BEPayItemName> entityList, bool isExclusiveProcess)
        {
            var queryString = this.GetWriteActionUri(isExclusiveProcess);

            // The batch update reuses the single-entity write query and uses
            // BusinessPayItemNameResult to carry the batch response.
            return BatchModifyCore<BEPayItemName, BusinessPayItemNameResult>(queryString, entityList);
        }
        #endregion
        #endregion
        #endregion
    }
}
