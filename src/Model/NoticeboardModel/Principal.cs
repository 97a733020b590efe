/*
 * Display name and login name of a noticeboard user.
 */
namespace NoticeboardReachSyncEngine.Model.NoticeboardModel
{
    public class Principal
    {
        public string DisplayName { get; set; }
        public string LoginName { get; set; }
    }
}
