/*
 * Owns a PanelView built from a table of child view managers keyed by string, and serves as the
 * IViewManager that the parser registers. Setting IsCurrentView passes the flag to every child.
 * CreateView and UpdateView build or refresh the view only while this manager is current. The view
 * gets the document's ClientWindowManager, so SetDocument must come before the first build. Start,
 * PreStop, Stop and ErrorStop forward to the view and require it to exist. ErrorNotify relays
 * errors to the top manager and to an optional online mode manager.
 */
using System.Windows.Forms;
using System.Collections;

namespace MEXE02CommonLib
{
	/// <summary>
	/// パネルビューマネージャクラス
	/// </summary>
	public class PanelViewManagerImpl : IViewManager
	{
		protected IDocument doc;
		protected IViewManager topViewMan;
		protected PanelView view;

		protected string viewManagerName;

		protected bool isCurrent;
		protected bool isUpdate;
		protected bool isCreateView;
		protected bool isFloationgView;

		protected IOnlineModeManager onlineModeMan;

		protected bool isErrorNotify;

		protected int lastError;
		protected BasicDataManager dataMan;

		/// <summary>
		/// Passed to PanelView, which reads keys "1" and "2", so both must be added before the view
		/// is built.
		/// </summary>
		protected Hashtable groupBoxViewManList = new Hashtable();
		
		public PanelViewManagerImpl(string viewManagerName, IViewManager topViewMan, BasicDataManager dataMan) {
			this.viewManagerName = viewManagerName;
			this.topViewMan = topViewMan;
			this.dataMan = dataMan;
		}

		#region ＩＶＩＥＷＭＡＮＡＧＥＲメンバ

		public virtual bool AddChildViewManager(string key, IViewManager childViewMan) {

			// A null key or a null manager returns false. A duplicate key keeps the first manager
			// and still returns true.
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

				return "";
			}
		}
		
		public virtual string ImageIndex {
			get {
				
				return "0";
			}
		}
	
		public virtual UserControl CreateView() {
			
			if (isCurrent) {
				
				InitView();
			
			}

			// Null until a current CreateView or UpdateView has built the view.
			return view; 
		}
		
		public virtual void CloseView() {
			
			IDictionaryEnumerator iDicEnum = groupBoxViewManList.GetEnumerator();
			while( iDicEnum.MoveNext() ) {
				((IViewManager)iDicEnum.Value).CloseView();
			}
			
		}
		
		public virtual void DeleteView() {
			
			// A current view is kept. Otherwise the reference is cleared so a new view is built
			// next time, and every child deletes its view.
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
			
			// Remembered even when this manager is not current, so the next InitView refreshes the
			// existing view.
			isUpdate = true;

			if (isCurrent == false)
				return true;
			
			return InitView();
		}
		
		public virtual bool Start() {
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
			// lastError is not reset here, so an error from an earlier PreStop is kept ahead of
			// the view's stop error.
			if (lastError == 0) {
				lastError = view.LastError;
			}			

		}
		
		public virtual void ErrorStop() {
			view.ErrorStop();
		}
		
		public virtual void ErrorNotify( int errorCode ) {
			
			// The flag stops a nested call from forwarding the same notification again while one
			// is in progress.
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
		/// ビューを初期化する。
		/// </summary>
		/// <returns></returns>
		protected virtual bool InitView() {

			lastError = 0;

			// The first call builds the view, with isCreateView true only during construction.
			// Later calls refresh the existing view only when an update was requested, and the
			// children are not asked to rebuild their views.
			if (view == null) {
				
				isCreateView = true;

				view = new PanelView(topViewMan, this, dataMan, this.groupBoxViewManList);

				// ここで覚える。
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
			}
			
			// Reached only on success, so a failed refresh leaves isUpdate set for the next
			// attempt.
			isUpdate = false;
			return true;
		}
		
		private int GetLastError(int errorCode) {
			
			// Adds a fixed base to the local code, so 290 becomes 0x2A0122.
			return errorCode + 0x2A0000;

		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError( errorCode );
		}

	}
}
