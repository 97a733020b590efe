/*
 * Banner type and image id for a Reach news item. Constants defines "image" as one type value.
 */
using System.Xml.Schema;

namespace NoticeboardReachSyncEngine.Model.ReachModel
{
    public class BannerInfo
    {
        public string Type { get; set; }
        public string ImageId { get; set; }
    }
}
