using System;
using System.Drawing;
using System.Windows.Forms;

namespace Streaming
{
    /// <summary>
    /// A tool window listing channel setting controls. Closing it only hides it, so it can be shown
    /// again.
    /// </summary>
    internal class GridForm : Form
    {
        private FlowLayoutPanel flowLayoutPanel1;

        public GridForm(Size size, DynamicResourceTable dynamicResourceTable, string titleKey)
        {
            flowLayoutPanel1 = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
            Controls.Add(flowLayoutPanel1);
            TextDynamicResource title = dynamicResourceTable.GetTextResource(titleKey);
            if (title != null)
            {
                Text = title.GetText();
            }
            ClientSize = size;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        public void AddControl(Control control)
        {
            flowLayoutPanel1.Controls.Add(control);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
