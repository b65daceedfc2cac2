/*
 * Holds the available trigger modes and the current one. Add builds the list and notes the item
 * flagged IsDefault; when several are flagged, the last one added wins. Initialize publishes the
 * list as ModeList and selects that default, raising TriggerModeListChanged and
 * TriggerModeChanged. If no default was added, Initialize sets CurrentTriggerMode to null.
 * ModeList is the very list Add fills, so items added later appear without an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VTCommonLib;

namespace Streaming
{
    internal class TriggerMode : IInitializableModel
    {
        private TriggerModeItem defaultTriggerModeItem;
        private readonly ProtocolManager2Impl protocol;
        private TriggerModeItem triggerModeItem;

        private List<TriggerModeItem> defaultModeList;
        private IEnumerable<TriggerModeItem> modeList;

        public event Action TriggerModeChanged;
        public event Action TriggerModeListChanged;



        public TriggerMode()
        {
            defaultModeList = new List<TriggerModeItem>();
        }

        public void Add(TriggerModeItem item)
        {
            // Duplicates are judged by TriggerModeItem.Same, which checks name and mode type, and
            // are rejected with ArgumentException.
            if (defaultModeList.Exists((mode) => { return mode.Same(item); }))
            {
                throw new ArgumentException();
            }

            defaultModeList.Add(item);

            if (item.IsDefault)
            {
                defaultTriggerModeItem = item;
            }
        }

        public TriggerModeItem CurrentTriggerMode
        {
            get { return triggerModeItem; }
            set
            {
                // Modes are compared with Same. An equal mode with a different instance, and so
                // different countdown state, is not stored and raises no event.
                if (triggerModeItem == null || (!triggerModeItem.Same(value)))
                {
                    triggerModeItem = value;
                    if (TriggerModeChanged != null)
                    {
                        TriggerModeChanged();
                    }
                }
            }
        }

        public IEnumerable<TriggerModeItem> ModeList
        {
            get { return modeList; }
            private set
            {
                if (modeList == null || (!modeList.SequenceEqual(value)))
                {
                    modeList = value;
                    if (TriggerModeListChanged != null)
                    {
                        TriggerModeListChanged();
                    }
                }
            }
        }

        #region IInitializableModel メンバ

        public bool IsInitializing
        {
            get;
            private set;
        }

        public void Initialize()
        {
            IsInitializing = true;

            ModeList = defaultModeList;
            CurrentTriggerMode = defaultTriggerModeItem;

            IsInitializing = false;
        }

        #endregion

        public void ChangeTriggerMode(TriggerModeItem triggerModeItem)
        {
            CurrentTriggerMode = triggerModeItem;
        }
    }
}
