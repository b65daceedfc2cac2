/*
 * Manages one view built from several child view managers stored under string keys, which a parser
 * adds. Setting IsCurrentView passes the flag down to every child. CreateView and UpdateView build
 * or refresh the PanelVarticalMultiView only while this manager is current. That view is given the
 * child table and the document's ClientWindowManager, so SetDocument must be called before the
 * first build. Start, PreStop, Stop and ErrorStop forward to the view and copy its LastError, so
 * the view must already exist. ErrorNotify relays an error to the top view manager and to an
 * optional online mode manager, with a guard against re-entry.
 */
using System.Windows.Forms;
using System.Collections;

using BitmapResourceLib;

namespace MEXE02CommonLib
{
	/// <summary>
	/// PanelVarticalMultiViewManagerImpl の概要の説明です。
	/// </summary>
	public class PanelVarticalMultiViewManagerImpl : IEditViewManager
	{
		/// <summary>
		/// Document from which InitView reads the ClientWindowManager property when it first builds
		/// the view; set through SetDocument.
		/// </summary>
		protected IDocument doc;
		protected IViewManager topViewMan;
		protected PanelVarticalMultiView view;

		protected string viewManagerName;

		protected bool isCurrent;
		protected bool isUpdate;
		protected bool isCreateView;
		protected bool isFloationgView;

		protected IOnlineModeManager onlineModeMan;

		protected bool isErrorNotify;

		protected int lastError;

		/// <summary>
		/// Child view managers keyed by string. The table itself is passed to the view's
		/// constructor in InitView.
		/// </summary>
		protected Hashtable groupBoxViewManList = new Hashtable();
		
		protected IEditDataManager dataMan;
		protected ResourceManager resMan;
		
		public PanelVarticalMultiViewManagerImpl(string viewManagerName, IViewManager topViewMan, IEditDataManager dataMan, ResourceManager resMan)
		{
			this.viewManagerName = viewManagerName;
			this.topViewMan = topViewMan;
			this.dataMan = dataMan;
			this.resMan = resMan;
		}

		#region ＩＶＩＥＷＭＡＮＡＧＥＲメンバ

		public virtual bool AddChildViewManager(string key, IViewManager childViewMan)
		{

			// A null key or a null manager is rejected with false. A key that is already present
			// keeps its first manager and the call still returns true, so a duplicate is silently
			// ignored.
			if (key == null || childViewMan == null) return false;

			if (groupBoxViewManList.ContainsKey(key) != true) {

				groupBoxViewManList.Add(key, childViewMan);

			}

			return true;
		}

		public virtual void SetDocument(IDocument doc) {

			this.doc = doc;
		}
		
		public virtual string ViewManagerName {
			get {
				return viewManagerName;
			}
		}
		
		public virtual string ViewName {
			get {

				// A missing entry or a non-string entry yields an empty string.
				object obj = resMan.ResourceTable["ViewName"];
				if (obj is string) {
					return (string)obj;
				}

				return "";
			}
		}
		
		public virtual string ImageIndex {
			get {
				
				return "0";

			}
		}
		
		public virtual UserControl CreateView() {
			
			// Only a current manager builds or refreshes the view. Otherwise the last built view
			// is returned as it is, which is null if none was built.
			if (isCurrent) {
				
				InitView();
				
			}
			
			return view;
		}
		
		public virtual void CloseView() {
			// Only the children are closed; this manager keeps its own view reference.
			IDictionaryEnumerator iDicEnum = groupBoxViewManList.GetEnumerator();
			while( iDicEnum.MoveNext() ) {
				((IViewManager)iDicEnum.Value).CloseView();
			}
		}
		
		public virtual void DeleteView() {
			
			// The view of a current manager is never dropped. Otherwise the reference is cleared
			// so the next InitView builds a new view, and every child deletes its view too.
			if (isCurrent == false) {

				view = null;
				IDictionaryEnumerator iDicEnum = groupBoxViewManList.GetEnumerator();
				while( iDicEnum.MoveNext() ) {
					((IViewManager)iDicEnum.Value).DeleteView();
				}
			}
			
		}
		
		public virtual bool IsCurrentView {
			get {
				return isCurrent;
			}
			set {

				isCurrent = value;
				IDictionaryEnumerator iDicEnum = groupBoxViewManList.GetEnumerator();
				while( iDicEnum.MoveNext() ) {
					((IViewManager)iDicEnum.Value).IsCurrentView = value;
				}				
			}
		}
		
		public virtual bool UpdateView() {
			
			// The request is remembered even when this manager is not current, so the next
			// InitView refreshes the existing view.
			isUpdate = true;
			
			if (isCurrent) {
				if (InitView() == false) {
					return false;
				}
			}
			
			return true;
		}
		
		public virtual bool Start() {

			// The error is cleared first so that a successful start reports zero. The view must
			// already have been built.
			lastError = 0;

			bool ret = view.Start();
			if (ret == false) {
				lastError = view.LastError;
			}

			return ret;
		}
		
		public virtual bool PreStop( bool shutdown ) {

			lastError = 0;

			bool ret = view.PreStop( shutdown );
			if (ret == false) {
				lastError = view.LastError;
			}
			
			return ret;
		}
		
		public virtual void Stop() {

			view.Stop();
			// lastError is not reset here, so an error left by an earlier PreStop takes precedence
			// over the view's stop error.
			if (lastError == 0) {
				lastError = view.LastError;
			}

		}
		
		public virtual void ErrorStop() {
			view.ErrorStop();	
		}
		
		public virtual void ErrorNotify( int errorCode ) {
			
			// isErrorNotify blocks re-entry. If a notified manager calls back into this method
			// during the notification, the nested call returns without forwarding again.
			if (topViewMan != null && isErrorNotify==false) {

				isErrorNotify = true;
				
				topViewMan.ErrorNotify( errorCode );
			
				//オンラインモード関連ロジック
				if (onlineModeMan != null) {
					onlineModeMan.ErrorNotify( errorCode );
				}
				
				isErrorNotify = false;
			}
		}
		
		public virtual bool IsCreateView {
			get {
				return isCreateView;				
			}
		}
		
		public virtual bool IsFloatingView {
			get {
				return this.isFloationgView;
			}
			set {
				this.isFloationgView = value;
			}
		}
		
		public virtual int LastError {
			get {
				return lastError;
			}
		}
		
		public virtual void SetOnlineModeManager( IOnlineModeManager onlineModeMan ) {
			this.onlineModeMan = onlineModeMan;
		}		
		#endregion

		/// <summary>
		/// On the first call the view is built from the child table and given the
		/// ClientWindowManager, and isCreateView is true only during that construction. On later
		/// calls the view is refreshed if an update was requested, and then every child is asked
		/// for its view again.
		/// </summary>
		protected virtual bool InitView()
		{

			lastError = 0;
			
			if (view == null) {

				isCreateView = true;
				
				view = new PanelVarticalMultiView(topViewMan, this, dataMan, this.groupBoxViewManList);

				ClientWindowManager clientWinMan = (ClientWindowManager)doc.GetProperty( "ClientWindowManager" );
				view.SetClientWindowManager( clientWinMan );
				
				isCreateView = false;
				
			} else {
				if (isUpdate) {
					if (view.UpdateView() == false) {
						lastError = view.LastError;

						return false;
					}
				}
				//各Grop内のViewがデタッチされた際の対応処理
				foreach (DictionaryEntry entry in groupBoxViewManList) {
					IViewManager viewMan = (IViewManager)entry.Value;
					UserControl userControl = viewMan.CreateView();
					// A null control from any child stops the loop and reports that child's
					// LastError.
					if (userControl == null) {
						lastError = viewMan.LastError;
						return false;
					}
				}
			}
			
			// Reached only on success, so a failed refresh leaves isUpdate set and the next
			// InitView retries it.
			isUpdate = false;
			
			return true;
		}


		public void FinishEditing()
		{
			view.FinishEditing();
		}

		public ICellInfo GetCellInfo( int id )
		{
			return null;
		}
	
		public string GetFixedCol( int col )
		{
			return null;
		}
	
		public string GetFixedRow( int row )
		{
			return null;
		}
	
		public bool SetActiveCell( int col, int row )
		{
			return true;
		}

		public ArrayList GetCellDatas()
		{
			return null;
		}

		public EditViewItemList[,] GetAllCellDatas(ColorMode mode, bool Selected)
		{
			return null;
		}
		
		public ArrayList GetRowsForeColor(ColorMode mode)
		{
			return null;
		}
		
		public ArrayList GetRowsBackColor(ColorMode mode)
		{
			return null;
		}
		
		public void GetSelectRange(ref int leftCol, ref int rightCol,
								   ref int topRow, ref int bottomRow)
		{
		}

		public int GetFixedCols()
		{
			return 0;
		}

		public int GetFixedRows()
		{
			return 0;
		}

		private int GetLastError(int errorCode)
		{
			// Adds a fixed base to the local code, so 290 becomes 0xA20122.
			return errorCode + 0xA20000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError( errorCode );
		}
	}
}
