/*
 * Wraps one IMode with a name and a default flag, passing each countdown call through to that
 * mode. The wrapped mode's state lives as long as this item. Selecting the item again does not
 * clear that state; only Reset does.
 */
using System;

namespace Streaming
{
    internal class TriggerModeItem
    {
        private readonly IMode mode;
        private readonly string name;
        private readonly bool isDefault;

        public TriggerModeItem(string name, IMode mode, bool isDefault = false)
        {
            this.name = name;
            this.mode = mode;
            this.isDefault = isDefault;
        }

        public string Name
        {
            get { return name; }
        }

        public bool IsDefault
        {
            get { return isDefault; }
        }

        public TriggerModeItem Self
        {
            get { return this; }
        }

        public bool Same(TriggerModeItem value)
        {
            // Equality ignores the mode's state: same name and same mode class count as the same
            // item.
            return Name.Equals(value.Name) && mode.GetType() == value.mode.GetType();
        }

        internal void Reset()
        {
            mode.Reset();
        }

        internal void AddNewWaitCount(int waitCount)
        {
            mode.AddNewWaitCount(waitCount);
        }

        internal bool PullUpdateRequired()
        {
            return mode.PullUpdateRequired();
        }

        internal bool PullStopRequired()
        {
            return mode.PullStopRequired();
        }

        internal void DecrementCount()
        {
            mode.DecrementCount();
        }
    }
}
