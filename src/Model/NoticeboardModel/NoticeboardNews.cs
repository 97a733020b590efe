/*
 * Noticeboard post as seen by the sync engine: timing, text, channels, author and image.
 */
using System;
using System.Collections.Generic;

namespace NoticeboardReachSyncEngine.Model.NoticeboardModel
{
    public class NoticeboardNews
    {
        public DateTimeOffset Start { get; set; }
        public DateTimeOffset End { get; set; }
        public string Content { get; set; }
        public string Heading { get; set; }
        /// <summary>
        /// Integer noticeboard channel ids, matched against wizdom/channelId in the configured
        /// mappings.
        /// </summary>
        public IEnumerable<int> Channels { get; set; }
        public int Id { get; set; }
        public ExtendedProperties ExtendedProperties { get; set; }
        public object AlternateAuthor { get; set; }
        /// <summary>
        /// ReachNews copies DisplayName and LoginName into its Owner, so a null Author makes that
        /// constructor throw.
        /// </summary>
        public Principal Author { get; set; }
        public string Summary { get; set; }
        public List<object> Translations { get; set; }
        /// <summary>
        /// Holds either a plain id or the JSON map of Reach group ids to news ids, with OriginalID,
        /// that ExternalIdManager maintains.
        /// </summary>
        public string ExternalId { get; set; }
        public string ImageUrl { get; set; }
    }
}
