/*
 * Manages one lazily built IoMonitorView: the view is created or refreshed only while this manager
 * is the current view, and run control (Start, PreStop, Stop, ErrorStop) is passed straight to it.
 * ChangeMode switches the resource and view-data managers to a new mode and then asks the top view
 * manager to redraw. SetDocument must be called before the view is first built, because InitView
 * reads the client window manager from the document. Failures are kept in lastError, copied from
 * whichever manager or view failed. ErrorNotify forwards errors to the top view manager and an
 * optional online mode manager.
 */
using System.Windows.Forms;
using MEXE02CommonLib;
using VT1Lib;

namespace ARLib
{
    /// <summary>
    /// Summary description for IO monitor view manager implementation.
    /// </summary>
    public class IoMonitorViewManagerImpl:IModeViewManager,IViewManager,IDocumentSetter,ILastError
    {
        protected IoMonitorView view = null;
        protected IDocument doc = null;

        protected IViewManager topViewMan = null;
        protected ResourceManager resMan = null;
        protected CmdViewDataManager vdataMan = null;
        protected CmdDataManagerImpl dataMan = null;

        protected bool isCurrent = false;
        /// <summary>
        /// Set by UpdateView so that the next InitView on an existing view refreshes it; cleared
        /// after a successful InitView.
        /// </summary>
        protected bool isUpdate = false;
        /// <summary>
        /// True from just before the view is constructed until its client window manager is set;
        /// IsCreateView reports it.
        /// </summary>
        protected bool isCreateView = false;
        protected bool isFloationgView = false;

        protected IOnlineModeManager onlineModeMan = null;
        /// <summary>
        /// Re-entry guard: while an error is being forwarded, a nested ErrorNotify call returns
        /// without forwarding.
        /// </summary>
        protected bool isErrorNotify = false;

        protected string viewManagerName = "";

        /// <summary>
        /// Zero means no error.
        /// </summary>
        protected int lastError = 0;

        public IoMonitorViewManagerImpl(string viewManagerName,
										IViewManager topViewMan,
										ResourceManager resMan,
										CmdViewDataManager vdataMan,
										CmdDataManagerImpl dataMan)
        {
            this.viewManagerName = viewManagerName;

            this.topViewMan = topViewMan;
            this.resMan = resMan;
            this.vdataMan = vdataMan;
            this.dataMan = dataMan;
        }

        /// <summary>
        /// Only the extended managers can switch mode, so a plain ResourceManager or
        /// CmdViewDataManager is skipped; if neither is extended the result is true. Resources
        /// switch first and the view reloads them, then view data switches, then the top view
        /// manager redraws. It stops at the first failure, so resources that have already switched
        /// stay switched.
        /// </summary>
        public virtual bool ChangeMode( int mode )
        {
            lastError = 0;
            bool f = true;
            if( resMan is ExResourceManager )
            {
                f = ((ExResourceManager)resMan).ChangeMode(mode);
                if( !f )
                {
                    lastError = resMan.LastError;
                    return f;
                }
                // The view is null if it was never created or was deleted.
                if( view != null )
                {
                    view.UpdateResource();
                }
            }
            if( vdataMan is ExCmdViewDataManager )
            {
                f = ((ExCmdViewDataManager)vdataMan).ChangeMode(mode);
                if( !f )
                {
                    lastError = vdataMan.LastError;
                    return f;
                }
            }
            if( topViewMan != null )
            {
                topViewMan.UpdateView();
            }

            return f;
        }

        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
        }

        public virtual string ViewManagerName
        {
            get
            {
                return viewManagerName;
            }
        }

        public virtual string ViewName
        {
            get
            {
                // A missing or non-string entry gives an empty name.
                object o = resMan.ResourceTable["ViewName"];
                if (o is string)
                {
                    return (string)o;
                }
                return "";
            }
        }

        public virtual string ImageIndex
        {
            get
            {
                object o = resMan.ResourceTable["ImageIndex"];
                if (o is string)
                {
                    return (string)o;
                }
                // A missing or non-string entry gives index "0".
                return "0";
            }
        }

        /// <summary>
        /// When not current, no view is built and the existing view, possibly null, is returned.
        /// When current, a failed first creation leaves the view null, and a failed refresh returns
        /// the old view.
        /// </summary>
        public virtual UserControl CreateView()
        {
            if (isCurrent)
            {
                InitView();
            }
            return view;
        }

        public virtual void CloseView()
        {
        }

        /// <summary>
        /// A current view is kept so the view on display is not dropped.
        /// </summary>
        public virtual void DeleteView()
        {
            if (!isCurrent)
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

        /// <summary>
        /// When not current, the update is only recorded; InitView applies it the next time
        /// CreateView runs while current.
        /// </summary>
        public virtual bool UpdateView()
        {
            isUpdate = true;
            if( !isCurrent )
            {
                return true;
            }
            else
            {
                return InitView();
            }
        }

        /// <summary>
        /// Start, PreStop, Stop and ErrorStop call the view directly, so a view must already exist,
        /// built through CreateView or UpdateView while current.
        /// </summary>
        public virtual bool Start()
        {
            lastError = 0;

            bool f = view.Start();
            if( !f )
            {
                lastError = view.LastError;
            }

            return f;
        }

        public virtual bool PreStop(bool shutdown)
        {
            lastError = 0;

            bool f = view.PreStop(shutdown);

            // Unlike Start, PreStop copies the view's error code even when it succeeds.
            lastError = view.LastError;
            
            return f;
        }

        public virtual void Stop()
        {
            view.Stop();
            // An error already recorded, for example by PreStop, is kept; the view's code is taken
            // only when none is set.
            if( lastError == 0 )
            {
                lastError = view.LastError;
            }
        }

        public virtual void ErrorStop()
        {
            view.ErrorStop();
        }

        public virtual void ErrorNotify(int errorCode)
        {
            if( topViewMan != null )
            {
                if( !isErrorNotify )
                {
                    isErrorNotify = true;
                    topViewMan.ErrorNotify(errorCode);
                    if( onlineModeMan != null )
                    {
                        onlineModeMan.ErrorNotify(errorCode);
                    }
                    isErrorNotify = false;
                }
            }
        }

        public virtual bool IsCreateView
        {
            get
            {
                return isCreateView;
            }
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

        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }

        public virtual void SetOnlineModeManager(IOnlineModeManager onlineModeMan)
        {
            this.onlineModeMan = onlineModeMan;
        }

        /// <summary>
        /// On the first call it builds the view; on later calls it refreshes the view only if
        /// UpdateView marked it. For example, after UpdateView while not current, the next
        /// CreateView while current runs view.UpdateView.
        /// </summary>
        protected virtual bool InitView()
        {
            lastError = 0;
            if (view == null)
            {
                isCreateView = true;
                view = new IoMonitorView( this,
										resMan,
										vdataMan,
										dataMan);
                // On a construction error the instance is discarded and the flags are reset, so
                // the next call tries creation again.
                if (view.LastError != 0)
                {
                    lastError = view.LastError;
                    view = null;
                    isUpdate = false;
                    isCreateView = false;
                    return false;
                }
                // Needs the document from SetDocument; the property value is cast to
                // ClientWindowManager.
                ClientWindowManager cw =
                    (ClientWindowManager)doc.GetProperty("ClientWindowManager");
                view.SetClientWindowManager(cw);
                isCreateView = false;
            }
            else if( isUpdate )
            {
                if( !view.UpdateView() )
                {
                    lastError = view.LastError;
                    return false;
                }
            }

            // A newly built view is not also refreshed; the pending flag is cleared on both paths.
            isUpdate = false;
            return true;
        }

        private int GetLastError(int errorCode)
        {
            return (0x20000000 +
                    0x10000 +
                    errorCode);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
