/*
 * Keeps a view plus two tables that map a control name to an initialize or update logic object,
 * and a third table that maps event names to function key names. InitializeView and UpdateView
 * walk their table, find the named control by a recursive search of the view's controls, and pass
 * it to the logic. The first logic that fails stops the walk, and its LastError is copied here.
 * SetView has to be called before InitializeView, because InitializeView reads view.Controls
 * without checking for null. Error codes set here are offset by a library base and a
 * class-specific base.
 */
using System.Windows.Forms;
using System.Collections;
using MEXE02CommonLib;

namespace WaveLib
{
	public class GainTuningMonitorViewDataManager : IViewDataManager, ILastError, IMemoryRelease
	{
	//Member variables---------------------
		protected BasicDataManager dataMan = null;
		protected GainTuningMonitorView view = null;
		protected int lastError = 0;

		// キー名をキーにして検索して取り出した初期化ロジックを適用する対象となるコントロールの
		// キー名のテーブル
		protected Hashtable InitializeLgcTable = new Hashtable();
		protected Hashtable updateLgcTable = new Hashtable();
		protected Hashtable eventNameToFuncNameTable = new Hashtable();
	//--------------------------------------


	//	Constracters----------------------------
		public GainTuningMonitorViewDataManager(BasicDataManager dataMan)
		{
			this.dataMan = dataMan;
		}

		// メンバの追加
		public virtual bool AddEventNameToFunctionKeyNameTable(string eventName, string funcKeyName)
		{
			// An event name that is already present is rejected with ERROR_PARSE_FAIL, and the
			// first mapping stays.
			if(!eventNameToFuncNameTable.ContainsKey(eventName)) {
				eventNameToFuncNameTable.Add(eventName, funcKeyName);
			}
			else {
				SetLastError(ErrorCodes.ERROR_PARSE_FAIL);
				return false;
			}
			return true;
		}

		// Functionビューから対応するイベント名を別の名前に変換
		public virtual string GetFunctionName(string eventName)
		{
			// Names with no entry come back unchanged, so "Click" with no mapping returns "Click".
			if(eventNameToFuncNameTable.ContainsKey(eventName)) {
				eventName = (string)eventNameToFuncNameTable[eventName];
			}
			return eventName;
		}

		// --- メンバー追加系メソッド -----
		// 初期化ロジックの追加-----
		public bool AddInitializeLogic(string keyname, IInitializeLogic initializeLgc)
		{
			if(initializeLgc == null) {
				SetLastError(ErrorCodes.ERROR_OBJECT_ISNOT_EXIST);
				return false;
			}
			// A second logic under the same key is ignored without an error and still reports
			// true, so the first registration wins.
			if(!InitializeLgcTable.ContainsKey(keyname)) {
				InitializeLgcTable.Add(keyname, initializeLgc);
			}
			return true;
		}

		// アップデートロジックの追加-----
		public bool AddUpdateLogic(string keyname, IUpdateLogic updateLgc)
		{
			if(updateLgc == null) {
				SetLastError(ErrorCodes.ERROR_OBJECT_ISNOT_EXIST);
				return false;
			}
			// Duplicates are handled the same way as in AddInitializeLogic: the first logic is
			// kept and true is returned.
			if(!updateLgcTable.ContainsKey(keyname)) {
				updateLgcTable.Add(keyname, updateLgc);
			}
			return true;
		}

		// ビューをセットする
		public void SetView(GainTuningMonitorView view)
		{
			this.view = view;
		}

		//--------------------------------------



		// IViewDataManagerインターフェースの実装

		// 画面の初期化
		public bool InitializeView()
		{
			bool execFlag = true;

			// Clears the error so that a failure from an earlier call is not reported for this
			// one.
			lastError = 0;
			// An empty initialize table counts as an error here, while UpdateView treats an empty
			// table as success.
			if(InitializeLgcTable.Count == 0) {
				SetLastError(ErrorCodes.ERROR_LOGIC_IS_NOTFOUND);
				return false;
			}
			
			Control ctrl;
			Control.ControlCollection controls = view.Controls;

			// Hashtable enumeration order is unspecified, so the order in which controls are
			// initialized is not defined.
			IDictionaryEnumerator myEnumerator = InitializeLgcTable.GetEnumerator();
			while(myEnumerator.MoveNext()) {
				IInitializeLogic initializeLgc = (IInitializeLogic)myEnumerator.Value;
				string ctlname = (string)myEnumerator.Key;
				controls = view.Controls;
				// A control name that is not found on the view is skipped, and the walk goes on to
				// the next entry.
				if(CheckControls(controls, ctlname, out ctrl)) {
					if(!initializeLgc.Initialize(ctrl)) {
						lastError = ((ILastError)initializeLgc).LastError;
						execFlag = false;
						break;
					}
				}
			}
			return execFlag;
		}

		// 画面の更新
		public bool UpdateView()
		{
			bool execFlag = true;
			// Having nothing to update, or no view yet, counts as success.
			if(updateLgcTable.Count == 0 || view == null) {
				return true;
			}

			Control ctrl = null;
			IDictionaryEnumerator myEnumerator = updateLgcTable.GetEnumerator();
			while(myEnumerator.MoveNext()) {
				IUpdateLogic updateLgc = (IUpdateLogic)myEnumerator.Value;
				string ctlname = (string)myEnumerator.Key;
				Control.ControlCollection controls = view.Controls;
				// execFlag is overwritten on every lookup, so the result reflects only the last
				// entry visited unless an update fails first.
				execFlag = CheckControls(controls, ctlname, out ctrl);
				if(execFlag) {
					if(!updateLgc.Update(ctrl)) {
						lastError = ((ILastError)updateLgc).LastError;
						execFlag = false;
						break;
					}
				}
			}
			return execFlag;
		}

		// ctrlname（キー名）で指定されたコントロールを画面上から再帰的に検索し
		// コントロール名がマッチするものがあれば、コントロールのインスタンスを返す
		// 引数　
		// controlList:親も含めたコントロールの配列
		// ctrlname:検索対象名
		// ctrl:戻り値としてのコントロールのインスタンス
		// 戻り値　引数で指定したコントロールがあれば　true;　なければ　false;
		private bool CheckControls(Control.ControlCollection controlList, string ctlname, out Control ctrl)
		{
			bool retval = false;
			Control wk = null;
			IEnumerator myEnumerator = controlList.GetEnumerator();
			retval = false;
			while(myEnumerator.MoveNext()) {
				wk = (Control)myEnumerator.Current;
				// The search is depth-first on Control.Name and returns the first match, which is
				// either a direct child or a control nested in an earlier sibling's subtree.
				if(wk.Name == ctlname) {
					retval = true;
					break;
				}
				else if(wk.Controls != null) {
					// 子もいる
					retval = CheckControls(wk.Controls, ctlname, out wk);
					if(retval) {
						break;
					}
				}
			}
			// When retval is false, ctrl holds whatever was last examined; callers only use it
			// when true is returned.
			ctrl = wk;
			return retval;
		}

		public int LastError
		{
			get {
				return lastError;
			}
		}
		private int GetLastError(int errorCode) 
		{
			// For example, ERROR_PARSE_FAIL becomes ERROR_PARSE_FAIL + BASE + this class's base,
			// which keeps its codes apart from those of other classes.
			errorCode += LibraryBaseErrorCode.BASE + WaveLibraryErrorCodeBase.GainTuningMonitorViewDataManager;
			return errorCode;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		/// <summary>
		/// The release work is handed to a MemoryRelease helper, which is given this instance.
		/// </summary>
		public virtual void MemoryRelease()
		{
			MemoryRelease memRel = new MemoryRelease();
			memRel.MemRelease(this);
		}
	}
}
