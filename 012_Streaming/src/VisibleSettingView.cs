using System;
using System.Drawing;
using System.Windows.Forms;

namespace Streaming
{
    /// <summary>
    /// Show/hide check boxes of the channels, with "show all" and "hide all" buttons.
    /// </summary>
    internal class VisibleSettingView : BasicUserControl
    {
        private VisibleSettingViewModel viewModel;
        private GroupBox groupBox;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button button1;
        private Button button2;

        public VisibleSettingView(string customControlKey, DynamicResourceTable dynamicResource)
            : base(customControlKey)
        {
            groupBox = new GroupBox { Location = new Point(3, 3), Size = new Size(72, 470), Text = "Visible" };
            flowLayoutPanel1 = new FlowLayoutPanel { Location = new Point(7, 16), Size = new Size(59, 351), FlowDirection = FlowDirection.TopDown };
            button1 = new Button { Name = "button1", Location = new Point(7, 373), Size = new Size(59, 40), Text = "All" };
            button2 = new Button { Name = "button2", Location = new Point(7, 420), Size = new Size(59, 40), Text = "None" };
            // Lower-case event names, as the view manager binds them.
            button1.Click += (s, e) => RaiseEventFired("button1_Click");
            button2.Click += (s, e) => RaiseEventFired("button2_Click");
            groupBox.Controls.Add(flowLayoutPanel1);
            groupBox.Controls.Add(button1);
            groupBox.Controls.Add(button2);
            Controls.Add(groupBox);
            Name = "VisibleSettingView";
            Location = new Point(771, -2);
            Size = new Size(79, 476);
        }

        internal void SetViewModel(VisibleSettingViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        internal void AddChannelControl(ChannelVisibleView channelVisibleView)
        {
            flowLayoutPanel1.Controls.Add(channelVisibleView);
        }
    }
}
