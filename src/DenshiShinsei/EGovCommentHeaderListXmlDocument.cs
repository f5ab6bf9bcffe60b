/*
 * Reads a comment header list response into the caller's List<BEEGovCommentHeader>, appending one
 * header per Comment element under ApplData while keeping entries already in the list.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// アプリデータ。
    /// クラス化しようかと思いましたが、メソッドを呼び出す側の
    /// 記述量の増減が大体同じだったので見送りました。
    /// </summary>
    internal class EGovCommentHeaderListXmlDocument : EGovXmlDocument
    {
        /// <summary>
        /// レスポンスドキュメントからアプリデータ領域のクラス作成
        /// </summary>
        /// <param name="applData">アプリデータ領域</param>
        public override void RetrieveApplData<T>(T applData)
        {
            var commentHeaderList = applData as List<BEEGovCommentHeader>;

            // ArriveID appears once at ApplData level and is copied into every header; when there
            // are no Comment elements, the list is left as it was.
            string arriveId = this.GetString("DataRoot/ApplData/ArriveID");
            foreach (XmlNode commentNode in this.Document.SelectNodes("DataRoot/ApplData/Comment"))
            {
                var commentHeader = new BEEGovCommentHeader()
                {
                    ArriveID = arriveId
                };
                commentHeader.NoticeSubID = this.GetString(commentNode, "NoticeSubID");
                // A missing or empty IssueDate yields default(DateTime) rather than an exception.
                commentHeader.IssueDate = this.GetDateTime(commentNode, "IssueDate");
                commentHeader.DocTitle = this.GetString(commentNode, "DocTitle");
                commentHeader.Reading = this.GetString(commentNode, "Reading");
                commentHeaderList.Add(commentHeader);
            }
        }
    }
}
