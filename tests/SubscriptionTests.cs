using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NoticeboardReachSyncEngine.Model;
using Xunit;

namespace NoticeboardReachSyncEngine.Tests
{
    public class SubscriptionTests
    {
        /// <summary>
        /// A channel outside the mappings, expected in the user's subscriptions before and after
        /// syncing.
        /// </summary>
        private const string Canteen = "44444444-4444-4444-4444-444444444444";

        private static Task<bool> Sync(Host host, List<int> channels, string upn = "anna@contoso.example") =>
            host.Subscriptions.UpdateReachSubscriptions(new NoticeboardChannelSubscriptionConfig
            {
                UserUpn = upn, ViewId = "view-1", TargetedNoticeboardChannelIds = channels
            });

        private static string[] Subscriptions(Host host) =>
            host.Api.User("upn", "anna@contoso.example")["channels"].AsArray()
                .Select(c => $"{c["id"]} {c["sendNotifications"]} {c["isPinnedToNavigation"]}").ToArray();

        [Fact]
        public async Task KeepsUnmappedChannelsAndReplacesMappedOnesByTheTargetedSet()
        {
            using var host = new Host();

            // Channel 9 has no mapping and is ignored. Channels 2 and 3 add Events and Hr, pinned
            // and with notifications. News, from channel 1, is not targeted and is absent.
            Assert.True(await Sync(host, new List<int> { 2, 3, 9 }));

            Assert.Equal(new[] { $"{Canteen} true false", $"{Host.Events} true true", $"{Host.Hr} true true" },
                Subscriptions(host));
        }

        [Fact]
        public async Task AUserFollowingNoChannelKeepsOnlyUnmappedChannels()
        {
            using var host = new Host();

            // Null targets select no mapped channel, so only the unmapped Canteen subscription
            // remains.
            Assert.True(await Sync(host, null));

            Assert.Equal(new[] { $"{Canteen} true false" }, Subscriptions(host));
        }

        [Theory]
        [InlineData("false", "view-1", 3)]
        [InlineData("true", "view-2", 3)]
        [InlineData("true", "view-1", 0)]
        public async Task SkipsWhenDisabledForAnotherViewOrWithoutMappings(string enabled, string viewId, int mappings)
        {
            using var host = new Host(enabled, viewId, mappings);
            var before = Subscriptions(host);

            Assert.False(await Sync(host, new List<int> { 2 }));

            Assert.Equal(before, Subscriptions(host));
        }

        [Fact]
        public async Task AnUnknownUserThrows()
        {
            using var host = new Host();

            await Assert.ThrowsAnyAsync<Exception>(() => Sync(host, new List<int> { 2 }, "nobody@contoso.example"));
        }
    }
}
