using System;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// Read-only view of one EGovApplyNotice, with its issue date already parsed to DateTime.
    /// </summary>
    public class BEEGovApplyNoticeItem
    {
        public int NoticeSubId { get; }

        public string NoticeTitle { get; }

        public DateTime IssueDate { get; }

        public string IssuerOrganization { get; }

        public string NoticeSentence { get; }

        /// <summary>
        /// EGOV通知配列クラス
        /// </summary>
        internal BEEGovApplyNoticeItem(EGovApplyNotice notice)
        {
            this.NoticeSubId = notice.NoticeSubId;
            this.NoticeTitle = notice.NoticeTitle;
            // Parsed with the default "yyyy-MM-dd HH:mm:ss" format. A null or empty value becomes
            // DateTime.MinValue, and any other shape throws FormatException from this constructor.
            this.IssueDate = EGovTool.GetDateTimeFromJsonString(notice.IssueDate);
            this.IssuerOrganization = notice.IssuerOrganization;
            this.NoticeSentence = notice.NoticeSentence;
        }
    }

    public class BEEGovApplyOfficialItem
    {
        public int NoticeSubId { get; }

        public string DocTitle { get; }

        public DateTime AllowedDate { get; }

        public TORMETO.BaseFramework.IntDate DocDownloadExpiredDate { get; }

        public DateTime DocDownloadDate { get; private set; }

        /// <summary>
        /// EGOV公印クラス
        /// </summary>
        internal BEEGovApplyOfficialItem(EGovApplyOfficial official)
        {
            this.NoticeSubId = official.NoticeSubId;
            this.DocTitle = official.DocTitle;
            this.AllowedDate = EGovTool.GetDateTimeFromJsonString(official.AllowedDate);
            // Unlike the other dates, this one is date-only ("yyyy-MM-dd") before the cast to
            // IntDate. An empty value reaches the cast as DateTime.MinValue.
            this.DocDownloadExpiredDate = (TORMETO.BaseFramework.IntDate)EGovTool.GetDateTimeFromJsonString(official.DocDownloadExpiredDate, EGovTool.DateFormat);
            this.DocDownloadDate = EGovTool.GetDateTimeFromJsonString(official.DocDownloadDate);
        }

        /// <summary>
        /// 公印圧縮ファイル名
        /// </summary>
        public string FileName => this.DocTitle + ".zip";

        /// <summary>
        /// 公印の取得完了確認時に呼ばれて状態を更新するメソッド
        /// </summary>
        /// <param name="completeOfficialDocumentResults">取得完了確認時のレスポンス</param>
        internal void Update(EGovCompleteOfficialDocumentResults completeOfficialDocumentResults)
        {
            // A null response or an empty DownloadDate keeps the previous DocDownloadDate. Only a
            // non-empty value overwrites it.
            if (string.IsNullOrEmpty(completeOfficialDocumentResults?.DownloadDate)) return;
            this.DocDownloadDate = EGovTool.GetDateTimeFromJsonString(completeOfficialDocumentResults.DownloadDate);
        }
    }

    public class BEEGovApplyErrorReport
    {
        /// <summary>
        /// エラー内容通知
        /// </summary>
        public string FormName { get; }

        /// <summary>
        /// 添付書類名
        /// </summary>
        public string AttachedFileName { get; }

        /// <summary>
        /// ファイル名（手続きの場合は「申請」）
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// 項目名
        /// </summary>
        public string Item { get; }
        /// <summary>
        /// エラー内容
        /// </summary>
        public string Content { get; }

        /// <summary>
        /// 直接原因
        /// </summary>
        public string Detail { get; }

        /// <summary>
        /// Copies the six report fields unchanged, with no parsing or null checks.
        /// </summary>
        internal BEEGovApplyErrorReport(EGovApplyErrorReportInfoResultReport report)
        {
            this.Content = report.Content;
            this.Detail = report.Detail;
            this.FileName = report.FileName;
            this.FormName = report.FormName;
            this.Item = report.Item;
            this.AttachedFileName = report.AttachedFileName;
        }
    }
}
