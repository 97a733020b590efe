/*
 * Pins down the ExternalId format that the external id manager keeps on a post's database row. The
 * value is either a plain non-app id or a JSON object from group id to app item id, with an
 * optional OriginalID entry for the non-app id. xUnit creates a new instance, and so a new Host,
 * for each test and disposes it afterwards. StoredPost and StoredExternalId go through the
 * database container, so the assertions check what was written to the row, not only the post
 * object.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NoticeboardReachSyncEngine.Model.NoticeboardModel;
using NoticeboardReachSyncEngine.Model.ReachModel;
using Wizdom365.DAL.EF.DAL;
using NoticeboardReachSyncEngine.Managers;
using Xunit;

namespace NoticeboardReachSyncEngine.Tests
{
    public class ExternalIdTests : IDisposable
    {
        private readonly Host _host = new Host();
        private ExternalIdManager _externalIds => _host.ExternalIds;

        public void Dispose() => _host.Dispose();

        /// <summary>
        /// Stores the post's row as the host keeps it and returns the post as the host passes it.
        /// </summary>
        internal static async Task<NoticeboardNews> StoredPost(int id, string externalId)
        {
            using (var db = new WizdomContainer())
            {
                db.NB_Item.Add(new NB_Item { ItemID = id, ExternalID = externalId });
                await db.SaveChangesAsync();
            }
            return new NoticeboardNews { Id = id, ExternalId = externalId };
        }

        internal static string StoredExternalId(int id)
        {
            using (var db = new WizdomContainer())
            {
                return db.NB_Item.Find(i => i.ItemID == id).ExternalID;
            }
        }

        /// <summary>
        /// A plain stored id moves into OriginalID, an existing map has g1 overwritten while
        /// OriginalID is kept, and a map without OriginalID gains none.
        /// </summary>
        [Theory]
        [InlineData("abc", "{\"g1\":\"n2\",\"OriginalID\":\"abc\"}")]
        [InlineData("{\"g1\":\"n1\",\"OriginalID\":\"abc\"}", "{\"g1\":\"n2\",\"OriginalID\":\"abc\"}")]
        [InlineData("{\"g1\":\"n1\"}", "{\"g1\":\"n2\"}")]
        public async Task RecordsTheAppIdsKeepingTheOriginalId(string stored, string expected)
        {
            var post = await StoredPost(5, stored);

            await _externalIds.CreateExternalIdsString(
                new List<ReachNews> { new ReachNews { GroupId = "g1", Id = "n2" } }, post);

            Assert.Equal(expected, StoredExternalId(5));
            Assert.Equal("n2", _externalIds.ReadExternalIdsString(StoredExternalId(5))["g1"]);
        }

        /// <summary>
        /// Reset makes OriginalID the whole value again, and leaves a map without one unchanged.
        /// </summary>
        [Theory]
        [InlineData("{\"g1\":\"n1\",\"OriginalID\":\"abc\"}", "abc")]
        [InlineData("{\"g1\":\"n1\"}", "{\"g1\":\"n1\"}")]
        public async Task ResetGoesBackToTheOriginalIdWhereThereIsOne(string stored, string expected)
        {
            await _externalIds.ResetExternalIdsToNoticeboardNews(await StoredPost(5, stored));

            Assert.Equal(expected, StoredExternalId(5));
        }

        [Fact]
        public void ReadsOnlyJsonMaps()
        {
            Assert.Null(_externalIds.ReadExternalIdsString("abc"));
            Assert.Null(_externalIds.ReadExternalIdsString(""));
        }

        /// <summary>
        /// A plain value is itself the non-app id, a map gives its OriginalID, and a map without
        /// one gives the empty string.
        /// </summary>
        [Theory]
        [InlineData("abc", "abc")]
        [InlineData("{\"g1\":\"n1\",\"OriginalID\":\"abc\"}", "abc")]
        [InlineData("{\"g1\":\"n1\"}", "")]
        public void ReadsTheNonAppId(string stored, string expected)
        {
            Assert.Equal(expected, _externalIds.ReadNonReachExternalId(stored));
        }

        /// <summary>
        /// OriginalID is added or replaced inside a map, while an empty value stays empty instead
        /// of taking the new id.
        /// </summary>
        [Theory]
        [InlineData("{\"g1\":\"n1\"}", "{\"g1\":\"n1\",\"OriginalID\":\"new\"}")]
        [InlineData("{\"g1\":\"n1\",\"OriginalID\":\"abc\"}", "{\"g1\":\"n1\",\"OriginalID\":\"new\"}")]
        [InlineData("", "")]
        public void UpdatesTheNonAppId(string stored, string expected)
        {
            Assert.Equal(expected,
                _externalIds.UpdateNonReachExternalIdValue(new NoticeboardNews { ExternalId = stored }, "new"));
        }
    }
}
