/*
 * Keeps the link between a noticeboard item and its Reach news items in the NB_Item.ExternalID
 * column. That column holds either a plain external id or a JSON object that maps each Reach group
 * id to a Reach news id, with any earlier plain id kept under the OriginalID key.
 * CreateExternalIdsString builds and saves that JSON and uses ReadNonReachExternalId to carry the
 * earlier id over. ResetExternalIdsToNoticeboardNews puts the plain id back. ReadExternalIdsString
 * and UpdateNonReachExternalIdValue only parse or edit the JSON and never write to the database.
 * Each database write opens its own WizdomContainer and saves at once.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NoticeboardReachSyncEngine.Model.NoticeboardModel;
using NoticeboardReachSyncEngine.Model.ReachModel;
using Wizdom365.BLL.Managers;
using Wizdom365.DAL.EF.DAL;

namespace NoticeboardReachSyncEngine.Managers
{
    public class ExternalIdManager : IExternalIdManager
    {
        private readonly ILogger _logger;

        public ExternalIdManager(ILogger logger)
        {
            _logger = logger;
        }


        public async Task CreateExternalIdsString(List<ReachNews> externalNewsitems, NoticeboardNews noticeboardNews)
        {
            // ToDictionary throws ArgumentException if two items share a GroupId, before any
            // database work. For example, items (g1,n1) and (g2,n2) give {"g1":"n1","g2":"n2"}.
            var reachGroupIdsAndExternalIds = externalNewsitems.ToDictionary(r => r.GroupId, r => r.Id);
            using (var db = new WizdomContainer())
            {
                // If no row has this id, nothing is written and nothing is logged.
                var dbNewsItem = db.NB_Item.FirstOrDefault(i => i.ItemID == noticeboardNews.Id);
                if (dbNewsItem != null)
                {
                    // A prior non-JSON id, or the OriginalID of a stored JSON map, is kept under
                    // OriginalID; a stored JSON map without OriginalID keeps nothing.
                    var originalId = ReadNonReachExternalId(dbNewsItem.ExternalID);
                    if (!string.IsNullOrWhiteSpace(originalId))
                    {
                        // For example, a stored ExternalID of "ABC" makes the saved value
                        // {"g1":"n1","OriginalID":"ABC"}.
                        reachGroupIdsAndExternalIds.Add(Constants.OriginalExternalId, originalId);
                    }

                    var externalIds = JsonConvert.SerializeObject(reachGroupIdsAndExternalIds);
                    _logger.Info($"External Ids can be updated for post {noticeboardNews.Id} to {externalIds}");
                    // This overwrites any earlier map as a whole, so group ids missing from
                    // externalNewsitems are dropped from the column.
                    dbNewsItem.ExternalID = externalIds;
                    await db.SaveChangesAsync();
                    _logger.Info(
                        $"External Ids were updated for post {noticeboardNews.Id} to {externalIds} and changes were saved");
                }
            }
        }

        /// <summary>
        /// Returns the group-id-to-news-id map. Empty input gives null. Text that is not a JSON
        /// object of strings, such as a plain id "ABC", also gives null, so callers must check for
        /// null.
        /// </summary>
        public Dictionary<string, string> ReadExternalIdsString(string externalId)
        {
            try
            {
                if (!string.IsNullOrEmpty(externalId))
                {
                    return JsonConvert.DeserializeObject<Dictionary<string, string>>(externalId);
                }

                _logger.Warn($"No external Id to target for reach");
                return null;
            }
            catch (Exception)
            {
                _logger.Warn($"Unable to parse reach external id");
                return null;
            }
        }

        /// <summary>
        /// Reads the post's in-memory ExternalId, not the database value. There is no catch here,
        /// so a non-JSON value makes DeserializeObject throw to the caller. If the map has no
        /// OriginalID, the column is left unchanged.
        /// </summary>
        public async Task ResetExternalIdsToNoticeboardNews(NoticeboardNews noticeboardNews)
        {
            var externalIds = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(noticeboardNews.ExternalId))
            {
                externalIds =
                    JsonConvert.DeserializeObject<Dictionary<string, string>>(noticeboardNews.ExternalId);
            }

            if (externalIds.Any() && externalIds.ContainsKey(Constants.OriginalExternalId))
            {
                using (var db = new WizdomContainer())
                {
                    var dbNewsItem = db.NB_Item.FirstOrDefault(i => i.ItemID == noticeboardNews.Id);

                    if (dbNewsItem != null)
                    {
                        // Replaces the whole JSON map with the plain id, so the stored Reach news
                        // ids are discarded.
                        dbNewsItem.ExternalID = externalIds[Constants.OriginalExternalId];
                        await db.SaveChangesAsync();
                        _logger.Info(
                            $"External Ids {externalIds} were wiped for post {noticeboardNews.Id} to and replaced by the original externalid {externalIds[Constants.OriginalExternalId]}");
                    }
                }
            }
        }

        /// <summary>
        /// Null or empty input is returned as given. A JSON map returns its OriginalID, or an empty
        /// string if that key is absent. Non-JSON text fails to parse and is returned unchanged.
        /// For example, "ABC" gives "ABC", {"g1":"n1","OriginalID":"ABC"} gives "ABC", and
        /// {"g1":"n1"} gives an empty string.
        /// </summary>
        public string ReadNonReachExternalId(string externalId)
        {
            try
            {
                if (!string.IsNullOrEmpty(externalId))
                {
                    var externalIds =
                        JsonConvert.DeserializeObject<Dictionary<string, string>>(externalId);

                    if (externalIds.Any() && externalIds.ContainsKey(Constants.OriginalExternalId))
                    {
                        return externalIds[Constants.OriginalExternalId];
                    }

                    return string.Empty;
                }
            }
            catch (Exception)
            {
                return externalId;
            }

            return externalId;
        }

        /// <summary>
        /// Returns the edited JSON string without saving it. For example, {"g1":"n1"} with
        /// newExternalID "X" gives {"g1":"n1","OriginalID":"X"}. An empty ExternalId or "{}" logs a
        /// warning and returns an empty string. A non-JSON value throws.
        /// </summary>
        public string UpdateNonReachExternalIdValue(NoticeboardNews noticeboardNews,
            string newExternalID)
        {
            var externalIds = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(noticeboardNews.ExternalId))
            {
                externalIds =
                    JsonConvert.DeserializeObject<Dictionary<string, string>>(noticeboardNews.ExternalId);
            }

            if (externalIds.Any())
            {
                if (externalIds.ContainsKey(Constants.OriginalExternalId))
                {
                    externalIds[Constants.OriginalExternalId] = newExternalID;
                    return JsonConvert.SerializeObject(externalIds);
                }

                externalIds.Add(Constants.OriginalExternalId, newExternalID);
                return JsonConvert.SerializeObject(externalIds);
            }

            _logger.Warn($"no external Id found for ");
            return string.Empty;
        }
    }
}
