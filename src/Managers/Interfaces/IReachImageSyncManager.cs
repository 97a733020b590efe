/*
 * Declares two operations: sending a banner image from a URL to a Reach post, and producing banner
 * info for Reach posts.
 */
using System.Threading.Tasks;
using NoticeboardReachSyncEngine.Model.ReachModel;

namespace NoticeboardReachSyncEngine.Managers.Interfaces
{
    public interface IReachImageSyncManager
    {

        Task SendBannerImageForReachPost(ReachNews postToReceiveImage, string imageUrl);

        BannerInfo GenerateBannerInfoForReachPost();

    }
}
