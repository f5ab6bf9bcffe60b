using Newtonsoft.Json;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// e-Govの申請状況照会応答クラス
    /// </summary>
    internal class EGovApplyResult<T> : EGovShinseiResultBase where T : class
    {
        /// <summary>
        /// 申請状況照会情報の件数情報
        /// </summary>
        [JsonProperty( "resultset" )]
        public EGovApplyListResultSet ResultSet { get; set; }

        /// <summary>
        /// 申請状況照会情報
        /// </summary>
        [JsonProperty( "results" )]
        public T Results { get; set; }
    }

    /// <summary>
    /// e-Govの申請状況照会件数クラス
    /// </summary>
    internal class EGovApplyListResultSet
    {
        /// <summary>
        /// 対象の申請数
        /// </summary>
        [JsonProperty( "all_count" )]
        public int AllCount { get; set; }
    }

    /// <summary>
    /// Holds the "apply_list" array. Newtonsoft leaves ApplyList null when the key is absent, so
    /// callers cannot assume an empty list.
    /// </summary>
    internal class EGovApplyListResults
    {
        [JsonProperty( "apply_list" )]
        public List<EGovApplyData> ApplyList { get; set; }
    }

    /// <summary>
    /// One application entry. SendDate stays a raw string. Missing count keys leave 0, and missing
    /// list keys leave NoticeList or OfficialList null.
    /// </summary>
    internal class EGovApplyData
    {
        /// <summary>
        /// 手続き名
        /// </summary>
        [JsonProperty( "proc_name" )]
        public string ProcName { get; set; }

        /// <summary>
        /// 受付日時
        /// </summary>
        [JsonProperty( "send_date" )]
        public string SendDate { get; set; }

        /// <summary>
        /// ステータス
        /// </summary>
        [JsonProperty( "status" )]
        public string Status { get; set; }

        /// <summary>
        /// 通知書数
        /// </summary>
        [JsonProperty( "notice_count" )]
        public int NoticeCount { get; set; }

        /// <summary>
        /// 添付書類数
        /// </summary>
        [JsonProperty( "doc_count" )]
        public int DocCount { get; set; }

        /// <summary>
        /// 支払い要求数
        /// </summary>
        [JsonProperty( "apply_pay_count" )]
        public int ApplyPayCount { get; set; }

        /// <summary>
        /// 法人名
        /// </summary>
        [JsonProperty( "corporation_name" )]
        public string CorporationName { get; set; }

        /// <summary>
        /// 申請者名
        /// </summary>
        [JsonProperty( "applicant_name" )]
        public string ApplicantName { get; set; }

        /// <summary>
        /// 申請先名
        /// </summary>
        [JsonProperty( "submission_destination" )]
        public string SubmissionDestination { get; set; }

        /// <summary>
        /// 送信番号
        /// </summary>
        [JsonProperty( "send_number" )]
        public string SendNumber { get; set; }

        /// <summary>
        /// 申請ID
        /// </summary>
        [JsonProperty( "arrive_id" )]
        public string ArriveID { get; set; }

        /// <summary>
        /// 支払状況
        /// </summary>
        [JsonProperty( "pay_status" )]
        public string PayStatus { get; set; }

        /// <summary>
        /// 通知書一覧
        /// </summary>
        [JsonProperty( "notice_list" )]
        public List<EGovApplyNotice> NoticeList { get; set; }

        /// <summary>
        /// 公印付き書類一覧
        /// </summary>
        [JsonProperty( "official_list" )]
        public List<EGovApplyOfficial> OfficialList { get; set; }
    }

    /// <summary>
    /// IssueDate is kept as text and parsed later by BEEGovApplyNoticeItem in "yyyy-MM-dd HH:mm:ss"
    /// form. A value in another shape makes that constructor throw.
    /// </summary>
    internal class EGovApplyNotice
    {
        /// <summary>
        /// 連携通知書番号
        /// </summary>
        [JsonProperty( "notice_sub_id" )]
        public int NoticeSubId { get; set; }

        /// <summary>
        /// 通知書種別
        /// </summary>
        [JsonProperty( "notice_title" )]
        public string NoticeTitle { get; set; }

        /// <summary>
        /// 受取日時
        /// </summary>
        [JsonProperty( "issue_date" )]
        public string IssueDate { get; set; }

        /// <summary>
        /// 発行元組織
        /// </summary>
        [JsonProperty( "issuer_organization" )]
        public string IssuerOrganization { get; set; }

        /// <summary>
        /// 補足メッセージ
        /// </summary>
        [JsonProperty( "notice_sentence" )]
        public string NoticeSentence { get; set; }
    }

    /// <summary>
    /// BEEGovApplyOfficialItem parses AllowedDate and DocDownloadDate as date-time but
    /// DocDownloadExpiredDate as date-only. NoticeSubId together with the application's ArriveID
    /// forms an EGovOfficialDocument request.
    /// </summary>
    internal class EGovApplyOfficial
    {
        /// <summary>
        /// 連携通知書番号
        /// </summary>
        [JsonProperty( "notice_sub_id" )]
        public int NoticeSubId { get; set; }

        /// <summary>
        /// 添付書類名
        /// </summary>
        [JsonProperty( "doc_title" )]
        public string DocTitle { get; set; }

        /// <summary>
        /// 公開時刻
        /// </summary>
        [JsonProperty( "allowed_date" )]
        public string AllowedDate { get; set; }

        /// <summary>
        /// 取得可能期日
        /// </summary>
        [JsonProperty( "doc_download_expired_date" )]
        public string DocDownloadExpiredDate { get; set; }

        /// <summary>
        /// データ取得時刻
        /// </summary>
        [JsonProperty( "doc_download_date" )]
        public string DocDownloadDate { get; set; }
    }
}
