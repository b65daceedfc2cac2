/*
 * Pairs a display name with an IEdge rule and a default flag, and turns a sample pair into a catch
 * decision for Trigger.
 */
using System;

namespace Streaming
{
    internal class TriggerEdgeItem
    {
        private readonly string name;
        private readonly IEdge edge;
        private readonly bool isDefault;

        public TriggerEdgeItem(string name, IEdge edge, bool isDefault = false)
        {
            this.name = name;
            this.edge = edge;
            this.isDefault = isDefault;
        }

        public string Name
        {
            get { return name; }
        }

        public IEdge Edge
        {
            get { return edge; }
        }

        public bool IsDefault
        {
            get { return isDefault; }
        }

        public TriggerEdgeItem Self
        {
            get { return this; }
        }

        public bool Same(TriggerEdgeItem value)
        {
            return Name.Equals(value.Name) && value.Edge.GetType() == Edge.GetType();
        }

        /// <summary>
        /// Returns false when there is no previous sample. Otherwise it passes the arguments on as
        /// level, previous, current, an order that differs from its own parameter list.
        /// </summary>
        internal bool CheckCatched(decimal? presentLevel, decimal val, decimal triggerLevel)
        {
            if (presentLevel == null)
            {
                return false;
            }

            return Edge.CheckIsCatched(triggerLevel, (decimal)presentLevel, val);
        }
    }
}
