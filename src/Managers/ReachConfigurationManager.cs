/*
 * Reads the Reach integration settings. Enablement, display URL, subscription view id and channel
 * mappings come from the XML configuration under ReachMobileApp, and the API address and key come
 * from app settings. The list of Reach channels comes from the API through the authenticated
 * client. The constructor sets ApiUri once and only when the engine is enabled: it stays null when
 * the engine is disabled and is set to an empty string if reading fails. ReadReachChannels builds
 * its address from ApiUri. Most readers return null, false or an empty string for missing or bad
 * values, but the mapping readers let parse errors escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.XPath;
using Newtonsoft.Json;
using NoticeboardReachSyncEngine.Model;
using NoticeboardReachSyncEngine.Model.ReachIntegrationConfig;
using NoticeboardReachSyncEngine.Model.ReachModel;
using NoticeboardReachSyncEngine.Utility.Interfaces;
using Wizdom365.BLL.Managers;

namespace NoticeboardReachSyncEngine.Managers
{
    public class ReachConfigurationManager : IReachConfigurationManager
    {
        private readonly ILogger _logger;
        private readonly IConfigurationManager _configurationManager;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IReachAuthenticatedHttpClient _reachClient;
        public string ApiUri { get; set; }

        public ReachConfigurationManager(
            ILogger logger,
            IConfigurationManager configurationManager,
            IAppSettingsManager appSettingsManager,
            IReachAuthenticatedHttpClient reachClient)
        {
            _logger = logger;
            _configurationManager = configurationManager;
            _appSettingsManager = appSettingsManager;
            _reachClient = reachClient;

            try
            {
                // A missing or bad enabled value already yields false here. The catch covers
                // failures of the app setting lookup, and a null setting also lands there because
                // TrimEnd would throw on it.
                if (ReadSyncEngineEnabled())
                {
                    // Trimming the trailing '/' stops a doubled slash when an endpoint that starts
                    // with '/' is appended.
                    ApiUri = _appSettingsManager.GetAppSetting(Constants.ReachApiUri).TrimEnd('/');
                }
            }
            catch (Exception ex)
            {
                _logger.Info("Reach integration can not get api uri, the module may not be enabled: " + ex.Message);
                ApiUri = string.Empty;
            }
        }

        public string ReadReachApiKey()
        {
            return _appSettingsManager.GetAppSetting(Constants.ReachApiKey);
        }

        /// <summary>
        /// Every mappings element must have an integer wizdom/channelId, or int.Parse("") throws
        /// FormatException. Only the elements whose id is in channels then have their reach
        /// channelId and groupId parsed with Guid.Parse. ToList runs the query here, so parse
        /// errors surface inside this call. For example, channels [5] with elements for 5 and 7
        /// returns one Mappings for channel 5.
        /// </summary>
        public IEnumerable<Mappings> ReadChannelMappings(IEnumerable<int> channels)
        {
            return _configurationManager.GetWizdomConfiguration()
                .XPathSelectElements(Constants.ReachEngineConfigBaseAddress + "mappings")
                .Select(mapping => new
                {
                    mapping,
                    noticeboardChannelId =
                        int.Parse(mapping.XPathSelectElement("wizdom/channelId")?.Value ?? string.Empty)
                })
                .Where(c => channels.Contains(c.noticeboardChannelId))
                .Select(c => new
                {
                    content = c,
                    reachChannelId = Guid.Parse(c.mapping.XPathSelectElement("reach/channelId")?.Value ?? string.Empty)
                })
                .Select(c => new
                {
                    content = c,
                    reachGroupId = Guid.Parse(c.content.mapping.XPathSelectElement("reach/groupId")?.Value ?? string.Empty)
                })
                .Select(c =>
                    new Mappings
                    {
                        WizdomMapping = new WizdomMapping
                        {
                            ChannelId = c.content.content.noticeboardChannelId
                        },
                        ReachMapping = new ReachMapping
                        {
                            ChannelId = c.content.reachChannelId,
                            GroupId = c.reachGroupId
                        }
                    }).ToList();
        }

        /// <summary>
        /// Same as ReadChannelMappings but without the channel filter, so every mappings element
        /// needs a valid integer id and two valid GUIDs, or the whole call throws.
        /// </summary>
        public IEnumerable<Mappings> ReadAllChannelMappings()
        {
            return _configurationManager.GetWizdomConfiguration()
                .XPathSelectElements(Constants.ReachEngineConfigBaseAddress + "mappings")
                .Select(mapping => new
                {
                    mapping,
                    noticeboardChannelId =
                        int.Parse(mapping.XPathSelectElement("wizdom/channelId")?.Value ?? string.Empty)
                })
                .Select(c => new
                {
                    content = c,
                    reachChannelId = Guid.Parse(c.mapping.XPathSelectElement("reach/channelId")?.Value ?? string.Empty)
                })
                .Select(c => new
                {
                    content = c,
                    reachGroupId = Guid.Parse(c.content.mapping.XPathSelectElement("reach/groupId")?.Value ?? string.Empty)
                })
                .Select(c =>
                    new Mappings
                    {
                        WizdomMapping = new WizdomMapping
                        {
                            ChannelId = c.content.content.noticeboardChannelId
                        },
                        ReachMapping = new ReachMapping
                        {
                            ChannelId = c.content.reachChannelId,
                            GroupId = c.reachGroupId
                        }
                    }).ToList();
        }

        /// <summary>
        /// Convert.ToBoolean ignores case and surrounding spaces: "True" or " false " parse, while
        /// "1" or "yes" are logged as errors and return false. A missing element also returns
        /// false.
        /// </summary>
        public bool ReadSyncEngineEnabled()
        {
            var enabled = _configurationManager.GetWizdomConfiguration()
                .XPathSelectElement(Constants.ReachEngineConfigBaseAddress + "enabled")?.Value;

            if (string.IsNullOrEmpty(enabled)) return false;
            try
            {
                var enabledBool = Convert.ToBoolean(enabled);
                _logger.Info($"sync engine found enabled = {enabledBool}");
                return enabledBool;
            }
            catch (Exception ex)
            {
                _logger.Error("Incorrect Integration enabled value", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns null when the element is missing.
        /// </summary>
        public string ReadSubscriptionSyncViewId()
        {
            return _configurationManager.GetWizdomConfiguration()
                .XPathSelectElement(Constants.ReachEngineConfigBaseAddress + Constants.ReachSubscriptionSyncViewId)
                ?.Value;
        }

        /// <summary>
        /// An empty or missing value is turned into an exception so that it is logged as an error,
        /// and the method returns an empty string. A found value loses its trailing '/'.
        /// </summary>
        public string ReadDisplayUrlFromConfig()
        {
            try
            {
                var displayUrl = _configurationManager.GetWizdomConfiguration()
                    .XPathSelectElement(Constants.ReachEngineConfigBaseAddress + Constants.DisplayUrl)?.Value;

                _logger.Info("Sync Engine display url found to be " + displayUrl);
                if (!string.IsNullOrEmpty(displayUrl))
                {
                    return displayUrl.TrimEnd('/');
                }
                throw new NullReferenceException("A display url is not configured for the Reach Noticeboard integration");
            }
            catch (Exception ex)
            {
                _logger.Error("Incorrect Integration displayURL value", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Any failure, whether in the request or in parsing the body, is logged and returns null,
        /// so callers must check for null.
        /// </summary>
        public async Task<List<Channel>> ReadReachChannels()
        {
            try
            {
                var channelAddress = ApiUri + Constants.ChannelsEndpoint;
                var channelsResponse = await _reachClient.Get(channelAddress);
                return JsonConvert.DeserializeObject<List<Channel>>(await channelsResponse.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                return null;
            }
        }
    }
}
