/*
 * Maps control names to initialize and update logic objects and runs them over a dialog's control
 * tree. It also keeps a table from event names to function key names. A parser fills the tables
 * through AddInitializeLogic, AddUpdateLogic and AddEventNameToFunctionKeyNameTable. SetView must
 * store the dialog before InitializeView or UpdateView walk its controls. Failures are reported as
 * a boolean result plus a LastError code, which the view and registration operations reset to 0
 * first.
 */
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	// データマネージャークラス
	public class MonitorInformationExportDialogDataManager : IViewDataManager, ILastError
	{
		protected Hashtable initializeLgcTable = new Hashtable();
		protected Hashtable updateLgcTable = new Hashtable();
		protected Hashtable eventNameToFuncNameTable = new Hashtable();
	
		protected MonitorInformationExportDataManager dataMan;

		int lastError;

		protected ContainerControl view;

		public MonitorInformationExportDialogDataManager(MonitorInformationExportDataManager dataMan)
		{
			this.dataMan = dataMan;
		}

		/// <summary>
		/// The first mapping for an event name wins. Later duplicates are dropped without an error,
		/// and the call still returns true.
		/// </summary>
		public virtual bool AddEventNameToFunctionKeyNameTable( string eventName, string funcKeyName )
		{
			if( !eventNameToFuncNameTable.ContainsKey( eventName ) ) {
				eventNameToFuncNameTable.Add( eventName, funcKeyName );
			}
			return true;
		}

		/// <summary>
		/// Returns the mapped function key name, or the event name itself when no mapping exists,
		/// so callers always get a usable key.
		/// </summary>
		public virtual string GetFunctionName( string eventName )
		{
			if( eventNameToFuncNameTable.ContainsKey( eventName ) ) {
				eventName = (string)eventNameToFuncNameTable[ eventName ];
			}
			return eventName;
		}

		#region IViewDataManager メンバ

		public virtual int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// Only a MonitorInformationExportDialog is stored; any other container leaves the
		/// previously stored view in place.
		/// </summary>
		public virtual void SetView( ContainerControl view )
		{
			if( view is MonitorInformationExportDialog ) {
				this.view = view;
			}
		
			IEnumerator ite = this.view.Controls.GetEnumerator();
			while( ite.MoveNext() ) {
				Control ctrl = (Control)ite.Current;
			}
		}

		#endregion

		public virtual bool InitializeView()
		{
			lastError = 0;

			return InitializeViewCore( view, initializeLgcTable );
		}

		public virtual bool UpdateView()
		{
			lastError = 0;

			return UpdateViewCore( view, updateLgcTable );

		}

		/// <summary>
		/// Depth-first walk. A control whose Name has registered logic is handled by that logic,
		/// and its children are not visited. Other controls with children are searched recursively.
		/// The first failure stops the whole walk, with LastError taken from the failing logic; a
		/// nested failure has already set it before returning here.
		/// </summary>
		protected virtual bool UpdateViewCore( Control paretCtrl, Hashtable lgcTbl )
		{
			bool rtn = true;
			IEnumerator ite = paretCtrl.Controls.GetEnumerator();
			while( ite.MoveNext() ) {
				Control ctrl = (Control)ite.Current;

				IUpdateLogic lgc = (IUpdateLogic)lgcTbl[ ctrl.Name ];
				if( lgc != null ) {
					rtn = lgc.Update( ctrl );
					if( !rtn ) {
						lastError = ((ILastError)lgc).LastError;
						break;
					}
					continue;
				}

				if( ctrl.Controls.Count > 0 ) {
					rtn = UpdateViewCore( ctrl, lgcTbl );
					if( !rtn ) {
						break;
					}
				}
			}

			return rtn;
		}

		/// <summary>
		/// Same traversal and stop-on-first-failure rule as UpdateViewCore, but it calls
		/// IInitializeLogic.Initialize from the initialize table.
		/// </summary>
		protected virtual bool InitializeViewCore( Control paretCtrl, Hashtable lgcTbl )
		{
			bool rtn = true;
			IEnumerator ite = paretCtrl.Controls.GetEnumerator();
			while( ite.MoveNext() ) {
				Control ctrl = (Control)ite.Current;

				IInitializeLogic lgc = (IInitializeLogic)lgcTbl[ ctrl.Name ];
				if( lgc != null ) {
					rtn = lgc.Initialize( ctrl );
					if( !rtn ) {
						lastError = ((ILastError)lgc).LastError;
						break;
					}
					continue;
				}
 
				if( ctrl.Controls.Count > 0 ) {
					rtn = InitializeViewCore( ctrl, lgcTbl );
					if( !rtn ) {
						break;
					}
				}
			}

			return rtn;
		}

		/// <summary>
		/// Runs only the update logic registered under this one control's name, with no descent
		/// into children; a control with no logic counts as success.
		/// </summary>
		public virtual bool UpdateView( Control ctrl )
		{
			bool rtn = true;
			lastError = 0;
			IUpdateLogic lgc = (IUpdateLogic)updateLgcTable[ ctrl.Name ];
			if( lgc != null ) {
				rtn = lgc.Update( ctrl );
				if( !rtn ) {
					lastError = ((ILastError)lgc).LastError;
				}
			}
			return rtn;
		}

		public virtual bool InitializeView( Control ctrl )
		{
			bool rtn = true;
			lastError = 0;
			IInitializeLogic lgc = (IInitializeLogic)initializeLgcTable[ ctrl.Name ];
			if( lgc != null ) {
				rtn = lgc.Initialize( ctrl );
				if( !rtn ) {
					lastError = ((ILastError)lgc).LastError;
				}
			}
			return rtn;
		}

		/// <summary>
		/// A duplicate control name is rejected with error 480, and the logic registered first is
		/// kept.
		/// </summary>
		public virtual bool AddInitializeLogic( string ctrlName, IInitializeLogic initializeLgc )
		{
			lastError = 0;
			if( initializeLgcTable.ContainsKey( ctrlName ) ) {
				SetLastError( 480 );
				return false;
			}
			initializeLgcTable.Add( ctrlName, initializeLgc );
			return true;
		}

		public virtual bool AddUpdateLogic( string ctrlName, IUpdateLogic updateLgc )
		{
			lastError = 0;
			if( updateLgcTable.ContainsKey( ctrlName ) ) {
				SetLastError( 480 );
				return false;
			}
			updateLgcTable.Add( ctrlName, updateLgc );
			return true;
		}


		/// <summary>
		/// Adds a fixed per-class offset to the local code, so 480 becomes 480 + 1476395008 +
		/// 720896 = 1477116384.
		/// </summary>
		private int GetLastError( int errorCode )
		{
			return errorCode + 1476395008 + 720896;
		}

		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}


	}
}
