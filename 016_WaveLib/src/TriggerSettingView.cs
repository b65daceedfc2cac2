using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Trigger settings of the waveform (groupBox1): channel (ComboBox1), edge (ComboBox2) and mode
	/// (ComboBox3). Level and position are dragged on the waveform itself.
	/// </summary>
	public class TriggerSettingView : WaveSettingViewBase
	{
		public TriggerSettingView(string viewManagerName, IViewManager viewMan, ResourceManager resMan, WaveViewDataManager vdataMan, BasicDataManager dataMan)
			: base(viewManagerName, viewMan, resMan, vdataMan, dataMan)
		{
			this.Name = "TriggerSettingView";
			this.SuspendLayout();
			GroupBox group = this.AddGroupBox("groupBox1", "TRIGGER", new Point(4, 4), new Size(232, 112));
			this.AddControl<ComboBox>(group, "groupBox1ComboBox1", new Point(8, 18), 212);
			this.AddControl<ComboBox>(group, "groupBox1ComboBox2", new Point(8, 48), 212);
			this.AddControl<ComboBox>(group, "groupBox1ComboBox3", new Point(8, 78), 212);
			this.Size = new Size(240, 120);
			this.ResumeLayout(false);
			this.vdataMan.AddView(this);
		}
	}
}
