using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NoticeboardReachSyncEngine.Model.NoticeboardModel;
using Xunit;

namespace NoticeboardReachSyncEngine.Tests
{
    public class NewsTests
    {
        /// <summary>
        /// A post stored with the plain id "abc", with an image, on channels 1 (group A) and 3 (group B).
        /// </summary>
        private static async Task<NoticeboardNews> StoredPost(Host host)
        {
            var image = Path.Combine(host.Folder, "banner.png");
            File.WriteAllBytes(image, new byte[] { 1, 2, 3 });
            var post = await ExternalIdTests.StoredPost(7, "abc");
            post.Heading = "Summer party";
            // Channel 1 maps to group A and channel 3 to group B, so this post yields two app
            // items.
            post.Channels = new[] { 1, 3 };
            post.Author = new Principal { DisplayName = "Anna Berg", LoginName = "anna@contoso.example" };
            post.ImageUrl = new Uri(image).AbsoluteUri;
            return post;
        }

        /// <summary>
        /// The recorded external id is a JSON object keyed by group id, with OriginalID holding the
        /// id the item had before syncing.
        /// </summary>
        private static Dictionary<string, string> RecordedIds() =>
            JsonConvert.DeserializeObject<Dictionary<string, string>>(ExternalIdTests.StoredExternalId(7));

        [Fact]
        public async Task PostsOneItemPerAppGroupWithItsBanner()
        {
            using var host = new Host();

            var created = await host.NewsSync.PostNoticeboardItemWithReach(await StoredPost(host));

            // Items come back in mapping order, group A before group B.
            Assert.Equal(new[] { Host.GroupA, Host.GroupB }, created.Select(c => c.GroupId));
            Assert.Equal(new Dictionary<string, string>
            {
                [Host.GroupA] = created[0].Id, [Host.GroupB] = created[1].Id, ["OriginalID"] = "abc"
            }, RecordedIds());
            var item = host.Api.News[created[0].Id];
            Assert.Equal(Host.News, (string)item["channels"][0]["id"]);
            Assert.Equal("https://intranet.example/news?NBItemID=7&NBShowItemFS=1",
                (string)item["contents"]["en"]["externalUrl"]);
            Assert.All(host.Api.News.Values, news =>
            {
                Assert.Equal("image", (string)news["bannerInfo"]["type"]);
                Assert.Equal(new byte[] { 1, 2, 3 }, host.Api.Images[(string)news["bannerInfo"]["imageId"]]);
            });
        }

        [Fact]
        public async Task UpdatesTheItemsOfMappedGroupsAndDeletesTheOthers()
        {
            using var host = new Host();
            var post = await StoredPost(host);
            var created = await host.NewsSync.PostNoticeboardItemWithReach(post);
            // Update reads the group map from ExternalId, so the recorded value is copied onto the
            // post first.
            post.ExternalId = ExternalIdTests.StoredExternalId(7);
            // Channels 1 and 2 both map to group A, so group A's item is updated in place and
            // group B's item is deleted.
            post.Channels = new[] { 1, 2 };
            post.Heading = "Summer party moved";

            var updated = await host.NewsSync.UpdateNoticeboardItemWithReach(post);

            Assert.Equal(created[0].Id, Assert.Single(updated).Id);
            var item = Assert.Single(host.Api.News).Value;
            Assert.Equal("Summer party moved", (string)item["contents"]["en"]["title"]);
            // The one remaining item carries both of group A's channels, News and Events.
            Assert.Equal(new[] { Host.News, Host.Events }, item["channels"].AsArray().Select(c => (string)c["id"]));
            Assert.Equal(new Dictionary<string, string> { [Host.GroupA] = created[0].Id, ["OriginalID"] = "abc" },
                RecordedIds());
        }

        [Fact]
        public async Task UpdatingAPostWithoutChannelsDeletesItsItems()
        {
            using var host = new Host();
            var post = await StoredPost(host);
            await host.NewsSync.PostNoticeboardItemWithReach(post);
            post.ExternalId = ExternalIdTests.StoredExternalId(7);
            // Null channels map to no group, so every recorded item is removed.
            post.Channels = null;

            Assert.Empty(await host.NewsSync.UpdateNoticeboardItemWithReach(post));

            Assert.Empty(host.Api.News);
        }

        [Fact]
        public async Task DeletesTheItemsAndPutsTheOriginalIdBack()
        {
            using var host = new Host();
            var post = await StoredPost(host);
            await host.NewsSync.PostNoticeboardItemWithReach(post);
            post.ExternalId = ExternalIdTests.StoredExternalId(7);

            Assert.True(await host.NewsSync.DeleteNoticeboardItemWithReach(post));

            Assert.Empty(host.Api.News);
            // Delete puts the plain id back into the item store.
            Assert.Equal("abc", ExternalIdTests.StoredExternalId(7));
        }

        [Fact]
        public async Task ADisabledEngineSendsNothing()
        {
            using var host = new Host("false");
            var post = await StoredPost(host);

            Assert.Empty(await host.NewsSync.PostNoticeboardItemWithReach(post));
            Assert.Empty(await host.NewsSync.UpdateNoticeboardItemWithReach(post));
            Assert.False(await host.NewsSync.DeleteNoticeboardItemWithReach(post));
            Assert.Empty(host.Api.News);
            Assert.Equal("abc", ExternalIdTests.StoredExternalId(7));
        }

        [Fact]
        public async Task DeletingAPostNeverSyncedGivesFalse()
        {
            using var host = new Host();

            // ExternalId is still the plain "abc" rather than a group map, so there is nothing to
            // delete.
            Assert.False(await host.NewsSync.DeleteNoticeboardItemWithReach(await StoredPost(host)));
            Assert.Equal("abc", ExternalIdTests.StoredExternalId(7));
        }
    }
}
