using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    #region 照会の条件

    /// <summary>
    /// マイナポータルに送信した申請の一覧を取得する条件です。
    /// </summary>
    public class BEMynaApplyCondition
    {
        /// <summary>
        /// 送信日From（空なら指定なし）
        /// </summary>
        public IntDate SendDateFrom { get; set; }

        /// <summary>
        /// 送信日To（空なら指定なし）
        /// </summary>
        public IntDate SendDateTo { get; set; }

        /// <summary>
        /// 特記事項（空なら指定なし）
        /// </summary>
        public string Remarks { get; set; }
    }

    #endregion

    #region 照会の結果

    /// <summary>
    /// マイナポータルに送信した申請（申請一括情報）です。
    /// </summary>
    public class BEMynaApply
    {
        /// <summary>
        /// 参照番号
        /// </summary>
        public string ReferenceNumber { get; set; }

        /// <summary>
        /// 電文送信日時
        /// </summary>
        public DateTime TransmitDatetime { get; set; }

        /// <summary>
        /// 特記事項
        /// </summary>
        public string Remarks { get; set; }

        /// <summary>
        /// ステータス名の一覧
        /// </summary>
        public List<string> StatusList { get; set; } = new List<string>();

        /// <summary>
        /// メッセージの件数
        /// </summary>
        public int MessageCount { get; set; }
    }

    /// <summary>
    /// 申請の処理手続です。
    /// </summary>
    public class BEMynaProcedure
    {
        /// <summary>
        /// 提出先名
        /// </summary>
        public string SubmissionName { get; set; }

        /// <summary>
        /// 手続名
        /// </summary>
        public string ProcedureName { get; set; }

        /// <summary>
        /// 賦課先番号
        /// </summary>
        public string AgencyNumber { get; set; }

        /// <summary>
        /// ステータス名
        /// </summary>
        public string StatusName { get; set; }

        /// <summary>
        /// メッセージ通知の一覧
        /// </summary>
        public List<BEMynaProcedureMessage> MessageList { get; set; } = new List<BEMynaProcedureMessage>();
    }

    /// <summary>
    /// 処理手続のメッセージ通知です。
    /// </summary>
    public class BEMynaProcedureMessage
    {
        /// <summary>
        /// メッセージID
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// 未読か
        /// </summary>
        public bool NewArrival { get; set; }

        /// <summary>
        /// 通知日時
        /// </summary>
        public DateTime ReceiveDatetime { get; set; }

        /// <summary>
        /// タイトル
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 公文書関連ID
        /// </summary>
        public string DocumentId { get; set; }
    }

    /// <summary>
    /// メッセージの詳細です。
    /// </summary>
    public class BEMynaMessage
    {
        /// <summary>
        /// メッセージ本文
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 公文書関連ID
        /// </summary>
        public string DocumentId { get; set; }
    }

    /// <summary>
    /// 公文書です。
    /// </summary>
    public class BEMynaOfficialDocument
    {
        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// ファイルの中身
        /// </summary>
        public byte[] FileData { get; set; }
    }

    #endregion
}
