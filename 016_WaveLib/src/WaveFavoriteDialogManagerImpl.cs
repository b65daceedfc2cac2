/*
 * Manages the favorite dialog: it creates a WaveFavoriteDialog on demand from a resource manager,
 * view data manager and data manager, shows it modally, and forwards start, pre-stop, stop and
 * error-stop calls to it. Errors from the dialog are copied into lastError, so callers read them
 * through LastError. The dialog exists only after CreateDialog or UpdateView runs while
 * IsCurrentView is true. Start, PreStop, Stop and ErrorStop use it without a null check, so one of
 * those calls must come first. View wait parameters are stored beforehand and applied once, when
 * the dialog is built.
 */
using System;
using System.Windows.Forms;
using MEXE02CommonLib;
namespace WaveLib {
    public class WaveFavoriteDialogManagerImpl : IDialogManager, IMemoryRelease {
        protected WaveFavoriteDataManagerImpl dataMan = null;
        protected IDocument doc = null;
        protected bool isCurrent = false;
        protected bool isUpdate = false;
        protected bool isCreateView = false;
        protected bool isFloationgView = false;
        protected int lastError = 0;
        protected ResourceManager resMan;
        protected WaveFavoriteDialogViewDataManagerImpl vdataMan = null;
        protected string viewManagerName = null;
        protected WaveFavoriteDialog waveFavDlg = null;
        /// <summary>
        /// Default wait timing, used unless SetViewWaitParameter replaces it before the dialog is
        /// created.
        /// </summary>
        protected int viewWaitCycle = 30;
        protected int viewWaitCnt = 3;
        protected int viewMargin = 2;
 		protected int viewWaitTimeupCnt = 20;
		/// <summary>
		/// Default names, replaced in the constructor by the FileName and DirName resource entries
		/// when those keys exist.
		/// </summary>
		protected string newFileName = "new";
        protected string newDirName = "new";
        public WaveFavoriteDialogManagerImpl(string viewManagerName,
                                             ResourceManager resMan, 
                                             WaveFavoriteDialogViewDataManagerImpl vdataMan,
                                             WaveFavoriteDataManagerImpl dataMan)
            : base()
        {
            this.viewManagerName = viewManagerName;
            this.resMan = resMan;
            this.vdataMan = vdataMan;
            this.dataMan = dataMan;
            // Starts as current, so the first CreateDialog builds the dialog.
            this.isCurrent = true;
            if (this.resMan.ResourceTable.ContainsKey("DirName"))
            {
                newDirName = (string)this.resMan.ResourceTable["DirName"];
            }
            if (this.resMan.ResourceTable.ContainsKey("FileName"))
            {
                newFileName = (string)this.resMan.ResourceTable["FileName"];
            }
        }
        #region IDocumentSetter メンバ
        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
        }
        #endregion
        #region IDialogManager メンバ
        public virtual Form CreateDialog()
        {
            if (this.isCurrent)
            {
                this.InitView();
            }
            // Returns null if the view is not current and no dialog was built yet.
            return this.waveFavDlg;
        }
        public virtual bool ShowMyDialog()
        {
            bool ret = true;
            // With no dialog built, nothing is shown and the call reports success.
            if (this.waveFavDlg != null)
            {
                this.waveFavDlg.ShowMyDialog();
                // ShowMyDialog prepares the dialog, and ShowDialog then blocks until it closes. A
                // result of Abort is the only failure signal and copies the dialog's error.
                if (this.waveFavDlg.ShowDialog() == DialogResult.Abort)
                {
                    this.lastError = this.waveFavDlg.LastError;
                    ret = false;
                }
            }
            return ret;
        }
        public virtual string ViewManagerName
        {
            get
            {
                return this.viewManagerName;
            }
        }
        public virtual string ViewName
        {
            get
            {
                // A non-string entry yields an empty view name.
                object val = resMan.ResourceTable["ViewName"];
                if (val is string)
                {
                    return (string)val;
                }
                return "";
            }
        }
        public virtual string ImageIndex
        {
            get
            {
                // Falls back to "0" when the entry is not a string.
                object val = resMan.ResourceTable["ImageIndex"];
                if (val is string)
                {
                    return (string)val;
                }
                return "0";
            }
     
        }
        /// <summary>
        /// This manager has no embedded view: CreateView returns null, and CloseView and DeleteView
        /// do nothing.
        /// </summary>
        public virtual UserControl CreateView() { return null; }
        public virtual void CloseView() {
        }
        public virtual bool IsCurrentView
        {
            get
            {
                return this.isCurrent;
            }
            set
            {
                this.isCurrent = value;
            }
        }
        public virtual void DeleteView() { }
        public virtual bool UpdateView()
        {
            // The flag is set before InitView so an existing dialog gets refreshed. If the view is
            // not current, the flag stays set, and the refresh happens on the next CreateDialog or
            // UpdateView while current. Returns true even if the dialog's refresh fails; that
            // failure shows only in LastError.
            this.isUpdate = true;
            if (this.isCurrent)
            {
                this.InitView();
            }
            return true;
        }
        public virtual bool Start()
        {
            this.lastError = 0;
            // Requires the dialog to exist; a failed start copies the dialog's error.
            bool ret = this.waveFavDlg.Start();
            if (ret == false)
            {
                this.lastError = this.waveFavDlg.LastError;
            }
            return ret;
        }
        public virtual bool PreStop(bool shutdown)
        {
            this.lastError = 0;
            bool ret = this.waveFavDlg.PreStop(shutdown);
            // PreStop always takes the dialog's error code, whatever ret is.
            this.lastError = this.waveFavDlg.LastError;
            return ret;
        }
        public virtual void Stop()
        {
            this.waveFavDlg.Stop();
            // Stop keeps an error already recorded, for example by PreStop, and takes the dialog's
            // code only when none is set.
            if (this.lastError == 0)
            {
                this.lastError = this.waveFavDlg.LastError;
            }
        }
        public virtual void ErrorStop()
        {
            this.waveFavDlg.ErrorStop();
        }
        public virtual void ErrorNotify(int errorCode)
        {
        }
        public virtual bool IsCreateView
        {
            get
            {
                return this.isCreateView;
            }
        }
        public virtual bool IsFloatingView
        {
            get
            {
                return this.isFloationgView;
            }
            set
            {
                this.isFloationgView = value;
            }
        }
        public virtual int LastError
        {
            get
            {
                return this.lastError;
            }
        }
        /// <summary>
        /// Always refuses added logic.
        /// </summary>
        public virtual bool AddLogic(String key, object o)
        {
            return false;
        }
        #endregion
        /// <summary>
        /// Builds the dialog on first use. isCreateView is true only while the dialog is
        /// constructed and given its wait parameters. Later calls refresh the existing dialog only
        /// when UpdateView asked for it, recording a failed refresh in lastError without returning
        /// it.
        /// </summary>
        protected virtual void InitView()
        {
            if (this.waveFavDlg == null)
            {
                this.isCreateView = true;
                this.waveFavDlg = new WaveFavoriteDialog(this, (WaveFavoriteDialogResoureManager)this.resMan, vdataMan, dataMan);
                this.waveFavDlg.SetViewWaitParameter(this.viewWaitCycle, this.viewWaitCnt,
                                                     this.viewMargin, this.viewWaitTimeupCnt);
                this.isCreateView = false;
            }
            else if (this.isUpdate)
            {
                if (!waveFavDlg.UpdateView())
                {
                    this.lastError = this.waveFavDlg.LastError;
                }
            }
            this.isUpdate = false;
        }
        /// <summary>
        /// Only stores the values. They reach the dialog when InitView creates it, so calls after
        /// creation do not change an existing dialog.
        /// </summary>
        public virtual bool SetViewWaitParameter(int cycle, int cnt, int margin, int maxcnt)
        {
            this.viewWaitCycle = cycle;
            this.viewWaitCnt = cnt;
            this.viewMargin = margin;
            this.viewWaitTimeupCnt = maxcnt;
            return true;
        }
        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 10878976;
        }
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #region IMemoryRelease メンバ
        public virtual void MemoryRelease()
        {
            // Hands this object to the MemoryRelease helper.
            new MemoryRelease().MemRelease(this);
        }
        #endregion
    }
}
