/*
 * Turns one noticeboard post into one app news item per app group that its channels map into, and
 * keeps those items in step over HTTP. Each operation starts from GenerateReachNews, which builds
 * the items from the channel mappings, the app's default language and a link back to the post.
 * Items are then created by POST or updated by PUT, each followed by a banner upload when the post
 * has an image. The post's ExternalId holds a JSON map from group id to app item id, possibly with
 * an OriginalID entry for a non-app id, and the external id manager reads and stores it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NoticeboardReachSyncEngine.Managers.Interfaces;
using NoticeboardReachSyncEngine.Model;
using NoticeboardReachSyncEngine.Model.NoticeboardModel;
using NoticeboardReachSyncEngine.Model.ReachModel;
using NoticeboardReachSyncEngine.Utility.Interfaces;
using Wizdom365.BLL.Managers;

namespace NoticeboardReachSyncEngine.Managers
{
    /// <summary>
    /// Keeps one Reach item per app group that a post's channels map into, and records their ids
    /// on the post.
    /// </summary>
    public class ReachPostSyncManager : IReachPostSyncManager
    {
        private readonly ILogger _logger;
        private readonly IReachConfigurationManager _configurationManager;
        private readonly IReachAuthenticatedHttpClient _reachClient;
        private readonly IExternalIdManager _externalIdManager;
        private readonly IReachImageSyncManager _imageSyncManager;
        private readonly IReachLanguageManager _languageManager;

        public ReachPostSyncManager(ILogger logger, IReachConfigurationManager configurationManager,
            IReachAuthenticatedHttpClient reachClient, IExternalIdManager externalIdManager,
            IReachImageSyncManager imageSyncManager, IReachLanguageManager languageManager)
        {
            _logger = logger;
            _configurationManager = configurationManager;
            _reachClient = reachClient;
            _externalIdManager = externalIdManager;
            _imageSyncManager = imageSyncManager;
            _languageManager = languageManager;
        }

        public async Task<List<ReachNews>> PostReachItemSynced(NoticeboardNews post)
        {
            try
            {
                var createdItems = new List<ReachNews>();
                foreach (var reachNews in await GenerateReachNews(post))
                {
                    createdItems.Add(await CreateReachItem(reachNews, post.ImageUrl));
                }

                // Stores the group-to-item-id map and keeps a plain earlier id as OriginalID: a
                // stored abc and a created item n2 in group g1 become
                // {"g1":"n2","OriginalID":"abc"}.
                await _externalIdManager.CreateExternalIdsString(createdItems, post);
                return createdItems;
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to post noticeboard item " + post.Id + " to Reach", ex);
                throw;
            }
        }

        /// <summary>
        /// Groups that already hold an item have it updated, new groups get one created, and the
        /// items of groups no longer mapped are deleted.
        /// </summary>
        public async Task<List<ReachNews>> UpdateReachItemSynced(NoticeboardNews post)
        {
            try
            {
                // A plain id or an empty value reads as null, so every group is treated as new and
                // gets a created item.
                var externalIds = _externalIdManager.ReadExternalIdsString(post.ExternalId) ?? new Dictionary<string, string>();
                var syncedItems = new List<ReachNews>();
                foreach (var reachNews in await GenerateReachNews(post))
                {
                    // Keys must match the group id text that GenerateReachNews produces from the
                    // mapping's Guid.
                    if (externalIds.TryGetValue(reachNews.GroupId, out var reachId))
                    {
                        // With the stored id set, both the PUT body and the later banner PUT point
                        // at the existing item.
                        reachNews.Id = reachId;
                        using (var response = await _reachClient.PutHttpContent(
                                   _configurationManager.ApiUri + Constants.NewsEditorEndpoint + reachId, ToJson(reachNews)))
                        {
                            response.EnsureSuccessStatusCode();
                        }
                        if (!string.IsNullOrEmpty(post.ImageUrl))
                        {
                            await _imageSyncManager.SendBannerImageForReachPost(reachNews, post.ImageUrl);
                        }
                        syncedItems.Add(reachNews);
                        // Removing matched groups leaves only the groups the post no longer maps
                        // into, plus OriginalID. For example, a stored {g1:n1, g2:n2,
                        // OriginalID:abc} and a post now mapped to g1 and g3 give a PUT to n1, a
                        // new item for g3, and n2 left for deletion.
                        externalIds.Remove(reachNews.GroupId);
                    }
                    else
                    {
                        syncedItems.Add(await CreateReachItem(reachNews, post.ImageUrl));
                    }
                }

                await DeleteExternalIds(externalIds);
                await _externalIdManager.CreateExternalIdsString(syncedItems, post);
                return syncedItems;
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to update noticeboard item " + post.Id + " on Reach", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns false when the post holds no Reach ids; otherwise deletes its items and puts the
        /// original id back on the post.
        /// </summary>
        public async Task<bool> DeleteReachItemSynced(NoticeboardNews post)
        {
            try
            {
                var externalIds = _externalIdManager.ReadExternalIdsString(post.ExternalId);
                // Null means the stored value is not a JSON map, for example a plain id or an
                // empty string, so there is nothing on the app to delete.
                if (externalIds == null)
                {
                    return false;
                }

                await DeleteExternalIds(externalIds);
                // Puts a stored OriginalID back as the whole ExternalId, so
                // {"g1":"n1","OriginalID":"abc"} becomes abc; a map without OriginalID is left as
                // it was.
                await _externalIdManager.ResetExternalIdsToNoticeboardNews(post);
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to delete noticeboard item " + post.Id + " from Reach", ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the Reach item of each entry but OriginalID; an unsuccessful status is logged as
        /// a warning.
        /// </summary>
        public async Task DeleteExternalIds(Dictionary<string, string> externalIds)
        {
            // OriginalID names a non-app id, so it is skipped rather than sent as an item to
            // delete.
            foreach (var externalId in externalIds.Where(e => e.Key != Constants.OriginalExternalId))
            {
                using (var response = await _reachClient.Delete(
                           _configurationManager.ApiUri + Constants.NewsEditorEndpoint + externalId.Value))
                {
                    // A failed status, such as an item that is already gone, only logs a warning,
                    // so the remaining items are still deleted; exceptions thrown by the client
                    // itself still propagate.
                    if (!response.IsSuccessStatusCode)
                    {
                        _logger.Warn("Reach item " + externalId.Value + " was not deleted: " + response.ReasonPhrase);
                    }
                }
            }
        }

        /// <summary>
        /// One Reach item per app group that the post's channels map into, carrying that group's
        /// channels.
        /// </summary>
        private async Task<List<ReachNews>> GenerateReachNews(NoticeboardNews post)
        {
            var defaultLanguage = await _languageManager.GetReachDefaultLanguage();
            // For example, display URL U and post 5 give U?NBItemID=5& followed by the context
            // parameter constant.
            var externalUrl = _configurationManager.ReadDisplayUrlFromConfig() + "?NBItemID=" + post.Id + "&" +
                              Constants.ReachContextParam;

            // A post without channels yields no mappings and so an empty list. Groups keep the
            // order in which they first appear among the mappings. Distinct drops a channel
            // reached through two noticeboard channels: mappings 3 to HR in group B, 4 to HR in
            // group B and 7 to News in group A give an item for B with HR once and an item for A
            // with News.
            return _configurationManager.ReadChannelMappings(post.Channels ?? Enumerable.Empty<int>())
                .GroupBy(m => m.ReachMapping.GroupId)
                .Select(group => new ReachNewsConfigurationOutput
                {
                    ReachGroupId = group.Key.ToString(),
                    ReachChannels = group.Select(m => m.ReachMapping.ChannelId).Distinct()
                        .Select(id => new Model.ReachModel.Channel { Id = id }).ToList()
                })
                .Select(output => new ReachNews(post, defaultLanguage, externalUrl)
                {
                    GroupId = output.ReachGroupId,
                    Channels = output.ReachChannels
                }).ToList();
        }

        /// <summary>
        /// POSTs the item and returns the created one with its Reach id, its banner sent when the
        /// post has an image.
        /// </summary>
        private async Task<ReachNews> CreateReachItem(ReachNews reachNews, string imageUrl)
        {
            ReachNews createdItem;
            using (var response = await _reachClient.PostHttpContent(
                       _configurationManager.ApiUri + Constants.NewsEndpoint, ToJson(reachNews)))
            {
                response.EnsureSuccessStatusCode();
                // The created item comes from the reply body, so it carries the id the app
                // assigned, and the caller records that id.
                createdItem = JsonConvert.DeserializeObject<ReachNews>(await response.Content.ReadAsStringAsync());
            }

            if (!string.IsNullOrEmpty(imageUrl))
            {
                await _imageSyncManager.SendBannerImageForReachPost(createdItem, imageUrl);
            }
            return createdItem;
        }

        private static HttpContent ToJson(ReachNews reachNews)
        {
            return new StringContent(JsonConvert.SerializeObject(reachNews), Encoding.UTF8, "application/json");
        }
    }
}
