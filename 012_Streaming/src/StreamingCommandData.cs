using System.Collections.Generic;
using VTCommonLib;

namespace Streaming
{
    /// <summary>
    /// A streaming read command: the addresses to read (base time, the samples, the state) and the
    /// stream key items whose samples one answer carries.
    /// </summary>
    internal class StreamingCommandData : CommandData2
    {
        private readonly string key;
        private readonly List<StreamKeyItem> streamKeyItems = new List<StreamKeyItem>();

        public StreamingCommandData(string key, PacketFormatterBaseImpl pf)
            : base(pf)
        {
            this.key = key;
        }

        public string Key { get { return key; } }

        public void AddStreamKeyItem(StreamKeyItem item)
        {
            streamKeyItems.Add(item);
        }

        public IEnumerable<StreamKeyItem> GetStreamKeyItems()
        {
            return streamKeyItems;
        }
    }
}
