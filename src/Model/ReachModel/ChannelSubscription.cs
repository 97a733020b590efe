/*
 * Reach channel plus notification and navigation-pinning flags.
 */
namespace NoticeboardReachSyncEngine.Model.ReachModel
{
    public class ChannelSubscription : Channel
    {
        public bool SendNotifications { get; set; }
        public bool IsPinnedToNavigation { get; set; }

    }

}
