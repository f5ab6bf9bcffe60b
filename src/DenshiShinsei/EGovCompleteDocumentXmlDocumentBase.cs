/*
 * Builds an unsigned request body that names one item by arrival ID and notice sub-ID, and reads
 * DownloadDate back from the response. Both derived classes use it unchanged.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    using System;
    using System.Xml;

    /// <summary>
    /// アプリデータ。
    /// クラス化しようかと思いましたが、メソッドを呼び出す側の
    /// 記述量の増減が大体同じだったので見送りました。
    /// </summary>
    internal class EGovCompleteDocumentXmlDocumentBase : EGovXmlDocument
    {
        public void CreateHttpBody(string arriveId, string noticeSubID)
        {
            this.InitializeDocument();

            XmlNode node = this.Document;
            node = this.AppendChild(node, "DataRoot");
            // ApplData gets no Id attribute here and Sign is never called, so this body carries no
            // signature.
            node = this.AppendChild(node, "ApplData");
            this.AppendChild(node, "ArriveID", arriveId);
            this.AppendChild(node, "NoticeSubID", noticeSubID);
            node = node.ParentNode;
            node = node.ParentNode;
        }

        public DateTime GetDownloadDate()
        {
            // Returns default(DateTime) when DownloadDate is missing or empty.
            return this.GetDateTime("DataRoot/ApplData/DownloadDate");
        }
    }
}
