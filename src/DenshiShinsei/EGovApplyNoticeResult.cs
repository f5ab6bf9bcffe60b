using Newtonsoft.Json;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// e-Govの通知書情報応答クラス
    /// </summary>
    internal class EGovNoticeResults
    {
        /// <summary>
        /// 通知書取得申請結果
        /// </summary>
        [JsonProperty( "notice" )]
        public EGovNoticeData Notice { get; set; }
    }

    /// <summary>
    /// e-Govの通知書応答クラス
    /// </summary>
    internal class EGovNoticeData
    {
        /// <summary>
        /// 添付書類一覧
        /// </summary>
        [JsonProperty( "attached_file_list" )]
        public List<EGovNoticeAttachedFile> AttachedFileList { get; set; }
    }

    /// <summary>
    /// e-Govの通知書添付ファイル応答クラス
    /// </summary>
    internal class EGovNoticeAttachedFile
    {
        /// <summary>
        /// ファイル名
        /// </summary>
        [JsonProperty( "file_name" )]
        public string FileName { get; set; }

        /// <summary>
        /// ファイルデータ
        /// </summary>
        [JsonProperty( "file_data" )]
        public string FileData { get; set; }
    }
}
