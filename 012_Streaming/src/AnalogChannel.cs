/*
 * Samples one analog channel. Each valid stream key names a device address, and the raw word read
 * there is stored in a WaveLine, while the same word decoded by the current signal goes to the
 * trigger. Samples stay raw in the wave and are decoded only when read, so LatestValue,
 * GetIndexData and GetLastDatas always use the signal chosen now. Initialize must run before
 * sampling: it sets the signal lists, signal, scale and flags, then lets the base class reset the
 * base line and re-raise the state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
    /// <summary>
    /// An analog lane: one device word per sample, decoded by the signal's quantization, with a
    /// value offset the views subtract before scaling.
    /// </summary>
    internal sealed class AnalogChannel : BasicChannel
    {
        private readonly string[] dataKeys;
        private readonly string signalSetKey;
        private readonly Time time;
        private readonly VTCommonLib.ProtocolManager2Impl protocol;
        private readonly Signal defaultSignal;
        private readonly SignalManager signalManager;
        private readonly LocalStorage storage;
        private WaveLine wave;
        private decimal offset;

        public event Action OffsetChanged;

        public AnalogChannel(int channelNumber,
            int channelValue,
            string[] dataKeys,
            string signalSetKey,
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
            this.dataKeys = dataKeys;
            this.signalSetKey = signalSetKey;
            this.time = time;
            if (protocol == null)
            {
                throw new ArgumentNullException("protocol");
            }
            this.protocol = protocol;
            this.defaultSignal = defaultSignal;
            this.signalManager = signalManager;
            this.storage = storage;
        }

        /// <summary>
        /// The setter raises OffsetChanged on every assignment, even for the same value, unlike the
        /// flags in BasicChannel, which compare first; ChangeOffset is the only public way to set
        /// it.
        /// </summary>
        public decimal Offset
        {
            get { return offset; }
            private set
            {
                offset = value;
                if (OffsetChanged != null)
                {
                    OffsetChanged();
                }
            }
        }

        public void ChangeOffset(decimal offset)
        {
            Offset = offset;
        }

        /// <summary>
        /// Decodes the newest raw word with the current signal, so after a signal change the same
        /// stored word yields a value in the new signal's unit.
        /// </summary>
        public override decimal LatestValue { get { return signal.Decode(wave.GetLatestData()); } }

        /// <summary>
        /// Writes the signal's LocalId to the device's signal selection address, then takes the
        /// signal's scales and its first scale. Does nothing while signal changes are disabled.
        /// </summary>
        public override void ChangeSignal(Signal signal)
        {
            // The flag is set by EnableChangeSignal and DisableChangeSignal; Initialize enables it
            // first so that its own call to this method is not skipped.
            if (!IsSignalChangeEnabled)
            {
                return;
            }

            // The address item's Data is set before Signal changes, so SignalChanged handlers run
            // after the device selection was written.
            protocol.GetAddressItem(signalSetKey).Data = signal.LocalId;
            this.Signal = signal;

            // The scale list is replaced before a scale is chosen; First throws
            // InvalidOperationException if the signal has no scale items.
            ChangeScaleList(signal.Scale.EnumerateScaleItem());
            ChangeScale(ScaleList.First());
        }

        public override decimal GetIndexData(int index)
        {
            return signal.Decode(wave.GetIndexData(index));
        }

        public override void SnapShot()
        {
            wave.SnapShot();
        }

        public override IEnumerable<WaveData> GetLastDatas()
        {
            var datas = wave.GetLastData();
            var times = time.GetLastDatas();

            // StartIndex is where the shown samples begin, and times is read with the same index,
            // so it must hold at least as many entries as the wave. Being an iterator, this runs,
            // and FocusedValue changes, only as far as the caller enumerates.
            int startIndex = wave.StartIndex;
            for (int index = startIndex; index < datas.Count(); index++)
            {
                int sec = times.ElementAt(index);
                var waveData = new WaveData(signal.Decode(datas.ElementAt(index)), sec, false);
                // FocusedIndex counts from StartIndex: with StartIndex 3 and FocusedIndex 2, the
                // sample at index 5 becomes FocusedValue.
                if (index == FocusedIndex + startIndex)
                {
                    FocusedValue = waveData;
                }
                yield return waveData;
            }
        }

        public override void ClearWaveData()
        {
            wave.Clear();
        }

        public override IEnumerable<string> GetDataAddressKeys() { return dataKeys; }

        public override void Initialize()
        {
            // While IsInitializing is true, the commands whose CanExecute checks it refuse to run.
            IsInitializing = true;
            EnableChangeSignal();
            ChangeSelectableSignals(signalManager.EnumerateAnalogSignal());
            ChangeSignal(defaultSignal);
            // ChangeSignal already chose the first scale; these two lines replace it with the
            // signal's default scale, so the default wins even when it is not first in the list.
            ChangeScaleList(defaultSignal.Scale.EnumerateScaleItem());
            ChangeScale(defaultSignal.Scale.Default);
            // OffsetChanged is raised here every time, since the Offset setter does not compare.
            Offset = 0;
            IsVisible = true;
            IsInverted = false;
            IsGrabbable = false;
            // The base class runs last because it re-raises the visibility, signal, scale and flag
            // events, so views see the values set just above.
            base.Initialize();
            IsInitializing = false;
        }

        public override void PickupWaveData(IEnumerable<StreamKeyItem> keyItems)
        {
            foreach (StreamKeyItem keyItem in keyItems)
            {
                if (keyItem.IsValid)
                {
                    Save(keyItem);
                }
            }
            // DataUpdated is raised once per batch, and also when no key item was valid.
            RaiseUpdateEvent();
        }

        public override void PickupWaveData(StreamKeyItem keyItem)
        {
            if (keyItem.IsValid)
            {
                Save(keyItem);
            }
            // As with the batch overload, DataUpdated is raised even when the item is invalid and
            // nothing was saved.
            RaiseUpdateEvent();
        }

        private void Save(StreamKeyItem keyItem)
        {
            // The key item maps this channel's ChannelKey to a data address key; the Data word
            // read there is stored in the wave undecoded.
            VTCommonLib.AddressItem item = protocol.GetAddressItem(keyItem.GetDataKey(ChannelKey));
            wave.Save(item.Data);
            // The trigger level is a value in the signal's unit, so the trigger sees the decoded value.
            trigger.UpdateConsiderValue(signal.Decode(item.Data));
        }
    }
}
