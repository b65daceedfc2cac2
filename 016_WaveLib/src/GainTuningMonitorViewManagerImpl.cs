/*
 * Manages the lifetime of one gain tuning monitor view, passing mode changes, start and stop
 * requests, mutex calls and error reports between the view, the parent view manager and the
 * document. The view is built lazily by InitView, and only while this manager is the current view;
 * CreateView and UpdateView just mark a refresh as pending. The document must be set before the
 * view is first built, because InitView reads the ClientWindowManager from it. Error codes from
 * the resource manager, the parent and the view are copied into lastError so that callers can read
 * them through LastError.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using MEXE02CommonLib;

namespace WaveLib
{
	public class GainTuningMonitorViewManagerImpl : IBaseViewManager, IModeViewManager, IViewManager, IDocumentSetter, ILastError, IReleaseObject, IUpdateResourceManager, IMemoryRelease
	{
		protected GainTuningMonitorView view = null;
		protected IDocument doc = null;
		protected IViewManager topViewMan = null;
		protected ResourceManager resMan = null;
		protected GainTuningMonitorViewDataManager vdataMan = null;
		protected BasicDataManager dataMan = null;
		protected bool isCurrent = false;
		protected bool isUpdate = false;
		protected bool isCreateView = false;
		/// <summary>
		/// Backs IsFloatingView; nothing else in this class reads it.
		/// </summary>
		protected bool isFloationgView = false;
		protected IOnlineModeManager onlineModeMan = null;
		/// <summary>
		/// Guard set while ErrorNotify is forwarding, so a notification that comes back into this
		/// manager during forwarding is ignored instead of recursing.
		/// </summary>
		protected bool isErrorNotify = false;
		protected int lastError = 0;
		
		protected String viewManagerName = "";
		/// <summary>
		/// Used only when there is no parent IBaseViewManager; otherwise GetMutex and ReleaseMutex
		/// delegate upward so the whole view tree shares the parent's lock.
		/// </summary>
		protected System.Threading.Mutex processMutex = new System.Threading.Mutex(false);

		public GainTuningMonitorViewManagerImpl(String viewManagerName, IViewManager topViewMan, ResourceManager resMan, GainTuningMonitorViewDataManager vdataMan, BasicDataManager dataMan)
		{
			this.viewManagerName = viewManagerName;
			this.topViewMan = topViewMan;
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
		}
		
		public virtual void RegSetValue(string name)
		{
			if(topViewMan is IBaseViewManager)
			{
				((IBaseViewManager)topViewMan).RegSetValue(name);
			}
		}
		
		public virtual IEditDataManager GetEditDataManager()
		{
			return null;
		}
		
		public virtual IEditViewManager GetEditViewManager()
		{
			return null;
		}
		
		public virtual IViewManager GetViewManager(string selfname)
		{
			return null;
		}

		/// <summary>
		/// Maps the name through the view data manager when there is one, then runs the function
		/// from the data manager; a function that takes a parameter receives the view as its parent
		/// control, and an unknown name counts as success.
		/// </summary>
		public virtual bool DoInnerFunction(string funcname)
		{
			bool ret = true;
			
			if(vdataMan != null)
			{
				funcname = vdataMan.GetFunctionName(funcname);
			}
			IFunction func = dataMan.GetFunction(funcname);

			if(func != null)
			{
				if(func is IFunctionPrm)
				{
					ret = ((IFunctionPrm)func).DoFunction((Control)view);
				}
				else
				{
					ret = func.DoFunction();
				}
			}
			
			return ret;
		}
		
		/// <summary>
		/// Must pair with a successful GetMutex by the same route; the local Mutex can only be
		/// released by the thread that acquired it.
		/// </summary>
		public virtual void ReleaseMutex()
		{
			if(topViewMan != null && topViewMan is IBaseViewManager)
			{
				((IBaseViewManager)topViewMan).ReleaseMutex();
				return;
			}
			
			processMutex.ReleaseMutex();
		}
		
		public virtual bool GetMutex()
		{
			bool ret = true;
			if(topViewMan != null && topViewMan is IBaseViewManager)
			{
				ret = ((IBaseViewManager)topViewMan).GetMutex();
				if(ret != true)
				{
					// The parent is assumed to implement ILastError so its failure code can be
					// copied.
					lastError = ((ILastError)topViewMan).LastError;
				}
				return ret;
			}
			
			ret = processMutex.WaitOne();
			return ret;
		}

		public virtual bool IsFloatingView
		{
			get
			{
				return isFloationgView;
			}
			set
			{
				isFloationgView = value;
			}
		}
		
		public virtual bool UpdateResource()
		{
			return (view == null) || view.UpdateResource();
		}
		
		/// <summary>
		/// Only an ExResourceManager can switch modes; if the switch fails, the view and the parent
		/// are not refreshed. With any other resource manager only the parent is refreshed.
		/// </summary>
		public virtual bool ChangeMode(int mode)
		{
			lastError = 0;
			bool ret = true;

			if(resMan is ExResourceManager)
			{
				ret = ((ExResourceManager)resMan).ChangeMode(mode);
				
				if(!ret)
				{
					lastError = resMan.LastError;
					return ret;
				}
				
				if(view != null)
				{
					view.UpdateResource();
				}
			}		
			
			if(topViewMan != null)
			{
				topViewMan.UpdateView();
			}

			return ret;
		}

		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		public virtual string ViewManagerName
		{
			get {
				return viewManagerName;
			}
		}
		
		public virtual string ViewName
		{
			get {
				// Falls back to "" when the resource table has no string under this key;
				// ImageIndex below falls back to "0" in the same way.
				Object ret = resMan.ResourceTable["ViewName"];
				
				if(ret is string)
				{
					return (string)ret;
				}
				return "";
			}
		}
		
		public virtual string ImageIndex
		{
			get {
				Object ret = resMan.ResourceTable["ImageIndex"];
				
				if(ret is string)
				{
					return (string)ret;
				}
				return "0";
			}
		}
		
		/// <summary>
		/// May return null when this manager is not current and no view has been built yet.
		/// </summary>
		public virtual UserControl CreateView()
		{
			isUpdate = true;
			
			//カレントの場合は、ここで初期化する
			if(isCurrent == true)
			{
				InitView();
			}

			return view;
		}
		
		public virtual void CloseView()
		{
		}
		
		/// <summary>
		/// The current view is kept so that it is not torn down while it is displayed.
		/// </summary>
		public virtual void DeleteView()
		{
			if(isCurrent == false)
			{
				view = null;
			}
		}

		public virtual bool IsCurrentView
		{
			get
			{
				return isCurrent;
			}
			set
			{
				isCurrent = value;
			}
		}
		
		public virtual bool UpdateView()
		{
			isUpdate = true;
			
			if(isCurrent == true)
			{
				return InitView();
			}
			
			return true;
		}
		
		/// <summary>
		/// Returns false with lastError left unchanged when there is no parent manager, and true
		/// when no view exists yet.
		/// </summary>
		public virtual bool Start()
		{
			bool ret = false;			
			
			if(topViewMan != null)
			{
				lastError = 0;
				
				ret = (view == null) || view.Start();
				if(!ret)
				{
					lastError = view.LastError;
				}
			}
			return ret;
		}
		
		/// <summary>
		/// At shutdown every send item queued by the data manager is removed from the document's
		/// ProtocolManager, and the list is cleared before the view is asked to pre-stop.
		/// </summary>
		public virtual bool PreStop(bool shutdown)
		{
			lastError = 0;
			if(shutdown)
			{
				ArrayList tbl = dataMan.GetSendDataList();
				IProtocolManager protMan = (IProtocolManager)doc.GetProperty( "ProtocolManager" );

				foreach (SendDataIdItem item in tbl)
				{
					protMan.DeleteSendData( item );
				}
				dataMan.ClearSendDataList();
			}
			
			bool ret = (view == null) || view.PreStop(shutdown);
			if(!ret)
			{
				lastError = view.LastError;
			}
			return ret;
		}
		
		public virtual void Stop()
		{
			if(view == null)
			{
				return;
			}
			view.Stop();
			// An earlier error is kept; the view's error is recorded only if nothing failed
			// before.
			if(lastError == 0)
			{
				lastError = view.LastError;
			}
		}

		public virtual void ErrorStop()
		{
			if(view == null)
			{
				return;
			}
			view.ErrorStop();
		}
		
		public virtual void ErrorNotify(int errorCode)
		{
			if(!isErrorNotify)
			{
				isErrorNotify = true;
				topViewMan.ErrorNotify(errorCode);
				if(onlineModeMan != null)
				{
					onlineModeMan.ErrorNotify(errorCode);
				}
				isErrorNotify = false;
			}
		}
		
		/// <summary>
		/// A missing function counts as success. Only the first error is kept in lastError, and
		/// errors the data manager identifies as port errors are passed on through ErrorNotify.
		/// </summary>
		private bool LoadDoFunction(string key, bool errorNotifyCheck)
		{
			IFunction func = dataMan.GetFunction(key);
			if(func == null)
			{
				return true;
			}
			
			bool ret;
			ret = func.DoFunction();
			
			if(!ret)
			{
				if(lastError == 0)
				{
					lastError = ((ILastError)func).LastError;
				}
				
				if(errorNotifyCheck)
				{
					if(dataMan.CheckPortError(((ILastError)func).LastError))
					{
						//プロトコルのエラーはプロトコルから通知される
						ErrorNotify(((ILastError)func).LastError);
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Unlike LoadDoFunction, failure is judged by the function's LastError and not by its
		/// return value, so a nonzero code forces false even when DoFunction returned true.
		/// </summary>
		private bool LoadDoPreStopFunction(string key)
		{
			IFunction func = dataMan.GetFunction(key);
			if(func == null)
			{
				return true;
			}
			
			bool ret;
			ret = func.DoFunction();
			
			if(((ILastError)func).LastError != 0)
			{
				if(lastError == 0)
				{
					lastError = ((ILastError)func).LastError;
				}
				
				if(dataMan.CheckPortError(lastError))
				{
					//プロトコルのエラーはプロトコルから通知される
					ErrorNotify(lastError);
				}
				ret = false;
			}
			return ret;
		}

		public virtual bool IsCreateView
		{
			get {
				return isCreateView;
			}
		}

		public virtual int LastError
		{
			get {
				return lastError;
			}
		}
		
		public virtual void ReleaseObject()
		{
			if(view != null)
			{
				((IReleaseObject)view).ReleaseObject();
			}
		}

		public virtual void SetOnlineModeManager(IOnlineModeManager onlineModeMan)
		{
			this.onlineModeMan = onlineModeMan;
		}

		/// <summary>
		/// A new view is constructed without calling UpdateView. An existing view is refreshed only
		/// when an update is pending, and isUpdate stays set after a failed refresh so the next
		/// call tries again.
		/// </summary>
		protected virtual bool InitView()
		{
			lastError = 0;
			bool ret;
			
			if(view == null)
			{
				// Raised only while the view is being constructed, so code run during construction
				// can see it through IsCreateView.
				isCreateView = true;
				view = new GainTuningMonitorView(this, resMan, vdataMan, dataMan);
				ClientWindowManager cwm = (ClientWindowManager)doc.GetProperty( "ClientWindowManager" );
				view.SetClientWindowManager( cwm );
				isCreateView = false;
			}
			else
			{
				if(isUpdate)
				{
					ret = view.UpdateView();
					if(!ret)
					{
						lastError = view.LastError;
						return ret;
					}
				}
			}
			isUpdate = false;
			return true;
		}
		
		private int GetLastError(int errorCode)
		{
			// Puts a fixed base on a local code; for example, 5 becomes 0x10EA0005.
			return errorCode + 0x10000000 + 0xEA0000;
		}
		
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		
		public virtual void MemoryRelease()
		{
			new MemoryRelease().MemRelease(this);
		}
	}
}
