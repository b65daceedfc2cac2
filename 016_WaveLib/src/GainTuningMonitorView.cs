/*
 * A user control that shows eight name/value label rows for gain tuning and lets the view data
 * manager fill them by control name. The constructor builds the labels, applies resources,
 * registers itself with the data manager and initializes it. Start, stop and pre-stop run the data
 * manager's functions, looked up by event name. stopflg keeps Stop and ErrorStop from running
 * again once stopped, and lastError keeps the first error of an operation.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Gain tuning monitor view: eight name/value label pairs (nameLabel1..8, valueLabel1..8) that
	/// the view data manager's initialize and update logics fill by control name. Start, stop and
	/// pre-stop run the data manager's functions "StartFunction", "StopFunction",
	/// "ErrorStopFunction" and "PreStopFunction"/"ShutDownPreStopFunction" (mapped through
	/// eventtofunctionkey); a missing function counts as success.
	/// </summary>
	public class GainTuningMonitorView : UserControl, IReleaseObject, ISetToolTip
	{
		protected const int ROW_COUNT = 8;

		protected int lastError = 0;
		protected bool stopflg = true;
		protected GainTuningMonitorViewManagerImpl viewMan;
		protected ResourceManager resMan;
		protected GainTuningMonitorViewDataManager vdataMan;
		protected BasicDataManager dataMan;
		protected ClientWindowManager clientWinMan = null;

		public GainTuningMonitorView(GainTuningMonitorViewManagerImpl viewMan, ResourceManager resMan, GainTuningMonitorViewDataManager vdataMan, BasicDataManager dataMan)
		{
			this.viewMan = viewMan;
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
			// The labels must exist before the resources and InitializeView look them up by name.
			// If initialization fails, the constructor stops early and skips the first update, and
			// the error stays in LastError.
			this.InitializeComponent();
			this.UpdateResource();
			this.vdataMan.SetView(this);
			if (!this.vdataMan.InitializeView())
			{
				this.lastError = this.vdataMan.LastError;
				return;
			}
			this.UpdateView();
		}

		/// <summary>
		/// Row n sits at y = 8 + (n - 1) * 24, so row 8 is at 176. The control's height of 16 + 8 *
		/// 24 = 208 leaves 12 pixels below its 20-pixel labels.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			for (int n = 1; n <= ROW_COUNT; n++)
			{
				Label name = new Label();
				name.Name = "nameLabel" + n;
				name.Location = new Point(8, 8 + (n - 1) * 24);
				name.Size = new Size(200, 20);
				Label value = new Label();
				value.Name = "valueLabel" + n;
				value.Location = new Point(212, 8 + (n - 1) * 24);
				value.Size = new Size(120, 20);
				value.TextAlign = ContentAlignment.MiddleRight;
				value.BorderStyle = BorderStyle.Fixed3D;
				this.Controls.Add(name);
				this.Controls.Add(value);
			}
			this.Name = "GainTuningMonitorView";
			this.Size = new Size(340, 16 + ROW_COUNT * 24);
			this.Enter += new EventHandler(this.OnEnter);
			this.ResumeLayout(false);
		}

		public virtual bool UpdateResource()
		{
			if (this.resMan != null)
			{
				Hashtable resTable = this.resMan.ResourceTable;
				ResourceUtil.ResourceSet(null, this.Controls.GetEnumerator(), resTable);
				ResourceUtil.SetImage(this.Controls, resTable);
			}
			return true;
		}

		/// <summary>
		/// Updates the values; off the UI thread the update is queued and true returned.
		/// </summary>
		public virtual bool UpdateView()
		{
			// Off the UI thread the queued update's result is never awaited; a failure then shows
			// only in LastError.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Func<bool>(this.UpdateViewCore));
				return true;
			}
			return this.UpdateViewCore();
		}

		protected virtual bool UpdateViewCore()
		{
			if (!this.vdataMan.UpdateView())
			{
				// Only the first error is kept, so an earlier failure is not overwritten.
				if (this.lastError == 0)
				{
					this.lastError = this.vdataMan.LastError;
				}
				return false;
			}
			return true;
		}

		public virtual bool Start()
		{
			this.lastError = 0;
			// stopflg is cleared before starting, so Stop and ErrorStop still run even if the
			// start function fails.
			this.stopflg = false;
			return this.DoFunction("StartFunction", true);
		}

		public virtual bool PreStop(bool shutdown)
		{
			this.lastError = 0;
			return this.DoFunction(shutdown ? "ShutDownPreStopFunction" : "PreStopFunction", true);
		}

		public virtual void Stop()
		{
			if (this.stopflg)
			{
				return;
			}
			// stopflg is set only when the stop function succeeds, so a failed Stop can be tried
			// again; ErrorStop below sets it regardless and notifies nobody.
			if (this.DoFunction("StopFunction", true))
			{
				this.stopflg = true;
			}
		}

		public virtual void ErrorStop()
		{
			if (this.stopflg)
			{
				return;
			}
			this.DoFunction("ErrorStopFunction", false);
			this.stopflg = true;
		}

		/// <summary>
		/// Runs the data manager's function for an event; a port error is reported to the view
		/// manager unless errorNotify is false (error stop).
		/// </summary>
		protected virtual bool DoFunction(string eventName, bool errorNotify)
		{
			// The view data manager maps the event name to a function name. Functions implementing
			// IFunctionPrm receive this view as their parameter.
			IFunction func = this.dataMan.GetFunction(this.vdataMan.GetFunctionName(eventName));
			if (func == null)
			{
				return true;
			}
			bool ret = (func is IFunctionPrm) ? ((IFunctionPrm)func).DoFunction(this) : func.DoFunction();
			if (!ret)
			{
				if (this.lastError == 0)
				{
					this.lastError = func.LastError;
				}
				// Only errors that the data manager treats as port errors reach the view manager.
				if (errorNotify && this.dataMan.CheckPortError(this.lastError))
				{
					this.viewMan.ErrorNotify(this.lastError);
				}
			}
			return ret;
		}

		public virtual void SetClientWindowManager(ClientWindowManager clientWinMan)
		{
			this.clientWinMan = clientWinMan;
		}

		protected virtual void OnEnter(object sender, EventArgs e)
		{
			if (this.clientWinMan != null)
			{
				this.clientWinMan.ActiveViewManagerName = this.viewMan.ViewManagerName;
			}
		}

		public virtual void ReleaseObject()
		{
			// Clears the data manager's reference to this view, undoing the SetView made in the
			// constructor.
			this.vdataMan.SetView(null);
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
	}
}
