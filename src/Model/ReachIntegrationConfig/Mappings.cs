/*
 * One configured link from a noticeboard channel to a Reach channel and group.
 * ReachConfigurationManager fills it by XPath.
 */
using System;
using System.Xml.Serialization;

namespace NoticeboardReachSyncEngine.Model.ReachIntegrationConfig
{
    [XmlRoot(ElementName = "mappings")]
    [Serializable]
    public class Mappings
    {
        [XmlElement(ElementName = "reach")]
        public ReachMapping ReachMapping { get; set; }
        [XmlElement(ElementName = "wizdom")]
        public WizdomMapping WizdomMapping { get; set; }
    }
}
