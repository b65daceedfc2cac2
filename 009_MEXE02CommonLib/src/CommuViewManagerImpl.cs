/*
 * Ties a TeachingView to two child view managers: key "1" is the upper communicating view and key
 * "2" the lower editing view. CreateView creates the view lazily and needs SetDocument first.
 * Start, PreStop, Stop and ErrorStop forward straight to the view, so CreateView must have run.
 * Closing, deleting and current-view changes fan out to both children, so both must be set,
 * through the constructor or AddChildViewManager. The children share this object's mutex and
 * registry group through GetMutex and RegSetValue.
 */
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// 通信ビュー（TeachingView）の管理クラス。通信の開始・停止を受け持ち、子ビューを内側に表示する。
	/// </summary>
	public class CommuViewManagerImpl : IViewManager, IReleaseObject, IBaseViewManager, IUpdateResourceManager
	{
		protected IDocument doc = null;
		protected string viewManagerName;
		protected string viewName;
		protected string imageIndex;
		protected ResourceManager resMan;
		protected BasicDataManager dataMan;
		protected TeachingViewDataManager vdataMan;
		protected IViewManager childViewMan;
		protected IViewManager childViewMan2;
		protected TeachingView view = null;
		protected bool isCurrent = false;
		protected bool isCreateView = false;
		protected bool isFloatingView = false;
		protected int lastError = 0;
		// The lock the child views take through GetMutex (they forward to this top view).
		protected System.Threading.Mutex processMutex = new System.Threading.Mutex(false);

		public CommuViewManagerImpl(string viewManagerName, string viewName, string imageIndex, ResourceManager resMan,
			BasicDataManager dataMan, TeachingViewDataManager vdataMan, IViewManager childViewMan, IViewManager childViewMan2)
		{
			this.viewManagerName = viewManagerName;
			this.viewName = viewName;
			this.imageIndex = imageIndex;
			this.resMan = resMan;
			this.dataMan = dataMan;
			this.vdataMan = vdataMan;
			this.childViewMan = childViewMan;
			this.childViewMan2 = childViewMan2;
		}

		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		/// <summary>
		/// 子ビュー管理を設定する（"1":通信する上側、"2":教示側の下側）。子は親の生成後に解析されるため。
		/// </summary>
		public virtual bool AddChildViewManager(string key, IViewManager childViewMan)
		{
			if(childViewMan == null)
				return false;
			if(key == "1")
				this.childViewMan = childViewMan;
			else if(key == "2")
				this.childViewMan2 = childViewMan;
			else
				return false;
			return true;
		}

		public virtual string ViewManagerName
		{
			get { return viewManagerName; }
		}

		public virtual string ViewName
		{
			get { return viewName; }
		}

		public virtual string ImageIndex
		{
			get { return imageIndex; }
		}

		public virtual int LastError
		{
			get { return lastError; }
		}

		public virtual UserControl CreateView()
		{
			lastError = 0;
			if(view == null)
			{
				// isCreateView is true only while the TeachingView constructor and
				// SetClientWindowManager run, so code called back during construction can see
				// IsCreateView as true.
				isCreateView = true;
				view = new TeachingView(this, resMan, dataMan, vdataMan, childViewMan, childViewMan2);
				// Reads the document's ClientWindowManager property, which is why SetDocument must
				// come before this call.
				view.SetClientWindowManager((ClientWindowManager)doc.GetProperty("ClientWindowManager"));
				isCreateView = false;
			}
			// Later calls return the same view instance.
			return view;
		}

		public virtual void CloseView()
		{
			childViewMan.CloseView();
			childViewMan2.CloseView();
		}

		public virtual bool IsCurrentView
		{
			get { return isCurrent; }
			set
			{
				// The child views are built and released together with this one.
				isCurrent = value;
				childViewMan.IsCurrentView = value;
				childViewMan2.IsCurrentView = value;
			}
		}

		public virtual void DeleteView()
		{
			// The current view is never deleted here; IsCurrentView must be cleared first.
			if(isCurrent)
				return;
			if(view != null)
			{
				view.ReleaseObject();
				view = null;
			}
			// The children are deleted even when this view was never created.
			childViewMan.DeleteView();
			childViewMan2.DeleteView();
		}

		public virtual bool UpdateView()
		{
			lastError = 0;
			// Without a view there is nothing to refresh, which counts as success.
			if(view == null)
				return true;
			bool ret = view.UpdateAllView();
			if(!ret)
				lastError = view.LastError;
			return ret;
		}

		public virtual bool Start()
		{
			lastError = 0;
			bool ret = view.Start();
			if(!ret)
				lastError = view.LastError;
			return ret;
		}

		public virtual bool PreStop(bool shutdown)
		{
			lastError = 0;
			bool ret = view.PreStop(shutdown);
			if(!ret)
				lastError = view.LastError;
			return ret;
		}

		public virtual void Stop()
		{
			view.Stop();
			// Stop returns nothing, so the view's LastError is copied even when it is zero.
			lastError = view.LastError;
		}

		public virtual void ErrorStop()
		{
			view.ErrorStop();
		}

		/// <summary>
		/// 子ビューの通信エラーで通信を止め、エラーを表示する。
		/// </summary>
		public virtual void ErrorNotify(int errorCode)
		{
			// A child's error that arrives before the view exists is ignored.
			if(view != null)
				view.Stop(errorCode);
		}

		public virtual bool IsCreateView
		{
			get { return isCreateView; }
		}

		public virtual bool IsFloatingView
		{
			get { return isFloatingView; }
			set { isFloatingView = value; }
		}

		#region IBaseViewManager メンバ

		/// <summary>
		/// WaitOne blocks until the mutex is free. A Mutex belongs to the thread that acquired it,
		/// so ReleaseMutex must run on that same thread. A thread that already holds it can take it
		/// again but must release it as many times.
		/// </summary>
		public virtual bool GetMutex()
		{
			return processMutex.WaitOne();
		}

		public virtual void ReleaseMutex()
		{
			processMutex.ReleaseMutex();
		}

		/// <summary>
		/// 子ビューの数値入力 name の値をこのビューのレジストリグループに保存する（例：ジョグパラメータ）。
		/// </summary>
		public virtual void RegSetValue(string name)
		{
			lastError = 0;
			vdataMan.WriteRegistry(name);
			lastError = vdataMan.LastError;
		}

		/// <summary>
		/// 下側の編集ビュー（"2"）のデータ編集用データマネージャ
		/// </summary>
		public virtual IEditDataManager GetEditDataManager()
		{
			IGridEditViewMan gridViewMan = childViewMan2 as IGridEditViewMan;
			// Returns null when the lower child is missing or is not a grid edit view manager.
			return gridViewMan != null ? gridViewMan.GetEditDataManager() : null;
		}

		/// <summary>
		/// 下側の編集ビュー（"2"）
		/// </summary>
		public virtual IEditViewManager GetEditViewManager()
		{
			return childViewMan2 as IEditViewManager;
		}

		#endregion

		/// <summary>
		/// A child view that changed its resources (BaseViewManager2Impl.ChangeResource) has both children show them again.
		/// </summary>
		public virtual bool UpdateResource()
		{
			bool ret = true;
			// Both children are visited even after one fails. A null child, or one without
			// IUpdateResourceManager, is skipped, since is yields false for null.
			foreach(IViewManager child in new IViewManager[] { childViewMan, childViewMan2 })
			{
				if(child is IUpdateResourceManager && !((IUpdateResourceManager)child).UpdateResource())
					ret = false;
			}
			return ret;
		}

		public virtual void ReleaseObject()
		{
			if(view != null)
			{
				view.ReleaseObject();
				view = null;
			}
			// Only the view and the document reference are released here; the children are left as
			// they are.
			doc = null;
		}
	}
}
