/*
 * Builds the signed request body that carries only a user ID: DataRoot, then an ApplData element
 * with Id "ApplData" holding UserID, then a signature over ApplData. Unlike the certificate
 * builders it returns nothing, so callers read OuterXml afterwards. A successful response is
 * expected as 201 Created.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    using System.Net;
    using System.Security.Cryptography.X509Certificates;
    using System.Xml;

    /// <summary>
    /// アプリデータ。
    /// クラス化しようかと思いましたが、メソッドを呼び出す側の
    /// 記述量の増減が大体同じだったので見送りました。
    /// </summary>
    internal class EGovUserIdXmlDocument : EGovXmlDocument
    {
        public override HttpStatusCode ResponseSuccessCode
        {
            get
            {
                return HttpStatusCode.Created;
            }
        }

        public void CreateHttpBody(string userId, X509Certificate2 cert)
        {
            this.InitializeDocument();

            XmlNode node = this.Document;
            node = this.AppendChild(node, "DataRoot");
            node = this.AppendChildWithId(node, "ApplData");
            this.AppendChild(node, "UserID", userId);
            node = node.ParentNode;
            node = node.ParentNode;

            this.Sign(cert);
        }
    }
}
