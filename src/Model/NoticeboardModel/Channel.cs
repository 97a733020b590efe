/*
 * Noticeboard channel with an integer id, unlike the GUID-keyed Reach channel.
 */
namespace NoticeboardReachSyncEngine.Model.NoticeboardModel
{
    public class Channel
    {
        public string Name { get; set; }
        public int Id { get; set; }
    }
}
