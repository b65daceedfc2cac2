using System;
using System.Windows.Forms;

namespace Streaming
{
    /// <summary>
    /// Base of the streaming controls: each reports its events as (control key, event name) to
    /// the view manager, which runs the commands bound to that pair.
    /// </summary>
    public class BasicUserControl : UserControl, IViewEvent
    {
        private readonly string customControlKey;

        public event Action<string, string> EventFired;

        public BasicUserControl(string customControlKey)
        {
            this.customControlKey = customControlKey;
        }

        /// <summary>
        /// For the designer only.
        /// </summary>
        protected BasicUserControl()
        {
        }

        protected void RaiseEventFired(string eventKey)
        {
            if (EventFired != null)
            {
                EventFired(customControlKey, eventKey);
            }
        }

        /// <summary>
        /// Runs the action on the control's thread; view model events may come from the
        /// communication thread.
        /// </summary>
        protected void InvokeIfRequired(Action action)
        {
            if (InvokeRequired)
            {
                Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// The text resource of the key, or the fallback when the table has none.
        /// </summary>
        protected static string GetText(DynamicResourceTable table, string key, string fallback)
        {
            TextDynamicResource resource = table.GetTextResource(key);
            return resource != null ? resource.GetText() : fallback;
        }
    }
}
