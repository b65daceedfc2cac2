/*
 * Registers and runs view logic for parts that have several locations: each control name can map
 * to an inner table of logic keyed by location. The add methods write into the tables of whichever
 * mode was last selected by AddMode or ChangeMode in the base classes, so a mode must be selected
 * first. InitializeViewCore and UpdateViewCore walk the control tree the same way. A control whose
 * name maps to an inner table runs all of its logic, one that maps to a single logic runs that,
 * and one with no entry is searched recursively for named children. The first failure stops the
 * walk and keeps the failing logic's error.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// IPartsView2パーツを初期化、アップデートするロジックを管理するクラスです。
	/// </summary>
	public class ExCmdViewDataManager2ForIPartsView2 : ExCmdViewDataManager2, IViewDataManagerForIPartsView2
	{

		#region Public Method

		#region Constructor
		/// <summary>
		/// ViewDataManagerイ追加します。
		/// </summary>
		/// <param name="dataMan">登録するロジックの制御信号系データのキーデータ</param>
		public ExCmdViewDataManager2ForIPartsView2(CmdDataManagerImpl dataMan) : base(dataMan)
		{
		}
		#endregion

		#region InitializeロジックをControlに追加
		/// <summary>
		/// Initializeのロジックをコントロールに追加
		/// </summary>
        /// <param name="ctrlName">用途を指定(パーツの名前)</param>
		/// <param name="location">用途を指定(パーツ内のロケーション)</param>
		/// <param name="initializeLgc">Initializeのロジック</param>
		/// <returns>処理結果(登録に成功した場合はtrue、そうでなければfalse)</returns>
		public virtual bool AddInitializeLogic(
			string ctrlName, string location, IInitializeLogic initializeLgc)
		{
			// An empty control name, an empty location or null logic gives error 480 with this
			// class's prefix: 480 + (24<<24) + (346<<16) = 425329120.
			if(ctrlName.Equals("") || location.Equals("") || initializeLgc == null) {
				SetLastError(480);
				return false;
			}

			// The inner table for a control is created on first use, so one control can collect
			// logic for several locations, such as "ctrlA" with locations "0" and "1".
			Hashtable ht = null;
			if(!initializeLgcTable.ContainsKey(ctrlName)){
				ht = new Hashtable();
				initializeLgcTable.Add(ctrlName, ht);
			}else{
				ht = (Hashtable)initializeLgcTable[ctrlName];
			}

			// A second logic for the same control and location is refused rather than replacing
			// the first.
			if(ht.ContainsKey(location)){
				SetLastError(480);
				return false;
			}

			ht.Add(location, initializeLgc);
			return true;
		}
		#endregion

		#region UpdateロジックをControlに追加
		/// <summary>
		/// Updateのロジックをコントロールに追加
		/// </summary>
        /// <param name="ctrlName">用途を指定(パーツの名前)</param>
		/// <param name="location">用途を指定(パーツ内のロケーション)</param>
		/// <param name="updateLgc">Updateのロジック</param>
		/// <returns>処理結果(登録に成功した場合はtrue、そうでなければfalse)</returns>
		public virtual bool AddUpdateLogic(
			string ctrlName, string location, IUpdateLogic updateLgc)
		{
			// Same rules as AddInitializeLogic, applied to the current mode's update table.
			if(ctrlName.Equals("") || location.Equals("") || updateLgc == null) {
				SetLastError(480);
				return false;
			}

			Hashtable ht = null;
			if(!updateLgcTable.ContainsKey(ctrlName)){
				ht = new Hashtable();
				updateLgcTable.Add(ctrlName, ht);
			}else{
				ht = (Hashtable)updateLgcTable[ctrlName];
			}

			if(ht.ContainsKey(location)){
				SetLastError(480);
				return false;
			}

			ht.Add(location, updateLgc);
			return true;
		}
		#endregion

		#endregion

		#region Protected Method
		/// <summary>
		/// Initialize実行
		/// </summary>
		/// <param name="paretCtrl">親Controlオブジェクト</param>
		/// <param name="lgcTbl">ロジック登録テーブル</param>
		/// <returns>処理結果</returns>
		protected override bool InitializeViewCore(Control paretCtrl, Hashtable lgcTbl)
		{
			bool status = true;

			// 全項目のViewの更新
			foreach(Control o in paretCtrl.Controls){
				// Entries added by AddInitializeLogic are inner tables. Their logic runs in
				// Hashtable order, which need not match the order of registration.
				if(lgcTbl[o.Name] is Hashtable){
					foreach(IInitializeLogic o1 in ((Hashtable)lgcTbl[o.Name]).Values ){
						status = o1.Initialize(o);
						if(!status) {
							lastError = o1.LastError;
							break;
						}
					}
					// The inner break leaves only the loop over locations; this check ends the
					// walk over the controls as well.
					if(!status) {break;}
				}else{
					// A single logic stored directly under the control name, outside any inner
					// table, is also run.
					if(lgcTbl[o.Name] != null){
						status = ((IInitializeLogic)lgcTbl[o.Name]).Initialize(o);
						if(!status) {
							lastError = ((IInitializeLogic)lgcTbl[o.Name]).LastError;
							break;
						}
					}else{
						// Only controls with no entry are searched further, so the children of a
						// control that has logic are not visited.
						if(o.Controls.Count > 0) {
							status = this.InitializeViewCore(o, lgcTbl);
							if(!status) {
								break;
							}
						}
					}
				}
			}

			// Returns true when no control in the tree has logic, because status starts as true.
			return status;
		}

		/// <summary>
		/// Update実行
		/// </summary>
		/// <param name="paretCtrl">親Controlオブジェクト</param>
		/// <param name="lgcTbl">ロジック登録テーブル</param>
		/// <returns>処理結果</returns>
		protected override bool UpdateViewCore(Control paretCtrl, Hashtable lgcTbl)
		{
			bool status = true;

			// 全項目のViewの更新
			foreach(Control o in paretCtrl.Controls){
				// Same walk as InitializeViewCore, calling Update instead of Initialize and
				// stopping at the first false.
				if(lgcTbl[o.Name] is Hashtable){
					foreach(IUpdateLogic o1 in ((Hashtable)lgcTbl[o.Name]).Values){
						status = o1.Update(o);
						if(!status) {
							lastError = o1.LastError;
							break;
						}
					}
					if(!status) {break;}
				}else{
					if(lgcTbl[o.Name] != null){
						status = ((IUpdateLogic)lgcTbl[o.Name]).Update(o);
						if(!status) {
							lastError = ((IUpdateLogic)lgcTbl[o.Name]).LastError;
							break;
						}
					}else{
						if(o.Controls.Count > 0) {
							status = this.UpdateViewCore(o, lgcTbl);
							if(!status) {
								break;
							}
						}
					}
				}
			}

			return status;
		}

		#endregion

		#region Private Method

		/// <summary>
		/// 最終エラーの取得
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{ return errorCode + (24<<24) + (346<<16); }

		/// <summary>
		/// 最終エラーの設定
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{ lastError = GetLastError(errorCode); }
		#endregion		

	}
}
