/*
 * Shape of the ReachMobileApp configuration element: an enabled flag, a display URL and a repeated
 * mappings list.
 */
using System;
using System.Xml.Serialization;

namespace NoticeboardReachSyncEngine.Model.ReachIntegrationConfig
{
    [XmlRoot(ElementName = "ReachMobileApp")]
    [Serializable]
    public class ReachIntegrationConfig
    {
        [XmlElement(ElementName = "enabled")]
        public string Enabled { get; set; }
        [XmlElement(ElementName = "displayURL")]
        public string DisplayURL { get; set; }
        [XmlElement(ElementName = "mappings")]
        public Mappings[] Mappings { get; set; }
    }
}
