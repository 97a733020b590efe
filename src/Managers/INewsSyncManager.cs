/*
 * Declares the entry points that carry a noticeboard news post to Reach on create, update and
 * delete; create and update return the affected Reach news items, and delete returns a success
 * flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NoticeboardReachSyncEngine.Model;
using NoticeboardReachSyncEngine.Model.NoticeboardModel;
using NoticeboardReachSyncEngine.Model.ReachModel;
using NoticeboardReachSyncEngine.Utility.Interfaces;
using Wizdom365.BLL.Managers;
using NoticeboardReachSyncEngine.Managers.Interfaces;

namespace NoticeboardReachSyncEngine.Managers
{
    public interface INewsSyncManager
    {
        Task<List<ReachNews>> PostNoticeboardItemWithReach(NoticeboardNews post);
        Task<List<ReachNews>> UpdateNoticeboardItemWithReach(NoticeboardNews post);
        Task<bool> DeleteNoticeboardItemWithReach(NoticeboardNews post);

    }
}
