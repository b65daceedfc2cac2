using System;
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
    /// <summary>
    /// The trigger panel: source channel, edge, mode and position, and which of them may be
    /// changed now. The selections the user makes are read by the bound commands.
    /// </summary>
    internal class TriggerSettingViewModel : IChannelListViewModel, ITriggerPositionHolderViewModel, IMoveAmountHolderViewModel,
        ITriggerEdgeChangableHolderViewModel, ITriggerLevelChangeableHolderViewModel
    {
        private IEnumerable<BasicChannel> triggerList = new List<BasicChannel>();
        private IEnumerable<TriggerEdgeItem> triggerEdgeList = new List<TriggerEdgeItem>();
        private IEnumerable<TriggerModeItem> triggerModeList = new List<TriggerModeItem>();

        public event Action TriggerListChanged;
        public event Action SelectedTriggerChanged;
        public event Action TriggerEdgeListChanged;
        public event Action SelectedTriggerEdgeChanged;
        public event Action TriggerModeListChanged;
        public event Action TriggerPositionChanged;
        public event Action TriggerSourceChangeEnabledChanged;
        public event Action TriggerEdgeChangeEnabledChanged;
        public event Action TriggerLevelChangeEnabledChanged;

        public IEnumerable<BasicChannel> TriggerList { get { return triggerList; } }
        public BasicChannel SelectedTrigger { get; private set; }
        public IEnumerable<TriggerEdgeItem> TriggerEdgeList { get { return triggerEdgeList; } }
        public TriggerEdgeItem SelectedTriggerEdge { get; private set; }
        public IEnumerable<TriggerModeItem> TriggerModeList { get { return triggerModeList; } }
        public TriggerModeItem SelectedTriggerMode { get; private set; }
        public WaveLocation TriggerPosition { get; private set; }
        public WaveDistance MoveAmount { get; private set; }
        public bool IsTriggerSourceChangeEnabled { get; private set; }
        public bool IsTriggerEdgeChangeEnabled { get; private set; }
        public bool IsTriggerLevelChangeEnabled { get; private set; }

        /// <summary>
        /// The channels offered as trigger source; the one whose trigger is enabled is selected.
        /// </summary>
        public void UpdateTriggerList(IEnumerable<BasicChannel> channels)
        {
            triggerList = channels.ToList();
            if (TriggerListChanged != null) TriggerListChanged();
            SelectedTrigger = triggerList.FirstOrDefault(ch => ch.IsTriggerEnabled);
            if (SelectedTriggerChanged != null) SelectedTriggerChanged();
        }

        public void UpdateTriggerEdgeList(IEnumerable<TriggerEdgeItem> edges)
        {
            triggerEdgeList = edges.ToList();
            if (TriggerEdgeListChanged != null) TriggerEdgeListChanged();
        }

        public void UpdateSelectedTriggerEdge(TriggerEdgeItem edge)
        {
            SelectedTriggerEdge = edge;
            if (SelectedTriggerEdgeChanged != null) SelectedTriggerEdgeChanged();
        }

        /// <summary>
        /// The mode list; the default mode is selected.
        /// </summary>
        public void UpdateTriggerModeList(IEnumerable<TriggerModeItem> modes)
        {
            triggerModeList = modes.ToList();
            SelectedTriggerMode = triggerModeList.FirstOrDefault(m => m.IsDefault) ?? triggerModeList.FirstOrDefault();
            if (TriggerModeListChanged != null) TriggerModeListChanged();
        }

        public void UpdateTriggerPosition(WaveLocation position)
        {
            TriggerPosition = position;
            if (TriggerPositionChanged != null) TriggerPositionChanged();
        }

        public void UpdateTriggerSourceChangeEnabled(bool enabled)
        {
            IsTriggerSourceChangeEnabled = enabled;
            if (TriggerSourceChangeEnabledChanged != null) TriggerSourceChangeEnabledChanged();
        }

        public void UpdateTriggerEdgeChangeEnabled(bool enable)
        {
            IsTriggerEdgeChangeEnabled = enable;
            if (TriggerEdgeChangeEnabledChanged != null) TriggerEdgeChangeEnabledChanged();
        }

        public void UpdateTriggerLevelChangeEnabled(bool enable)
        {
            IsTriggerLevelChangeEnabled = enable;
            if (TriggerLevelChangeEnabledChanged != null) TriggerLevelChangeEnabledChanged();
        }

        internal void SelectTrigger(BasicChannel channel) { SelectedTrigger = channel; }
        internal void SelectTriggerEdge(TriggerEdgeItem edge) { SelectedTriggerEdge = edge; }
        internal void SelectTriggerMode(TriggerModeItem mode) { SelectedTriggerMode = mode; }

        /// <summary>
        /// The scroll bar gives the new position in steps; the move amount is its distance from
        /// the current position.
        /// </summary>
        internal void UpdatePositionFromSteps(int steps)
        {
            int stepsPerDivision = TriggerPosition.StepsPerDivision;
            int current = (int)(TriggerPosition.Division * stepsPerDivision) + TriggerPosition.Step;
            MoveAmount = new WaveDistance(0, steps - current, stepsPerDivision);
        }
    }
}
