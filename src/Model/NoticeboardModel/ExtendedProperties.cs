/*
 * Has no members. It exists only as the type of NoticeboardNews.ExtendedProperties.
 */
namespace NoticeboardReachSyncEngine.Model.NoticeboardModel
{
    public class ExtendedProperties
    {
    }
}
