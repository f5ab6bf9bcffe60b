/*
 * Wraps each e-Gov electronic application endpoint in one async method. Every method first rejects
 * empty required arguments with TormetoArgumentException. It then resolves a relative path of the
 * form shinsei/{ApiVersion}/... against Config.Url and hands Config, the endpoint, the access key
 * and any body to EGovHttpAccessor. Authentication and certificate calls pass a null access key,
 * while access calls require a caller-supplied key. Submissions use POST, lookups use GET and
 * receipt completions use PUT. Config is loaded once when the instance is created, so an
 * unreadable config file makes construction throw.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    internal class EGovApiTool
    {
        /// <summary>
        /// This runs once per EGovApiTool instance, so later edits to the config file are not seen
        /// by an existing instance.
        /// </summary>
        public EGovApiConfig Config { get; } = EGovApiConfig.Load();

        /// <summary>
        /// 利用者ID登録API
        /// </summary>
        public async Task<EGovApiResult> RegistUserIdAsync(string content)
        {
            // Empty content is rejected before any request is built.
            if (string.IsNullOrEmpty(content))
            {
                throw new TormetoArgumentException();
            }

            // The path is relative, so standard Uri resolution replaces the last segment of
            // Config.Url when it has no trailing slash. For example, a base of host/api gives
            // host/shinsei/1/authentication/user, while host/api/ gives
            // host/api/shinsei/1/authentication/user.
            var endpoint = new Uri(Config.Url, $"shinsei/{Config.ApiVersion}/authentication/user");
            // ConfigureAwait(false) lets the continuation run off the caller's synchronization
            // context, so UI callers must marshal back to the UI thread before touching controls.
            return await EGovHttpAccessor.PostAsync(Config, endpoint, null, content).ConfigureAwait(false);
        }

        /// <summary>
        /// 利用者ID認証API（ログイン）
        /// </summary>
        public async Task<EGovApiResult> LoginAsync(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                throw new TormetoArgumentException();
            }

            // Same request shape as registration, sent to the login path with no access key.
            var endpoint = new Uri(Config.Url, $"shinsei/{Config.ApiVersion}/authentication/login");
            return await EGovHttpAccessor.PostAsync(Config, endpoint, null, content).ConfigureAwait(false);
        }

        /// <summary>
        /// 一括申請API
        /// </summary>
        public async Task<EGovApiResult> BatchApplyAsync(string accessKey, string content)
        {
            // Both the access key and the request body are required for a submission.
            if (string.IsNullOrEmpty(accessKey) || string.IsNullOrEmpty(content))
            {
                throw new TormetoArgumentException();
            }

            var endpoint = new Uri(Config.Url, $"shinsei/{Config.ApiVersion}/access/apply");
            return await EGovHttpAccessor.PostAsync(Config, endpoint, accessKey, content).ConfigureAwait(false);
        }

        /// <summary>
        /// 送信結果一覧取得API
        /// </summary>
        public async Task<EGovApiResult> FindSentListAsync(string accessKey, DateTime sendDateFrom, DateTime sendDateTo)
        {
            // Both dates are checked with the IsEmpty extension, and either one being empty
            // rejects the call.
            if (string.IsNullOrEmpty(accessKey) || sendDateFrom.IsEmpty() || sendDateTo.IsEmpty())
            {
                throw new TormetoArgumentException();
            }

            // The range is appended after a semicolon as a date parameter in the form
            // yyyyMMdd-yyyyMMdd. The two dates are passed in the order given.
            var endpoint = new Uri(Config.Url, $"shinsei/{Config.ApiVersion}/access/apply;date={sendDateFrom.ToSeirekiString("yyyyMMdd")}-{sendDateTo.ToSeirekiString("yyyyMMdd")}");
            return await EGovHttpAccessor.GetAsync(Config, endpoint, accessKey).ConfigureAwait(false);
        }

        /// <summary>
        /// 送信結果詳細取得API
        /// </summary>
        public async Task<EGovApiResult> FindAppliedListAsync(string accessKey, string sendNumber)
        {
            if (string.IsNullOrEmpty(accessKey) || string.IsNullOrEmpty(sendNumber))
            {
                throw new TormetoArgumentException();
            }

            // Same access/apply resource as the list call, but addressed by send number as a path
            // segment instead of by a date parameter.
            var endpoint = new Uri(Config.Url, $"shinsei/{Config.ApiVersion}/access/apply/{sendNumber}");
            return await EGovHttpAccessor.GetAsync(Config, endpoint, accessKey).ConfigureAwait(false);
        }

        /// <summary>
        /// 受付通知の行政文書ファイル情報・政府回答ファイル情報取得API
        /// </summary>
        public async Task<EGovApiResult> FindOfficialDocumentsAndCommentsAsync(string accessKey, string arriveId)
        {
            if (string.IsNullOrEmpty(accessKey) || string.IsNullOrEmpty(arriveId))
            {
                throw new TormetoArgumentException();
            }

            // Looks up a notice by arriveId alone. The document and comment fetches below add
            // noticeSubId after it.
            var endpoint = new Uri(Config.Url, $"shinsei/{Config.ApiVersion}/access/notice/{arriveId}");
            return await EGovHttpAccessor.GetAsync(Config, endpoint, accessKey).ConfigureAwait(false);
        }

        /// <summary>
        /// 行政文書ファイル情報取得API
        /// </summary>
        public async Task<EGovApiResult> GetOfficialDocumentAsync(string accessKey, string arriveId, string noticeSubId)
        {
            if (string.IsNullOrEmpty(accessKey) || string.IsNullOrEmpty(arriveId) || string.IsNullOrEmpty(noticeSubId))
            {
                throw new TormetoArgumentException();
            }

            // The official document is addressed by arriveId and then noticeSubId, in the same
            // order as the comment fetch.
            var endpoint = new Uri(Config.Url, $"shinsei/{Config.ApiVersion}/access/officialdocument/{arriveId}/{noticeSubId}");
            return await EGovHttpAccessor.GetAsync(Config, endpoint, accessKey).ConfigureAwait(false);
        }

        /// <summary>
        /// 行政文書ファイル受領完了通知API
        /// </summary>
        public async Task<EGovApiResult> CompleteOfficialDocumentAsync(string accessKey, string content)
        {
            if (string.IsNullOrEmpty(accessKey) || string.IsNullOrEmpty(content))
            {
                throw new TormetoArgumentException();
            }

            // The URL carries no ids, so the request body is the only per-call data this call
            // sends besides the access key.
            var endpoint = new Uri(Config.Url, $"shinsei/{Config.ApiVersion}/access/officialdocument");

            return await EGovHttpAccessor.PutAsync(Config, endpoint, accessKey, content).ConfigureAwait(false);
        }

        /// <summary>
        /// 政府回答ファイル情報取得API
        /// </summary>
        public async Task<EGovApiResult> GetCommentAsync(string accessKey, string arriveId, string noticeSubId)
        {
            if (string.IsNullOrEmpty(accessKey) || string.IsNullOrEmpty(arriveId) || string.IsNullOrEmpty(noticeSubId))
            {
                throw new TormetoArgumentException();
            }

            var endpoint = new Uri(Config.Url, $"shinsei/{Config.ApiVersion}/access/comment/{arriveId}/{noticeSubId}");
            return await EGovHttpAccessor.GetAsync(Config, endpoint, accessKey).ConfigureAwait(false);
        }

        /// <summary>
        /// 政府回答ファイル受領完了通知API
        /// </summary>
        public async Task<EGovApiResult> CompleteCommentAsync(string accessKey, string content)
        {
            if (string.IsNullOrEmpty(accessKey) || string.IsNullOrEmpty(content))
            {
                throw new TormetoArgumentException();
            }

            // Mirrors the official document completion: PUT to the collection path, with the body
            // as the only per-call data.
            var endpoint = new Uri(Config.Url, $"shinsei/{Config.ApiVersion}/access/comment");

            return await EGovHttpAccessor.PutAsync(Config, endpoint, accessKey, content).ConfigureAwait(false);
        }

        /// <summary>
        /// 電子証明書の追加
        /// </summary>
        public async Task<EGovApiResult> AppendCertificateAsync(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                throw new TormetoArgumentException();
            }

            // The certificate append, update and delete calls are all POSTs without an access key
            // and differ only in the final path segment.
            var endpoint = new Uri(Config.Url, $"shinsei/{Config.ApiVersion}/authentication/certificate/append");
            return await EGovHttpAccessor.PostAsync(Config, endpoint, null, content).ConfigureAwait(false);
        }

        /// <summary>
        /// 電子証明書の更新
        /// </summary>
        public async Task<EGovApiResult> UpdateCertificateAsync(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                throw new TormetoArgumentException();
            }

            var endpoint = new Uri(Config.Url, $"shinsei/{Config.ApiVersion}/authentication/certificate/update");
            return await EGovHttpAccessor.PostAsync(Config, endpoint, null, content).ConfigureAwait(false);
        }

        /// <summary>
        /// 電子証明書の削除
        /// </summary>
        public async Task<EGovApiResult> DeleteCertificateAsync(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                throw new TormetoArgumentException();
            }

            var endpoint = new Uri(Config.Url, $"shinsei/{Config.ApiVersion}/authentication/certificate/delete");
            return await EGovHttpAccessor.PostAsync(Config, endpoint, null, content).ConfigureAwait(false);
        }
    }
}
