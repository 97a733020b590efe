/*
 * Rebuilds one user's Reach channel subscription list from the noticeboard channels that user
 * targets. UpdateReachSubscriptions continues only when the sync engine is enabled, the request's
 * view id matches the configured one and at least one channel mapping exists. It then looks up the
 * Reach user by UPN and keeps the user's current subscriptions to channels that no mapping covers.
 * To these it adds the Reach channels mapped from the targeted noticeboard channels, and it sends
 * the combined list in one impersonated PUT. Mapped channels the user no longer targets are
 * therefore left out of that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using NoticeboardReachSyncEngine.Model;
using NoticeboardReachSyncEngine.Model.ReachModel;
using NoticeboardReachSyncEngine.Utility.Interfaces;
using Wizdom365.BLL.Managers;
using NoticeboardReachSyncEngine.Managers.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NoticeboardReachSyncEngine.Managers
{
    public class SubscriptionSyncManager : ISubscriptionSyncManager
    {
        private readonly ILogger _logger;
        private readonly IReachConfigurationManager _configurationManager;
        /// <summary>
        /// Carries every Reach call made here. The user lookup and the channel list use plain Get,
        /// while reading and writing the user's current channels use the impersonated variants with
        /// the Reach user id.
        /// </summary>
        private readonly IReachAuthenticatedHttpClient _reachClient;

        public SubscriptionSyncManager(ILogger logger, IReachConfigurationManager configurationManager, IReachAuthenticatedHttpClient reachClient)
        {
            _logger = logger;
            _configurationManager = configurationManager;
            _reachClient = reachClient;
        }

        /// <summary>
        /// Returns false without calling Reach when sync is disabled, the view id differs or no
        /// mappings exist; otherwise it returns whether the final PUT succeeded.
        /// </summary>
        public async Task<bool> UpdateReachSubscriptions(NoticeboardChannelSubscriptionConfig channelSubscriptionConfiguration)
        {
            try
            {
                _logger.Info(
                    "Reach sync engine is about to sync channel subscriptions PUT.");

                if(!_configurationManager.ReadSyncEngineEnabled())
                {
                    return false;
                }

                if (_configurationManager.ReadSubscriptionSyncViewId() != channelSubscriptionConfiguration.ViewId)
                {
                    return false;
                }

                List<Model.ReachIntegrationConfig.Mappings> allMappings =
                    _configurationManager.ReadAllChannelMappings().ToList();

                if (!allMappings.Any())
                {
                    _logger.Warn("No Reach mappings subscription sync is impossible");
                    return false;
                }
                var user = await GetUserInfo(channelSubscriptionConfiguration.UserUpn);

                // The full mapping list is passed here, not only the targeted mappings, so every
                // mapped channel is stripped and only unmanaged subscriptions survive.
                var currentNonSyncedSubscriptions = await GetUsersNonSyncedChannels(user, allMappings);

                // A user who follows no noticeboard channel has a null list, which counts as empty.
                List<int> targetedNoticeboardChannelIds = channelSubscriptionConfiguration.TargetedNoticeboardChannelIds ?? new List<int>();
                var newSubscriptions = await GetUsersChannelsToSync(user, targetedNoticeboardChannelIds);

                // Example: current subscriptions 3, 5 and 9, mapped Reach channels 5 and 7, and a
                // target of only the channel mapped to 7 give the list 3, 9 plus 7, so 5 is
                // dropped.
                currentNonSyncedSubscriptions.AddRange(newSubscriptions);

                return await UpdateReachChannelSubscriptions(user.Id, currentNonSyncedSubscriptions);
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to update Reach channel subscriptions", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the user's current subscriptions minus any whose id equals a mapped Reach
        /// channel id; when the user has no current subscriptions it returns early with an empty
        /// list.
        /// </summary>
        private async Task<List<ChannelSubscription>> GetUsersNonSyncedChannels(UserInfo user, List<Model.ReachIntegrationConfig.Mappings> allReachMappings)
        {
            try
            {
                var currentSubscriptions = await GetUsersCurrentSubscriptions(user.Id);
                if (!currentSubscriptions.Any())
                {
                    _logger.Info(user.Id + " has no subscriptions");
                    return new List<ChannelSubscription>();
                }

                foreach (var mapping in allReachMappings)
                {
                    var equivalentSubscription =
                        currentSubscriptions.Find(cs => mapping.ReachMapping.ChannelId == cs.Id);

                    // Find yields null when no subscription matches, and removing null then
                    // changes nothing; only the first match for each mapping is removed.
                    currentSubscriptions.Remove(equivalentSubscription);
                }

                if (currentSubscriptions.Any())
                {
                    return currentSubscriptions;
                }
                return new List<ChannelSubscription>();
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to get Reach channel that are not synced. Unsafe to continue for user "
                              + user.DisplayName + ",ID " + user.Id, ex);
                throw;
            }
            
        }
        /// <summary>
        /// Maps the targeted noticeboard channel ids to Reach channels; when none of them has a
        /// mapping it returns an empty list without calling Reach.
        /// </summary>
        private async Task<List<ChannelSubscription>> GetUsersChannelsToSync(UserInfo user, List<int> noticeboardChannelIds)
        {
            try
            {
                var allSyncableMappings = _configurationManager.ReadChannelMappings(noticeboardChannelIds);
                var updatedChannelSubscriptions = new List<ChannelSubscription>();
                var mappings = allSyncableMappings.ToList();

                if (!mappings.Any())
                {
                    return updatedChannelSubscriptions;
                }
                using (var response =
                    await _reachClient.Get(_configurationManager.ApiUri + Constants.ChannelsEndpoint))
                {
                    var reachChannels =
                        JsonConvert.DeserializeObject<List<ChannelSubscription>>(await response.Content
                            .ReadAsStringAsync());

                    foreach (var mapping in mappings)
                    {
                        var channel = reachChannels.FirstOrDefault(c => c.Id == mapping.ReachMapping.ChannelId);
                        // Several noticeboard channels can map to one Reach channel, and the All
                        // check adds that channel once. For example, mappings 1 to 5, 2 to 5 and 3
                        // to 7 yield channels 5 and 7; a mapped id that Reach does not return is
                        // skipped.
                        if (channel != null && updatedChannelSubscriptions.All(cs => channel.Id != cs.Id))
                        {
                            // Each synced channel is sent pinned to navigation and with
                            // notifications on, whatever the user had set before.
                            channel.IsPinnedToNavigation = true;
                            channel.SendNotifications = true;
                            updatedChannelSubscriptions.Add(channel);
                        }
                    }
                }

                if (updatedChannelSubscriptions.Any())
                {
                    return updatedChannelSubscriptions;
                }
                return new List<ChannelSubscription>();
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to get get channels to sync. Unable to continue for user "+user.DisplayName+",ID "+user.Id,ex);
                throw;
            }
        }
    
        /// <summary>
        /// Resolves the noticeboard UPN to the Reach user; its Id drives the impersonated calls and
        /// its display name appears in error logs.
        /// </summary>
        private async Task<UserInfo> GetUserInfo(string wizdomUpn)
        {
            try
            {
                using (var response = await _reachClient.Get(_configurationManager.ApiUri + "/api/v1/users/" + wizdomUpn + "/info"))
                {
                    return JsonConvert.DeserializeObject<UserInfo>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Reach sync could not find reach equivalent for " + wizdomUpn, ex);
                throw;
            }
        }

        private async Task<List<ChannelSubscription>> GetUsersCurrentSubscriptions(string userId)
        {
            try
            {
                using (var response = await _reachClient.GetImpersonated(_configurationManager.ApiUri + "/api/v1/users/current", userId))
                {
                    var currentUser = JObject.Parse(await response.Content.ReadAsStringAsync());
                    // Only the channels array of the current-user object is read; the rest of the
                    // payload is ignored.
                    return currentUser["channels"].ToObject<List<ChannelSubscription>>();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }
        /// <summary>
        /// Serializes the full list as JSON and PUTs it as the impersonated user; a non-success
        /// status is logged with its reason and body and returned as false rather than thrown.
        /// </summary>
        private async Task<bool> UpdateReachChannelSubscriptions(string userId,List<ChannelSubscription> subscriptions)
        {
            var jsonSub = JsonConvert.SerializeObject(subscriptions);
            using HttpContent stringContent = new StringContent(jsonSub, Encoding.UTF8, "application/json");

            using var updateSubscriptionResponse =
                await _reachClient.PutHttpContentImpersonated(_configurationManager.ApiUri + "/api/v1/users/current/channels", stringContent, userId);

            if (!updateSubscriptionResponse.IsSuccessStatusCode)
            {
                _logger.Warn("Sync of Reach channel subscriptions did not occur. "+
                             updateSubscriptionResponse.ReasonPhrase+
                             " :Content "+await updateSubscriptionResponse.Content.ReadAsStringAsync());
            }
            return updateSubscriptionResponse.IsSuccessStatusCode;
        }
    }
}
