using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Streaming
{
    /// <summary>
    /// Trigger panel: source channel (ComboBox1), mode (ComboBox2), edge (RadioBox1-3), level
    /// up/down by division (Button1/2) and by step (Button5/6), position by division (Button3 back,
    /// Button4 forward) and by the scroll bar.
    /// </summary>
    internal class TriggerSettingView : BasicUserControl
    {
        private TriggerSettingViewModel viewModel;
        private bool updating;
        private ComboBox comboBox1;
        private ComboBox comboBox2;
        private RadioButton[] radioBoxes = new RadioButton[3];
        private Button[] buttons = new Button[6];
        private HScrollBar hScrollBar1;

        public TriggerSettingView(string customControlKey, DynamicResourceTable dynamicResourceTable)
            : base(customControlKey)
        {
            GroupBox groupBox1 = new GroupBox { Location = new Point(3, 3), Size = new Size(250, 150), Text = "Trigger" };
            comboBox1 = new ComboBox { Name = "comboBox1", DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "PointerLabel", Location = new Point(6, 18), Size = new Size(110, 20) };
            comboBox1.SelectedValueChanged += (s, e) =>
            {
                if (updating) return;
                viewModel.SelectTrigger(comboBox1.SelectedItem as BasicChannel);
                RaiseEventFired("ComboBox1_SelectedValueChanged");
            };
            comboBox2 = new ComboBox { Name = "comboBox2", DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name", Location = new Point(122, 18), Size = new Size(120, 20) };
            comboBox2.SelectedValueChanged += (s, e) =>
            {
                if (updating) return;
                viewModel.SelectTriggerMode(comboBox2.SelectedItem as TriggerModeItem);
                RaiseEventFired("ComboBox2_SelectedValueChanged");
            };
            for (int i = 0; i < radioBoxes.Length; i++)
            {
                int index = i;
                radioBoxes[i] = new RadioButton { Name = "radioBox" + (i + 1), AutoCheck = false, Location = new Point(6 + i * 80, 44), Size = new Size(78, 20), Visible = false };
                radioBoxes[i].Click += (s, e) =>
                {
                    viewModel.SelectTriggerEdge(viewModel.TriggerEdgeList.ElementAt(index));
                    RaiseEventFired(string.Format("RadioBox{0}_Click", index + 1));
                };
                groupBox1.Controls.Add(radioBoxes[i]);
            }
            string[] texts = { "Level ++", "Level --", "Pos <<", "Pos >>", "Level +", "Level -" };
            for (int i = 0; i < buttons.Length; i++)
            {
                string eventName = string.Format("Button{0}_Click", i + 1);
                buttons[i] = new Button { Name = "button" + (i + 1), Text = texts[i], Location = new Point(6 + (i % 4) * 60, 70 + (i / 4) * 26), Size = new Size(58, 24) };
                buttons[i].Click += (s, e) => RaiseEventFired(eventName);
                groupBox1.Controls.Add(buttons[i]);
            }
            hScrollBar1 = new HScrollBar { Name = "hScrollBar1", Location = new Point(6, 124), Size = new Size(236, 17) };
            hScrollBar1.ValueChanged += (s, e) =>
            {
                if (updating || viewModel.TriggerPosition == null) return;
                viewModel.UpdatePositionFromSteps(hScrollBar1.Value);
                RaiseEventFired("HScrollBar1_ValueChanged");
            };
            groupBox1.Controls.Add(comboBox1);
            groupBox1.Controls.Add(comboBox2);
            groupBox1.Controls.Add(hScrollBar1);
            Controls.Add(groupBox1);
            Name = "TriggerSettingView";
            Size = new Size(256, 156);
        }

        internal void SetViewModel(TriggerSettingViewModel viewModel)
        {
            this.viewModel = viewModel;
            viewModel.TriggerListChanged += () => InvokeIfRequired(UpdateTriggerList);
            viewModel.SelectedTriggerChanged += () => InvokeIfRequired(UpdateSelectedTrigger);
            viewModel.TriggerModeListChanged += () => InvokeIfRequired(UpdateModeList);
            viewModel.TriggerEdgeListChanged += () => InvokeIfRequired(UpdateEdges);
            viewModel.SelectedTriggerEdgeChanged += () => InvokeIfRequired(UpdateEdges);
            viewModel.TriggerPositionChanged += () => InvokeIfRequired(UpdatePosition);
            viewModel.TriggerSourceChangeEnabledChanged += () => InvokeIfRequired(() => comboBox1.Enabled = viewModel.IsTriggerSourceChangeEnabled);
            viewModel.TriggerEdgeChangeEnabledChanged += () => InvokeIfRequired(() =>
            {
                foreach (var rb in radioBoxes) rb.Enabled = viewModel.IsTriggerEdgeChangeEnabled;
            });
            viewModel.TriggerLevelChangeEnabledChanged += () => InvokeIfRequired(() =>
            {
                foreach (int i in new[] { 0, 1, 4, 5 }) buttons[i].Enabled = viewModel.IsTriggerLevelChangeEnabled;
            });
        }

        private void UpdateTriggerList()
        {
            updating = true;
            comboBox1.Items.Clear();
            comboBox1.Items.AddRange(viewModel.TriggerList.Cast<object>().ToArray());
            updating = false;
        }

        private void UpdateSelectedTrigger()
        {
            updating = true;
            comboBox1.SelectedItem = viewModel.SelectedTrigger;
            updating = false;
        }

        private void UpdateModeList()
        {
            updating = true;
            comboBox2.Items.Clear();
            comboBox2.Items.AddRange(viewModel.TriggerModeList.Cast<object>().ToArray());
            comboBox2.SelectedItem = viewModel.SelectedTriggerMode;
            updating = false;
        }

        /// <summary>
        /// One radio box per edge of the list (at most three), the selected edge checked.
        /// </summary>
        private void UpdateEdges()
        {
            var edges = viewModel.TriggerEdgeList.ToList();
            for (int i = 0; i < radioBoxes.Length; i++)
            {
                radioBoxes[i].Visible = i < edges.Count;
                radioBoxes[i].Text = i < edges.Count ? edges[i].Name : "";
                radioBoxes[i].Checked = i < edges.Count && viewModel.SelectedTriggerEdge != null && edges[i].Same(viewModel.SelectedTriggerEdge);
            }
        }

        private void UpdatePosition()
        {
            WaveLocation position = viewModel.TriggerPosition;
            updating = true;
            hScrollBar1.Minimum = 0;
            hScrollBar1.LargeChange = 1;
            hScrollBar1.Maximum = position.MaxDivision * position.StepsPerDivision;
            hScrollBar1.Value = (int)(position.Division * position.StepsPerDivision) + position.Step;
            updating = false;
        }
    }
}
