using System;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Waveform view with its twelve-channel settings panel (ExChSettingView) on the right. The
	/// start button toggles sampling through the data manager's busy flag, which also restarts a
	/// running capture after a setting changes. The start function is the one mapped to the event
	/// "WaveStart" (eventtofunctionkey), else the one of that name.
	/// </summary>
	public class ExWaveView : WaveView
	{
		protected ExChSettingView chSettingView;

		public ExWaveView(string viewManagerName, IViewManager viewMan, ResourceManager resMan, ExWaveViewDataManager vdataMan, BasicDataManager dataMan)
			: base(viewManagerName, viewMan, resMan, vdataMan, dataMan)
		{
		}

		protected override void AddSubViews()
		{
			this.chSettingView = new ExChSettingView(this.viewManagerName, this.viewMan, this.resMan, this.vdataMan, this.dataMan);
			this.chSettingView.Location = new Point(this.pictureBox1.Right + 4, 0);
			this.Controls.Add(this.chSettingView);
			this.Size = new Size(this.chSettingView.Right, Math.Max(this.Height, this.chSettingView.Height));
		}

		protected ExWaveViewDataManager ExDataMan
		{
			get { return (ExWaveViewDataManager)this.vdataMan; }
		}

		protected override string GetStartFunctionName()
		{
			string name = this.ExDataMan.GetFunctionName(START_EVENT);
			return name == "" ? START_EVENT : name;
		}

		/// <summary>
		/// A failed start leaves the view not busy, so the next press starts again.
		/// </summary>
		public override bool StartLogic()
		{
			bool ret = base.StartLogic();
			if (!ret)
			{
				this.ExDataMan.InterruptWaveStopLogic();
			}
			return ret;
		}

		public override bool IsSampling
		{
			get { return this.ExDataMan.WaveBusyFlag; }
		}

		protected override void OnStartButtonClick(object sender, EventArgs e)
		{
			if (this.IsSampling)
			{
				this.ExDataMan.WaveStopLogic();
			}
			else
			{
				this.ExDataMan.WaveStartLogic();
			}
		}

		public ExChSettingView ChSettingView
		{
			get { return this.chSettingView; }
		}

		protected override int GetLastError(int errorCode)
		{
			return errorCode + 268435456 + 7995392;
		}
	}

	/// <summary>
	/// ExWaveView driven through the data manager's "2" start/stop logic (WaveStartLogic2,
	/// WaveStopLogic2), which derived data managers override.
	/// </summary>
	public class ExWaveView2 : ExWaveView
	{
		public ExWaveView2(string viewManagerName, IViewManager viewMan, ResourceManager resMan, ExWaveViewDataManager vdataMan, BasicDataManager dataMan)
			: base(viewManagerName, viewMan, resMan, vdataMan, dataMan)
		{
		}

		protected override void OnStartButtonClick(object sender, EventArgs e)
		{
			if (this.IsSampling)
			{
				this.ExDataMan.WaveStopLogic2();
			}
			else
			{
				this.ExDataMan.WaveStartLogic2();
			}
		}

		protected override int GetLastError(int errorCode)
		{
			return errorCode + 268435456 + 8912896;
		}
	}
}
