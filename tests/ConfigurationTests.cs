/*
 * Checks what the configuration manager reads from the Host fixture's settings and from the app
 * API: the integration values, the engine switch and the channel list. Each test builds its own
 * Host and disposes it at the end of the method.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace NoticeboardReachSyncEngine.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void ReadsTheIntegrationSettings()
        {
            using var host = new Host();
            var configuration = host.Configuration;

            Assert.True(configuration.ReadSyncEngineEnabled());
            Assert.Equal("https://intranet.example/news", configuration.ReadDisplayUrlFromConfig());
            Assert.Equal("view-1", configuration.ReadSubscriptionSyncViewId());
            Assert.Equal(host.ApiUri, configuration.ApiUri);
            Assert.Equal("standin-key", configuration.ReadReachApiKey());
            Assert.Equal(3, configuration.ReadAllChannelMappings().Count());
            // Of channels 3 and 7, only 3 has a mapping, so the unmapped channel is left out
            // rather than failing the read.
            var mapping = Assert.Single(configuration.ReadChannelMappings(new[] { 3, 7 }));
            Assert.Equal(3, mapping.WizdomMapping.ChannelId);
            Assert.Equal(Guid.Parse(Host.Hr), mapping.ReachMapping.ChannelId);
            Assert.Equal(Guid.Parse(Host.GroupB), mapping.ReachMapping.GroupId);
        }

        [Theory]
        [InlineData("false")]
        [InlineData("yes")]
        [InlineData("")]
        public void AnythingButTrueLeavesTheEngineDisabledWithoutApiUri(string enabled)
        {
            using var host = new Host(enabled);
            var configuration = host.Configuration;

            Assert.False(configuration.ReadSyncEngineEnabled());
            Assert.Null(configuration.ApiUri);
        }

        [Fact]
        public async Task ListsTheAppChannels()
        {
            using var host = new Host();

            var channels = await host.Configuration.ReadReachChannels();

            Assert.Equal(new[] { "News", "Events", "HR", "Canteen" }, channels.Select(c => c.Name));
            // The list keeps the order the app returns, so index 2 is HR.
            Assert.Equal(Guid.Parse(Host.Hr), channels[2].Id);
        }
    }
}
