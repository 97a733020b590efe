/*
 * Declares read access to the Reach integration settings: API base address and key, display URL,
 * the enable switch, channel mappings, the subscription sync view id, and the channel list fetched
 * from Reach.
 */
using System.Collections.Generic;
using NoticeboardReachSyncEngine.Model;
using NoticeboardReachSyncEngine.Model.ReachModel;
using Wizdom365.BLL.Managers;
using NoticeboardReachSyncEngine.Managers.Interfaces;
using NoticeboardReachSyncEngine.Utility.Interfaces;
using System.Threading.Tasks;

namespace NoticeboardReachSyncEngine.Managers
{
    public interface IReachConfigurationManager
    {
        /// <summary>
        /// SubscriptionSyncManager appends endpoint paths that begin with a slash directly to this
        /// value when it builds Reach URLs.
        /// </summary>
        string ApiUri { get; set; }
        /// <summary>
        /// Returns only the mappings for the given noticeboard channel ids.
        /// </summary>
        IEnumerable<Model.ReachIntegrationConfig.Mappings> ReadChannelMappings(
            IEnumerable<int> channels);

        IEnumerable<Model.ReachIntegrationConfig.Mappings> ReadAllChannelMappings();
        bool ReadSyncEngineEnabled();

        string ReadDisplayUrlFromConfig();

        string ReadReachApiKey();

        Task<List<Model.ReachModel.Channel>> ReadReachChannels();

        string ReadSubscriptionSyncViewId();
    }
}
