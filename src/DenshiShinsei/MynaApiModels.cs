/*
 * Classes that Newtonsoft.Json fills from the API's JSON responses, with each property mapped to a
 * snake_case key by JsonProperty. MynaApiContent<T> is the common envelope: it holds title and
 * detail, metadata, three error lists, and the payload in one of three places, namely a single
 * result, a results list, or a results list nested under _embedded. The caller picks T to suit the
 * endpoint, for example MynaLoginResult or MynaApiApplicationSetResult. The remaining classes are
 * those payload types and the nested pieces they share. Keys missing from the JSON leave reference
 * properties null and value properties at their default.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    #region 共通
    /// <summary>JSON返却クラス</summary>
    class MynaApiContent<T>
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("detail")]
        public string Detail { get; set; }

        [JsonProperty("metadata")]
        public MynaApiMetadata Metadata { get; set; }

        /// <summary>
        /// Three separate error lists come from three JSON keys, so a caller that checks for errors
        /// has to inspect each list. A list whose key is absent stays null rather than empty.
        /// </summary>
        [JsonProperty("errors")]
        public List<MynaApiError> Errors { get; set; }

        [JsonProperty("unity_input_errors")]
        public List<MynaApiError> UnityInputErrors { get; set; }

        [JsonProperty("unity_attachment_errors")]
        public List<MynaApiError> UnityAttachmentErrors { get; set; }

        /// <summary>
        /// Holds a single object, as in {"result":{...}}. When the payload is a list it lands in
        /// Results or Embedded.Results instead, and Result stays at default(T).
        /// </summary>
        [JsonProperty("result")]
        public T Result { get; set; }

        /// <summary>
        /// Covers the {"_embedded":{"results":[...]}} shape, whose items end up in
        /// Embedded.Results. A plain {"results":[...]} fills the Results property below instead.
        /// </summary>
        [JsonProperty("_embedded")]
        public MynaApiResults<T> Embedded { get; set; }

        [JsonProperty("results")]
        public List<T> Results { get; set; }
    }

    /// <summary>エラー情報</summary>
    class MynaApiMetadata
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("detail")]
        public string Detail { get; set; }

        /// <summary>
        /// The metadata object can carry its own access_key, separate from the one in a login
        /// result.
        /// </summary>
        [JsonProperty("access_key")]
        public string AccessKey { get; set; }
    }

    /// <summary>エラー情報</summary>
    class MynaApiError
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
    #endregion

    #region 認証
    /// <summary>提供者自身・利用者の認証結果情報</summary>
    class MynaLoginResult
    {
        /// <summary>
        /// The access key returned by authentication. MynaHttpAccessor later sends it as the
        /// X-Access-Key header or as a form field, depending on the call.
        /// </summary>
        [JsonProperty("access_key")]
        public string AccessKey { get; set; }

        // 利用者認証
        [JsonProperty("account_id")]
        public string AccountId { get; set; }
    }
    #endregion

    #region API
    /// <summary>マイナンバー制度対応形式申請 結果情報</summary>
    class MynaApplyResult
    {
        /// <summary>
        /// This temporary number is what GetReferenceNumberAsync takes to look up the final
        /// reference number.
        /// </summary>
        [JsonProperty("temporary_reference_number")]
        public string TempRefNumber { get; set; }
    }

    /// <summary>申請参照番号取得API 結果情報</summary>
    class MynaGetReferenceNumberResult
    {
        [JsonProperty("reference_number")]
        public string RefNumber { get; set; }

        [JsonProperty("finished")]
        public bool Finished { get; set; }                // falseの場合は、処理未完了（引き続き申請参照番号の取得を待機する必要あり）
    }
    #endregion

    #region 送信状況取得API
    /// <summary>申請一括情報結果</summary>
    class MynaApiApplicationSetResult
    {
        /// <summary>
        /// DateTime is not nullable, so a JSON null here makes Json.NET throw, while a missing key
        /// leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("transmit_datetime")]
        public DateTime TransmitDatetime { get; set; }    // 電文送信日時

        [JsonProperty("reference_number")]
        public string ReferenceNumber { get; set; }       // 参照番号

        [JsonProperty("remarks")]
        public string Remarks { get; set; }               // 特記事項

        /// <summary>
        /// The status arrives as a list of objects, each carrying only a name.
        /// </summary>
        [JsonProperty("status")]
        public List<MynaApiStatus> Status { get; set; }   // ステータス情報

        /// <summary>
        /// This _embedded maps to a messages wrapper, not the envelope's results wrapper; each
        /// class binds the same key to its own type.
        /// </summary>
        [JsonProperty("_embedded")]
        public MynaApiMessages Embedded { get; set; }     // メッセージ通知情報
    }
    #endregion

    #region 申請受付状況取得API
    /// <summary>手続き情報の結果</summary>
    class MynaApiApplicationResult
    {
        /// <summary>
        /// The procedures sit one level down, under _embedded.procedures, and each may carry its
        /// own messages.
        /// </summary>
        [JsonProperty("_embedded")]
        public MynaApiProcedures Embedded { get; set; }   // 処理手続き情報
    }
    #endregion

    #region 申請メッセージ通知取得API
    /// <summary>メッセージ詳細の結果</summary>
    class MynaApiMessageApplicationResult
    {
        [JsonProperty("message_content")]
        public string MessageContent { get; set; }        // メッセージ本文

        [JsonProperty("reference_number")]
        public string ReferenceNumber { get; set; }       // 参照番号

        [JsonProperty("document_id")]
        public string DocumentId { get; set; }            // 公文書関連ID

        /// <summary>
        /// Each entry carries only a file name; this response includes no file contents.
        /// </summary>
        [JsonProperty("files")]
        public List<MynaApiFiles> Files { get; set; }     // 申請に添付されているファイル情報

        [JsonProperty("contact")]
        public MynaApiContact Contact { get; set; }       // 行政庁担当者情報

        /// <summary>
        /// The JSON key is singular, but it binds to a list, so one response can hold several
        /// payment records.
        /// </summary>
        [JsonProperty("payment_info")]
        public List<MynaApiPaymentInfo> PaymentInfoList { get; set; }     // 領収書等情報
    }
    #endregion

    #region 申請公文書取得API
    /// <summary>公文書の結果</summary>
    class MynaApiDocumentApplicationResult
    {
        [JsonProperty("file_name")]
        public string FileName { get; set; }              // 公文書のファイル名

        /// <summary>
        /// This is a string, so a caller needing the file bytes must decode it, for example with
        /// Convert.FromBase64String.
        /// </summary>
        [JsonProperty("file_content")]
        public string FileContent { get; set; }           // Base64でエンコードされた公文書ファイル
    }
    #endregion

    #region 共通部品
    /// <summary>
    /// Wrapper that gives MynaApiContent&lt;T&gt;.Embedded its "results" list.
    /// </summary>
    class MynaApiResults<T>
    {
        [JsonProperty("results")]
        public List<T> Results { get; set; }
    }
    /// <summary>
    /// Shared by MynaApiApplicationSetResult and MynaApiProcedure for their "_embedded" messages.
    /// </summary>
    class MynaApiMessages
    {
        [JsonProperty("messages")]
        public List<MynaApiMessage> Messages { get; set; }
    }
    class MynaApiProcedures
    {
        [JsonProperty("procedures")]
        public List<MynaApiProcedure> Procedures { get; set; }
    }
    class MynaApiStatus
    {
        [JsonProperty("status_name")]
        public string Name { get; set; }                  // ステータス名("申請受付"など)
    }
    class MynaApiProcedure
    {
        [JsonProperty("submission_name")]
        public string SubmissionName { get; set; }        // 提出先名

        [JsonProperty("procedure_name")]
        public string ProcedureName { get; set; }         // 手続き名

        [JsonProperty("agency_number")]
        public string AgencyNumber { get; set; }          // 賦課先番号

        /// <summary>
        /// Held as a string, so codes are compared as text rather than as numbers.
        /// </summary>
        [JsonProperty("status_code")]
        public string StatusCode { get; set; }            // ステータスコード

        [JsonProperty("status_name")]
        public string StatusName { get; set; }            // ステータス名(未申請・申請受付など)

        [JsonProperty("_embedded")]
        public MynaApiMessages Embedded { get; set; }     // メッセージ通知情報
    }
    class MynaApiMessage
    {
        [JsonProperty("message_id")]
        public string MessageId { get; set; }             // メッセージID

        /// <summary>
        /// JSON true means unread; a missing key reads as false, which looks the same as already
        /// read.
        /// </summary>
        [JsonProperty("new_arrivals")]
        public bool NewArrivals { get; set; }             // 未読判定（trueの場合、未読）

        [JsonProperty("datetime")]
        public DateTime Datetime { get; set; }            // メッセージの通知日時

        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// This ID can be passed to GetOfficialDocumentAsync to fetch the matching document.
        /// </summary>
        [JsonProperty("document_id")]
        public string DocumentId { get; set; }            // 公文書関連ID
    }
    class MynaApiFiles
    {
        [JsonProperty("file_name")]
        public string FileName { get; set; }              // 添付ファイルのファイル名
    }
    class MynaApiContact
    {
        [JsonProperty("contact_name")]
        public string Name { get; set; }                  // 担当者氏名

        [JsonProperty("contact_target")]
        public string Target { get; set; }                // 連絡先
    }
    class MynaApiPaymentInfo
    {
        [JsonProperty("issue_datetime")]
        public DateTime IssueDatetime { get; set; }       // 発行日時

        [JsonProperty("receive_agency_number")]
        public string ReceiveAgencyNumber { get; set; }   // 徴収機関番号

        [JsonProperty("payment_number")]
        public string PaymentNumber { get; set; }         // 納付書番号

        [JsonProperty("authorization_number")]
        public string AuthorizationNumber { get; set; }   // 税権認証番号

        /// <summary>
        /// Decimal keeps the amount exact, where a double could introduce rounding.
        /// </summary>
        [JsonProperty("payment_amount")]
        public decimal PaymentAmount { get; set; }        // 支払金額

        /// <summary>
        /// Like the other DateTime fields, a JSON null here throws rather than leaving the property
        /// empty.
        /// </summary>
        [JsonProperty("valid_period_ymd")]
        public DateTime ValidPeriodYmd { get; set; }      // 有効期限
    }
    #endregion
}
