/*
 * Gives an app post a banner in three HTTP steps through the authenticated client. It downloads
 * the image bytes from their URL, uploads them as a multipart form to the images endpoint and
 * reads the new image id from the reply, then PUTs the whole post, now carrying that id, to the
 * editor endpoint. The post sync manager calls it after creating or updating an item whose post
 * has an image. Any failure is logged with the image URL and post id and rethrown, so the caller's
 * own handler logs it again.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NoticeboardReachSyncEngine.Managers.Interfaces;
using NoticeboardReachSyncEngine.Model.ReachModel;
using NoticeboardReachSyncEngine.Utility.Interfaces;
using Wizdom365.BLL.Managers;

namespace NoticeboardReachSyncEngine.Managers
{
    /// <summary>
    /// Uploads a post's image to Reach and sets it as the banner of a Reach post.
    /// </summary>
    public class ReachImageSyncManager : IReachImageSyncManager
    {
        private readonly ILogger _logger;
        private readonly IReachConfigurationManager _configurationManager;
        private readonly IReachAuthenticatedHttpClient _reachClient;

        public ReachImageSyncManager(ILogger logger, IReachConfigurationManager configurationManager, IReachAuthenticatedHttpClient reachClient)
        {
            _logger = logger;
            _configurationManager = configurationManager;
            _reachClient = reachClient;
        }

        /// <summary>
        /// Downloads the image, uploads it, and PUTs the post with the uploaded image as its banner.
        /// </summary>
        public async Task SendBannerImageForReachPost(ReachNews postToReceiveImage, string imageUrl)
        {
            try
            {
                var image = await _reachClient.DownloadData(imageUrl);
                // The form field is named file, and the file name is the last segment of the image
                // URL.
                var form = new MultipartFormDataContent { { new ByteArrayContent(image), "file", Path.GetFileName(imageUrl) } };
                var bannerInfo = GenerateBannerInfoForReachPost();
                using (var response = await _reachClient.PostFormContent(_configurationManager.ApiUri + "/api/v1/images", form))
                {
                    response.EnsureSuccessStatusCode();
                    bannerInfo.ImageId = (string)JObject.Parse(await response.Content.ReadAsStringAsync())["id"];
                }

                // The banner is set on the caller's object, so after return the caller's item
                // carries the BannerInfo with its image id.
                postToReceiveImage.BannerInfo = bannerInfo;
                // The PUT sends every field of the post, not only the banner, so the item on the
                // app takes the post's current content as well.
                HttpContent stringContent = new StringContent(JsonConvert.SerializeObject(postToReceiveImage), Encoding.UTF8, "application/json");
                using (var response = await _reachClient.PutHttpContent(
                           _configurationManager.ApiUri + Constants.NewsEditorEndpoint + postToReceiveImage.Id, stringContent))
                {
                    response.EnsureSuccessStatusCode();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to send banner image " + imageUrl + " for Reach post " + postToReceiveImage.Id, ex);
                throw;
            }
        }

        public BannerInfo GenerateBannerInfoForReachPost()
        {
            return new BannerInfo { Type = Constants.BannerInfoImageType };
        }
    }
}
