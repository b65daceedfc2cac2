/*
 * Connects a WaveFavoriteImportExportDialog to logic objects that are keyed by control name.
 * AddInitializeLogic and AddUpdateLogic fill one table each, and the parser is their caller.
 * InitializeView and UpdateView walk the view's control tree depth first. They run the registered
 * logic for each control and descend only into controls that have none. The first failure stops
 * the walk and copies that logic's LastError. A separate table maps event names to function key
 * names.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MEXE02CommonLib;
using BitmapResourceLib;

namespace WaveLib
{
	public class WaveFavoriteImportExportDialogDataManager : IViewDataManager, ILastError {
		protected WaveFavoriteImportExportDataManager dataMan;
		protected System.Collections.Hashtable initializeLgcTable= new System.Collections.Hashtable();
		protected System.Collections.Hashtable updateLgcTable = new System.Collections.Hashtable();
		/// <summary>
		/// The first mapping for an event name is kept; later ones are dropped.
		/// </summary>
		protected System.Collections.Hashtable eventNameToFuncNameTable = new System.Collections.Hashtable(); 
		private   int lastError = 0;
		//----------------------------------------------------
		protected ContainerControl view;

		//コンストラクタ
		public WaveFavoriteImportExportDialogDataManager(WaveFavoriteImportExportDataManager dataMan) {
			this.dataMan  = dataMan;
		}
		//--------------------------------------------------
		public virtual bool AddEventNameToFunctionKeyNameTable(string eventName, string funcKeyName) {
			// A duplicate event name is ignored silently and still returns true, so callers cannot
			// detect it.
			if (!eventNameToFuncNameTable.ContainsKey(eventName)) {
				eventNameToFuncNameTable.Add(eventName, funcKeyName);
			}
			return true;
		}

		/// <summary>
		/// An event with no mapping returns its own name unchanged.
		/// </summary>
		public virtual string GetFunctionName(string eventName) {
			if (eventNameToFuncNameTable.ContainsKey(eventName)) {
				eventName = (string)(eventNameToFuncNameTable[eventName]);
			}
			return eventName;
		}
		//--------------- ILastError Member-------------
		public virtual int LastError {
			get {
				return lastError;
			}
		}
		//--------------IViewDataManager Member------------------------------
		//Viewを(ビューマネージャから)設定，FLXGridを使う場合は，最上位に設定を登録しておくこと
		public virtual void SetView(System.Windows.Forms.ContainerControl view) {
			// A view of any other type is not stored, so the view set earlier stays in place.
			if(view is WaveFavoriteImportExportDialog) {
				this.view = view;
			}
			System.Collections.IEnumerator er = ((this.view).Controls).GetEnumerator();
				while(er.MoveNext() == true) {
					System.Windows.Forms.Control ctr = (System.Windows.Forms.Control)(er.Current);
				}
		}
	
		/// <summary>
		/// Clears lastError first so that a successful pass reports 0.
		/// </summary>
		public virtual bool InitializeView() {
			lastError =0;
			return InitializeViewCore(view, initializeLgcTable);
		}

		public virtual bool UpdateView() {
			lastError =0;
			return UpdateViewCore(view, updateLgcTable);
		}

		/// <summary>
		/// A control with registered logic has its children skipped. Example: if "panel" has no
		/// logic but its child "ok" does, the walk recurses into panel and runs ok's logic.
		/// </summary>
		protected virtual bool UpdateViewCore(System.Windows.Forms.Control paretCtrl, 
			System.Collections.Hashtable lgcTbl) {
			bool ret = true;
				System.Collections.IEnumerator er = (paretCtrl.Controls).GetEnumerator();
				while(er.MoveNext() == true) {
					Control ctr = (Control)(er.Current);
					IUpdateLogic updtLgc = (IUpdateLogic)lgcTbl[ctr.Name];
					if(updtLgc != null ) {
						ret = updtLgc.Update(ctr);
						if(!ret) {
							//エラーコードもらってくる
							lastError = updtLgc.LastError;
							break;
						}
					}
					else {
						if(ctr.Controls.Count >0) {
							ret =  UpdateViewCore(ctr, lgcTbl);
							// When the recursive call fails, it has already set lastError, so this
							// call only stops.
							if(!ret) {break;}
						}
					}
				}
				return ret;
		}

		protected virtual bool InitializeViewCore(System.Windows.Forms.Control paretCtrl, 
			System.Collections.Hashtable lgcTbl) {
			bool ret = true;
			System.Collections.IEnumerator er = (paretCtrl.Controls).GetEnumerator();
				while(er.MoveNext() == true) {
					Control ctr = (Control)(er.Current);
					IInitializeLogic initLgc = (IInitializeLogic)lgcTbl[ctr.Name];
					if(initLgc != null ) {
						ret = initLgc.Initialize(ctr);
						if(!ret) {
							//エラーコードもらってくる
							lastError = initLgc.LastError;
							break;
						}
					}
					else {
						if(ctr.Controls.Count >0) {
							ret =  InitializeViewCore(ctr, lgcTbl);
							if(!ret) {break;}
						}
					}
				}
				return ret;
		}

		//を実行--引数に指定した名前のコントロールに登録された処理ロジック
		//----ウインドウ内のひとつのコントロール単位で操作・描画処理を切り換えたいときに使う．
		//複数のコントロールで構成される
		public virtual bool UpdateView(System.Windows.Forms.Control ctrl) {
			bool ret = true;
			lastError = 0; 
			// No recursion here: only the named control itself is handled. A control with nothing
			// registered returns true.
			IUpdateLogic updtLgc = (IUpdateLogic)updateLgcTable[ctrl.Name];
			if(updtLgc != null ) {
				ret = updtLgc.Update(ctrl);
				if(!ret) {
					//エラーコードもらってくる
					lastError = updtLgc.LastError;
				}
			}
			return ret;
		}
	
		public virtual bool InitializeView(System.Windows.Forms.Control ctrl) {
			bool ret = true;
			lastError = 0; 
			IInitializeLogic initLgc = (IInitializeLogic)initializeLgcTable[ctrl.Name];
			if(initLgc != null ) {
				ret = initLgc.Initialize(ctrl);
				if(!ret) {
					//エラーコードもらってくる
					lastError = initLgc.LastError;
				}
			}
			return ret;
		}
		//--------------IViewDataManager Member------------------------------
	
		//基本は，ビュー初期化用ロジックの登録
		public  virtual bool AddInitializeLogic(string ctrlName, IInitializeLogic initializeLgc) {
			lastError =0;
			//キーが登録済みの場合はエラー
			if(initializeLgcTable.ContainsKey(ctrlName)) {
				// Local code 480 becomes 480 + 268435456 + 12976128 = 281412064 after
				// SetLastError.
				SetLastError(480);
				return false;
			}
			else {
				initializeLgcTable.Add(ctrlName , initializeLgc);
				return true;
			}
		}
		//基本は，ビュー更新用ロジックの登録 
		public  virtual bool AddUpdateLogic(string ctrlName, IUpdateLogic updateLgc) {
			lastError = 0;
			//キーが登録済みの場合はエラー
			if(updateLgcTable.ContainsKey(ctrlName)) {
				SetLastError(480);
				return false;
			}
			else {
				updateLgcTable.Add(ctrlName , updateLgc);
				return true;
			}
		}



		/// <summary>
		/// Adds this class's fixed offset to every local code passed to SetLastError.
		/// </summary>
		private int GetLastError(int errorCode) {
			////WaveFavoriteImportExportDialogDataManagerError
			return (errorCode + 268435456 + 12976128);
		}	
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
