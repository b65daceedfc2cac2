/*
 * Holds the selectable time scales and the current one, and raises a change event only when a
 * value actually differs. Items registered with AddTimeScaleItem stay hidden until Initialize
 * copies them into the list and selects the default. IsInitializing is true during that copy, so
 * handlers can tell the events it raises apart from later changes. TimeScaleItem compares items by
 * display text and millisecond value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
    public class TimeScale : IInitializableModel
    {
        private TimeScaleItem defaultTimeScale;
        private readonly List<TimeScaleItem> defaultTimeScaleItems;
        private List<TimeScaleItem> timeScaleList;
        private TimeScaleItem timeScale;

        public event Action TimeScaleChanged;
        public event Action TimeScaleListChanged;

        public TimeScale()
        {
            defaultTimeScaleItems = new List<TimeScaleItem>();
        }

        public void AddTimeScaleItem(TimeScaleItem item)
        {
            defaultTimeScaleItems.Add(item);
            // If several items are marked default, the last one added wins. If none is, Initialize
            // sets the current scale to null.
            if (item.IsDefault) defaultTimeScale = item;
        }

        public void Initialize()
        {
            IsInitializing = true;
            TimeScaleList = defaultTimeScaleItems;
            CurrentTimeScale = defaultTimeScale;
            IsInitializing = false;
        }

        public bool IsInitializing { get; private set; }

        public TimeScaleItem CurrentTimeScale
        {
            get
            {
                return timeScale;
            }
            set
            {

                // The first assignment always raises TimeScaleChanged, even when the value is
                // null. Later assignments raise it only when Same reports a different text or
                // value.
                if (timeScale == null || !timeScale.Same(value))
                {
                    timeScale = value;
                    if (TimeScaleChanged != null) TimeScaleChanged();
                }
            }
        }

        public IEnumerable<TimeScaleItem> TimeScaleList
        {
            get
            {
                return timeScaleList;
            }
            set
            {
                // SequenceEqual uses the items' default equality, which is reference equality
                // because TimeScaleItem does not override Equals. ToList stores a new list, so
                // later changes to the source are not seen.
                if (timeScaleList == null || !timeScaleList.SequenceEqual(value))
                {
                    timeScaleList = value.ToList();
                    if (TimeScaleListChanged != null) TimeScaleListChanged();
                }
            }
        }

        public void ChangeTimeScale(TimeScaleItem item)
        {
            CurrentTimeScale = item;
        }
    }

    public class TimeScaleItem
    {
        private readonly string displayText;
        private readonly int val;
        private readonly string unit;
        private readonly bool isDefault;


        public TimeScaleItem(string displayText, int msec, string unit, bool isDefault = false)
        {
            this.displayText = displayText;
            val = msec;
            this.unit = unit;
            this.isDefault = isDefault;
        }

        public string DisplayText
        {
            get { return displayText; }
        }

        public int Value
        {
            get { return val; }
        }

        public string Unit
        {
            get { return unit; }
        }

        public bool IsDefault
        {
            get { return isDefault; }
        }

        public TimeScaleItem Self
        {
            get { return this; }
        }

        public bool Same(TimeScaleItem value)
        {
            return value.DisplayText.Equals(DisplayText) && value.Value == Value;
        }

        public int ToMilliSecond()
        {
            return Value;
        }

        public int ToMicroSecond()
        {
            // Value is in milliseconds, so a value of 20 becomes 20000.
            return Value * 1000;
        }

    }
}
