/*
 * Declares a single asynchronous lookup of Reach's default language, returned as a string.
 */
using Newtonsoft.Json;
using System.Threading.Tasks;
using Wizdom365.BLL.Managers;
using NoticeboardReachSyncEngine.Model.ReachModel;
using NoticeboardReachSyncEngine.Utility.Interfaces;

namespace NoticeboardReachSyncEngine.Managers
{
    public interface IReachLanguageManager
    {
        Task<string> GetReachDefaultLanguage();
    }
}
