/*
 * View models that presenters write into and views read from. Most raise a change event after each
 * update, so a view can refresh. None of them checks values, and each event fires even when the
 * value is unchanged. SignalNameViewModel only stores its values and raises no events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
    internal class ChannelGrabbableViewModel
    {
        private bool isGrabbable;

        public event Action GrabbableChanged;

        public bool IsGrabbable { get { return isGrabbable; } }

        public void UpdateGrabbable(bool grabbable)
        {
            isGrabbable = grabbable;
            // The handlers run synchronously on the caller's thread, so views must marshal to the
            // UI thread themselves.
            if (GrabbableChanged != null) GrabbableChanged();
        }
    }

    internal class RunStopViewModel
    {
        private bool isRunning;

        public event Action RunningChanged;

        public bool IsRunning { get { return isRunning; } }

        public void UpdateRunning(bool running)
        {
            isRunning = running;
            if (RunningChanged != null) RunningChanged();
        }
    }

    /// <summary>
    /// The common scale and the signal-name switch of the digital channels.
    /// </summary>
    internal class DigitalChannelScaleSettingViewModel : IScaleHolderViewModel, ISignalNameVisibleHolderViewModel
    {
        /// <summary>
        /// The list starts empty, and UpdateScaleList cannot store null. ScaleList is therefore
        /// never null.
        /// </summary>
        private IEnumerable<ScaleItem> scaleList = new List<ScaleItem>();
        /// <summary>
        /// It stays null until a scale is chosen.
        /// </summary>
        private ScaleItem selectedScale;
        private bool isSignalNameVisible;

        public event Action ScaleListChanged;
        public event Action SelectedScaleChanged;
        public event Action SignalNameVisibilityChanged;

        public IEnumerable<ScaleItem> ScaleList { get { return scaleList; } }

        public ScaleItem SelectedScale { get { return selectedScale; } }

        public bool IsSignalNameVisible { get { return isSignalNameVisible; } }

        public void UpdateScaleList(IEnumerable<ScaleItem> scaleList)
        {
            // ToList takes a copy, so later changes to the caller's collection or lazy query don't
            // show here. A null argument throws.
            this.scaleList = scaleList.ToList();
            if (ScaleListChanged != null) ScaleListChanged();
        }

        public void ChangeSelectedScale(ScaleItem scaleItem)
        {
            selectedScale = scaleItem;
            if (SelectedScaleChanged != null) SelectedScaleChanged();
        }

        /// <summary>
        /// Stores the selection without raising SelectedScaleChanged, unlike ChangeSelectedScale,
        /// so no listener hears about this change.
        /// </summary>
        internal void SelectScale(ScaleItem scaleItem)
        {
            selectedScale = scaleItem;
        }

        public void UpdateSignalNameVisibility(bool visible)
        {
            isSignalNameVisible = visible;
            if (SignalNameVisibilityChanged != null) SignalNameVisibilityChanged();
        }
    }

    /// <summary>
    /// The signal name drawn at a digital channel's base line.
    /// </summary>
    internal class SignalNameViewModel : IBaseLineHolderViewModel, IVisibleHolderViewModel, ISignalNameVisibleHolderViewModel, ISignalHolderViewModel
    {
        public WaveLocation BaseLine { get; private set; }
        public bool IsVisible { get; private set; }
        public bool IsSignalNameVisible { get; private set; }
        public string SignalName { get; private set; }

        public void UpdateBaseLine(WaveLocation baseLine) { BaseLine = baseLine; }
        public void UpdateVisible(bool visible) { IsVisible = visible; }
        public void UpdateSignalNameVisibility(bool visible) { IsSignalNameVisible = visible; }
        /// <summary>
        /// Only the name is kept, and a null signal throws NullReferenceException.
        /// </summary>
        public void UpdateSelectedSignal(Signal signal) { SignalName = signal.Name; }
    }
}
