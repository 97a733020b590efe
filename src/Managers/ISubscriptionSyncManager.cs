/*
 * Declares the subscription sync entry point; its result reports whether Reach subscriptions were
 * updated.
 */
using System.Threading.Tasks;
using NoticeboardReachSyncEngine.Model;

namespace NoticeboardReachSyncEngine.Managers
{
    public interface ISubscriptionSyncManager
    {
        Task<bool> UpdateReachSubscriptions(NoticeboardChannelSubscriptionConfig channelSubscriptionConfiguration);
    }
}
