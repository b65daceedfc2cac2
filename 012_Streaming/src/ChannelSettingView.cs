/*
 * Builds a channel's settings panel. The base class lays out a group box with a signal combo box,
 * four buttons and an invert check box, and the analog class adds a scale combo box and an offset
 * box. User changes are written to the view model and then reported as named events. View model
 * events are marshalled to the UI thread and copied into the controls with updating set, so those
 * copies are neither written back nor reported. The handlers use the view model field, so
 * SetViewModel has to run before the user's first change.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Streaming
{
    /// <summary>
    /// A channel's settings: signal, base line up/down by division (Button1/2) and by step
    /// (Button3/4), inversion. The analog view adds scale and offset.
    /// </summary>
    internal abstract class ChannelSettingView : BasicUserControl
    {
        /// <summary>
        /// Typed as the base view model, so the signal handling serves both the analog and the
        /// digital views.
        /// </summary>
        private BasicChannelViewModel viewModel;
        // Set while the view copies the view model into the controls, so no event is reported.
        protected bool updating;
        protected GroupBox groupBox1;
        protected ComboBox comboBox1;
        protected CheckBox checkBox1;

        protected ChannelSettingView(string customControlKey, int channelNumber, DynamicResourceTable dynamicResourceTable)
            : base(customControlKey)
        {
            groupBox1 = new GroupBox { Location = new Point(3, 3), Size = new Size(234, 124) };
            groupBox1.Text = GetText(dynamicResourceTable, string.Format("streaming.ch{0}.name", channelNumber), "CH" + channelNumber);
            comboBox1 = new ComboBox { Name = "comboBox1", DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name", Location = new Point(6, 18), Size = new Size(150, 20) };
            comboBox1.SelectedValueChanged += (s, e) =>
            {
                // Setting SelectedItem in UpdateSignalList or UpdateSelectedSignal also raises
                // this event, so the check is needed.
                if (updating) return;
                // If nothing is selected, or the item is not a Signal, null goes to the view
                // model.
                viewModel.SelectSignal(comboBox1.SelectedItem as Signal);
                RaiseEventFired("ComboBox1_SelectedValueChanged");
            };
            string[] arrows = { "Div +", "Div -", "Pos +", "Pos -" };
            for (int i = 0; i < arrows.Length; i++)
            {
                // eventName is declared inside the loop, so each lambda captures its own name:
                // Button1_Click through Button4_Click, in the order of arrows.
                string eventName = string.Format("Button{0}_Click", i + 1);
                // The buttons form a 2x2 grid to the right of the combo box: i=0 at (162,18), i=1
                // at (198,18), i=2 at (162,44), i=3 at (198,44).
                Button button = new Button { Name = "button" + (i + 1), Text = arrows[i], Location = new Point(162 + (i % 2) * 36, 18 + (i / 2) * 26), Size = new Size(34, 24) };
                button.Click += (s, e) => RaiseEventFired(eventName);
                groupBox1.Controls.Add(button);
            }
            // No presenter feeds the inversion to this view model, so the box keeps its own state.
            checkBox1 = new CheckBox { Name = "checkBox1", Text = "Invert", AutoSize = true, Location = new Point(6, 98) };
            checkBox1.Click += (s, e) => RaiseEventFired("CheckBox1_Click");
            groupBox1.Controls.Add(comboBox1);
            groupBox1.Controls.Add(checkBox1);
            Controls.Add(groupBox1);
            Size = new Size(240, 130);
        }

        protected void SetBasicViewModel(BasicChannelViewModel viewModel)
        {
            this.viewModel = viewModel;
            // Handlers are added on each call and are never removed.
            viewModel.SignalListChanged += () => InvokeIfRequired(UpdateSignalList);
            viewModel.SelectedSignalChanged += () => InvokeIfRequired(UpdateSelectedSignal);
            viewModel.SignalChangeEnabledChanged += () => InvokeIfRequired(() => comboBox1.Enabled = viewModel.IsSignalChangeEnabled);
            // The list, selection and enabled state are copied at once, because the events report
            // only later changes.
            UpdateSignalList();
            comboBox1.Enabled = viewModel.IsSignalChangeEnabled;
        }

        private void UpdateSignalList()
        {
            updating = true;
            comboBox1.Items.Clear();
            // Cast<object>().ToArray() turns the typed sequence into the object array that
            // AddRange takes.
            comboBox1.Items.AddRange(viewModel.Signals.Cast<object>().ToArray());
            comboBox1.SelectedItem = viewModel.SelectedSignal;
            updating = false;
        }

        private void UpdateSelectedSignal()
        {
            updating = true;
            comboBox1.SelectedItem = viewModel.SelectedSignal;
            updating = false;
        }
    }

    internal class AnalogChannelSettingView : ChannelSettingView
    {
        /// <summary>
        /// The same object as the base class's field, kept with its analog type so the scale and
        /// offset members can be reached.
        /// </summary>
        private AnalogChannelViewModel viewModel;
        private ComboBox comboBox2;
        private NumericUpDown numericUpDown1;

        public AnalogChannelSettingView(string customControlKey, int channelNumber, DynamicResourceTable dynamicResourceTable)
            : base(customControlKey, channelNumber, dynamicResourceTable)
        {
            // Each ScaleItem is shown by its DisplayValue.
            comboBox2 = new ComboBox { Name = "comboBox2", DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "DisplayValue", Location = new Point(6, 44), Size = new Size(150, 20) };
            comboBox2.SelectedValueChanged += (s, e) =>
            {
                if (updating) return;
                viewModel.SelectScale(comboBox2.SelectedItem as ScaleItem);
                RaiseEventFired("ComboBox2_SelectedValueChanged");
            };
            // The range is ±1,000,000 with two decimals, and UpdateOffset clamps incoming values
            // to it.
            numericUpDown1 = new NumericUpDown { Name = "numericUpDown1", DecimalPlaces = 2, Minimum = -1000000, Maximum = 1000000, Location = new Point(6, 70), Size = new Size(150, 19) };
            numericUpDown1.ValueChanged += (s, e) =>
            {
                if (updating) return;
                viewModel.SelectOffset(numericUpDown1.Value);
                RaiseEventFired("NumericUpDown1_ValueChanged");
            };
            groupBox1.Controls.Add(comboBox2);
            groupBox1.Controls.Add(numericUpDown1);
        }

        internal void SetViewModel(AnalogChannelViewModel viewModel)
        {
            this.viewModel = viewModel;
            // The base subscriptions and the signal list come first, then the scale and offset
            // ones.
            SetBasicViewModel(viewModel);
            viewModel.ScaleListChanged += () => InvokeIfRequired(UpdateScaleList);
            viewModel.SelectedScaleChanged += () => InvokeIfRequired(UpdateSelectedScale);
            viewModel.OffsetChanged += () => InvokeIfRequired(UpdateOffset);
            UpdateScaleList();
            // UpdateSelectedScale is not called here, because UpdateScaleList already sets the
            // selection.
            UpdateOffset();
        }

        private void UpdateScaleList()
        {
            updating = true;
            comboBox2.Items.Clear();
            comboBox2.Items.AddRange(viewModel.ScaleList.Cast<object>().ToArray());
            comboBox2.SelectedItem = viewModel.SelectedScale;
            updating = false;
        }

        private void UpdateSelectedScale()
        {
            updating = true;
            comboBox2.SelectedItem = viewModel.SelectedScale;
            updating = false;
        }

        private void UpdateOffset()
        {
            updating = true;
            // The value is clamped because a NumericUpDown throws ArgumentOutOfRangeException
            // outside Minimum..Maximum. For example, an offset of 2,000,000 is shown as 1,000,000
            // while the view model keeps 2,000,000. With updating set, no write-back follows.
            numericUpDown1.Value = Math.Max(numericUpDown1.Minimum, Math.Min(numericUpDown1.Maximum, viewModel.Offset));
            updating = false;
        }
    }

    /// <summary>
    /// Adds no controls of its own; a digital channel uses only the signal, base line and invert
    /// controls of the base class.
    /// </summary>
    internal class DigitalChannelSettingView : ChannelSettingView
    {
        public DigitalChannelSettingView(string customControlKey, int channelNumber, DynamicResourceTable dynamicResourceTable)
            : base(customControlKey, channelNumber, dynamicResourceTable)
        {
        }

        internal void SetViewModel(DigitalChannelViewModel viewModel)
        {
            SetBasicViewModel(viewModel);
        }
    }
}
