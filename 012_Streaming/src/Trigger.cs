/*
 * Models one trigger channel: the chosen edge rule, trigger level, enabled and focus flags, and
 * the scan of a sample stream for catches. UpdateConsiderValue compares each sample with the
 * previous one through the current TriggerEdgeItem and records the running index of each catch.
 * Initialize must run before most reads, because it fills the edge list, picks the default edge
 * and sets the change-permission flags. Each property setter raises its matching event, and the
 * edge collection's list change is forwarded as TriggerEdgeListChanged.
 */
using System;
using System.Collections.Generic;

namespace Streaming
{
    internal class Trigger : IInitializableModel, IFocusableModel, ITriggerLevelChangableModel, ITriggerEdgeChangableModel    {
        private decimal triggerLevel;
        /// <summary>
        /// Previous sample. It is null until the first UpdateConsiderValue after construction or
        /// Reset, so the first sample can never count as a catch.
        /// </summary>
        private decimal? presentLevel;
        private TriggerEdgeItem currentEdge;
        /// <summary>
        /// Sample indices, taken from count, at which a catch happened. They are ascending, because
        /// count only grows between ClearCatchInfo calls.
        /// </summary>
        private List<int> catchedIndex = new List<int>();
        private readonly TriggerEdgeCollection edgeCollection;
        private readonly bool defaultEnabled;
        private readonly string name;
        private readonly string key;
        /// <summary>
        /// These nullable flags stay null until first assigned, and their getters throw
        /// InvalidOperationException while null. The first assignment always raises the change
        /// event, even when the value is false.
        /// </summary>
        private bool? enabled;
        private bool? isFocused;
        private bool? isEnabledToChangeTriggerLevel;
        private bool? isEnabledToChangeTriggerEdge;
        private bool? isEnabledToChangeTriggerEnabled;
        /// <summary>
        /// Index of the next sample given to UpdateConsiderValue, counted from the last
        /// ClearCatchInfo; Reset leaves it alone.
        /// </summary>
        private int count = 0;

        public event Action TriggerEdgeChanged;
        public event Action TriggerEdgeListChanged;
        public event Action TriggerCatched;
        public event Action EnabledChanged;
        public event Action TriggerLevelChanged;
        public event Action FocusToggled;

        public event Action TriggerLevelChangeEnabled;
        public event Action TriggerEdgeChangeEnabled;
        public event Action TriggerEnabledChangeEnabled;

        public Trigger(string key, string name, TriggerEdgeCollection edgeCollection)
        {
            this.key = key;
            this.name = name;
            this.edgeCollection = edgeCollection;
            // With this subscription in place, the edgeCollection.Initialize call inside
            // Initialize already raises TriggerEdgeListChanged on this trigger.
            edgeCollection.EdgeListChanged += new Action(edgeCollection_EdgeListChanged);
        }

        private void edgeCollection_EdgeListChanged()
        {
            if (TriggerEdgeListChanged != null)
            {
                TriggerEdgeListChanged();
            }
        }

        public bool Enabled
        {
            get 
            {
                if (enabled == null)
                {
                    throw new InvalidOperationException();
                }
                return (bool)enabled; 
            }
            private set
            {
                if (enabled == null || enabled != value)
                {
                    enabled = value;
                    if (EnabledChanged != null)
                    {
                        EnabledChanged();
                    }
                }
            }
        }

        public TriggerEdgeItem Edge
        {
            get { return currentEdge; }
            private set
            {
                // Edges are compared with Same, which checks name plus edge type, so assigning
                // another instance of an equal edge raises no event. While no edge is set, any
                // value is taken.
                if (currentEdge == null || (!currentEdge.Same(value)))
                {
                    currentEdge = value;
                    if (TriggerEdgeChanged != null)
                    {
                        TriggerEdgeChanged();
                    }
                }
            }
        }

        public IEnumerable<TriggerEdgeItem> EdgeList
        {
            get { return edgeCollection.EdgeList; }
        }

        public void Initialize()
        {
            // Stays true while the setters below raise their events, so handlers can tell those
            // events apart from later changes.
            IsInitializing = true;

            edgeCollection.Initialize();
            // Default reads the edge list filled by the line above. On the first run, swapping
            // these steps would make First run on a null list and throw.
            Edge = edgeCollection.Default;
            // IsFocused is not set here, so its getter still throws until FocusOn or FocusOff is
            // called.
            IsTriggerLevelChangeEnabled = true;
            IsTriggerEdgeChangeEnabled = true;
            IsTriggerEnabledChangeEnabled = true;

            TriggerLevel = 0;
            Enabled = defaultEnabled;

            IsInitializing = false;
        }

        public bool IsInitializing { get; private set; }

        public string Key
        {
            get { return key; }
        }

        public string Name
        {
            get { return name; }
        }

        public Trigger Self
        {
            get { return this; }
        }

        #region ITriggerEdgeChangableModel メンバ

        public void ChangeTriggerEdge(TriggerEdgeItem triggerEdge)
        {
            Edge = triggerEdge;
        }

        #endregion

        #region ITriggerLevelChanablemodel メンバ

        public void ChangeTriggerLevel(decimal level)
        {
            // Only an explicit false blocks the change. Before Initialize the flag is null, and
            // null == false is false, so the level is still set.
            if (isEnabledToChangeTriggerLevel==false)
            {
                return;
            }
            TriggerLevel = level;
        }

        public bool EverCatched
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the live list, not a copy, so enumerating it while UpdateConsiderValue adds an
        /// index throws InvalidOperationException.
        /// </summary>
        public IEnumerable<int> CatchedIndex
        {
            get { return catchedIndex; }
        }

        public decimal TriggerLevel 
        { 
            get {
                return triggerLevel;
            } 
            private set
            {
                // This setter does not compare, so setting the same level again still raises
                // TriggerLevelChanged.
                triggerLevel = value;
                if (TriggerLevelChanged != null)
                {
                    TriggerLevelChanged();
                }
            }
        }

        #endregion
       
        /// <summary>
        /// Needs Initialize first, since a null currentEdge would throw. Example with an up edge at
        /// level 5: samples 3 then 6 get indices 0 and 1. Index 0 has no previous sample, so no
        /// catch; index 1 catches because 3 &lt; 5 &lt;= 6. catchedIndex becomes [1] and
        /// EverCatched turns true.
        /// </summary>
        public void UpdateConsiderValue(decimal val)
        {
            if (currentEdge.CheckCatched(presentLevel, val, triggerLevel))
            {
                EverCatched = true;
                catchedIndex.Add(count);
            }
            // The previous value and the index advance on every sample, caught or not.
            presentLevel = val;
            count++;
        }

        internal void Enable()
        {
            Enabled = true;
        }

        internal void Disable()
        {
            Enabled = false;
        }

        internal bool Same(Trigger value)
        {
            // Triggers are identified by key alone; name, edge and level are not compared.
            return Key.Equals(value.Key);
        }

        /// <summary>
        /// Clears only the previous sample, so the next sample cannot catch; count and the catch
        /// record stay until ClearCatchInfo.
        /// </summary>
        internal void Reset()
        {
            presentLevel = null;
        }

        /// <summary>
        /// Clears the catch record and restarts indexing at 0, but keeps the previous sample. An
        /// edge that crosses this boundary can therefore still be caught at index 0.
        /// </summary>
        internal void ClearCatchInfo()
        {
            EverCatched = false;
            catchedIndex.Clear();
            count = 0;
        }

        #region IFocusableModel メンバ

        public bool IsFocused
        {
            get
            {
                if (isFocused == null)
                {
                    throw new InvalidOperationException();
                }

                return (bool)isFocused;
            }
            private set
            {
                if (isFocused == null || isFocused != value)
                {
                    isFocused = value;
                    if (FocusToggled != null)
                    {
                        FocusToggled();
                    }
                }
            }
        }

        public void FocusOn()
        {
            IsFocused = true;
        }

        public void FocusOff()
        {
            IsFocused = false;
        }

        #endregion

        #region ITriggerLevelChangableModel メンバ


        public bool IsTriggerLevelChangeEnabled
        {
            get
            {
                if (isEnabledToChangeTriggerLevel == null)
                {
                    throw new InvalidOperationException();
                }

                return (bool)isEnabledToChangeTriggerLevel;
            }
            private set
            {
                if (isEnabledToChangeTriggerLevel == null || isEnabledToChangeTriggerLevel != value)
                {
                    isEnabledToChangeTriggerLevel = value;
                    if (TriggerLevelChangeEnabled != null)
                    {
                        TriggerLevelChangeEnabled();
                    }
                }
            }
        }

        #endregion

        public bool IsTriggerEnabledChangeEnabled
        {
            get
            {
                if (isEnabledToChangeTriggerEnabled == null)
                {
                    throw new InvalidOperationException();
                }

                return (bool)isEnabledToChangeTriggerEnabled;
            }
            private set
            {
                if (isEnabledToChangeTriggerEnabled == null || isEnabledToChangeTriggerEnabled != value)
                {
                    isEnabledToChangeTriggerEnabled = value;
                    if (TriggerEnabledChangeEnabled != null)
                    {
                        TriggerEnabledChangeEnabled();
                    }
                }
            }
        }

        #region ITriggerEdgeChangableModel メンバ


        public bool IsTriggerEdgeChangeEnabled
        {
            get
            {
                if (isEnabledToChangeTriggerEdge == null)
                {
                    throw new InvalidOperationException();
                }

                return (bool)isEnabledToChangeTriggerEdge;
            }
            private set
            {
                if (isEnabledToChangeTriggerEdge == null || isEnabledToChangeTriggerEdge != value)
                {
                    isEnabledToChangeTriggerEdge = value;
                    if (TriggerEdgeChangeEnabled != null)
                    {
                        TriggerEdgeChangeEnabled();
                    }
                }
            }
        }

        #endregion

        internal void EnableChangeTriggerLevel()
        {
            IsTriggerLevelChangeEnabled = true;
        }

        internal void DisableChangeTriggerLevel()
        {
            IsTriggerLevelChangeEnabled = false;
        }

        internal void EnableChangeTriggerEdge()
        {
            IsTriggerEdgeChangeEnabled = true;
        }

        internal void DisableChangeTriggerEdge()
        {
            IsTriggerEdgeChangeEnabled = false;
        }

        internal void ToggleEnabled()
        {
            // Reads Enabled first, so it throws InvalidOperationException if Enabled was never
            // set.
            Enabled = !Enabled;
        }

        internal void EnableChangeEnabled()
        {
            IsTriggerEnabledChangeEnabled = true;
        }

        internal void DisableChangeEnabled()
        {
            IsTriggerEnabledChangeEnabled = false;
        }
    }
}
