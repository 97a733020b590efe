/*
 * Reach channel with a GUID id. ReadReachChannels deserializes a list of these.
 */
using System;

namespace NoticeboardReachSyncEngine.Model.ReachModel
{
    public class Channel
    {
        public string Name { get; set; }
        public Guid Id { get; set; }
    }
}
