/*
 * Author of a Reach news item, filled from a noticeboard Principal.
 */
namespace NoticeboardReachSyncEngine.Model.ReachModel
{
    public class Owner
    {
        public string DisplayName { get; set; }
        public string UserPrincipalName { get; set; }
    }
}
