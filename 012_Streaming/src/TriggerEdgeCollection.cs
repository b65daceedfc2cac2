/*
 * Holds the edge choices for a trigger: Add collects unique items, and Initialize publishes them
 * as EdgeList, raising EdgeListChanged when the contents differ. EdgeList and Default are unusable
 * until Initialize has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
    internal class TriggerEdgeCollection
    {
        private readonly List<TriggerEdgeItem> defaultTriggerEdgeItems;
        private IEnumerable<TriggerEdgeItem> triggerEdgeItems;
        private readonly string key;

        public event Action EdgeListChanged;

        public TriggerEdgeCollection(string key)
        {
            defaultTriggerEdgeItems = new List<TriggerEdgeItem>();
            this.key = key;
        }

        public void Add(TriggerEdgeItem item)
        {
            // Duplicates are judged by TriggerEdgeItem.Same, which checks name and edge type, and
            // are rejected with ArgumentException.
            if (defaultTriggerEdgeItems.Exists((edge) => { return edge.Same(item); }))
            {
                throw new ArgumentException();
            }

            defaultTriggerEdgeItems.Add(item);
        }

        public IEnumerable<TriggerEdgeItem> EdgeList
        {
            get { return triggerEdgeItems; }
            private set
            {
                // EdgeList is the very list Add fills, so a second Initialize compares the list
                // with itself and raises no event. Items added after Initialize show up in
                // EdgeList without an event.
                if (triggerEdgeItems == null || (!triggerEdgeItems.SequenceEqual(value)))
                {
                    triggerEdgeItems = value;
                    if (EdgeListChanged != null)
                    {
                        EdgeListChanged();
                    }
                }
            }
        }

        public string Key
        {
            get { return key; }
        }

        public TriggerEdgeItem Default
        {
            // Returns the first item flagged IsDefault. It throws when no item has the flag, or
            // before Initialize while the list is still null.
            get { return triggerEdgeItems.First((item) => { return item.IsDefault; }); }
        }

        public void Initialize()
        {
            EdgeList = defaultTriggerEdgeItems;
        }
    }
}
