using System;

namespace Streaming
{
    /// <summary>
    /// Communication load: the share of read samples that carried valid data, with its peak.
    /// </summary>
    public class Load
    {
        private readonly string key;

        public event Action LoadUpdates;

        public Load(string key)
        {
            this.key = key;
            LatestLoadData = new LoadData(0, 0);
        }

        public string Key { get { return key; } }

        public LoadData LatestLoadData { get; private set; }

        /// <summary>
        /// Null until the first update.
        /// </summary>
        public LoadData PeakLoadData { get; private set; }

        public void UpdateLoad(int effectiveCount, int addressCount)
        {
            LatestLoadData = new LoadData(effectiveCount, addressCount);
            if (PeakLoadData == null || LatestLoadData > PeakLoadData)
            {
                PeakLoadData = LatestLoadData;
            }
            if (LoadUpdates != null)
            {
                LoadUpdates();
            }
        }
    }

    /// <summary>
    /// A file size limit in bytes.
    /// </summary>
    internal class FileSize
    {
        private readonly long byteSize;

        public FileSize(long byteSize)
        {
            this.byteSize = byteSize;
        }

        public long ByteSize { get { return byteSize; } }
    }
}
