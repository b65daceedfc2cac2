using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Common part of the waveform setting panels: every control is filled by the view data
	/// manager's initialize logic keyed by its name, and every change goes to the set logic of that
	/// name and then to the registry.
	/// </summary>
	public abstract class WaveSettingViewBase : UserControl, ISetToolTip
	{
		protected int lastError = 0;
		protected string viewManagerName;
		protected IViewManager viewMan;
		protected ResourceManager resMan;
		protected WaveViewDataManager vdataMan;
		protected BasicDataManager dataMan;
		// Set while controls are being filled, so their change events are not sent back.
		protected bool initFlg = false;

		protected WaveSettingViewBase(string viewManagerName, IViewManager viewMan, ResourceManager resMan, WaveViewDataManager vdataMan, BasicDataManager dataMan)
		{
			this.viewManagerName = viewManagerName;
			this.viewMan = viewMan;
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
		}

		/// <summary>
		/// Applies the resources, then lets the view data manager fill every control.
		/// </summary>
		public virtual bool InitializeView()
		{
			this.lastError = 0;
			this.initFlg = true;
			if (this.resMan != null)
			{
				Hashtable resTable = this.resMan.ResourceTable;
				ResourceUtil.ResourceSet(null, this.Controls.GetEnumerator(), resTable);
				ResourceUtil.SetImage(this.Controls, resTable);
			}
			bool ret = this.InitializeControls(this.Controls);
			this.initFlg = false;
			return ret;
		}

		protected virtual bool InitializeControls(Control.ControlCollection controls)
		{
			foreach (Control ctrl in controls)
			{
				if (!this.vdataMan.Initialize(ctrl))
				{
					this.lastError = this.vdataMan.LastError;
					return false;
				}
				if (!this.InitializeControls(ctrl.Controls))
				{
					return false;
				}
			}
			return true;
		}

		protected virtual void OnParameterChanged(object sender, EventArgs e)
		{
			if (this.initFlg) { return; }
			Control ctrl = (Control)sender;
			string text = (ctrl is CheckBox) ? ((CheckBox)ctrl).Checked.ToString() : ctrl.Text;
			this.SendValue(ctrl.Name, text);
		}

		/// <summary>
		/// A scroll bar sends the step the user made, as ExChSettingView does.
		/// </summary>
		protected virtual void OnScroll(object sender, ScrollEventArgs e)
		{
			if (this.initFlg) { return; }
			ScrollBar bar = (ScrollBar)sender;
			this.SendValue(bar.Name, (e.NewValue - bar.Value).ToString());
		}

		protected virtual void SendValue(string ctrlName, string text)
		{
			if (this.vdataMan.SetValue(this, ctrlName, text))
			{
				this.vdataMan.WriteRegistry(ctrlName);
				return;
			}
			this.lastError = this.vdataMan.LastError;
			ErrorMessageManager.GetErrorMessageManager().SetError(this.lastError, MessageBoxButtons.OK);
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

		protected GroupBox AddGroupBox(string name, string text, Point location, Size size)
		{
			GroupBox box = new GroupBox();
			box.Name = name;
			box.Text = text;
			box.Location = location;
			box.Size = size;
			this.Controls.Add(box);
			return box;
		}

		protected T AddControl<T>(Control parent, string name, Point location, int width) where T : Control, new()
		{
			T ctrl = new T();
			ctrl.Name = name;
			ctrl.Location = location;
			ctrl.Width = width;
			parent.Controls.Add(ctrl);
			if (ctrl is CheckBox)
			{
				((CheckBox)(Control)ctrl).CheckedChanged += new EventHandler(this.OnParameterChanged);
			}
			else if (ctrl is ComboBox)
			{
				((ComboBox)(Control)ctrl).DropDownStyle = ComboBoxStyle.DropDownList;
				((ComboBox)(Control)ctrl).SelectedIndexChanged += new EventHandler(this.OnParameterChanged);
			}
			else if (ctrl is DomainUpDown)
			{
				((DomainUpDown)(Control)ctrl).ReadOnly = true;
				((DomainUpDown)(Control)ctrl).SelectedItemChanged += new EventHandler(this.OnParameterChanged);
			}
			else if (ctrl is ScrollBar)
			{
				((ScrollBar)(Control)ctrl).Scroll += new ScrollEventHandler(this.OnScroll);
			}
			return ctrl;
		}
	}

	/// <summary>
	/// Settings of the four channels CH1 to CH4 (groupBox1 to groupBox4): visible (CheckBox1),
	/// inverted (CheckBox2), signal (ComboBox1), scale (DomainUpDown1) and zero line position
	/// (ScrollBar1, over the height of the wave area).
	/// </summary>
	public class ChSettingView : WaveSettingViewBase
	{
		protected const int CH_COUNT = 4;

		public ChSettingView(string viewManagerName, IViewManager viewMan, ResourceManager resMan, WaveViewDataManager vdataMan, BasicDataManager dataMan)
			: base(viewManagerName, viewMan, resMan, vdataMan, dataMan)
		{
			this.Name = "ChSettingView";
			this.SuspendLayout();
			for (int n = 1; n <= CH_COUNT; n++)
			{
				string box = "groupBox" + n;
				GroupBox group = this.AddGroupBox(box, "CH" + n, new Point(4, 4 + (n - 1) * 112), new Size(232, 108));
				this.AddControl<CheckBox>(group, box + "CheckBox1", new Point(8, 18), 80);
				this.AddControl<CheckBox>(group, box + "CheckBox2", new Point(96, 18), 96);
				this.AddControl<ComboBox>(group, box + "ComboBox1", new Point(8, 44), 180);
				this.AddControl<DomainUpDown>(group, box + "DomainUpDown1", new Point(8, 74), 180);
				VScrollBar bar = this.AddControl<VScrollBar>(group, box + "ScrollBar1", new Point(204, 14), 17);
				bar.Height = 88;
			}
			this.Size = new Size(240, 4 + CH_COUNT * 112);
			this.ResumeLayout(false);
			this.vdataMan.AddView(this);
		}

		/// <summary>
		/// Sets the zero line scroll bars to the wave area, then fills the controls.
		/// </summary>
		public override bool InitializeView()
		{
			Rectangle rect = this.vdataMan.WaveReactangle;
			for (int n = 1; n <= CH_COUNT; n++)
			{
				ScrollBar bar = (ScrollBar)this.Controls["groupBox" + n].Controls["groupBox" + n + "ScrollBar1"];
				bar.Minimum = rect.Top;
				bar.Maximum = rect.Bottom + bar.LargeChange - 1;
				bar.Value = Math.Min(Math.Max(this.vdataMan.GetChGndY("CH" + n), rect.Top), rect.Bottom);
			}
			return base.InitializeView();
		}
	}
}
