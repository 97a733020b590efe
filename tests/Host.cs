using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AppApiStandIn;
using Microsoft.AspNetCore.Builder;
using NoticeboardReachSyncEngine.Managers;
using NoticeboardReachSyncEngine.Utility;
using Wizdom365.BLL.Managers;
using Xunit;

// The engine reads its settings and container path from the environment, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NoticeboardReachSyncEngine.Tests
{
    /// <summary>
    /// The engine's classes joined as the host joins them, over a configuration file and a
    /// container file of their own, against the app API stand-in on a free loopback port.
    /// </summary>
    internal class Host : IDisposable
    {
        /// <summary>
        /// Reach-side channel ids and group ids, written into the mappings below and compared
        /// against in the tests.
        /// </summary>
        public const string News = "11111111-1111-1111-1111-111111111111";
        public const string Events = "22222222-2222-2222-2222-222222222222";
        public const string Hr = "33333333-3333-3333-3333-333333333333";
        public const string GroupA = "aaaaaaaa-aaaa-aaaa-aaaa-aaaaaaaaaaaa";
        public const string GroupB = "bbbbbbbb-bbbb-bbbb-bbbb-bbbbbbbbbbbb";

        /// <summary>
        /// Noticeboard channels 1 and 2 go to group A, channel 3 to group B.
        /// </summary>
        private static readonly string[][] Mappings =
        {
            new[] { "1", News, GroupA }, new[] { "2", Events, GroupA }, new[] { "3", Hr, GroupB }
        };

        /// <summary>
        /// A fresh temporary directory per Host keeps config.xml, NB_Item.json and test images from
        /// one test apart from every other test's.
        /// </summary>
        public readonly string Folder = Directory.CreateTempSubdirectory().FullName;
        public readonly ILogger Logger = new ConsoleLogger();
        public readonly ReachConfigurationManager Configuration;
        public readonly ExternalIdManager ExternalIds;
        public readonly ISubscriptionSyncManager Subscriptions;
        public readonly INewsSyncManager NewsSync;
        public readonly AppApi Api = new AppApi(Path.Combine(AppContext.BaseDirectory, "seed.json"));
        public readonly string ApiUri;
        private readonly WebApplication _app;

        public Host(string enabled = "true", string viewId = "view-1", int mappings = 3)
        {
            // Port 0 lets the operating system pick a free port, and the real address is read back
            // from Urls once the app has started.
            _app = Api.Build("http://127.0.0.1:0");
            _app.StartAsync().GetAwaiter().GetResult();
            ApiUri = _app.Urls.First();
            // The engine is given the base address with a trailing slash appended.
            var apiUri = ApiUri + "/";
            // Points the engine's item store at a file inside this host's own folder.
            Environment.SetEnvironmentVariable("NB_ITEM_FILE", Path.Combine(Folder, "NB_Item.json"));
            Environment.SetEnvironmentVariable(Constants.ReachApiUri, apiUri);
            Environment.SetEnvironmentVariable(Constants.ReachApiKey, "standin-key");
            var configPath = Path.Combine(Folder, "config.xml");
            // Writes Config/Noticeboard/ReachMobileApp. Take(mappings) keeps the first n rows, so
            // 0 writes no mappings and 1 writes only channel 1 to News in group A.
            new XElement("Config", new XElement("Noticeboard", new XElement("ReachMobileApp",
                new XElement("enabled", enabled),
                new XElement("displayURL", "https://intranet.example/news/"),
                new XElement("reachSubscriptionSyncViewId", viewId),
                Mappings.Take(mappings).Select(m => new XElement("mappings",
                    new XElement("wizdom", new XElement("channelId", m[0])),
                    new XElement("reach", new XElement("channelId", m[1]), new XElement("groupId", m[2]))))))
            ).Save(configPath);

            // The configuration manager must exist before the subscription and post managers that
            // take it, and all of them share one client.
            var appSettings = new EnvironmentAppSettingsManager();
            var client = new ReachAuthenticatedHttpClient(Logger, appSettings);
            Configuration = new ReachConfigurationManager(Logger, new XmlFileConfigurationManager(configPath),
                appSettings, client);
            ExternalIds = new ExternalIdManager(Logger);
            Subscriptions = new SubscriptionSyncManager(Logger, Configuration, client);
            var postSync = new ReachPostSyncManager(Logger, Configuration, client, ExternalIds,
                new ReachImageSyncManager(Logger, Configuration, client),
                new ReachLanguageManager(Logger, Configuration, client));
            NewsSync = new NewsSyncManager(Configuration, postSync);
        }

        public void Dispose() => _app.StopAsync().GetAwaiter().GetResult();
    }
}
