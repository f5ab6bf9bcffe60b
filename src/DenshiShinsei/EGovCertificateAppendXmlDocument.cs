/*
 * Builds the signed request body that adds a certificate for a user. The body is a DataRoot
 * holding an ApplData element with Id "ApplData", which contains the user ID and the target
 * certificate as base64 in AddX509Certificate. A signature over ApplData, made with the separate
 * signing certificate, follows it. Returns the whole document's OuterXml.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Cryptography.Xml;
    using System.Xml;

    /// <summary>
    /// アプリデータ。
    /// クラス化しようかと思いましたが、メソッドを呼び出す側の
    /// 記述量の増減が大体同じだったので見送りました。
    /// </summary>
    internal class EGovCertificateAppendXmlDocument : EGovXmlDocument
    {
        public string CreateHttpBody(string userId, X509Certificate2 targetCert, X509Certificate2 signCert)
        {
            this.InitializeDocument();

            XmlNode node = this.Document;
            node = this.AppendChild(node, "DataRoot");
            node = this.AppendChildWithId(node, "ApplData");
            this.AppendChild(node, "UserID", userId);
            var keyInfoData = new KeyInfoX509Data(targetCert);
            this.AppendChild(node, "AddX509Certificate", keyInfoData.GetXml().InnerText);
            node = node.ParentNode;
            node = node.ParentNode;

            this.Sign(signCert);
            return this.Document.OuterXml;
        }
    }
}
