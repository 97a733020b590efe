/*
 * Per-language entry in ReachNews.Contents, keyed by the same language code.
 */
namespace NoticeboardReachSyncEngine.Model.ReachModel
{
    public class Content
    {
        public bool Active { get; set; }
        public string Language { get; set; }
        public string Title { get; set; }
        public string ExternalUrl { get; set; }
    }
}
