/*
 * Holds the state all channels share and announces each change through its own event. Most setters
 * compare with the stored value and raise their event only on a change. The flags start as null,
 * so the first assignment, true or false, always raises. Derived channels set signal, scale and
 * flags in their Initialize and then call this one, which resets the base line and focus and
 * re-raises the state for views. The Trigger keeps the trigger level in signal units, and it is
 * converted to and from a base-line distance through the current scale, so a scale must be chosen
 * before any trigger-level move.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
    /// <summary>
    /// The state every channel shares: signal, scale, base line, visibility, grab, focus, inversion
    /// and the trigger bound to it. AnalogChannel and DigitalChannel add the sampling.
    /// </summary>
    internal abstract class BasicChannel : IInitializableModel, IScaleHolderModel
    {
        private readonly int channelNumber;
        private readonly string pointerLabel;
        private readonly string colorKey;
        private readonly WaveLocation defaultBaseLine;
        /// <summary>
        /// The copy that all base-line moves act on; defaultBaseLine is kept only so Initialize can
        /// move back to it.
        /// </summary>
        private readonly WaveLocation baseLine;
        protected readonly Trigger trigger;
        /// <summary>
        /// Derived channels read this field directly to decode samples; only writing through the
        /// Signal property raises SignalChanged.
        /// </summary>
        protected Signal signal;

        /// <summary>
        /// Empty lists rather than null, so views can enumerate them before Initialize fills them.
        /// </summary>
        private IEnumerable<Signal> selectableSignals = new List<Signal>();
        private ScaleItem scale;
        private IEnumerable<ScaleItem> scaleList = new List<ScaleItem>();
        // Null until first set, so the first assignment always raises its event.
        private bool? isVisible;
        private bool? isInverted;
        private bool? isGrabbable;
        private bool? isFocused;
        private bool? isSignalChangeEnabled;
        /// <summary>
        /// A plain flag with no event; it only gates OffsetTriggerLevel.
        /// </summary>
        private bool isTriggerGrabbed;
        private int focusedIndex;
        private WaveData focusedValue;

        public event Action VisibleChanged;
        public event Action SignalChanged;
        public event Action SignalListChanged;
        public event Action ScaleChanged;
        public event Action ScaleListChanged;
        public event Action BaseLineChanged;
        public event Action FocusToggled;
        public event Action FocusedIndexChanged;
        public event Action FocusedValueChanged;
        public event Action GrabbableChanged;
        public event Action InvertToggled;
        public event Action PointerLabelChanged;
        public event Action SignalChangeEnabledChanged;
        public event Action TriggerEnabledChanged;
        public event Action TriggerLevelChanged;
        /// <summary>
        /// Raised after new samples were picked up.
        /// </summary>
        public event Action DataUpdated;

        protected BasicChannel(int channelNumber, int channelValue, string pointerLabel, WaveLocation baseLine, string colorKey, Trigger trigger)
        {
            this.channelNumber = channelNumber;
            this.pointerLabel = pointerLabel;
            this.colorKey = colorKey;
            this.trigger = trigger;
            // The location from the XML may be shared by several channels, so each channel moves its own copy.
            this.defaultBaseLine = baseLine;
            this.baseLine = new WaveLocation(baseLine.Division, baseLine.Step, baseLine.MaxStep, baseLine.MaxDivision);
            // The copy's Moved event is forwarded as BaseLineChanged, so every base-line move
            // below reaches subscribers through it.
            this.baseLine.Moved += () => { if (BaseLineChanged != null) BaseLineChanged(); };
            // Trigger events are forwarded as the channel's own, so a subscriber to the channel
            // needs no reference to the Trigger.
            trigger.EnabledChanged += () => { if (TriggerEnabledChanged != null) TriggerEnabledChanged(); };
            trigger.TriggerLevelChanged += () => { if (TriggerLevelChanged != null) TriggerLevelChanged(); };
        }

        /// <summary>
        /// "CH" and the channel number, e.g. "CH5": the key the stream command's channelsref names.
        /// </summary>
        public string ChannelKey { get { return "CH" + channelNumber; } }
        public int ChannelNumber { get { return channelNumber; } }
        public string Colorkey { get { return colorKey; } }
        public string PointerLabel { get { return pointerLabel; } }
        public WaveLocation BaseLine { get { return baseLine; } }
        public Trigger Trigger { get { return trigger; } }

        public abstract decimal LatestValue { get; }
        public abstract void ChangeSignal(Signal signal);
        public abstract void ClearWaveData();
        public abstract IEnumerable<string> GetDataAddressKeys();
        public abstract decimal GetIndexData(int index);
        public abstract IEnumerable<WaveData> GetLastDatas();
        public abstract void PickupWaveData(StreamKeyItem keyItem);
        public abstract void PickupWaveData(IEnumerable<StreamKeyItem> keyItems);
        public abstract void SnapShot();

        /// <summary>
        /// Set only by derived classes around their Initialize; channel commands check it in
        /// CanExecute.
        /// </summary>
        public bool IsInitializing { get; protected set; }

        /// <summary>
        /// Puts the base line back to its default, releases grab and focus and tells the views the
        /// label. Derived classes set signal, scale and flags before calling this; the trigger is
        /// initialized later by the TriggerManager.
        /// </summary>
        public virtual void Initialize()
        {
            baseLine.MoveTo(defaultBaseLine);
            // IsGrabbed and the trigger grab raise no event, so clearing them here is silent.
            IsGrabbed = false;
            isTriggerGrabbed = false;
            IsFocused = false;
            // FocusedIndexChanged is raised here only if the index was not already 0.
            FocusedIndex = 0;
            // The label is readonly, so this is the only place PointerLabelChanged is raised.
            if (PointerLabelChanged != null) PointerLabelChanged();
            // The state is told even where it did not change, so a view built again (after a view
            // switch) shows it.
            foreach (Action changed in new[] { VisibleChanged, SignalChanged, ScaleChanged, InvertToggled, GrabbableChanged, FocusToggled, SignalChangeEnabledChanged })
                if (changed != null) changed();
        }

        #region signal and scale
        public Signal Signal
        {
            get { return signal; }
            protected set
            {
                // Compared with Same, not by reference; while signal is null, the first value is
                // always taken and announced.
                if (signal == null || !signal.Same(value))
                {
                    signal = value;
                    if (SignalChanged != null) SignalChanged();
                }
            }
        }

        public IEnumerable<Signal> SelectableSignals { get { return selectableSignals; } }

        protected void ChangeSelectableSignals(IEnumerable<Signal> signals)
        {
            // ToList takes a copy, so later changes to the source sequence do not reach the
            // channel; the event is raised on every call, even for the same list.
            selectableSignals = signals.ToList();
            if (SignalListChanged != null) SignalListChanged();
        }

        public ScaleItem Scale { get { return scale; } }

        public IEnumerable<ScaleItem> ScaleList { get { return scaleList; } }

        public void ChangeScale(ScaleItem item)
        {
            // The item is not checked against ScaleList; while scale is null, the first item is
            // always taken and announced.
            if (scale == null || !scale.Same(item))
            {
                scale = item;
                if (ScaleChanged != null) ScaleChanged();
            }
        }

        public void ChangeScaleList(IEnumerable<ScaleItem> scaleItems)
        {
            // Replacing the list leaves the current scale as it was; the caller chooses a scale
            // afterwards, as AnalogChannel.ChangeSignal does.
            scaleList = scaleItems.ToList();
            if (ScaleListChanged != null) ScaleListChanged();
        }

        public bool IsSignalChangeEnabled
        {
            // Null reads as false, but the setter compares the nullable value. On a new channel
            // DisableChangeSignal still raises SignalChangeEnabledChanged, because null differs
            // from false.
            get { return isSignalChangeEnabled == true; }
            private set
            {
                if (isSignalChangeEnabled != value)
                {
                    isSignalChangeEnabled = value;
                    if (SignalChangeEnabledChanged != null) SignalChangeEnabledChanged();
                }
            }
        }

        public void EnableChangeSignal() { IsSignalChangeEnabled = true; }
        public void DisableChangeSignal() { IsSignalChangeEnabled = false; }
        #endregion

        #region visible, invert, grab, focus
        public bool IsVisible
        {
            get { return isVisible == true; }
            protected set
            {
                if (isVisible != value)
                {
                    isVisible = value;
                    if (VisibleChanged != null) VisibleChanged();
                }
            }
        }

        public void Show() { IsVisible = true; }
        public void Hide() { IsVisible = false; }
        /// <summary>
        /// Before the first assignment IsVisible reads false, so a first toggle makes the channel
        /// visible.
        /// </summary>
        public void ToggleVisible() { IsVisible = !IsVisible; }

        public bool IsInverted
        {
            get { return isInverted == true; }
            protected set
            {
                if (isInverted != value)
                {
                    isInverted = value;
                    if (InvertToggled != null) InvertToggled();
                }
            }
        }

        public void ToggleInvert() { IsInverted = !IsInverted; }

        public bool IsGrabbable
        {
            get { return isGrabbable == true; }
            protected set
            {
                if (isGrabbable != value)
                {
                    isGrabbable = value;
                    if (GrabbableChanged != null) GrabbableChanged();
                }
            }
        }

        public void GrabbableOn() { IsGrabbable = true; }
        public void GrabbableOff() { IsGrabbable = false; }
        public void ToggleGrabbable() { IsGrabbable = !IsGrabbable; }

        /// <summary>
        /// The channel whose base line a drag moves in individual mode.
        /// </summary>
        public bool IsGrabbed { get; private set; }
        public void Grab() { IsGrabbed = true; }
        public void GrabOff() { IsGrabbed = false; }

        public bool IsFocused
        {
            get { return isFocused == true; }
            private set
            {
                if (isFocused != value)
                {
                    isFocused = value;
                    if (FocusToggled != null) FocusToggled();
                }
            }
        }

        public void FocusOn() { IsFocused = true; }
        public void FocusOff() { IsFocused = false; }

        /// <summary>
        /// Index of the focused sample, counted from the start of the shown samples.
        /// </summary>
        protected int FocusedIndex
        {
            get { return focusedIndex; }
            private set
            {
                if (focusedIndex != value)
                {
                    focusedIndex = value;
                    if (FocusedIndexChanged != null) FocusedIndexChanged();
                }
            }
        }

        public void UpdateFocusWaveIndex(int index) { FocusedIndex = index; }

        public WaveData FocusedValue
        {
            get { return focusedValue; }
            protected set
            {
                // Compared with Same, so a new WaveData equal to the old one raises no event; the
                // first value is always taken.
                if (focusedValue == null || !focusedValue.Same(value))
                {
                    focusedValue = value;
                    if (FocusedValueChanged != null) FocusedValueChanged();
                }
            }
        }
        #endregion

        #region base line moves
        public void MoveToNextValueDivision() { baseLine.GoToNearestNextDivision(); }
        public void MoveToPreviousValueDivision() { baseLine.GoToNearestPreviousDivision(); }
        public void MoveToNextValuePosition() { baseLine.GoStep(); }
        public void MoveToPreviousValuePosition() { baseLine.BackStep(); }
        public void OffsetBaseLine(WaveDistance distance) { baseLine.ValueOffset(distance); }
        #endregion

        #region trigger
        public bool IsTriggerEnabled { get { return trigger.Enabled; } }

        /// <summary>
        /// The trigger level in divisions of the current scale, measured from the base line.
        /// </summary>
        public WaveDistance TriggerLevelRelativeLocation
        {
            // Needs a scale: scale is null until the first ChangeScale, and reading this before
            // then fails.
            get { return ToDistance(scale.ConvertToDivision(trigger.TriggerLevel)); }
        }

        private WaveDistance ToDistance(decimal div)
        {
            int stepsPerDivision = baseLine.StepsPerDivision;
            // The whole part of div becomes divisions and the fraction becomes steps, both
            // truncated toward zero. With 4 steps per division, 2.75 gives 2 divisions and 3
            // steps. -1.5 gives -1 division and -2 steps, since decimal % keeps the sign of div.
            return new WaveDistance((int)div, (int)(div % 1 * stepsPerDivision), stepsPerDivision);
        }

        private void MoveTriggerLevel(Action<WaveDistance> move)
        {
            // The level goes from value to distance, the action moves that distance object, and
            // the result goes back to a value through the same scale; any part finer than one step
            // is dropped by the truncation in ToDistance.
            WaveDistance distance = TriggerLevelRelativeLocation;
            move(distance);
            trigger.ChangeTriggerLevel(scale.ConvertToValue(distance.ToValue()));
        }

        public void MoveToNextTriggerLevelDivision() { MoveTriggerLevel(d => d.GoToNearestNextDivision()); }
        public void MoveToPreviousTriggerLevelDivision() { MoveTriggerLevel(d => d.GoToNearestPreviousDivision()); }
        public void MoveToNextTriggerLevelStep() { MoveTriggerLevel(d => d.GoStep()); }
        public void MoveToPreviousTriggerLevelStep() { MoveTriggerLevel(d => d.BackStep()); }

        /// <summary>
        /// Drags the trigger level; only between TriggerGrabOn and TriggerGrabOff.
        /// </summary>
        public void OffsetTriggerLevel(WaveDistance distance)
        {
            // Without a prior TriggerGrabOn the drag is ignored and no event is raised.
            if (!isTriggerGrabbed)
            {
                return;
            }
            MoveTriggerLevel(d => d.ValueOffset(distance));
        }

        public void TriggerGrabOn() { isTriggerGrabbed = true; }
        /// <summary>
        /// The grab flag raises no event; Initialize also clears it.
        /// </summary>
        public void TriggerGrabOff() { isTriggerGrabbed = false; }

        /// <summary>
        /// These only pass through to the Trigger; the channel keeps no state of its own for them.
        /// </summary>
        public void EnableChangeTriggerLevel() { trigger.EnableChangeTriggerLevel(); }
        public void DisableChangeTriggerLevel() { trigger.DisableChangeTriggerLevel(); }
        public void EnableChangeTriggerEdge() { trigger.EnableChangeTriggerEdge(); }
        public void DisableChangeTriggerEdge() { trigger.DisableChangeTriggerEdge(); }
        public void EnableChangeEnabled() { trigger.EnableChangeEnabled(); }
        public void DisableChangeEnabled() { trigger.DisableChangeEnabled(); }
        #endregion

        /// <summary>
        /// The only way DataUpdated is raised; derived channels call it once per pickup.
        /// </summary>
        protected void RaiseUpdateEvent()
        {
            if (DataUpdated != null) DataUpdated();
        }
    }
}
