using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Streaming
{
    /// <summary>
    /// The common scale of the digital channels (CH5-12) and the switch for their signal names.
    /// </summary>
    internal class DigitalChannelScaleSettingView : BasicUserControl
    {
        private DigitalChannelScaleSettingViewModel viewModel;
        private bool updating;
        private GroupBox groupBox1;
        private ComboBox comboBox1;
        private CheckBox checkBox1;

        public DigitalChannelScaleSettingView(string customControlKey, DynamicResourceTable dynamicResourceTable)
            : base(customControlKey)
        {
            groupBox1 = new GroupBox { Location = new Point(3, 3), Size = new Size(220, 74), Text = "CH5-CH12" };
            comboBox1 = new ComboBox { Name = "comboBox1", DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "DisplayValue", Location = new Point(6, 18), Size = new Size(150, 20) };
            comboBox1.SelectedValueChanged += (s, e) =>
            {
                if (updating) return;
                viewModel.SelectScale(comboBox1.SelectedItem as ScaleItem);
                RaiseEventFired("ComboBox1_SelectedValueChanged");
            };
            checkBox1 = new CheckBox { Name = "checkBox1", Text = "Signal name", AutoCheck = false, AutoSize = true, Location = new Point(6, 46) };
            checkBox1.Click += (s, e) => RaiseEventFired("CheckBox1_Click");
            groupBox1.Controls.Add(comboBox1);
            groupBox1.Controls.Add(checkBox1);
            Controls.Add(groupBox1);
            Name = "DigitalChannelScaleSettingView";
            Size = new Size(226, 80);
        }

        internal void SetViewModel(DigitalChannelScaleSettingViewModel viewModel)
        {
            this.viewModel = viewModel;
            viewModel.ScaleListChanged += () => InvokeIfRequired(UpdateScaleList);
            viewModel.SelectedScaleChanged += () => InvokeIfRequired(UpdateSelectedScale);
            viewModel.SignalNameVisibilityChanged += () => InvokeIfRequired(() => checkBox1.Checked = viewModel.IsSignalNameVisible);
            UpdateScaleList();
        }

        private void UpdateScaleList()
        {
            updating = true;
            comboBox1.Items.Clear();
            comboBox1.Items.AddRange(viewModel.ScaleList.Cast<object>().ToArray());
            comboBox1.SelectedItem = viewModel.SelectedScale;
            updating = false;
        }

        private void UpdateSelectedScale()
        {
            updating = true;
            comboBox1.SelectedItem = viewModel.SelectedScale;
            updating = false;
        }
    }
}
