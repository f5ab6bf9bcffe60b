/*
 * Sends office (事業所) master requests to the integration service under the "JPOrg" resource path.
 * Each public method builds a query string and passes it, together with the entity, list or
 * condition, to an IntegrationAccessor core method. Create, Modify, Erase and ChangeCode share one
 * query from GetWriteActionUri, and BatchUpdate adds the history id to that same pattern.
 * CheckReferred uses its own OldId/OrgHistoryId query. No fields are declared here; everything
 * else comes from the base built from the application passed to the constructor.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public sealed class JPOrgAccessor : IntegrationAccessor
    {
        protected override string Uri
        {
            // Every query string in this class starts with this path, so changing it redirects all
            // office requests.
            get { return "JPOrg"; }
        }

        #region Constructor
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="integratedApplication">このオブジェクトおよび関係するオブジェクトのために基本処理を提供するオブジェクト。</param>
        internal JPOrgAccessor(IJkAutoIntegratedApplication integratedApplication)
            : base(integratedApplication) { }

        #endregion

        #region Operation

        #region FindByCondition
        /// <summary>
        /// 事業所情報リストを取得します。
        /// </summary>
        /// <param name="condition">事業所情報取得条件。</param>
        /// <returns>事業所情報リストを格納したBusinessEntityResult。</returns>
        public BusinessEntityResult<List<BEJPOrg>> FindByCondition(BEJPOrgCondition condition)
        {
            // Only the bare resource path is sent as the address, and the condition object goes to
            // the base core method as the filter.
            return this.FindByConditionCore<List<BEJPOrg>, BEJPOrgCondition>(this.Uri, condition);
        }
        #endregion

        #region BatchUpdate
        /// <summary>
        /// 事業所情報を一度無効化し、連動取込処理呼び出し後に現在日付上で有効な事業所情報リストで更新を行います。
        /// </summary>
        /// <param name="entityList">事業所情報リスト。</param>
        /// <param name="orgHistoryId">事業所情報履歴Id。</param>
        /// <param name="isExclusiveProcess">他プログラムに対しての排他処理を呼び出す場合True。</param>
        public BusinessEntityResult<List<BEJPOrg>> BatchUpdate(List<BEJPOrg> entityList, int orgHistoryId, bool isExclusiveProcess)
        {
            // The whole list is serialized once, before the call, and the result is sent as the
            // body of the BatchUpdate verb.
            var json = IntegrationHelper.SerializeToXml(entityList);

            return this.InvokeVerb<List<BEJPOrg>>("BatchUpdate", this.GetUriWithOrgHistoryId(orgHistoryId, isExclusiveProcess), json);
        }

        private string GetUriWithOrgHistoryId(int orgHistoryId, bool isExclusiveProcess)
        {
            // Example: orgHistoryId 5 and isExclusiveProcess false give
            // "JPOrg?PayIntegrationChain=True&ExclusiveProcess=False&OrgHistoryId=5", because
            // bool.ToString writes "True" or "False" with a capital letter.
            return string.Format("{0}?PayIntegrationChain=True&ExclusiveProcess={1}&OrgHistoryId={2}",
                this.Uri,
                isExclusiveProcess.ToString(),
                orgHistoryId);
        }
        #endregion

        #region CheckReferred
        /// <summary>
        /// 事業所情報が参照された数を取得します。
        /// </summary>
        /// <param name="oldId">事業所情報ID。</param>
        /// <param name="orgHistoryId">事業所情報履歴ID。</param>
        /// <returns>事業所情報の参照に関する情報を格納したBEReferredInfo。</returns>
        public BusinessEntityResult<BEReferredInfo> CheckReferred(int oldId, int orgHistoryId)
        {
            string queryString = this.GetUriCheckReferred(oldId, orgHistoryId);

            return this.CheckReferredCore(queryString);
        }

        /// <summary>
        /// 事業所情報が参照されたことを確認するメソッドのURIを取得します。
        /// </summary>
        private string GetUriCheckReferred(int oldId, int orgHistoryId)
        {
            // Example: oldId 12 and orgHistoryId 5 give "JPOrg?OldId=12&OrgHistoryId=5". Unlike
            // the write queries, this one sends no PayIntegrationChain or ExclusiveProcess
            // parameter.
            return string.Format("{0}?OldId={1}&OrgHistoryId={2}", this.Uri, oldId, orgHistoryId);
        }
        #endregion

        #region Create
        /// <summary>
        /// 事業所情報エンティティを生成します。
        /// </summary>
        /// <param name="entity">事業所情報エンティティ。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessEntityResult。</returns>
        public BusinessEntityResult<BEJPOrg> Create(BEJPOrg entity, bool isExclusiveProcess)
        {
            string queryString = this.GetWriteActionUri(isExclusiveProcess);

            return this.CreateCore<BEJPOrg>(queryString, entity);
        }
        #endregion
        #region Modify
        /// <summary>
        /// 事業所情報エンティティを更新します。
        /// </summary>
        /// <param name="entity">事業所情報エンティティ。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessEntityResult。</returns>
        public BusinessEntityResult<BEJPOrg> Modify(BEJPOrg entity, bool isExclusiveProcess)
        {
            string queryString = this.GetWriteActionUri(isExclusiveProcess);

            return this.ModifyCore<BEJPOrg>(queryString, entity);
        }
        #endregion
        #region Erase
        /// <summary>
        /// 事業所情報エンティティを削除します。
        /// </summary>
        /// <param name="entity">事業所情報エンティティ。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessResult。</returns>
        public BusinessResult Erase(BEJPOrg entity, bool isExclusiveProcess)
        {
            string queryString = this.GetWriteActionUri(isExclusiveProcess);

            return this.EraseCore<BEJPOrg>(queryString, entity);
        }
        #endregion
        #region ChangeCode
        /// <summary>
        /// 事業所情報コードを変更します。
        /// </summary>
        /// <param name="entity">事業所情報エンティティ。</param>
        /// <param name="isExclusiveProcess">排他処理を行う場合にTrue。</param>
        /// <returns>処理結果情報が格納されたBusinessResult。</returns>
        public BusinessEntityResult<BEJPOrg> ChangeCode(BEJPOrg entity, bool isExclusiveProcess)
        {
            string queryString = this.GetWriteActionUri(isExclusiveProcess);

            return this.ChangeCodeCore<BEJPOrg>(queryString, entity);
        }
        #endregion

        private string GetWriteActionUri(bool isExclusiveProcess)
        {
            // Create, Modify, Erase and ChangeCode all use this query, so those four requests
            // differ only in which base core method receives it. For example, true gives
            // "JPOrg?PayIntegrationChain=True&ExclusiveProcess=True".
            return this.Uri + "?PayIntegrationChain=True&ExclusiveProcess=" + isExclusiveProcess.ToString();
        }
        #endregion
    }
}
