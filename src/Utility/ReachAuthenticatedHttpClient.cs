/*
 * Wraps one HttpClient and one WebClient for calls to the Reach API. The constructor creates both
 * once. The HttpClient sends a Bearer token from the ReachApiKey app setting as a default header,
 * so Get, Post, Put and Delete all reuse the key read at construction. The impersonated calls read
 * the key again for each request and add an impersonation header with the user id. Each method
 * except Delete logs a failure and rethrows the original exception. Responses are returned as they
 * are, and status codes are left to the caller.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using NoticeboardReachSyncEngine.Utility.Interfaces;
using Wizdom365.BLL.Managers;

namespace NoticeboardReachSyncEngine.Utility
{
    public class ReachAuthenticatedHttpClient : IReachAuthenticatedHttpClient
    {
        private HttpClient _httpClient;
        private WebClient _webClient;
        /// <summary>
        /// The flags make the Initialise methods do nothing after their first run. Each flag is set
        /// before its client is built.
        /// </summary>
        private bool _isHttpClientInitialized;
        private bool _isWebClientInitialized;
        private ILogger _logger;
        private readonly IAppSettingsManager _appSettingsManager;
       

        /// <summary>
        /// A failure in either Initialise method is logged and rethrown, so construction fails
        /// instead of leaving clients unset.
        /// </summary>
        public ReachAuthenticatedHttpClient(ILogger logger,  IAppSettingsManager appSettingsManager)
        {
            _logger = logger;
            _appSettingsManager = appSettingsManager;
            try
            {
                InitialiseHttpClient();
                InitialiseWebClient();
            }
            catch (Exception ex)
            {
                _logger.Error("Unable to initialise a reach client", ex);
                throw;
            }
        }

        public async Task<HttpResponseMessage> Get(string endpoint)
        {
            try
            {
                // A null endpoint becomes an empty string. No BaseAddress is set, so the endpoint
                // must be a full address such as ApiUri plus a path.
                return await _httpClient.GetAsync(endpoint ?? "");
            }
            catch (Exception ex)
            {
                _logger.Error($"The Reach client failed while the initialization status was: {_isHttpClientInitialized}.", ex);
                throw;
            }
        }

        /// <summary>
        /// Builds its own request, so the freshly read key and the X-Condense-ImpersonateUser
        /// header apply only to this call. new Uri needs an absolute address, and a null endpoint
        /// throws inside the try block, where it is logged and rethrown.
        /// </summary>
        public async Task<HttpResponseMessage> GetImpersonated(string endpoint, string userId)
        {
            try
            {
                var message = new HttpRequestMessage();
                var auth = _appSettingsManager.GetAppSetting(Constants.ReachApiKey);
                message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", auth);
                message.Headers.Add("X-Condense-ImpersonateUser", userId);
                message.RequestUri = new Uri(endpoint);
                message.Method = HttpMethod.Get;

                return await _httpClient.SendAsync(message);
            }
            catch
            {
                _logger.Error($"The Reach client failed while the initialization status was: {_isHttpClientInitialized}.");
                throw;
            }
        }

        public async Task<HttpResponseMessage> PostHttpContent(string endpoint, HttpContent body)
        {
            try
            {
                return await _httpClient.PostAsync(endpoint ?? "", body);
            }
            catch
            {
                _logger.Error($"The Reach client failed while the initialization status was: {_isHttpClientInitialized}.");
                throw;
            }
        }

        public async Task<HttpResponseMessage> PutHttpContent(string endpoint, HttpContent body)
        {
            try
            {
                return await _httpClient.PutAsync(endpoint ?? "", body);
            }
            catch
            {
                _logger.Error($"The Reach client failed while the initialization status was: {_isHttpClientInitialized}.");
                throw;
            }
        }

        /// <summary>
        /// Like GetImpersonated but sends body with PUT. A null endpoint becomes new Uri(""), which
        /// throws UriFormatException inside the try block.
        /// </summary>
        public async Task<HttpResponseMessage> PutHttpContentImpersonated(string endpoint, HttpContent body, string userId)
        {
            try
            {
                var message = new HttpRequestMessage();
                var auth = _appSettingsManager.GetAppSetting(Constants.ReachApiKey);
                message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", auth);
                message.RequestUri = new Uri(endpoint ?? "");
                message.Headers.Add("X-Condense-ImpersonateUser", userId);
                message.Method = HttpMethod.Put;
                message.Content = body;
                return await _httpClient.SendAsync(message);
            }
            catch (Exception ex)
            {
                _logger.Error($"The Reach client failed while the initialization status was: {_isHttpClientInitialized}.", ex);
                throw;
            }
        }

        public async Task<HttpResponseMessage> PostFormContent(string endpoint, MultipartFormDataContent body)
        {
            try
            {
                return await _httpClient.PostAsync(endpoint ?? "", body);
            }
            catch
            {
                _logger.Error($"The Reach client failed while the initialization status was: {_isHttpClientInitialized}.");
                throw;
            }
        }

        /// <summary>
        /// Has no try/catch, so failures reach the caller without being logged.
        /// </summary>
        public async Task<HttpResponseMessage> Delete(string endpoint)
        {
            return await _httpClient.DeleteAsync(endpoint);
        }

        /// <summary>
        /// The WebClient has no Authorization header set, so downloads are sent without the Bearer
        /// token.
        /// </summary>
        public async Task<byte[]> DownloadData(string targetUrl)
        {
            try
            {
                return await _webClient.DownloadDataTaskAsync(new Uri(targetUrl));
            }
            catch
            {
                _logger.Error($"The Reach client failed while the initialization status was: {_isHttpClientInitialized}.");
                throw;
            }
        }

        private void InitialiseHttpClient()
        {
            if (_isHttpClientInitialized) return;
            _isHttpClientInitialized = true;
            // The key is read only once here, so later changes to the setting do not reach the
            // calls that use this default header.
            var auth = _appSettingsManager.GetAppSetting(Constants.ReachApiKey);
            _httpClient = new HttpClient();
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", auth);
        }

        private void InitialiseWebClient()
        {
            if (_isWebClientInitialized) return;
            _isWebClientInitialized = true;
            _webClient = new WebClient();
        }
    }
}
