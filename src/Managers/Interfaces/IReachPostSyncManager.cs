/*
 * Declares the Reach-side create, update and delete for a noticeboard post, plus removal of items
 * given a dictionary of external ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NoticeboardReachSyncEngine.Model.NoticeboardModel;
using NoticeboardReachSyncEngine.Model.ReachModel;

namespace NoticeboardReachSyncEngine.Managers.Interfaces
{
    public interface IReachPostSyncManager
    {
        Task<List<ReachNews>> PostReachItemSynced(NoticeboardNews post);
        Task<List<ReachNews>> UpdateReachItemSynced(NoticeboardNews post);

        Task<bool> DeleteReachItemSynced(NoticeboardNews post);

        Task DeleteExternalIds(Dictionary<string,string> externalIds);

    }
}
