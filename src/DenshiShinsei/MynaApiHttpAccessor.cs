/*
 * Sends GET and POST requests to the API and returns the response status code together with the
 * body read as a string. Every request goes through SendAsync, which adds an X-Access-Key header
 * when a key is given and packs any text fields and byte files into one multipart/form-data body.
 * HttpClient instances are cached per host name in a shared dictionary guarded by a lock, so later
 * requests to the same host reuse one client. Process-wide thread-pool minimums are raised on
 * every client lookup, and ServicePointManager settings are applied when a host's client is first
 * created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    internal static class MynaHttpAccessor
    {
        /// <summary>
        /// Keyed by uri.Host only, so scheme and port are ignored: a URI with port 443 and one with
        /// port 8080 on the same host share one client. Nothing in this class removes entries, so
        /// each client lives for the rest of the process.
        /// </summary>
        static readonly Dictionary<string, HttpClient> s_HttpClients = new Dictionary<string, HttpClient>();

        public static Task<MynaApiResult> GetAsync(Uri uri, string accessKey)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            // Null texts and files leave the multipart body empty, so SendAsync attaches no
            // Content to the GET.
            return SendAsync(HttpMethod.Get, uri, accessKey, null, null);
        }

        public static Task<MynaApiResult> PostAsync(Uri uri, string accessKey, Dictionary<string, string> texts, Dictionary<string, byte[]> files)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            return SendAsync(HttpMethod.Post, uri, accessKey, texts, files);
        }

        private static async Task<MynaApiResult> SendAsync(HttpMethod method, Uri uri, string accessKey, Dictionary<string, string> texts, Dictionary<string, byte[]> files)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));

            var httpClient = GetHttpClient(uri);
            var requestMsg = new HttpRequestMessage(method, uri);
            // Authentication calls pass a null key, so their requests carry no header and send
            // credentials in the query or form instead.
            if (!String.IsNullOrEmpty(accessKey))
            {
                requestMsg.Headers.Add("X-Access-Key", accessKey);
            }
            // The multipart body is always built but attached only if a part was added; a POST
            // with no fields, such as provider authentication, also goes out with no body.
            var content = new MultipartFormDataContent();
            // テキストパートをコンテンツに追加
            if (texts != null)
            {
                foreach (KeyValuePair<string, string> pair in texts)
                {
                    var textContent = new StringContent(pair.Value);
                    textContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = pair.Key };
                    content.Add(textContent);
                }
            }
            // バイナリパートをコンテンツに追加
            if (files != null)
            {
                foreach (KeyValuePair<string, byte[]> pair in files)
                {
                    var fileContent = new ByteArrayContent(pair.Value);
                    // The file name repeats the field name, so the "signature" part is sent with
                    // filename="signature". Every file part is labelled octet-stream, even when it
                    // holds base64 text.
                    fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = pair.Key, FileName = pair.Key };
                    fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    content.Add(fileContent);
                }
            }
            // MultipartFormDataContent enumerates its parts, so LINQ Count() here counts the text
            // and file parts added above.
            if (content.Count() > 0)
            {
                requestMsg.Content = content;
            }

            HttpResponseMessage responseMsg;
            try
            {
                // No cancellation token is passed and Timeout is not set, so a
                // TaskCanceledException here comes from the client's default timeout. It is
                // rethrown as an HttpRequestException carrying the text for 408, so callers handle
                // one exception type.
                responseMsg = await httpClient.SendAsync(requestMsg).ConfigureAwait(false);
            }
            catch (TaskCanceledException)
            {
                throw new HttpRequestException(Tool.GetHttpStatusCodeText(HttpStatusCode.RequestTimeout));
            }

            // A non-success status does not throw. The body is read in every case and returned
            // alongside the status, so the caller decides what counts as an error.
            var statusCode = responseMsg.StatusCode;
            var responseContent = await responseMsg.Content.ReadAsStringAsync();
            return new MynaApiResult(statusCode, responseContent);
        }

        private static HttpClient GetHttpClient(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));

            // スレッドプール数に余裕を持たせる
            ThreadPool.GetMinThreads(out int minWorkThreads, out int minIoThreads);
            // Keeps any larger value and lifts smaller ones to 20: minimums of 4 and 4 become 20
            // and 20, and 32 and 8 become 32 and 20. This runs on every call, outside the lock.
            if (minWorkThreads < 20 || minIoThreads < 20)
                ThreadPool.SetMinThreads(Math.Max(minWorkThreads, 20), Math.Max(minIoThreads, 20));

            lock (s_HttpClients)
            {
                if (s_HttpClients.ContainsKey(uri.Host))
                {
                    return s_HttpClients[uri.Host];
                }

                // These ServicePointManager settings are process-wide. They are set only when a
                // new host's client is about to be created, so they are in place before its first
                // connection.
                if (ServicePointManager.DefaultConnectionLimit < 10)
                    ServicePointManager.DefaultConnectionLimit = 10;
                ServicePointManager.UseNagleAlgorithm = false;
                // Adds TLS 1.2 to whatever protocols are already enabled and clears SSL 3, leaving
                // the other flags as they were.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Ssl3;

                // With cookies off, the handler neither stores nor sends cookies. Proxy setup runs
                // here because HttpClientHandler properties cannot be changed after the client
                // sends its first request.
                var handler = new HttpClientHandler() { UseCookies = false };
                WebProxyConfiguration.Load().SetProxySettings(handler, uri);

                var client = new HttpClient(handler);
                // POST bodies are sent at once instead of first waiting for a 100 Continue reply.
                client.DefaultRequestHeaders.ExpectContinue = false;
                s_HttpClients[uri.Host] = client;
                return client;
            }
        }
    }
}
