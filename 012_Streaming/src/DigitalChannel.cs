/*
 * Models one digital channel whose samples are single bits read from protocol address items. The
 * samples are stored in a WaveLine together with a second bit that GetLastDatas later reports as a
 * focus flag. PickupWaveData extracts the bits for each valid stream key, saves them, feeds the
 * trigger and then raises one update event. ChangeSignal writes the chosen signal's id back to the
 * protocol and resets the scale list. Initialize restores the defaults while holding
 * IsInitializing true, and the signal-name visibility flag raises SignalNameVisibilityToggled when
 * it changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
    /// <summary>
    /// デジタルレーンを表すクラスです。
    /// </summary>
    internal sealed class DigitalChannel : BasicChannel, ISignalNameVisibleHolderModel
    {
        private readonly int channelNumber;
        private List<int> dataList = new List<int>();
        private readonly string[] dataKeys;
        private readonly string signalSetKey;
        private readonly int bitNumber;
        private readonly Time time;
        private readonly VTCommonLib.ProtocolManager2Impl protocol;
        private WaveLine wave;
        private WaveLine snapShot;

        private Signal defaultSignal;

        /// <summary>
        /// 信号名の表示のオンオフを切り替えた時に発生するイベント。
        /// </summary>
        public event Action SignalNameVisibilityToggled;

        /// <summary>
        /// シグナル管理クラスへの参照。
        /// </summary>
        private readonly SignalManager signalManager;

        /// <summary>
        /// ローカルストレージ
        /// </summary>
        private readonly LocalStorage storage;

        /// <summary>
        /// 信号名のチャネルピクチャ箱への表示のオンオフ
        /// </summary>
        private bool isSignalNameVisible;

        /// <summary>
        /// 信号名の表示を切り替えます。
        /// </summary>
        public void ToggleSignalNameVisibility() { IsSignalNameVisible = !isSignalNameVisible; }

        public DigitalChannel(int channelNumber,
            int channelValue,
            string[] dataKeys,
            string signalSetKey,
            int bitNumber,
            Time time,
            VTCommonLib.ProtocolManager2Impl protocol,
            Signal defaultSignal,
            WaveLocation defaultBaseLine,
            SignalManager signalManager,
            string pointerLabel,
            string colorkey,
            LocalStorage storage,
            Trigger trigger
            )
            : base(channelNumber, channelValue, pointerLabel, defaultBaseLine, colorkey, trigger)
        {
            this.wave = new WaveLine(channelValue, 256, 1024);
            this.channelNumber = channelNumber;
            this.dataKeys = dataKeys;
            this.signalSetKey = signalSetKey;
            this.bitNumber = bitNumber;
            this.time = time;

            // protocol is required because ChangeSignal and PickupWaveData read address items from
            // it; null throws ArgumentNullException.
            if (protocol == null)
            {
                throw new ArgumentNullException("protocol");
            }

            this.protocol = protocol;
            this.defaultSignal = defaultSignal;
            this.signalManager = signalManager;
            this.storage = storage;
        }

        public bool IsSignalNameVisible
        {
            get { return isSignalNameVisible; }
            private set
            {
                if (isSignalNameVisible != value)
                {
                    isSignalNameVisible = value;
                    if (SignalNameVisibilityToggled != null)
                    {
                        SignalNameVisibilityToggled();
                    }
                }
            }
        }

        public override decimal LatestValue { get { return wave.GetLatestData(); } }

        /// <summary>
        /// Does nothing while signal changes are disabled. Otherwise it writes the signal's LocalId
        /// to the protocol address named by signalSetKey, replaces the scale list with the new
        /// signal's scale items and selects the first one. ScaleList must be non-empty at that
        /// point, since First throws on an empty sequence.
        /// </summary>
        public override void ChangeSignal(Signal signal)
        {
            if (!IsSignalChangeEnabled)
            {
                return;
            }

            protocol.GetAddressItem(signalSetKey).Data = signal.LocalId;
            this.Signal = signal;

            ChangeScaleList(signal.Scale.EnumerateScaleItem());
            ChangeScale(ScaleList.First());
        }

        public override decimal GetIndexData(int index)
        {
            int data = wave.GetIndexData(index);
            return signal.Decode(data);
        }

        public override void SnapShot()
        {
            wave.SnapShot();
        }

        /// <summary>
        /// Runs lazily: nothing, including the FocusedValue update, happens until the caller
        /// enumerates the result. Wave and time samples are paired by index from wave.StartIndex to
        /// the end. FocusedIndex counts from StartIndex, so FocusedIndex 0 selects the first sample
        /// yielded.
        /// </summary>
        public override IEnumerable<WaveData> GetLastDatas()
        {
            var datas = wave.GetLastData();
            var times = time.GetLastDatas();

            int startIndex = wave.StartIndex;
            for (int index = startIndex; index < datas.Count(); index++)
            {
                int sec = times.ElementAt(index);
                int data = datas.ElementAt(index);
                // Bit 0 is the level and bit 1 the focus flag, matching how PickupWaveData packs
                // them. Example: stored 3 gives bit 1 with focused true, and stored 2 gives bit 0
                // with focused true.
                int bit = data & 1;
                bool focused = (((data >> 1) & 1) == 1);
                var waveData = new WaveData(bit, sec, focused);
                if (index == FocusedIndex + startIndex)
                {
                    FocusedValue = waveData;
                }
                yield return waveData;
            }
        }

        /// <summary>
        /// 波形データを消去します。
        /// </summary>
        public override void ClearWaveData()
        {
            wave.Clear();
        }

        public override IEnumerable<string> GetDataAddressKeys() { return dataKeys; }

        /// <summary>
        /// IsInitializing stays true for the whole sequence, so commands such as
        /// ChannelVisibleCommand refuse to run in the meantime. EnableChangeSignal must come before
        /// ChangeSignal, which returns early while changes are disabled.
        /// </summary>
        public override void Initialize()
        {
            IsInitializing = true;
            var signals = signalManager.EnumerateDigitalSignal();
            EnableChangeSignal();
            ChangeSelectableSignals(signals);
            ChangeSignal(defaultSignal);
            // ChangeSignal has already set this scale list and picked its first item; these two
            // calls then select the signal's Default scale instead.
            ChangeScaleList(defaultSignal.Scale.EnumerateScaleItem());
            ChangeScale(defaultSignal.Scale.Default);
            IsVisible = true;
            IsInverted = false;
            IsGrabbable = false;
            IsSignalNameVisible = true;
            // Raised explicitly because the setter raises only on a change and the flag may
            // already be true. Subscribers therefore hear of it on every Initialize, and twice
            // when the flag was false.
            if (SignalNameVisibilityToggled != null)
            {
                SignalNameVisibilityToggled();
            }
            base.Initialize();
            IsInitializing = false;
        }

        /// <summary>
        /// Invalid keys are skipped. Each valid key adds one sample and one trigger update, and
        /// RaiseUpdateEvent runs once after the loop, even when no key was valid.
        /// </summary>
        public override void PickupWaveData(IEnumerable<StreamKeyItem> keyItems)
        {
            foreach (StreamKeyItem keyItem in keyItems)
            {
                if (keyItem.IsValid == false)
                { continue; }

                string address = keyItem.GetDataKey(ChannelKey);
                VTCommonLib.AddressItem item = protocol.GetAddressItem(address);
                // Packs bit bitNumber of the address value as bit 0 and bit bitNumber+16 as bit 1.
                // Example: bitNumber 3 with Data 0x00080008 has bits 3 and 19 set, giving 1 + 2 =
                // 3.
                int data = (((item.Data >> bitNumber) & 1))
                         + (((item.Data >> (bitNumber + 16)) & 1) == 0 ? 0 : (1 << 1));
                wave.Save(data);
                trigger.UpdateConsiderValue(data);
            }

            RaiseUpdateEvent();
        }

        /// <summary>
        /// Single-key form of the batch overload, with the same bit packing. An invalid key stores
        /// nothing, but the update event is still raised.
        /// </summary>
        public override void PickupWaveData(StreamKeyItem keyItem)
        {
            if (keyItem.IsValid)
            {
                string address = keyItem.GetDataKey(ChannelKey);
                VTCommonLib.AddressItem item = protocol.GetAddressItem(address);
                int data = (((item.Data >> bitNumber) & 1))
                         + (((item.Data >> (bitNumber + 16)) & 1) == 0 ? 0 : (1 << 1));
                wave.Save(data);
                trigger.UpdateConsiderValue(data);
            }
            RaiseUpdateEvent();
        }
    }
}
