/*
 * Reads an official-document header list response into the caller's
 * List<BEEGovOfficialDocumentHeader>, one header per Official element, each carrying the
 * ApplData-level ArriveID. Dates are parsed from the 14-digit yyyyMMddHHmmss form. The numeric
 * expiry flag is mapped to the ExpiredDateFlag enum.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    using TORMETO.BaseFramework;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// アプリデータ。
    /// クラス化しようかと思いましたが、メソッドを呼び出す側の
    /// 記述量の増減が大体同じだったので見送りました。
    /// </summary>
    internal class EGovOfficialDocumentHeaderListXmlDocument : EGovXmlDocument
    {

        /// <summary>
        /// レスポンスドキュメントからアプリデータ領域のクラス作成
        /// </summary>
        /// <param name="applData">アプリデータ領域</param>
        public override void RetrieveApplData<T>(T applData)
        {
            var headerList = applData as List<BEEGovOfficialDocumentHeader>;

            string arriveId = this.GetString("DataRoot/ApplData/ArriveID");
            foreach (XmlNode node in this.Document.SelectNodes("DataRoot/ApplData/Official"))
            {
                var header = new BEEGovOfficialDocumentHeader()
                {
                    ArriveID = arriveId
                };
                header.NoticeSubID = this.GetString(node, "NoticeSubID");
                header.AllowedDate = this.GetDateTime(node, "AllowedDate");
                header.DocTitle = this.GetString(node, "DocTitle");
                // DownloadExpiredDate and DownloadDate may be absent or empty; they then become
                // default(DateTime).
                header.DownloadExpiredDate = this.GetDateTime(node, "DownloadExpiredDate");
                header.DownloadDate = this.GetDateTime(node, "DownloadDate");
                // ExpiredDateFlag must be present and numeric, since GetInt parses it with
                // int.Parse before the mapping runs.
                header.ExpiredDateFlag = this.GetExpiredDateFlag(this.GetInt(node, "ExpiredDateFlag"));
                headerList.Add(header);
            }
        }

        /// <summary>
        /// Maps 0 to Within and 1 to Expired. Any other value, such as 2, throws
        /// TormetoArgumentException and stops the whole list read.
        /// </summary>
        private ExpiredDateFlag GetExpiredDateFlag(int expiredDateFlag)
        {
            switch (expiredDateFlag)
            {
                case 0:
                    return ExpiredDateFlag.Within;
                case 1:
                    return ExpiredDateFlag.Expired;
                default:
                    throw new TormetoArgumentException("expiredDateFlag");
            }
        }
    }
}
