/*
 * String constants shared by the engine: XPath pieces under the ReachMobileApp configuration node,
 * app setting keys, Reach API endpoint paths, and fixed values written into synced items.
 */
namespace NoticeboardReachSyncEngine
{
    public static class Constants
    {

        /// <summary>
        /// Element names such as "enabled", "mappings" or displayURL are appended to this path to
        /// form the XPath queries.
        /// </summary>
        public static string ReachEngineConfigBaseAddress => "/Config/Noticeboard/ReachMobileApp/";
        public static string DisplayUrl => "displayURL";
        public static string ReachSubscriptionSyncViewId => "reachSubscriptionSyncViewId";
        public static string ReachApiUri => "ReachApiUri";
        public static string ReachApiKey => "ReachApiKey";
        public static string SubscriptionsEndpoint => "/api/v1/subscriptions/current";
        public static string NewsEndpoint => "/api/v1/news";
        public static string NewsEditorEndpoint => "/api/v1/editor/news/";
        /// <summary>
        /// ReadReachChannels appends this to ApiUri, whose trailing slash is trimmed, so the
        /// leading '/' supplies the only separator.
        /// </summary>
        public static string ChannelsEndpoint => "/api/v1/subscriptions/current/channels";
        public static string CondenseSource => "Noticeboard";
        public static string ReachContextParam => "NBShowItemFS=1";
        public static string BannerInfoImageType => "image";
        public static string OriginalExternalId => "OriginalID";
    }
}
