using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Streaming
{
    /// <summary>
    /// Writes the streamed samples to the local storage as CSV: a header line with the time, the
    /// channels and the trigger, then one line per valid sample.
    /// </summary>
    internal class StreamingDatabase : IStreamingDataBase
    {
        private readonly ChannelManager channelManager;
        private readonly Time time;
        private readonly TriggerManager triggerManager;
        private readonly LocalStorage storage;

        public event Action<Message> ErrorOccured;

        public StreamingDatabase(ChannelManager channelManager, TimeManager timeManager, TriggerManager triggerManager, LocalStorage storage)
        {
            this.channelManager = channelManager;
            this.time = timeManager.GetTime("BasicTime");
            this.triggerManager = triggerManager;
            this.storage = storage;
            storage.ErrorOccured += msg => { if (ErrorOccured != null) ErrorOccured(msg); };
        }

        /// <summary>
        /// A new record file is made for every run, then the header is written.
        /// </summary>
        public void StartSequence()
        {
            storage.Initialize();
            storage.Start();
            SaveInfo();
        }

        public void StopSequence()
        {
            storage.Stop();
        }

        public bool CheckState()
        {
            return storage.CheckConnection();
        }

        public void SaveOneLine()
        {
            SaveData();
        }

        public void SaveInfo()
        {
            var texts = new List<string>();
            texts.Add(time.Label);
            foreach (BasicChannel channel in channelManager.EnumerateChannels())
            {
                texts.Add(channel.PointerLabel + " " + channel.Signal.Name);
            }
            texts.Add("Trigger");
            storage.AddColumnLine(texts.ToArray());
        }

        public void SaveData()
        {
            var texts = new List<string>();
            texts.Add(time.Quantization.Decode((int)time.LatestValue).ToString(CultureInfo.CurrentCulture));
            foreach (BasicChannel channel in channelManager.EnumerateChannels())
            {
                texts.Add(channel.LatestValue.ToString(CultureInfo.CurrentCulture));
            }
            texts.Add(triggerManager.LatestValue ? "1" : "0");
            storage.AddColumnLine(texts.ToArray());
        }
    }
}
