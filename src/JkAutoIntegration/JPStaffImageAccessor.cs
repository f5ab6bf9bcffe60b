/*
 * Finds, creates, modifies, erases and compares hashes of staff image records on the Jk side under
 * the base path "JPStaffImage". Each public method builds a query string with one of three private
 * helpers and forwards it to a base-class Core helper or to InvokeVerb. Create, Modify and Erase
 * share GetWriteActionUri, which always marks the call as part of the integration chain. Erase
 * calls IntegratedApplication directly so that it can turn the returned text into a date. The two
 * FindHash overloads both call the "GetImageHash" verb and differ only in who supplies the
 * condition.
 */
using System.Collections.Generic;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration {
    /// <summary>
    /// 給与自動連携 - ワードの社員マスタ記事写真連携クラス
    /// </summary>
    public sealed class JPStaffImageAccessor : IntegrationAccessor {
        /// <summary>
        /// ベースURIを取得
        /// </summary>
        protected override string Uri {
            get { return "JPStaffImage"; }
        }

        /// <summary>
        /// インスタンスを初期化
        /// </summary>
        /// <param name="integratedApplication">連携アプリケーション情報</param>
        public JPStaffImageAccessor(IJkAutoIntegratedApplication integratedApplication)
            : base(integratedApplication) { }

        /// <summary>
        /// BE給与Staff記事写真を検索する
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="jpStaffId">JPStaffマスタID</param>
        /// <param name="builtinType">ブルトイン区分</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<List<BEJPStaffImage>> Find(int id, int jpStaffId, short builtinType) {
            // All three keys are always sent, even when a caller means to filter on only one of
            // them.
            var uri = this.GetUriFind(id, jpStaffId, builtinType);
            return this.FindCore<List<BEJPStaffImage>>(uri);
        }

        /// <summary>
        /// 指定した値に応じたURIを取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="staffId">JPStaffマスタID</param>
        /// <param name="builtinType">ブルトイン区分</param>
        /// <returns>指定した値に応じたURI</returns>
        private string GetUriFind(int id, int staffId, short builtinType) {
            // Example: id 0, staff 12 and builtin type 1 give
            // "JPStaffImage?Id=0&StaffId=12&BuiltinType=1".
            return string.Format("{0}?Id={1}&StaffId={2}&BuiltinType={3}", this.Uri, id, staffId, builtinType);
        }

        /// <summary>
        /// 指定された値に応じたワードとの連携処理用のURIを取得します。
        /// </summary>
        /// <param name="isExclusiveProcess">排他処理フラグ</param>
        /// <returns>指定された値に応じたワードとの連携処理用のURI</returns>
        private string GetWriteActionUri(bool isExclusiveProcess) {
            // Same shape as the URI in BasicInfoAccessor without the code length, for example
            // "JPStaffImage?PayIntegrationChain=True&ExclusiveProcess=False".
            return this.Uri + "?PayIntegrationChain=True&ExclusiveProcess=" + isExclusiveProcess.ToString();
        }

        /// <summary>
        /// BE給与Staff記事写真を作成する
        /// </summary>
        /// <param name="entity">BE給与Staff記事写真</param>
        /// <param name="isExclusiveProcess">排他処理フラグ</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<BEJPStaffImage> Create(BEJPStaffImage entity, bool isExclusiveProcess) {
            var uri = this.GetWriteActionUri(isExclusiveProcess);
            return this.CreateCore<BEJPStaffImage>(uri, entity);
        }

        /// <summary>
        /// BE給与Staff記事写真を変更する
        /// </summary>
        /// <param name="entity">BE給与Staff記事写真</param>
        /// <param name="isExclusiveProcess">排他処理フラグ</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<BEJPStaffImage> Modify(BEJPStaffImage entity, bool isExclusiveProcess) {
            var uri = this.GetWriteActionUri(isExclusiveProcess);
            return this.ModifyCore<BEJPStaffImage>(uri, entity);
        }

        /// <summary>
        /// BE給与Staff記事写真を削除する
        /// </summary>
        /// <param name="entity">BE給与Staff記事写真</param>
        /// <param name="isExclusiveProcess">排他処理フラグ</param>
        /// <returns>業務処理結果</returns>
        public BusinessDateTimeResult Erase(BEJPStaffImage entity, bool isExclusiveProcess) {
            var uri = this.GetWriteActionUri(isExclusiveProcess);
            var entityXml = IntegrationHelper.SerializeToXml(entity);

            // Goes straight to the integrated application instead of an EraseCore helper, because
            // this result carries a date value rather than a plain status.
            var integratedResult = this.IntegratedApplication.Erase(uri, entityXml);
            // Only the error code and message are copied; Status is then read from this new result
            // rather than from integratedResult.
            var result = new BusinessDateTimeResult() { ErrorCode = integratedResult.ErrorCode, ErrorMessage = integratedResult.ErrorMessage };
            if (result.Status == BusinessStatus.Success) {
                // Parsing is attempted only on success; DateTime.Parse throws if the returned text
                // is not a date it can read.
                result.BusinessValue = System.DateTime.Parse(integratedResult.BusinessValue);
            }
            return result;
        }

        /// <summary>
        /// 給与側に登録しているワードの記事写真のハッシュ値と、
        /// ワード側に現在登録されている記事写真のハッシュ値の情報を取得します。
        /// </summary>
        /// <param name="builtinTypeFlags">BE給与マスタ記事写真ブルトイン区分フラグ</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<List<BEJPStaffImage>> FindHash(BuiltinTypeFlags builtinTypeFlags) {
            // The condition is sent with its default values; the flags that select the images
            // travel in the URI built from the parameter.
            var condition = new BEJPStaffImageHashCondition();
            var uri = this.GetUriFindHash(builtinTypeFlags);
            var entityXml = IntegrationHelper.SerializeToXml(condition);
            return this.InvokeVerb<List<BEJPStaffImage>>("GetImageHash", uri, entityXml);
        }

        /// <summary>
        /// 指定した値に応じたURIを取得します。
        /// </summary>
        /// <param name="builtinTypeFlags">BE給与マスタ記事写真ブルトイン区分フラグ</param>
        /// <returns>指定した値に応じたURI</returns>
        private string GetUriFindHash(BuiltinTypeFlags builtinTypeFlags) {
            // The flags are cast to short, so the query carries the numeric value: a combined
            // value of 3 is sent as "BuiltinTypeFlags=3", not as member names.
            return string.Format("{0}?BuiltinTypeFlags={1}", this.Uri, (short)builtinTypeFlags);
        }

        /// <summary>
        /// 給与側に登録しているワードの記事写真のハッシュ値と、
        /// ワード側に現在登録されている記事写真のハッシュ値の情報を取得します。
        /// </summary>
        /// <param name="condition">給与Staff記事写真取得条件 BEクラス</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<List<BEJPStaffImage>> FindHash(BEJPStaffImageHashCondition condition) {
            // The flags are taken from the condition, so they appear both in the URI and inside
            // the serialized XML body.
            var uri = this.GetUriFindHash(condition.BuiltinTypeFlags);
            var entityXml = IntegrationHelper.SerializeToXml(condition);
            return this.InvokeVerb<List<BEJPStaffImage>>("GetImageHash", uri, entityXml);
        }
    }
}
