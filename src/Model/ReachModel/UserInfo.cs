/*
 * Internal pair of a user id and a display name.
 */
namespace NoticeboardReachSyncEngine.Model.ReachModel
{
    internal class UserInfo
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
    }
}
