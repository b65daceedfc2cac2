using System.Collections.Generic;

namespace Streaming
{
    /// <summary>
    /// The address keys of one streamed sample: its time address and, per channel key, the
    /// address holding that channel's data. IsValid is set when the time is picked up.
    /// </summary>
    internal class StreamKeyItem
    {
        private readonly int index;
        private readonly Dictionary<string, string> dataKeys = new Dictionary<string, string>();

        public StreamKeyItem(int index)
        {
            this.index = index;
        }

        public int Index { get { return index; } }

        public string TimeKey { get; private set; }

        public bool IsValid { get; set; }

        public void SetTimeKey(string timeKey)
        {
            TimeKey = timeKey;
        }

        public void AddKey(string channelKey, string addressKey)
        {
            dataKeys.Add(channelKey, addressKey);
        }

        public string GetDataKey(string channelKey)
        {
            return dataKeys[channelKey];
        }
    }
}
