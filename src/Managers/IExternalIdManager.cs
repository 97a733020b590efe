/*
 * Declares how a list of Reach news items is turned into an external id string on a noticeboard
 * post, how that string is read back as a dictionary, how the ids are reset, and how a non-Reach
 * id is read.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NoticeboardReachSyncEngine.Model;
using NoticeboardReachSyncEngine.Model.NoticeboardModel;
using NoticeboardReachSyncEngine.Model.ReachModel;
using NoticeboardReachSyncEngine.Utility.Interfaces;
using Newtonsoft.Json;
using Wizdom365.BLL.Managers;

namespace NoticeboardReachSyncEngine.Managers
{
    public interface IExternalIdManager
    {
        Task CreateExternalIdsString(List<ReachNews> externalNewsitems,
            NoticeboardNews noticeboardNews);


        Dictionary<string, string> ReadExternalIdsString(string externalId);

        Task ResetExternalIdsToNoticeboardNews(NoticeboardNews noticeboardNews);

        string ReadNonReachExternalId(string externalId);
    }
}
