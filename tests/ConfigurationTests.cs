using System;
using System.Linq;
using Xunit;

namespace NoticeboardReachSyncEngine.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void ReadsTheIntegrationSettings()
        {
            var configuration = new Host(apiUri: "http://127.0.0.1:5080/").Configuration;

            Assert.True(configuration.ReadSyncEngineEnabled());
            Assert.Equal("https://intranet.example/news", configuration.ReadDisplayUrlFromConfig());
            Assert.Equal("view-1", configuration.ReadSubscriptionSyncViewId());
            Assert.Equal("http://127.0.0.1:5080", configuration.ApiUri);
            Assert.Equal("standin-key", configuration.ReadReachApiKey());
            Assert.Equal(3, configuration.ReadAllChannelMappings().Count());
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
            var configuration = new Host(enabled).Configuration;

            Assert.False(configuration.ReadSyncEngineEnabled());
            Assert.Null(configuration.ApiUri);
        }
    }
}
