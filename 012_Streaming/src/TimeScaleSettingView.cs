using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Streaming
{
    /// <summary>
    /// Shows the time scales and the current one.
    /// </summary>
    internal class TimeScaleSettingView : BasicUserControl
    {
        private TimeScaleViewModel viewModel;
        private bool updating;
        private Label label1;
        private ComboBox comboBox1;

        public TimeScaleSettingView(string customControlKey, DynamicResourceTable dynamicResourceTable)
            : base(customControlKey)
        {
            label1 = new Label { Text = "Time/div", AutoSize = true, Location = new Point(3, 6) };
            comboBox1 = new ComboBox { Name = "comboBox1", DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "DisplayText", Location = new Point(70, 3), Size = new Size(100, 20) };
            comboBox1.SelectedValueChanged += (s, e) =>
            {
                if (!updating) RaiseEventFired("ComboBox1_SelectedValueChanged");
            };
            Controls.Add(label1);
            Controls.Add(comboBox1);
            Name = "TimeScaleSettingView";
            Size = new Size(175, 28);
        }

        internal void SetViewModel(TimeScaleViewModel viewModel)
        {
            this.viewModel = viewModel;
            viewModel.TimeScaleListChanged += () => InvokeIfRequired(UpdateList);
            viewModel.SelectedTimeScaleChanged += () => InvokeIfRequired(UpdateSelected);
        }

        private void UpdateList()
        {
            updating = true;
            comboBox1.Items.Clear();
            comboBox1.Items.AddRange(viewModel.TimeScaleList.Cast<object>().ToArray());
            comboBox1.SelectedItem = viewModel.SelectedTimeScaleItem;
            updating = false;
        }

        private void UpdateSelected()
        {
            updating = true;
            comboBox1.SelectedItem = viewModel.SelectedTimeScaleItem;
            updating = false;
        }
    }
}
