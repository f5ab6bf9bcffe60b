using Newtonsoft.Json;
using TORMETO.BaseFramework;
using System;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// e-Govの一括申請応答基底クラス
    /// </summary>
    internal class EGovShinseiResultBase
    {
        /// <summary>
        /// 直接原因
        /// </summary>
        [JsonProperty( "detail" )]
        public string Detail { get; set; }
    }

    /// <summary>
    /// e-Govの一括申請応答クラス
    /// </summary>
    internal class EGovBulkApplyResult : EGovShinseiResultBase
    {
        /// <summary>
        /// 一括申請の結果
        /// </summary>
        [JsonProperty( "results" )]
        public EGovBulkApplyResultData BulkApplyResults { get; set; }

        /// <summary>
        /// 一括申請のファイル単位のエラー情報
        /// </summary>
        [JsonProperty( "error" )]
        public List<EGovBulkApplyError> BulkApplyErrorList { get; set; }
    }

    /// <summary>
    /// e-Govの一括申請の結果データクラス
    /// </summary>
    internal class EGovBulkApplyResultData
    {
        /// <summary>
        /// 送信番号
        /// </summary>
        [JsonProperty( "send_number" )]
        public string SendNumber { get; set; }

        /// <summary>
        /// 送信日時
        /// </summary>
        [JsonProperty( "send_date" )]
        public string SendDate { get; set; }

        /// <summary>
        /// 送信日時
        /// </summary>
        public DateTime SendDateTime
        {
            // Computed on every read from SendDate rather than stored.
            get
            {
                // A null or empty SendDate gives DateTime.MinValue. Any text not exactly
                // "yyyy-MM-dd HH:mm:ss" throws FormatException on each read.
                return EGovTool.GetDateTimeFromJsonString( this.SendDate, EGovTool.DateTimeFormat );
            }
        }
    }

    /// <summary>
    /// e-Govの一括申請エラー結果クラス
    /// </summary>
    internal class EGovBulkApplyError
    {
        /// <summary>
        /// フォルダ名
        /// </summary>
        [JsonProperty( "errorFolder" )]
        public string FolderName { get; set; }

        /// <summary>
        /// ファイル名
        /// </summary>
        [JsonProperty( "errorFile" )]
        public string FileName { get; set; }

        /// <summary>
        /// エラー詳細
        /// </summary>
        [JsonProperty( "content" )]
        public string Content { get; set; }
    }
}
