/*
 * Holds the list and the selected time scale shown to the view. Both can be set only through the
 * two Update methods that the presenters call, and each raises a change event when the new value
 * differs from the stored one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
    public class TimeScaleViewModel
    {
        private IEnumerable<TimeScaleItem> timeScaleList;
        private TimeScaleItem timeScaleItem;

        public event Action TimeScaleListChanged;
        public event Action SelectedTimeScaleChanged;

        public TimeScaleViewModel()
        {

        }

        public void UpdateTimeScaleList(IEnumerable<TimeScaleItem> timeScaleItems)
        {
            TimeScaleList = timeScaleItems;
        }

        public void UpdateSelectedTimeScale(TimeScaleItem item)
        {
            SelectedTimeScaleItem = item;
        }

        public IEnumerable<TimeScaleItem> TimeScaleList
        {
            get { return timeScaleList; }
            private set
            {
                if (timeScaleList == null || !timeScaleList.SequenceEqual(value))
                {
                    // Stores the caller's sequence itself rather than a copy, so later changes to
                    // that collection show through without an event.
                    timeScaleList = value;
                    if (TimeScaleListChanged != null) TimeScaleListChanged();
                }
            }
        }

        public TimeScaleItem SelectedTimeScaleItem
        {
            get { return timeScaleItem; }
            private set
            {
                // Compares by display text and value, so an equal item taken from a rebuilt list
                // does not raise the event.
                if (timeScaleItem == null || !timeScaleItem.Same(value))
                {
                    timeScaleItem = value;
                    if (SelectedTimeScaleChanged != null) SelectedTimeScaleChanged();
                }
            }
        }
    }
}
