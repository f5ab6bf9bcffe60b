/*
 * Wraps the HTTP status and raw response text of a Myna portal API call, and deserializes that
 * text as JSON on demand through GetContent.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    using Newtonsoft.Json;
    using System;
    using System.Net;

    /// <summary>
    /// マイナポータル連携APIの戻り値です。
    /// </summary>
    internal class MynaApiResult
    {
        public HttpStatusCode StatusCode { get; }

        public string ResponseText { get; }

        public MynaApiResult(HttpStatusCode statusCode, string responseText)
        {
            this.StatusCode = statusCode;
            this.ResponseText = responseText;
        }

        public T GetContent<T>()
        {
            // Null or empty text gives default(T), for example null for a class type, without
            // calling the JSON parser.
            if (string.IsNullOrEmpty(this.ResponseText))
            {
                return default(T);
            }

            try
            {
                return JsonConvert.DeserializeObject<T>(this.ResponseText);
            }
            catch (JsonException ex)
            {
                // Unparsable text throws only for 200 OK, with the response text appended to the
                // message. For any other status, such as a non-JSON error body with 500,
                // default(T) is returned.
                if (this.StatusCode == HttpStatusCode.OK)
                {
                    throw new JsonException(ex.Message + Environment.NewLine + "ResponseText：" + this.ResponseText);
                }

                return default(T);
            }
        }
    }
}
