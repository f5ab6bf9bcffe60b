/*
 * Sends GET, PUT and POST requests with optional XML bodies and returns each response's status
 * code and body text as an EGovApiResult. The three public methods check their arguments and all
 * funnel into SendAsync, which builds the headers from the config and access key. SendAsync gets
 * its HttpClient from GetHttpClient, which keeps one client per host in a static dictionary under
 * a lock and creates and configures it on first use.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
	using Newtonsoft.Json;
	using TORMETO.BaseFramework;
	using TORMETO.Controls;
	using TORMETO.Pay.BusinessEntity;
	using TORMETO.Pay.ClCommon;
	using TORMETO.Pay.ClientProxy;
	using TORMETO.Pay.Tools;
	using System;
	using System.Collections.Generic;
	using System.IO.Compression;
	using System.Net;
	using System.Net.Http;
	using System.Security.Cryptography.X509Certificates;
	using System.Text;
	using System.Threading;
	using System.Threading.Tasks;

	static class EGovHttpAccessor
	{
		/// <summary>
		/// Keyed by host name only, so URIs that differ only in scheme or port share one client and
		/// its proxy settings.
		/// </summary>
		private static readonly Dictionary<string, HttpClient> s_HttpClients = new Dictionary<string, HttpClient>();

		public static Task<EGovApiResult> GetAsync(EGovApiConfig config, Uri uri, string accessKey)
		{
			if (uri == null) {
				throw new ArgumentNullException("uri");
			}
			return SendAsync(HttpMethod.Get, config, uri, accessKey);
		}

		public static Task<EGovApiResult> PutAsync(EGovApiConfig config, Uri uri, string accessKey, string content)
		{
			if (uri == null) {
				throw new ArgumentNullException("uri");
			}
			if (content == null) {
				throw new ArgumentNullException("content");
			}
			return SendAsync(HttpMethod.Put, config, uri, accessKey, content);
		}

		public static Task<EGovApiResult> PostAsync(EGovApiConfig config, Uri uri, string accessKey, string content)
		{
			if (uri == null) {
				throw new ArgumentNullException("uri");
			}
			if (content == null) {
				throw new ArgumentNullException("content");
			}
			return SendAsync(HttpMethod.Post, config, uri, accessKey, content);
		}

		private static async Task<EGovApiResult> SendAsync(HttpMethod method, EGovApiConfig config, Uri uri, string accessKey, string content = null)
		{
			if (uri == null) {
				throw new ArgumentNullException("uri");
			}

			HttpClient httpClient = GetHttpClient(uri);

			var message = new HttpRequestMessage(method, uri);

			// Test mode: Basic authentication
			if (config.IsTestMode) {
				// Id and password are joined as "id:password", UTF-8 encoded and Base64'd; for
				// example "a:b" becomes "Basic YTpi".
				message.Headers.Add("Authorization", string.Format("Basic {0}", Convert.ToBase64String(Encoding.UTF8.GetBytes(config.BasicAuthenticationId + ":" + config.BasicAuthenticationPassword))));
			}

			// Access key
			if (!String.IsNullOrEmpty(accessKey)) {
				message.Headers.Add("x-eGovAPI-AccessKey", accessKey);
			}

			// Software ID
			message.Headers.Add("x-eGovAPI-SoftwareID", config.SoftwareId);

			// Add XML message
			if (!string.IsNullOrEmpty(content)) {
				// PutAsync and PostAsync reject only null, so an empty string still sends a PUT or
				// POST, but with no body.
				message.Content = new StringContent(content, Encoding.UTF8, "application/xml");
			}

			HttpResponseMessage response;
			try {
				response = await httpClient.SendAsync(message).ConfigureAwait(false);
			} catch (TaskCanceledException) {
				throw new HttpRequestException(Tool.GetHttpStatusCodeText(HttpStatusCode.RequestTimeout));
			}

			// Error status codes do not throw; callers must inspect the code in the result.
			HttpStatusCode code = response.StatusCode;

			string responseXml = await response.Content.ReadAsStringAsync();
			return new EGovApiResult(code, responseXml);
		}

		private static HttpClient GetHttpClient(Uri uri)
		{
			if (uri == null) {
				throw new ArgumentNullException("uri");
			}

			// Make async requests faster
			int minWorkerThreads, minIOCompletionThreads;
			ThreadPool.GetMinThreads(out minWorkerThreads, out minIOCompletionThreads);
			// Raises each thread pool minimum to 20 only when it is lower, keeping any higher
			// value; this check runs on every request.
			if ((minWorkerThreads < 20) || (minIOCompletionThreads < 20)) {
				ThreadPool.SetMinThreads(Math.Max(minWorkerThreads, 20), Math.Max(minIOCompletionThreads, 20));
			}

			lock (s_HttpClients) {
				// Reuse an existing client for this host
				if (s_HttpClients.ContainsKey(uri.Host)) {
					return s_HttpClients[uri.Host];
				}

				// These ServicePointManager settings are process-wide and are applied each time a
				// client for a new host is created.
				if (ServicePointManager.DefaultConnectionLimit < 10) {
					ServicePointManager.DefaultConnectionLimit = 10;
				}
				ServicePointManager.UseNagleAlgorithm = false;
				ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
				// Disable Ssl3
				ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol & ~SecurityProtocolType.Ssl3;

				var handler = new HttpClientHandler {
					UseCookies = false
				};

				// Set proxy
				WebProxyConfiguration webProxyConfig = WebProxyConfiguration.Load();
				// The proxy is chosen from the first URI seen for a host and is reused for that
				// host's later requests.
				webProxyConfig.SetProxySettings(handler, uri);

				var client = new HttpClient(handler);
				// No Expect: 100-Continue
				client.DefaultRequestHeaders.ExpectContinue = false;

				s_HttpClients[uri.Host] = client;

				return client;
			}
		}
	}
}
