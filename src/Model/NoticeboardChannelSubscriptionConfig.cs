/*
 * Settings for syncing noticeboard channel subscriptions: target noticeboard channel ids, a user
 * UPN and a view id.
 */
using System.Collections.Generic;

namespace NoticeboardReachSyncEngine.Model
{
    public class NoticeboardChannelSubscriptionConfig
    {
        public List<int> TargetedNoticeboardChannelIds { get; set; }
        public string UserUpn { get; set; }
        public string ViewId { get; set; }
    }
}
