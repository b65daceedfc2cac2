using System;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Waveform view with its twelve-channel settings panel (ExChSettingView) on the right and the
	/// trigger selections (triggerChComboBox, triggerEdgeComboBox, triggerModeComboBox). The
	/// start button toggles sampling through the data manager's busy flag, which also restarts a
	/// running capture after a setting changes. The start function is the one mapped to the event
	/// "WaveStart" (eventtofunctionkey), else the one of that name.
	/// </summary>
	public class ExWaveView : WaveView
	{
		protected const string FAVORITE_EVENT = "WaveFavorite";
		protected ExChSettingView chSettingView;
		protected ComboBox triggerChComboBox;
		protected ComboBox triggerEdgeComboBox;
		protected ComboBox triggerModeComboBox;
		protected Button favoriteButton;

		public ExWaveView(string viewManagerName, IViewManager viewMan, ResourceManager resMan, ExWaveViewDataManager vdataMan, BasicDataManager dataMan)
			: base(viewManagerName, viewMan, resMan, vdataMan, dataMan)
		{
		}

		/// <summary>
		/// Adds the trigger channel, edge and mode selections and the channel panel.
		/// </summary>
		protected override void AddSubViews()
		{
			this.triggerChComboBox = this.AddSettingComboBox("triggerChComboBox", 376, 96);
			this.triggerEdgeComboBox = this.AddSettingComboBox("triggerEdgeComboBox", 476, 96);
			this.triggerModeComboBox = this.AddSettingComboBox("triggerModeComboBox", 576, 100);
			this.favoriteButton = new Button();
			this.favoriteButton.Name = "favoriteButton";
			this.favoriteButton.Text = "Favorites...";
			this.favoriteButton.Location = new Point(8, 482);
			this.favoriteButton.Size = new Size(96, 28);
			this.favoriteButton.Click += new EventHandler(this.OnFavoriteButtonClick);
			this.Controls.Add(this.favoriteButton);
			this.chSettingView = new ExChSettingView(this.viewManagerName, this.viewMan, this.resMan, this.vdataMan, this.dataMan);
			this.chSettingView.Location = new Point(this.pictureBox1.Right + 4, 0);
			this.Controls.Add(this.chSettingView);
			this.Size = new Size(this.chSettingView.Right, Math.Max(this.favoriteButton.Bottom, this.chSettingView.Height));
		}

		protected ExWaveViewDataManager ExDataMan
		{
			get { return (ExWaveViewDataManager)this.vdataMan; }
		}

		public override string GetStartFunctionName()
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

		/// <summary>
		/// A running capture restarts with the new setting.
		/// </summary>
		protected override void OnSettingApplied()
		{
			base.OnSettingApplied();
			if (this.ExDataMan.WaveBusyFlag)
			{
				this.ExDataMan.WaveStartLogic();
			}
		}

		public override void EndLogic()
		{
			base.EndLogic();
			this.ExDataMan.InterruptWaveStopLogic();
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

		/// <summary>
		/// Runs the function the view data manager maps the event "WaveFavorite" to (the favorites dialog).
		/// </summary>
		protected virtual void OnFavoriteButtonClick(object sender, EventArgs e)
		{
			IFunction func = this.dataMan.GetFunction(this.ExDataMan.GetFunctionName(FAVORITE_EVENT));
			if (func != null && !func.DoFunction())
			{
				this.lastError = func.LastError;
				ErrorMessageManager.GetErrorMessageManager().SetError(this.lastError, MessageBoxButtons.OK);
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
