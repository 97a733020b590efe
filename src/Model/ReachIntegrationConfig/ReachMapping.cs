/*
 * Reach side of a mapping. ReadChannelMappings fills both ids with Guid.Parse, so the configured
 * text must be valid GUIDs.
 */
using System;
using System.Xml.Serialization;

namespace NoticeboardReachSyncEngine.Model.ReachIntegrationConfig
{
    [XmlRoot(ElementName = "reach")]
    [Serializable]
    public class ReachMapping
    {
        [XmlElement(ElementName = "channelId")]
        public Guid ChannelId { get; set; }
        [XmlElement(ElementName = "groupId")]
        public Guid GroupId { get; set; }
    }
}
