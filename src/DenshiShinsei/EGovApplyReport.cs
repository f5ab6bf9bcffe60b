using Newtonsoft.Json;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// e-Govのエラー内容照会結果情報クラス
    /// </summary>
    internal class EGovApplyReportResults
    {
        /// <summary>
        /// エラー情報
        /// </summary>
        [JsonProperty( "error_report_info" )]
        public List<EGovApplyErrorReportInfo> ErrorReportInfoList { get; set; }
    }

    /// <summary>
    /// e-Govのエラー情報クラス
    /// </summary>
    internal class EGovApplyErrorReportInfo
    {
        /// <summary>
        /// 受付日時
        /// </summary>
        [JsonProperty( "send_date" )]
        public string SendDate { get; set; }

        /// <summary>
        /// 送信番号
        /// </summary>
        [JsonProperty( "send_number" )]
        public string SendNumber { get; set; }

        /// <summary>
        /// エラー情報
        /// </summary>
        [JsonProperty( "result" )]
        public List<EGovApplyErrorReportInfoResult> EGovApplyErrorReportInfoResultList { get; set; }
    }

    /// <summary>
    /// e-Govのエラー情報結果クラス
    /// </summary>
    internal class EGovApplyErrorReportInfoResult
    {
        /// <summary>
        /// 申請ID
        /// </summary>
        [JsonProperty( "arrive_id" )]
        public string ArriveID { get; set; }

        /// <summary>
        /// 手続き名
        /// </summary>
        [JsonProperty( "proc_name" )]
        public string ProcName { get; set; }

        /// <summary>
        /// エラー詳細情報リスト
        /// </summary>
        [JsonProperty( "report_list" )]
        public List<EGovApplyErrorReportInfoResultReport> EGovApplyErrorReportInfoResultReportList { get; set; }
    }

    /// <summary>
    /// e-Govのエラー詳細情報クラス
    /// </summary>
    internal class EGovApplyErrorReportInfoResultReport
    {
        /// <summary>
        /// エラー内容通知
        /// </summary>
        [JsonProperty( "form_name" )]
        public string FormName { get; set; }

        /// <summary>
        /// 添付書類名
        /// </summary>
        [JsonProperty( "attached_file_name" )]
        public string AttachedFileName { get; set; }

        /// <summary>
        /// ファイル名（手続きの場合は「申請」）
        /// </summary>
        [JsonProperty( "file_name" )]
        public string FileName { get; set; }

        /// <summary>
        /// 項目名
        /// </summary>
        [JsonProperty( "item" )]
        public string Item { get; set; }

        /// <summary>
        /// エラー内容
        /// </summary>
        [JsonProperty( "content" )]
        public string Content { get; set; }

        /// <summary>
        /// 直接原因
        /// </summary>
        [JsonProperty( "detail" )]
        public string Detail { get; set; }
    }
}
