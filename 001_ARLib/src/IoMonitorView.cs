using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;
using VT1Lib;

namespace ARLib
{
    /// <summary>
    /// I/O monitor: a lamp label per input bit ("inputLabel0".."inputLabel15" in "inputGroupBox")
    /// and per output bit ("outputLabel0".."outputLabel15" in "outputGroupBox"). Texts come from
    /// the resources and the lamps from the update logics the view data manager holds for these
    /// names.
    /// </summary>
    public class IoMonitorView : BaseView
    {
        protected const int BitCount = 16;
        protected Label[] inputLabels;
        protected Label[] outputLabels;

        public IoMonitorView(IViewManager viewMan, ResourceManager resMan, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
            : base(viewMan, resMan, vdataMan, dataMan)
        {
            Name = "IoMonitorView";
            inputLabels = AddBitGroup("input", new Point(8, 8));
            outputLabels = AddBitGroup("output", new Point(8 + 2 * 150 + 16, 8));
            InitializeView();
        }

        /// <summary>
        /// A group box of two columns of lamp labels, all of them registered for resource texts.
        /// </summary>
        protected Label[] AddBitGroup(string prefix, Point location)
        {
            GroupBox group = new GroupBox { Name = prefix + "GroupBox", Text = prefix, Location = location, Size = new Size(2 * 150 + 8, (BitCount / 2) * 26 + 24) };
            Label[] labels = new Label[BitCount];
            for (int i = 0; i < BitCount; i++)
            {
                labels[i] = new Label
                {
                    Name = prefix + "Label" + i,
                    Text = prefix.ToUpper() + i,
                    BorderStyle = BorderStyle.FixedSingle,
                    TextAlign = ContentAlignment.MiddleCenter,
                    Location = new Point(8 + (i / (BitCount / 2)) * 150, 18 + (i % (BitCount / 2)) * 26),
                    Size = new Size(140, 22)
                };
                group.Controls.Add(labels[i]);
                controlList.Add(labels[i]);
            }
            Controls.Add(group);
            controlList.Add(group);
            return labels;
        }
    }

    /// <summary>
    /// I/O test: the monitor lamps, where clicking an output lamp asks its set logic to turn that
    /// output over (the logic reads the lamp's colour to know the present level).
    /// </summary>
    public class IoTestView : IoMonitorView
    {
        public IoTestView(IViewManager viewMan, ResourceManager resMan, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
            : base(viewMan, resMan, vdataMan, dataMan)
        {
            Name = "IoTestView";
            foreach (Label label in outputLabels)
            {
                label.Cursor = Cursors.Hand;
                label.Click += OutputLabel_Click;
            }
        }

        private void OutputLabel_Click(object sender, System.EventArgs e)
        {
            Label label = (Label)sender;
            if (!vdataMan.SetValue(label.Name, label.BackColor.ToString()))
            {
                lastError = vdataMan.LastError;
                viewMan.ErrorNotify(lastError);
                return;
            }
            UpdateView();
        }
    }
}
