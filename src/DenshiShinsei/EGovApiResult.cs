/*
 * Holds the HTTP status and raw body of one e-Gov API call, and parses the body as XML only when
 * asked.
 */
using System.Net;
using System.Xml;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    internal class EGovApiResult
    {
        public HttpStatusCode StatusCode { get; }

        public string ResponseText { get; }

        public EGovApiResult(HttpStatusCode statusCode, string responseText)
        {
            this.StatusCode = statusCode;
            this.ResponseText = responseText;
        }

        public XmlDocument GetXmlDocument()
        {
            // A null or empty body gives null, but malformed XML gives an empty XmlDocument whose
            // DocumentElement is null, so callers must check for both.
            if (string.IsNullOrEmpty(ResponseText))
            {
                return null;
            }

            var xml = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the response are not
            // fetched while loading.
            xml.XmlResolver = null;
            try
            {
                xml.LoadXml(ResponseText);
            }
            catch (XmlException)
            {
            }
            return xml;
        }
    }
}
