/*
 * Runs one engine command from the command line against the configured app API, wiring the
 * managers the way the host does. Settings from the environment and config.xml feed the
 * configuration, and one authenticated client is shared by the configuration, post, image,
 * language and subscription managers. For post, update and delete it loads a NoticeboardNews from
 * a JSON file, makes sure the post's database row exists before the sync, runs the sync, and
 * prints its result and the row's ExternalID afterwards. The other commands sync subscriptions
 * from a JSON config, or print the app channels next to the configured mappings.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NoticeboardReachSyncEngine.Managers;
using NoticeboardReachSyncEngine.Model;
using NoticeboardReachSyncEngine.Model.NoticeboardModel;
using NoticeboardReachSyncEngine.Utility;
using Wizdom365.BLL.Managers;
using Wizdom365.DAL.EF.DAL;

namespace NoticeboardReachSyncEngine.Example
{
    /// <summary>
    /// The host's part: creates the engine's classes, joins them as the noticeboard host does, and
    /// runs one command: post|update|delete news.json, subscriptions config.json, or channels.
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var logger = new ConsoleLogger();
            var appSettings = new EnvironmentAppSettingsManager();
            var client = new ReachAuthenticatedHttpClient(logger, appSettings);
            var configuration = new ReachConfigurationManager(logger,
                new XmlFileConfigurationManager(Path.Combine(AppContext.BaseDirectory, "config.xml")), appSettings, client);
            var postSync = new ReachPostSyncManager(logger, configuration, client, new ExternalIdManager(logger),
                new ReachImageSyncManager(logger, configuration, client),
                new ReachLanguageManager(logger, configuration, client));
            INewsSyncManager newsSync = new NewsSyncManager(configuration, postSync);
            ISubscriptionSyncManager subscriptionSync = new SubscriptionSyncManager(logger, configuration, client);

            switch (args[0])
            {
                case "post":
                case "update":
                case "delete":
                    var post = JsonConvert.DeserializeObject<NoticeboardNews>(File.ReadAllText(args[1]));
                    using (var db = new WizdomContainer())
                    {
                        // The stored row wins over the JSON file. A new post id gets a row with
                        // the file's ExternalId, while a known one takes the ExternalID left by an
                        // earlier run, so update and delete see the app item ids that post
                        // recorded.
                        var row = db.NB_Item.FirstOrDefault(i => i.ItemID == post.Id);
                        if (row == null)
                        {
                            db.NB_Item.Add(new NB_Item { ItemID = post.Id, ExternalID = post.ExternalId });
                            await db.SaveChangesAsync();
                        }
                        else
                        {
                            post.ExternalId = row.ExternalID;
                        }
                    }

                    // Post and update give a list of items and delete gives a bool, so the result
                    // is held as object only for printing.
                    object result = args[0] == "post" ? await newsSync.PostNoticeboardItemWithReach(post)
                        : args[0] == "update" ? await newsSync.UpdateNoticeboardItemWithReach(post)
                        : await newsSync.DeleteNoticeboardItemWithReach(post);
                    Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.Indented));
                    // A new container reloads the row, so the printed ExternalID is the value the
                    // sync stored, such as the group-to-item-id map after a post.
                    using (var db = new WizdomContainer())
                    {
                        Console.WriteLine("ExternalID: " + db.NB_Item.First(i => i.ItemID == post.Id).ExternalID);
                    }
                    break;
                case "subscriptions":
                    var subscriptionConfig = JsonConvert.DeserializeObject<NoticeboardChannelSubscriptionConfig>(
                        File.ReadAllText(args[1]));
                    Console.WriteLine("Subscriptions synced: " + await subscriptionSync.UpdateReachSubscriptions(subscriptionConfig));
                    break;
                case "channels":
                    // Shows the app's channels next to the noticeboard-to-app channel mappings
                    // read from configuration.
                    Console.WriteLine(JsonConvert.SerializeObject(await configuration.ReadReachChannels(), Formatting.Indented));
                    Console.WriteLine(JsonConvert.SerializeObject(configuration.ReadAllChannelMappings(), Formatting.Indented));
                    break;
                default:
                    Console.WriteLine("Commands: post|update|delete <news.json>, subscriptions <config.json>, channels");
                    break;
            }
        }
    }
}
