/*
 * Noticeboard side of a mapping, holding the integer channel id that posts are matched on.
 */
using System;
using System.Xml.Serialization;

namespace NoticeboardReachSyncEngine.Model.ReachIntegrationConfig
{
    [XmlRoot(ElementName = "wizdom")]
    [Serializable]
    public class WizdomMapping
    {
        [XmlElement(ElementName = "channelId")]
        public int ChannelId { get; set; }
    }
}
