/*
 * Holds one time axis: it reads raw integer times from protocol address items, keeps those within
 * 10000 of a base time item in a TimeLine buffer, and exposes them either raw or decoded through
 * Quantization. PickupTimeData fills the buffer and marks each StreamKeyItem valid or invalid.
 * SnapShot then freezes the active window, so GetLastDatas returns a fixed array while later saves
 * continue. Two instances count as equal by timeKey alone, and TimeManager relies on that to
 * reject duplicates.
 */
using System.Collections.Generic;
using System.Linq;
using VTCommonLib;

namespace Streaming
{
    /// <summary>
    /// X軸成分に相当する時刻に関連する情報を保持するクラスです。
    /// </summary>
    internal class Time
    {
        // 内部で保持している i2t の Key
        private readonly string timeKey;
        private readonly string baseTimeKey;
        // タイム外部アドレスのリスト
        private readonly string[] waveTimeKeys;

        private readonly ProtocolManager2Impl protocol;

        private readonly string label;
        private readonly LocalStorage storage;
        private readonly TimeLine timeLine;
        private readonly LocalStorage localStorage;

        public Time(string timeKey, string baseTimeKey, string[] waveTimeKeys, ProtocolManager2Impl protocol, SignalQuantization quantization, string label, LocalStorage storage)
        {
            // The buffer uses the TimeLine defaults of 256 active entries and 1024 entries in the
            // second queue.
            timeLine = new TimeLine();

            this.timeKey = timeKey;
            this.baseTimeKey = baseTimeKey;
            this.waveTimeKeys = waveTimeKeys;
            this.protocol = protocol;
            this.Quantization = quantization;
            this.label = label;
            this.storage = storage;
        }

        public string Key
        {
            get { return timeKey; }
        }

        public byte Id
        {
            get { return 0xff; }
        }

        public string Label
        {
            get { return label; }
        }

        public SignalQuantization Quantization { get; private set; }
        public Signal Signal { get; private set; }

        public decimal LatestValue
        {
            get
            {
                // Returns the newest saved value as a decimal without decoding it through
                // Quantization. Last() throws if nothing has been saved since construction or
                // since ClearTimeData.
                return timeLine.GetLatestData();
            }
        }

        /// <summary>
        /// タイム外部アドレスのKeyを取得します。
        /// </summary>
        /// <returns>タイム外部アドレスのKey値</returns>
        public IEnumerable<string> GetTimeAddressKeys()
        {
            return waveTimeKeys;
        }
        internal void ClearTimeData()
        {
            timeLine.Clear();
        }

        /// <summary>
        /// 引数 Time が現在のインスタンスと同じ I2t を保持しているかどうかを判定します。
        /// </summary>
        /// <param name="time">Time</param>
        /// <returns>一致の場合は true、不一致の場合は false</returns>
        public bool Same(Time time)
        {
            // Compares keys only, so two instances with different labels or address lists still
            // count as the same.
            return time.timeKey.Equals(timeKey);
        }

        internal IEnumerable<int> GetLastDatas()
        {
            return timeLine.GetLastData();
        }

        public void SnapShot()
        {
            timeLine.SnapShot();
        }

        public void PickupTimeData(StreamKeyItem key, out int effectiveCount, out int addressCount)
        {

            //Timeの収集
            addressCount = 1;
            // addressCount is always 1 here because exactly one address is read, and
            // effectiveCount becomes 1 only when that time is kept.
            effectiveCount = 0;
            int baseTime = protocol.GetAddressItem(baseTimeKey).Data;
            int time = protocol.GetAddressItem(key.TimeKey).Data;
            // A time is valid when it lies within baseTime ±10000, inclusive. With baseTime 50000,
            // both 60000 and 40000 pass, while 60001 fails. Invalid times are flagged on the key
            // but not saved.
            key.IsValid = (time > baseTime + 10000 || time < baseTime - 10000) ? false : true;

            if (key.IsValid)
            {
                timeLine.Save(time);
                effectiveCount = 1;
            }
        }

        public void PickupTimeData(IEnumerable<StreamKeyItem> keys, out int effectiveCount, out int addressCount)
        {
            effectiveCount = 0;
            addressCount = 0;

            // The base time is read once before the loop, so every key in the batch is checked
            // against the same reference.
            int baseTime = protocol.GetAddressItem(baseTimeKey).Data;

            foreach (var i in keys)
            {
                int time = protocol.GetAddressItem(i.TimeKey).Data;
                i.IsValid = (time > baseTime + 10000 || time < baseTime - 10000) ? false : true;
                // addressCount counts every key read, and effectiveCount counts only the saved
                // ones. For example, times 100 and 20000 against base 0 give 2 and 1.
                addressCount ++;
                if (i.IsValid)
                {
                    timeLine.Save(time);
                    effectiveCount ++;
                }
            }

        }

        internal int GetIndexData(int index)
        {
            return timeLine.GetIndexData (index);
        }

        public IEnumerable<decimal> GetSaveData()
        {
            // Decodes only the active window, up to 256 values from oldest to newest, and not the
            // longer second queue.
            return timeLine.GetSaveData().Select(data => Quantization.Decode(data));
        }
    }
}
