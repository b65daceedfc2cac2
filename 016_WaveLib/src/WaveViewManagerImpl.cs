using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Manages one waveform view. The view is built lazily while this manager is current. The
	/// sampling function reports through UpdateView, EndSampling and ErrorSampling, possibly from
	/// its own thread, so these run on the view's thread.
	/// </summary>
	public class WaveViewManagerImpl : IWaveViewManager, IReleaseObject
	{
		protected string viewManagerName;
		protected IViewManager topViewMan;
		protected ResourceManager resMan;
		protected WaveViewDataManager vdataMan;
		protected BasicDataManager dataMan;
		protected IDocument doc;
		protected WaveView view = null;
		protected bool isCurrent = true;
		protected bool isCreateView = false;
		protected bool isFloatingView = false;
		protected int lastError = 0;

		public WaveViewManagerImpl(string viewManagerName, IViewManager topViewMan, ResourceManager resMan, WaveViewDataManager vdataMan, BasicDataManager dataMan)
		{
			this.viewManagerName = viewManagerName;
			this.topViewMan = topViewMan;
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
		}

		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		protected virtual WaveView CreateWaveView()
		{
			return new WaveView(this.viewManagerName, this, this.resMan, this.vdataMan, this.dataMan);
		}

		protected virtual bool InitView()
		{
			this.lastError = 0;
			if (this.view == null)
			{
				this.isCreateView = true;
				this.view = this.CreateWaveView();
				this.isCreateView = false;
				if (this.vdataMan.LastError != 0)
				{
					this.lastError = this.vdataMan.LastError;
					return false;
				}
			}
			return true;
		}

		#region IViewManager

		public virtual string ViewManagerName
		{
			get { return this.viewManagerName; }
		}

		public virtual string ViewName
		{
			get
			{
				object val = this.resMan == null ? null : this.resMan.ResourceTable["ViewName"];
				return (val is string) ? (string)val : "";
			}
		}

		public virtual string ImageIndex
		{
			get
			{
				object val = this.resMan == null ? null : this.resMan.ResourceTable["ImageIndex"];
				return (val is string) ? (string)val : "0";
			}
		}

		public virtual UserControl CreateView()
		{
			if (this.isCurrent)
			{
				this.InitView();
			}
			return this.view;
		}

		/// <summary>
		/// Closing the view stops a running capture.
		/// </summary>
		public virtual void CloseView()
		{
			if (this.view != null && this.view.IsSampling)
			{
				this.view.StopLogic();
			}
		}

		public virtual bool IsCurrentView
		{
			get { return this.isCurrent; }
			set { this.isCurrent = value; }
		}

		public virtual void DeleteView()
		{
			if (!this.isCurrent)
			{
				this.view = null;
			}
		}

		/// <summary>
		/// Runs the view data manager's update logics (sampled data to trace points) and redraws.
		/// </summary>
		public virtual bool UpdateView()
		{
			if (this.view == null)
			{
				return true;
			}
			if (this.view.InvokeRequired)
			{
				this.view.BeginInvoke(new Func<bool>(this.UpdateViewCore));
				return true;
			}
			return this.UpdateViewCore();
		}

		protected virtual bool UpdateViewCore()
		{
			this.lastError = 0;
			if (!this.vdataMan.Update())
			{
				this.lastError = this.vdataMan.LastError;
				return false;
			}
			return true;
		}

		public virtual bool Start()
		{
			this.lastError = 0;
			if (this.view != null)
			{
				this.view.Enabled = true;
			}
			return true;
		}

		/// <summary>
		/// Sampling must end before the port closes.
		/// </summary>
		public virtual bool PreStop(bool shutdown)
		{
			this.lastError = 0;
			this.CloseView();
			return true;
		}

		public virtual void Stop()
		{
			this.CloseView();
		}

		public virtual void ErrorStop()
		{
			this.CloseView();
		}

		public virtual void ErrorNotify(int errorCode)
		{
			if (this.topViewMan != null)
			{
				this.topViewMan.ErrorNotify(errorCode);
			}
			else
			{
				ErrorMessageManager.GetErrorMessageManager().SetError(errorCode, MessageBoxButtons.OK);
			}
		}

		public virtual bool IsCreateView
		{
			get { return this.isCreateView; }
		}

		public virtual bool IsFloatingView
		{
			get { return this.isFloatingView; }
			set { this.isFloatingView = value; }
		}

		#endregion

		#region IWaveViewManager

		public virtual void EndSampling()
		{
			this.Invoke(new Action(this.EndSamplingCore));
		}

		/// <summary>
		/// The setting views are enabled again; a single capture also ends the view's run.
		/// </summary>
		protected virtual void EndSamplingCore()
		{
			this.vdataMan.PostSampling();
			if (this.dataMan is IWaveDataManager && ((IWaveDataManager)this.dataMan).IsSingleMode)
			{
				this.view.EndLogic();
			}
		}

		public virtual void ErrorSampling()
		{
			this.Invoke(new Action(this.ErrorSamplingCore));
		}

		/// <summary>
		/// Ends the view's run and reports the sampling function's error: a port error goes to the
		/// error notification, anything else is shown as a sampling failure.
		/// </summary>
		protected virtual void ErrorSamplingCore()
		{
			this.view.EndLogic();
			IFunction func = this.dataMan.GetFunction(this.view.GetStartFunctionName());
			int detail = (func == null) ? 0 : func.LastError;
			if (detail != 0 && this.dataMan.CheckPortError(detail))
			{
				this.ErrorNotify(detail);
				return;
			}
			this.SetLastError(4771);
			ErrorMessageManager.GetErrorMessageManager().SetError(this.lastError, detail, MessageBoxButtons.OK);
		}

		/// <summary>
		/// The waveform as drawn; in Mono mode the background becomes white and everything else
		/// black.
		/// </summary>
		public virtual Image GetImage(ColorMode mode)
		{
			// A view never shown is built off screen, so its last sampled data can be printed or exported.
			if (!this.InitView())
			{
				return null;
			}
			Size size = this.vdataMan.WavePictureBoxSize;
			Bitmap bitmap = new Bitmap(size.Width, size.Height);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				if (!this.vdataMan.Draw(g))
				{
					this.lastError = this.vdataMan.LastError;
					bitmap.Dispose();
					return null;
				}
			}
			if (mode == ColorMode.Mono)
			{
				Color back = bitmap.GetPixel(0, 0);
				for (int y = 0; y < bitmap.Height; y++)
				{
					for (int x = 0; x < bitmap.Width; x++)
					{
						bitmap.SetPixel(x, y, bitmap.GetPixel(x, y).ToArgb() == back.ToArgb() ? Color.White : Color.Black);
					}
				}
			}
			return bitmap;
		}

		#endregion

		public virtual void ReleaseObject()
		{
			this.CloseView();
			this.vdataMan.DeleteView();
			this.view = null;
		}

		/// <summary>
		/// Runs an action on the view's thread; without a view there is nothing to update.
		/// </summary>
		protected void Invoke(Action action)
		{
			if (this.view == null)
			{
				return;
			}
			if (this.view.InvokeRequired)
			{
				this.view.BeginInvoke(action);
			}
			else
			{
				action();
			}
		}

		public virtual int LastError
		{
			get { return this.lastError; }
		}

		protected virtual int GetLastError(int errorCode)
		{
			return errorCode + 268435456 + 5308416;
		}

		protected void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
	}
}
