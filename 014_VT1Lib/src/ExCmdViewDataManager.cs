/*
 * Keeps one set of initialize, set and update logic tables for each integer mode, and points the
 * inherited tables at the set of the current mode. AddMode creates any missing tables for a mode
 * and switches to them, so logic registered afterwards lands in that mode. ChangeMode only
 * switches, and it fails if the mode was never added. Each of the three outer Hashtables maps a
 * mode number to the inner Hashtable that the base class uses as its logic table.
 */
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Logicを管理するクラスです。
	/// </summary>
	public class ExCmdViewDataManager : CmdViewDataManager
	{
		#region Member Variable
 		/// <summary>
		/// 運転モード毎のInitializeロジックの登録テーブル
		/// </summary>
		protected Hashtable modeInitializeLgcTable = new Hashtable();

 		/// <summary>
		/// 運転モード毎のSetロジックの登録テーブル
		/// </summary>
		protected Hashtable modeSetLgcTable        = new Hashtable();

 		/// <summary>
		/// 運転モード毎のUpdateロジックの登録テーブル
		/// </summary>
		protected Hashtable modeUpdateLgcTable     = new Hashtable();

		#endregion

		#region Public Method

		#region Constructor
		/// <summary>
		/// ViewDataManagerイ追加します。
		/// </summary>
		/// <param name="dataMan">登録するロジックの制御信号系データのキーデータ</param>
		public ExCmdViewDataManager(CmdDataManagerImpl dataMan) : base(dataMan)
		{
			// Cleared so that no logic table exists until AddMode selects the tables of a mode.
			initializeLgcTable = null;
			updateLgcTable     = null;
			setLgcTable        = null;
		}
		#endregion

		#region モード別のLogic登録及び制御
		/// <summary>
		/// モード毎のロジックテーブルを新規登録する
		/// </summary>
		/// <param name="mode">処理モード</param>
		/// <returns>処理結果(登録できた場合はtrue、そうでなければfalse)</returns>
		public virtual bool AddMode(int mode)
		{
			// Adding a mode that already exists keeps its tables and just selects them, so AddMode
			// also works as a switch and always returns true.
			if(!modeInitializeLgcTable.ContainsKey(mode)){
				modeInitializeLgcTable.Add(mode, new Hashtable());
				initializeLgcTable = (Hashtable)modeInitializeLgcTable[mode];
			}
			else{
				initializeLgcTable = (Hashtable)modeInitializeLgcTable[mode];
			}

			if(!modeSetLgcTable.ContainsKey(mode)){
				modeSetLgcTable.Add(mode, new Hashtable());
				setLgcTable = (Hashtable)modeSetLgcTable[mode];
			}
			else{
				setLgcTable = (Hashtable)modeSetLgcTable[mode];
			}

			if(!modeUpdateLgcTable.ContainsKey(mode)){
				modeUpdateLgcTable.Add(mode, new Hashtable());
				updateLgcTable = (Hashtable)modeUpdateLgcTable[mode];
			}
			else{
				updateLgcTable = (Hashtable)modeUpdateLgcTable[mode];
			}
			
			return true;
		}

		/// <summary>
		/// 処理モードを指定のモードに切り替える
		/// </summary>
		/// <param name="mode">処理モード</param>
		/// <returns>処理結果(モードを切り替えた場合はtrue、そうでなければfalse)</returns>
		public virtual bool ChangeMode(int mode)
		{
			lastError = 0;
			// All three tables must contain the mode. AddMode fills them together, so a mode
			// missing from any of them was never added. For example, ChangeMode(3) with only modes
			// 0 and 1 added returns false with error 484.
			if(!modeInitializeLgcTable.ContainsKey(mode) ||
				!modeSetLgcTable.ContainsKey(mode) ||
				!modeUpdateLgcTable.ContainsKey(mode))
			{
				SetLastError(484);
				return false;
			}

			// Only the references change; logic already registered under each mode stays in that
			// mode's own table.
			initializeLgcTable = (Hashtable)modeInitializeLgcTable[mode];
			setLgcTable        = (Hashtable)modeSetLgcTable[mode];
			updateLgcTable     = (Hashtable)modeUpdateLgcTable[mode];
			return true;
		}
		#endregion

		#endregion

		#region Private Method

		/// <summary>
		/// 最終エラーの取得
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{ return errorCode + (24<<24) + (78<<16); }

		/// <summary>
		/// 最終エラーの設定
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{ lastError = GetLastError(errorCode); }
		#endregion

	}
}
