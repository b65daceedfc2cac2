/*
 * Holds what a channel setting view shows and splits writes by direction. The Update and Change
 * methods come from the model side and raise the matching event so the view redraws. The internal
 * Select methods store the user's choice silently, and a command later reads SelectedSignal,
 * SelectedScale or Offset and passes it to the channel. The analog form adds an offset with the
 * same split; the digital form adds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
    /// <summary>
    /// What a channel setting view shows: the signal list and choice, the scale list and choice,
    /// and whether the signal may be changed now.
    /// </summary>
    internal class BasicChannelViewModel : IScaleHolderViewModel, ISignalHolderViewModel
    {
        private readonly string channelKey;
        private IEnumerable<Signal> signals = new List<Signal>();
        private IEnumerable<ScaleItem> scaleList = new List<ScaleItem>();
        private Signal selectedSignal;
        private ScaleItem selectedScale;
        private bool isSignalChangeEnabled;

        public event Action SignalListChanged;
        public event Action SelectedSignalChanged;
        public event Action ScaleListChanged;
        public event Action SelectedScaleChanged;
        public event Action SignalChangeEnabledChanged;

        public BasicChannelViewModel(string channelKey)
        {
            this.channelKey = channelKey;
        }

        public string ChannelKey { get { return channelKey; } }

        public IEnumerable<Signal> Signals { get { return signals; } }

        public Signal SelectedSignal { get { return selectedSignal; } }

        public IEnumerable<ScaleItem> ScaleList { get { return scaleList; } }

        public ScaleItem SelectedScale { get { return selectedScale; } }

        public bool IsSignalChangeEnabled { get { return isSignalChangeEnabled; } }

        public void ChangeSignalList(IEnumerable<Signal> signals)
        {
            // A copy is taken, and the event is raised on every call, even for equal contents.
            this.signals = signals.ToList();
            if (SignalListChanged != null) SignalListChanged();
        }

        public void UpdateSelectedSignal(Signal signal)
        {
            selectedSignal = signal;
            if (SelectedSignalChanged != null) SelectedSignalChanged();
        }

        /// <summary>
        /// The user's choice in the view; the bound command passes it to the channel.
        /// </summary>
        internal void SelectSignal(Signal signal)
        {
            // No event is raised, so the choice does not echo back to the view that made it.
            selectedSignal = signal;
        }

        public void UpdateScaleList(IEnumerable<ScaleItem> scaleList)
        {
            this.scaleList = scaleList.ToList();
            if (ScaleListChanged != null) ScaleListChanged();
        }

        public void ChangeSelectedScale(ScaleItem scaleItem)
        {
            selectedScale = scaleItem;
            if (SelectedScaleChanged != null) SelectedScaleChanged();
        }

        /// <summary>
        /// Like SelectSignal, this stores silently; ChangeScaleCommand reads the value through
        /// SelectedScale.
        /// </summary>
        internal void SelectScale(ScaleItem scaleItem)
        {
            selectedScale = scaleItem;
        }

        public void UpdateSignalChangeEnabled(bool enabled)
        {
            // Unlike the other setters here, this one compares and raises only on a real change;
            // the flag starts false.
            if (isSignalChangeEnabled != enabled)
            {
                isSignalChangeEnabled = enabled;
                if (SignalChangeEnabledChanged != null) SignalChangeEnabledChanged();
            }
        }
    }

    internal class AnalogChannelViewModel : BasicChannelViewModel, IOffsetHolderViewModel
    {
        private decimal offset;

        public event Action OffsetChanged;

        public AnalogChannelViewModel(string channelKey)
            : base(channelKey)
        {
        }

        public decimal Offset { get { return offset; } }

        /// <summary>
        /// Raises OffsetChanged on every call, without comparing.
        /// </summary>
        public void UpdateOffset(decimal offset)
        {
            this.offset = offset;
            if (OffsetChanged != null) OffsetChanged();
        }

        /// <summary>
        /// The silent counterpart of UpdateOffset, for the user's entry.
        /// </summary>
        internal void SelectOffset(decimal offset)
        {
            this.offset = offset;
        }
    }

    internal class DigitalChannelViewModel : BasicChannelViewModel
    {
        public DigitalChannelViewModel(string channelKey)
            : base(channelKey)
        {
        }
    }
}
