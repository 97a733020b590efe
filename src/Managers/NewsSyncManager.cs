/*
 * Puts the sync-engine switch in front of the post sync manager. Each call reads the switch from
 * configuration at that moment and, only when it is on, passes the post through and returns the
 * post sync's result unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NoticeboardReachSyncEngine.Managers.Interfaces;
using NoticeboardReachSyncEngine.Model.NoticeboardModel;
using NoticeboardReachSyncEngine.Model.ReachModel;

namespace NoticeboardReachSyncEngine.Managers
{
    /// <summary>
    /// Hands noticeboard creates, updates and deletes to the post sync while the engine is enabled;
    /// otherwise nothing is sent and an empty list or false comes back.
    /// </summary>
    public class NewsSyncManager : INewsSyncManager
    {
        private readonly IReachConfigurationManager _configurationManager;
        private readonly IReachPostSyncManager _postSyncManager;

        public NewsSyncManager(IReachConfigurationManager configurationManager, IReachPostSyncManager postSyncManager)
        {
            _configurationManager = configurationManager;
            _postSyncManager = postSyncManager;
        }

        public async Task<List<ReachNews>> PostNoticeboardItemWithReach(NoticeboardNews post)
        {
            if (!_configurationManager.ReadSyncEngineEnabled())
            {
                // A post with no mapped channels also yields an empty list, so callers cannot tell
                // a disabled engine from a post with nothing to sync.
                return new List<ReachNews>();
            }
            return await _postSyncManager.PostReachItemSynced(post);
        }

        public async Task<List<ReachNews>> UpdateNoticeboardItemWithReach(NoticeboardNews post)
        {
            if (!_configurationManager.ReadSyncEngineEnabled())
            {
                return new List<ReachNews>();
            }
            return await _postSyncManager.UpdateReachItemSynced(post);
        }

        public async Task<bool> DeleteNoticeboardItemWithReach(NoticeboardNews post)
        {
            if (!_configurationManager.ReadSyncEngineEnabled())
            {
                // False here matches the post sync's answer for a post that holds no app item ids.
                return false;
            }
            return await _postSyncManager.DeleteReachItemSynced(post);
        }
    }
}
