/*
 * Copies a single comment response into a BEEGovCommentBody: the arrival ID, the notice sub-ID,
 * and the attached file, whose base64 text is decoded to bytes.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    using TORMETO.Pay.ClTools.DenshiShinsei;
    using System;
    using System.Text;

    /// <summary>
    /// アプリデータ。
    /// クラス化しようかと思いましたが、メソッドを呼び出す側の
    /// 記述量の増減が大体同じだったので見送りました。
    /// </summary>
    internal class EGovCommentXmlDocument : EGovXmlDocument
    {
        /// <summary>
        /// レスポンスドキュメントからアプリデータ領域のクラス作成
        /// </summary>
        /// <param name="applData">アプリデータ領域</param>
        public override void RetrieveApplData<T>(T applData)
        {
            var commentBody = applData as BEEGovCommentBody;
            commentBody.ArriveID = this.GetString("DataRoot/ApplData/ArriveID");
            commentBody.NoticeSubID = this.GetString("DataRoot/ApplData/NoticeSubID");
            // A missing FileData element gives null, which Convert.FromBase64String rejects with
            // an exception; an empty element gives an empty array.
            commentBody.FileData = Convert.FromBase64String(this.GetString("DataRoot/ApplData/Download/FileData"));
        }
    }

}
