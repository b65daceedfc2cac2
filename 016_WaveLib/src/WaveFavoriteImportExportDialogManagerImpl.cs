/*
 * Manages a WaveFavoriteImportExportDialog form for the host. It builds the form lazily from the
 * resource, dialog-data and data managers given at construction, shows it modally, and forwards
 * Start, PreStop, Stop and ErrorStop to it while copying the form's error codes into LastError.
 * InitView creates the form, and it is reached through CreateDialog or UpdateView only while the
 * manager is current; later UpdateView calls refresh the existing form instead. Start, PreStop,
 * Stop, ErrorStop and GetCheckedItemList use the form directly, so one of those two calls must
 * have built it first.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
  public class WaveFavoriteImportExportDialogManagerImpl : IDialogManager, IDialog, ILastError, IViewManager, IDocumentSetter {
protected WaveFavoriteImportExportDialog view = null;
    protected string viewManagerName = null;
    protected ResourceManager resMan = null;
    protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
    protected WaveFavoriteImportExportDialogDataManager vdataMan = null;
    protected WaveFavoriteImportExportDataManager dataMan = null;

    /// <summary>
    /// isUpdate is set by UpdateView and cleared by InitView; isCreateView is true only while
    /// InitView runs the dialog constructor.
    /// </summary>
    protected bool isCurrent = false;
    protected bool isUpdate = false;
    protected bool isCreateView = false;
    protected bool isFloationgView = false;

    private int lastError = 0;
    /// <summary>
    /// The manager starts as current, so the first CreateDialog or UpdateView builds the form.
    /// </summary>
    public WaveFavoriteImportExportDialogManagerImpl(string viewManagerName, ResourceManager resMan, WaveFavoriteImportExportDialogDataManager vdataMan, WaveFavoriteImportExportDataManager dataMan) {
	this.viewManagerName = viewManagerName;
	this.dataMan = dataMan;
	this.vdataMan = vdataMan;
	this.resMan = resMan;
	isCurrent = true;
    }

    public virtual Form CreateDialog() {
	// When the manager is not current, the existing form is returned unchanged, or null if none
	// was built.
	if (isCurrent) {
	    InitView();
	}
	return view;
    }

    public virtual bool ShowMyDialog() {
	bool ret = true;
	if (view != null) {
	    // Only a Cancel result yields false; any other result yields true, and so does having no
	    // form at all.
	    if (view.ShowDialog(errMesManager.OwnerWindow) == DialogResult.Cancel)
		ret = false;
	}
	return ret;
    }

    public virtual void SetDocument(IDocument doc) {
    }

    public virtual string ViewManagerName {
	get {
	    return viewManagerName;
	}
    }

    public virtual string ViewName {
	get {
	    // A missing or non-string ViewName entry gives an empty string; ImageIndex falls back to
	    // "0" in the same way.
	    object obj = resMan.ResourceTable["ViewName"];
	    if (obj is string) {
		return (string)obj;
	    }
	    return "";
	}
    }

    public virtual string ImageIndex {
	get {
	    object obj = resMan.ResourceTable["ImageIndex"];
	    if (obj is string) {
		return (string)obj;
	    }
	    return "0";
	}
    }

    public virtual System.Windows.Forms.UserControl CreateView() {
        return null;
    }

    public virtual void CloseView() {
    }

    public virtual bool IsCurrentView {
	get {
	    return isCurrent;
	}
	set {
	    isCurrent = value;
	}
    }

    public virtual void DeleteView() {
	// The form is dropped only once the manager is no longer current; a current manager keeps it.
	if (isCurrent == false) {
	    view = null;
	}
    }

    public virtual bool UpdateView() {
	// If the manager is not current, the flag stays set, so the next InitView on an existing form
	// calls its UpdateView, even when that InitView comes through CreateDialog.
	isUpdate = true;
	if (isCurrent) {
	    InitView();
	}
	return true;
    }

    public virtual bool Start() {
	lastError = 0;
	bool ret = view.Start();
	if (ret == false) {
	    lastError = view.LastError;
	}
	return ret;
    }

    public virtual bool PreStop(bool shutdown) {
	lastError = 0;
	// Unlike Start, the form's error is copied whether or not PreStop succeeds.
	bool ret = view.PreStop(shutdown);
	lastError = view.LastError;
	return ret;
    }

    public virtual void Stop() {
	view.Stop();
	// An error already recorded by PreStop is kept; the form's error after Stop is taken only if
	// none is set.
	if (lastError == 0) {
	    lastError = view.LastError;
	}
    }

    public virtual void ErrorStop() {
	view.ErrorStop();
    }

    public virtual void ErrorNotify(int errorCode) {
    }

    public virtual bool IsCreateView {
	get {
	    return isCreateView;
	}
    }

    public virtual bool IsFloatingView {
	get {
	    return isFloationgView;
	}
	set {
	    isFloationgView = value;
	}
    }

    public virtual int LastError {
	get {
	    return lastError;
	}
    }

    protected virtual void InitView() {
	if (view == null) {
	    isCreateView = true;
	    view = new WaveFavoriteImportExportDialog(viewManagerName, resMan,  vdataMan, dataMan);
	    isCreateView = false;
	}
	else {
	    // An existing form is refreshed only when UpdateView requested it; CreateDialog alone
	    // reuses the form as it is.
	    if (isUpdate) {
		view.UpdateView();
	    }
	}
	isUpdate = false;
    }

    public virtual System.Collections.ArrayList GetCheckedItemList() {
        return view.ImportExportDataList;
    }

    private int GetLastError(int errorCode) {
	// For example, error code 0x5 becomes 0x10C40005.
	return errorCode + 0x10000000 + 0xC40000;
    }

    private void SetLastError(int errorCode) {
	lastError = GetLastError(errorCode);
    }
  }
}
