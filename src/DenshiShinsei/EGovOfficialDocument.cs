using Newtonsoft.Json;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 公印付き書類の応答クラス
    /// </summary>
    internal class EGovOfficialDocumentResults
    {
        /// <summary>
        /// 公印付き書類取得結果
        /// </summary>
        [JsonProperty( "file_data" )]
        public string FileData { get; set; }
    }

    /// <summary>
    /// 公印付き書類取得のリクエストクラス
    /// </summary>
    internal class EGovOfficialDocument
    {
        /// <summary>
        /// 申請ID
        /// </summary>
        [JsonProperty( "arrive_id" )]
        public string ArriveId { get; }

        /// <summary>
        /// 連携通知書番号
        /// </summary>
        [JsonProperty( "notice_sub_id" )]
        public int NoticeSubId { get; }

        /// <summary>
        /// 引数を初期値とした公印付き書類取得のリクエストクラスを初期化します。
        /// </summary>
        /// <param name="arriveId">申請ID</param>
        /// <param name="noticeSubId">連携通知書番号</param>
        public EGovOfficialDocument( string arriveId, int noticeSubId )
        {
            // Both properties are get-only and set only here. Neither is validated, so a null
            // arriveId is serialized as null under "arrive_id".
            this.ArriveId = arriveId;
            this.NoticeSubId = noticeSubId;
        }
    }

    /// <summary>
    /// 電子公印の取得完了の応答クラス
    /// </summary>
    internal class EGovCompleteOfficialDocumentResults
    {
        /// <summary>
        /// 電子公印の取得完了設定処理結果
        /// </summary>
        [JsonProperty( "download_date" )]
        public string DownloadDate { get; set; }
    }
}
