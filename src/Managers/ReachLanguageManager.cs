/*
 * Asks the app API for its current subscription and returns the defaultLanguage property of the
 * JSON reply. The post sync calls it once per post or update, with no caching here, and a failed
 * request or a non-success status is logged and rethrown.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using NoticeboardReachSyncEngine.Utility.Interfaces;
using Wizdom365.BLL.Managers;

namespace NoticeboardReachSyncEngine.Managers
{
    /// <summary>
    /// Reads the default language from the app's current subscription.
    /// </summary>
    public class ReachLanguageManager : IReachLanguageManager
    {
        private readonly ILogger _logger;
        private readonly IReachConfigurationManager _configurationManager;
        private readonly IReachAuthenticatedHttpClient _reachClient;

        public ReachLanguageManager(ILogger logger, IReachConfigurationManager configurationManager, IReachAuthenticatedHttpClient reachClient)
        {
            _logger = logger;
            _configurationManager = configurationManager;
            _reachClient = reachClient;
        }

        public async Task<string> GetReachDefaultLanguage()
        {
            try
            {
                using (var response = await _reachClient.Get(_configurationManager.ApiUri + Constants.SubscriptionsEndpoint))
                {
                    response.EnsureSuccessStatusCode();
                    // A reply without defaultLanguage gives null through the string cast rather
                    // than an exception.
                    return (string)JObject.Parse(await response.Content.ReadAsStringAsync())["defaultLanguage"];
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to read the Reach default language", ex);
                throw;
            }
        }
    }
}
