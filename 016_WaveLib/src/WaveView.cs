using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Waveform view: the picture box the view data manager draws into (traces, scales, trigger and
	/// cursor marks) and drags on, the button that starts and stops sampling, the time scale and
	/// cursor settings (timeScaleComboBox, tMeasureCheckBox, vMeasureCheckBox) and the channel and
	/// trigger setting panels. Sampling runs the data manager's function named "WaveStart".
	/// </summary>
	public class WaveView : UserControl, ISetToolTip
	{
		protected const string START_EVENT = "WaveStart";

		protected int lastError = 0;
		protected string viewManagerName;
		protected IViewManager viewMan;
		protected ResourceManager resMan;
		protected WaveViewDataManager vdataMan;
		protected BasicDataManager dataMan;
		protected IFunction samplingFunc = null;

		private System.ComponentModel.IContainer components = null;
		protected PictureBox pictureBox1;
		protected Button startButton;
		protected ComboBox timeScaleComboBox;
		protected CheckBox tMeasureCheckBox;
		protected CheckBox vMeasureCheckBox;
		// Set while the setting controls are filled, so their change events are not sent back.
		protected bool initFlg = false;

		public WaveView(string viewManagerName, IViewManager viewMan, ResourceManager resMan, WaveViewDataManager vdataMan, BasicDataManager dataMan)
		{
			InitializeComponent();
			this.viewManagerName = viewManagerName;
			this.viewMan = viewMan;
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
			this.AddSubViews();
			this.UpdateResource();
			this.vdataMan.AddView(this);
			this.InitializeSettings(this.Controls);
		}

		/// <summary>
		/// Lets the view data manager fill the view's own setting controls (the time scale, the
		/// measure cursors and those derived views add) by their names.
		/// </summary>
		protected virtual void InitializeSettings(Control.ControlCollection controls)
		{
			this.initFlg = true;
			foreach (Control ctrl in controls)
			{
				if (ctrl is ComboBox || ctrl is CheckBox)
				{
					this.vdataMan.Initialize(ctrl);
				}
			}
			this.initFlg = false;
		}

		/// <summary>
		/// A setting control sends its text (a check box "True"/"False") to the set logic of its
		/// name, then the value goes to the registry.
		/// </summary>
		protected virtual void OnSettingChanged(object sender, EventArgs e)
		{
			if (this.initFlg) { return; }
			Control ctrl = (Control)sender;
			string text = (ctrl is CheckBox) ? ((CheckBox)ctrl).Checked.ToString() : ctrl.Text;
			if (!this.vdataMan.SetValue(this, ctrl.Name, text))
			{
				this.lastError = this.vdataMan.LastError;
				ErrorMessageManager.GetErrorMessageManager().SetError(this.lastError, MessageBoxButtons.OK);
				return;
			}
			this.vdataMan.WriteRegistry(ctrl.Name);
			this.OnSettingApplied();
		}

		/// <summary>
		/// Called after a setting was taken.
		/// </summary>
		protected virtual void OnSettingApplied()
		{
			this.pictureBox1.Invalidate();
		}

		protected ComboBox AddSettingComboBox(string name, int x, int width)
		{
			ComboBox box = new ComboBox();
			box.Name = name;
			box.DropDownStyle = ComboBoxStyle.DropDownList;
			box.Location = new Point(x, 452);
			box.Width = width;
			box.SelectedIndexChanged += new EventHandler(this.OnSettingChanged);
			this.Controls.Add(box);
			return box;
		}

		/// <summary>
		/// Adds the channel and trigger setting panels on the right before the view registers
		/// itself; the view data manager initializes once all three are added.
		/// </summary>
		protected virtual void AddSubViews()
		{
			ChSettingView chView = new ChSettingView(this.viewManagerName, this.viewMan, this.resMan, this.vdataMan, this.dataMan);
			chView.Location = new Point(this.pictureBox1.Right + 4, 0);
			TriggerSettingView triggerView = new TriggerSettingView(this.viewManagerName, this.viewMan, this.resMan, this.vdataMan, this.dataMan);
			triggerView.Location = new Point(chView.Left, chView.Bottom);
			this.Controls.Add(chView);
			this.Controls.Add(triggerView);
			this.Size = new Size(chView.Right, Math.Max(this.Height, triggerView.Bottom));
		}

		public virtual bool UpdateResource()
		{
			if (this.resMan != null)
			{
				Hashtable resTable = this.resMan.ResourceTable;
				ResourceUtil.ResourceSet(null, this.Controls.GetEnumerator(), resTable);
				ResourceUtil.SetImage(this.Controls, resTable);
				// The unit of the TIME label, the T cursors and the exported time column.
				this.vdataMan.AddTimeUnit((string)resTable["TimeUnit"]);
			}
			return true;
		}

		/// <summary>
		/// Prepares the view data (PreSampling) and starts the sampling function. On failure the
		/// setting views are enabled again and the error is shown.
		/// </summary>
		public virtual bool StartLogic()
		{
			this.lastError = 0;
			if (!this.vdataMan.PreSampling())
			{
				this.lastError = this.vdataMan.LastError;
				ErrorMessageManager.GetErrorMessageManager().SetError(this.lastError, MessageBoxButtons.OK);
				return false;
			}
			IFunction func = this.dataMan.GetFunction(this.GetStartFunctionName());
			if (func == null)
			{
				this.SetLastError(4769);
			}
			else if (!func.DoFunction())
			{
				this.lastError = func.LastError;
			}
			if (this.lastError != 0)
			{
				this.vdataMan.PostSampling();
				ErrorMessageManager.GetErrorMessageManager().SetError(this.GetLastError(4769), this.lastError, MessageBoxButtons.OK);
				return false;
			}
			this.samplingFunc = func;
			return true;
		}

		/// <summary>
		/// Cancels a running sampling function.
		/// </summary>
		public virtual void StopLogic()
		{
			IFunction func = this.samplingFunc;
			this.samplingFunc = null;
			if (func is IFunctionEx)
			{
				((IFunctionEx)func).Cancel();
			}
		}

		/// <summary>
		/// Called by the view manager when the sampling function has ended on its own (single
		/// mode or an error).
		/// </summary>
		public virtual void EndLogic()
		{
			this.samplingFunc = null;
		}

		public virtual bool IsSampling
		{
			get { return this.samplingFunc != null; }
		}

		public virtual string GetStartFunctionName()
		{
			return START_EVENT;
		}

		protected virtual void OnStartButtonClick(object sender, EventArgs e)
		{
			if (this.IsSampling)
			{
				this.StopLogic();
			}
			else
			{
				this.StartLogic();
			}
		}

		/// <summary>
		/// The view data manager invalidates the view after a setting; the waveform is drawn in the picture box.
		/// </summary>
		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			base.OnInvalidated(e);
			this.pictureBox1.Invalidate();
		}

		private void OnWavePaint(object sender, PaintEventArgs e)
		{
			if (!this.vdataMan.Draw(e.Graphics))
			{
				this.lastError = this.vdataMan.LastError;
			}
		}

		private void OnWaveMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.vdataMan.StartMove(e.X, e.Y);
			}
		}

		private void OnWaveMouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.vdataMan.Moving(e.X, e.Y);
			}
		}

		private void OnWaveMouseUp(object sender, MouseEventArgs e)
		{
			this.vdataMan.StopMove();
		}

		public void SetToolTip(ToolTipController controller)
		{
			if (this.resMan != null)
			{
				ResourceUtil.SetToolTip(controller.SetToolTip, this.Controls, this.resMan);
			}
		}

		public virtual int LastError
		{
			get { return this.lastError; }
		}

		protected virtual int GetLastError(int errorCode)
		{
			return errorCode + 268435456 + 5111808;
		}

		protected void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.pictureBox1 = new PictureBox();
			this.startButton = new Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(680, 440);
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Paint += new PaintEventHandler(this.OnWavePaint);
			this.pictureBox1.MouseDown += new MouseEventHandler(this.OnWaveMouseDown);
			this.pictureBox1.MouseMove += new MouseEventHandler(this.OnWaveMouseMove);
			this.pictureBox1.MouseUp += new MouseEventHandler(this.OnWaveMouseUp);
			// 
			// startButton
			// 
			this.startButton.Location = new Point(8, 448);
			this.startButton.Name = "startButton";
			this.startButton.Size = new Size(96, 28);
			this.startButton.TabIndex = 0;
			this.startButton.Text = "START/STOP";
			this.startButton.Click += new EventHandler(this.OnStartButtonClick);
			// 
			// tMeasureCheckBox, vMeasureCheckBox
			// 
			this.tMeasureCheckBox = new CheckBox();
			this.tMeasureCheckBox.Name = "tMeasureCheckBox";
			this.tMeasureCheckBox.Text = "T cursor";
			this.tMeasureCheckBox.Location = new Point(212, 452);
			this.tMeasureCheckBox.Width = 80;
			this.tMeasureCheckBox.CheckedChanged += new EventHandler(this.OnSettingChanged);
			this.vMeasureCheckBox = new CheckBox();
			this.vMeasureCheckBox.Name = "vMeasureCheckBox";
			this.vMeasureCheckBox.Text = "V cursor";
			this.vMeasureCheckBox.Location = new Point(292, 452);
			this.vMeasureCheckBox.Width = 80;
			this.vMeasureCheckBox.CheckedChanged += new EventHandler(this.OnSettingChanged);
			// 
			// WaveView
			// 
			this.Controls.Add(this.startButton);
			this.Controls.Add(this.tMeasureCheckBox);
			this.Controls.Add(this.vMeasureCheckBox);
			this.Controls.Add(this.pictureBox1);
			this.timeScaleComboBox = this.AddSettingComboBox("timeScaleComboBox", 108, 96);
			this.Name = "WaveView";
			this.Size = new Size(684, 484);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
