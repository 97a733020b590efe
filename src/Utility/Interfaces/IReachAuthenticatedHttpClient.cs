/*
 * Declares the HTTP calls made to Reach; each method returns the raw response, which the shown
 * callers read and dispose. The Impersonated variants also take a Reach user id, which the
 * subscription sync uses to read and write that user's current channels.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace NoticeboardReachSyncEngine.Utility.Interfaces
{
    public interface IReachAuthenticatedHttpClient
    {
        Task<HttpResponseMessage> Get(string endpoint);

        Task<HttpResponseMessage> GetImpersonated(string endpoint, string userId);

        Task<HttpResponseMessage> PutHttpContentImpersonated(string endpoint, HttpContent body,string userId);

        Task<HttpResponseMessage> PostHttpContent(string endpoint, HttpContent body);
        Task<HttpResponseMessage> PostFormContent(string endpoint, MultipartFormDataContent body);

        Task<HttpResponseMessage> PutHttpContent(string endpoint, HttpContent body);
        Task<HttpResponseMessage> Delete(string endpoint);

        Task<byte[]> DownloadData(string targetUrl);
    }
}
