/*
 * Shows one channel's grabbable state as a check box. Its text comes from the resource table key
 * for that channel number, or "CH" plus the number if the key is missing; for example, channel 2
 * uses "streaming.ch2.name" or else "CH2". Clicks are only reported as CheckBox1_Click. The check
 * mark follows GrabbableChanged from the view model.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Streaming
{
    /// <summary>
    /// One channel's "grabbable" check box in the grab settings.
    /// </summary>
    public class ChannelGrabbableView : BasicUserControl
    {
        private ChannelGrabbableViewModel viewModel;
        private CheckBox checkBox1;

        public ChannelGrabbableView(string customControlKey, int channelNumber, DynamicResourceTable dynamicResourceTable)
            : base(customControlKey)
        {
            checkBox1 = new CheckBox { Name = "checkBox1", AutoSize = true, Location = new Point(4, 4) };
            // The state comes only from the view model; a click is just reported.
            checkBox1.AutoCheck = false;
            checkBox1.Click += (s, e) => RaiseEventFired("CheckBox1_Click");
            checkBox1.Text = GetText(dynamicResourceTable, string.Format("streaming.ch{0}.name", channelNumber), "CH" + channelNumber);
            Controls.Add(checkBox1);
            Margin = new Padding(0);
            Name = "ChannelGrabbableView";
            Size = new Size(68, 22);
        }

        internal void SetViewModel(ChannelGrabbableViewModel viewModel)
        {
            this.viewModel = viewModel;
            viewModel.GrabbableChanged += ViewModel_GrabbableChanged;
            // The view model's value is copied at once, because the event fires only on later
            // updates.
            ViewModel_GrabbableChanged();
        }

        private void ViewModel_GrabbableChanged()
        {
            // The event may come from another thread, so the assignment is marshalled to the
            // control's thread.
            InvokeIfRequired(() => checkBox1.Checked = viewModel.IsGrabbable);
        }
    }
}
