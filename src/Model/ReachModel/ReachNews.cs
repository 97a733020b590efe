/*
 * Reach news item, built from a noticeboard post so that Reach shows a link back to the post
 * instead of its body. The mapping constructor sets only the content, owner, status and dates. Id,
 * GroupId, Channels and BannerInfo are left null for the caller to fill. ExternalIdManager later
 * stores Id against GroupId.
 */
using System;
using System.Collections.Generic;
using NoticeboardReachSyncEngine.Model.NoticeboardModel;
using NoticeboardReachSyncEngine.Utility;

namespace NoticeboardReachSyncEngine.Model.ReachModel
{
    public class ReachNews
    {
        public string Id { get; set; }
        public string Source { get; set; }
        public Dictionary<string, Content> Contents { get; set; }
        public string GroupId { get; set; }
        public Owner Owner { get; set; }
        public List<Channel> Channels { get; set; }
        public string Status { get; set; }
        public bool UseExternalContent { get; set; }
        public DateTime ExpiryDate { get; set; }
        public DateTime PublishingDate { get; set; }
        public BannerInfo BannerInfo { get; set; }

       
        public ReachNews()
        {
        }

        /// <summary>
        /// Creates exactly one Contents entry, keyed and tagged with languageCode. That entry is
        /// active and carries the external URL and the post heading as title. The constructor
        /// throws NullReferenceException if the post has no Author.
        /// </summary>
        public ReachNews(NoticeboardNews noticeboardPost, string languageCode, string externalUrl)
        {
            this.Source = Constants.CondenseSource;
            this.Contents = new Dictionary<string, Content>
            {
                {
                    languageCode,
                    new Content
                    {
                        Active = true,
                        ExternalUrl = externalUrl,
                        Title = noticeboardPost.Heading,
                        Language = languageCode
                    }
                }
            };
            this.Owner = new Owner
            {
                DisplayName = noticeboardPost.Author.DisplayName,
                UserPrincipalName = noticeboardPost.Author.LoginName
            };
            this.Status = "approved";
            // Together with ExternalUrl, this makes the item point at the noticeboard post rather
            // than carry its text.
            this.UseExternalContent = true;
            // DateTimeOffset.DateTime drops the offset, so 09:00 at +02:00 is sent as 09:00 with
            // no zone.
            this.PublishingDate = noticeboardPost.Start.DateTime;
            this.ExpiryDate = noticeboardPost.End.DateTime;
        }
    }
}
