/*
 * Turns a send-item list response into BEEGovSendItem objects. Each PackageApply element becomes
 * one item appended to the caller's List<BEEGovSendItem>. Each Apply element inside it becomes one
 * BEEGovSendApplyItem in that item's ApplyItemList.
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
    internal class EGovSendItemListXmlDocument : EGovXmlDocument
    {
        /// <summary>
        /// レスポンスドキュメントからアプリデータ領域のクラス作成
        /// </summary>
        /// <param name="applData">アプリデータ領域</param>
        public override void RetrieveApplData<T>(T applData)
        {

            var sendItemList = applData as List<BEEGovSendItem>;
            foreach (XmlNode sendNode in this.Document.SelectNodes("DataRoot/ApplData/PackageApply"))
            {
                var sendItem = new BEEGovSendItem();
                sendItem.SendNumber = this.GetString(sendNode, "SendNumber");
                // SendDate is parsed as yyyyMMddHHmmss and falls back to default(DateTime) when
                // empty or missing.
                sendItem.SendDate = this.GetDateTime(sendNode, "SendDate");
                sendItem.SupplementaryMessage = this.GetString(sendNode, "SupplementaryMessage");
                // A package with no Apply elements keeps an empty list, so its derived short name
                // is empty and its counts are 0.
                foreach (XmlNode applyNode in sendNode.SelectNodes("Apply"))
                {
                    // The procedure name is passed through EGovProcedureName.GetPropertyProcName
                    // before it is stored. All four counts are required, since GetInt throws when
                    // an element is missing.
                    sendItem.ApplyItemList.Add(new BEEGovSendApplyItem()
                    {
                        ProcName = EGovProcedureName.GetPropertyProcName(this.GetString(applyNode, "ProcName")),
                        ArriveID = this.GetString(applyNode, "ArriveID"),
                        CommentCountNotRead = this.GetInt(applyNode, "CommentCountNotRead"),
                        CommentCount = this.GetInt(applyNode, "CommentCount"),
                        DocCountNotDownload = this.GetInt(applyNode, "DocCountNotDownload"),
                        DocCount = this.GetInt(applyNode, "DocCount"),
                    });
                }
                sendItemList.Add(sendItem);
            }
        }
    }
}
