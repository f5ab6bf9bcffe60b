using Newtonsoft.Json;
using TORMETO.BaseFramework;
using System;
using System.IO.Compression;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 一括申請用のJsonクラス
    /// </summary>
    internal class EGovBulkApply
    {
        /// <summary>
        /// 申請ファイル
        /// </summary>
        [JsonProperty( "send_file" )]
        public EGovBulkApplyData SendFile { get; }

        /// <summary>
        /// 引数を初期値とした一括申請用のJsonクラスを初期化します。
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="fileData">申請内容</param>
        public EGovBulkApply( string fileName, byte[] fileData )
        {
            // SendFile is get-only, so it is set only here. The bytes are Base64-encoded, so 3
            // bytes become 4 characters. A null fileData throws ArgumentNullException.
            this.SendFile = new EGovBulkApplyData()
            {
                FileName = fileName,
                FileData = Convert.ToBase64String( fileData )
            };
        }
    }

    /// <summary>
    /// 一括申請用データのJsonクラス
    /// </summary>
    internal class EGovBulkApplyData
    {
        /// <summary>
        /// ファイル名
        /// </summary>
        [JsonProperty( "file_name" )]
        public string FileName { get; set; }

        /// <summary>
        /// 申請内容 
        /// </summary>
        [JsonProperty( "file_data" )]
        public string FileData { get; set; }
    }
}
