using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// ブラウザでの認証（OAuth など）の結果をローカルの待ち受けで受け取るためのツールです。
    /// </summary>
    internal static class PayOAuthTool
    {
        /// <summary>
        /// 待ち受けへの要求を、キャンセルできるように待ちます。
        /// </summary>
        /// <param name="listener">待ち受け</param>
        /// <param name="cancellationToken">キャンセルの通知</param>
        /// <returns>受け取った要求</returns>
        public static async Task<HttpListenerContext> GetContextAsync(this HttpListener listener, CancellationToken cancellationToken)
        {
            // HttpListener.GetContextAsync takes no cancellation token, so it is raced against an
            // endless delay that is bound to the token.
            var contextTask = listener.GetContextAsync();
            var cancelTask = Task.Delay(Timeout.Infinite, cancellationToken);
            // On cancel, contextTask is left pending and is not awaited here.
            if (await Task.WhenAny(contextTask, cancelTask).ConfigureAwait(false) != contextTask)
            {
                throw new OperationCanceledException(cancellationToken);
            }
            // Awaiting the finished task again unwraps its result and rethrows any listener error
            // directly.
            return await contextTask.ConfigureAwait(false);
        }

        /// <summary>
        /// 認証が終わったことをブラウザに表示するページを返します。
        /// </summary>
        /// <param name="title">ページの題名</param>
        /// <param name="html">ページの本文（HTML）</param>
        /// <param name="response">返す応答</param>
        public static void WriteCompletedResponse(string title, string html, HttpListenerResponse response)
        {
            // Only the title is HTML-encoded. html is inserted as given, so callers must pass
            // markup they built themselves.
            var page = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(title) + "</title></head><body>" + html + "</body></html>";
            var bytes = Encoding.UTF8.GetBytes(page);
            response.StatusCode = (int)HttpStatusCode.OK;
            response.ContentType = "text/html; charset=utf-8";
            // The length is the UTF-8 byte count, not the character count, and it is set before
            // the body is written.
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            // Closing sends the response; response must not be used after this.
            response.Close();
        }
    }
}
