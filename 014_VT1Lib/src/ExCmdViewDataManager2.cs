using System;
using System.Windows.Forms;
using System.Collections;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Resource処理のロジックとLogicを管理するクラスです。
	/// </summary>
	public class ExCmdViewDataManager2 : ExCmdViewDataManager
	{
		/// <summary>
		/// モード毎のUpdateResourceロジックのハッシュテーブル
		/// </summary>
		private Hashtable modeUpdateIoResLgcTable = new Hashtable();

		/// <summary>
		/// These are the resource-update logics of the current mode; the field stays null until
		/// AddMode runs.
		/// </summary>
		private Hashtable updateIoResLgc;

		#region Public Method

		#region Constructor
		/// <summary>
		/// ViewDataManagerイ追加します。
		/// </summary>
		/// <param name="dataMan">登録するロジックの制御信号系データのキーデータ</param>
		public ExCmdViewDataManager2(CmdDataManagerImpl dataMan) : base(dataMan)
		{
		}
		#endregion

		#region モード追加・変更
		/// <summary>
		/// 指定の処理モード毎のロジックテーブルを新規登録する
		/// </summary>
		/// <param name="mode">処理モード</param>
		/// <returns>処理結果(モードを追加した場合はtrue、そうでなければfalse)</returns>
		public override bool AddMode(int mode)
		{
			if(!modeUpdateIoResLgcTable.ContainsKey(mode)){
				modeUpdateIoResLgcTable.Add(mode, new Hashtable());
			}

			updateIoResLgc = (Hashtable)modeUpdateIoResLgcTable[mode];

			// The resource table is selected first and then the base tables, so all four switch to
			// the same mode.
			return base.AddMode(mode);
		}

		/// <summary>
		/// 処理モードを指定のモードに切り替える
		/// </summary>
		/// <param name="mode">処理モード</param>
		/// <returns>処理結果(モードを切り替えた場合はtrue、そうでなければfalse)</returns>
		public override bool ChangeMode(int mode)
		{
			lastError = 0;
			// The mode is checked here before the base checks its own tables. On failure the code
			// carries this class's prefix; the base's code 484 differs only in the class byte.
			if(!modeUpdateIoResLgcTable.ContainsKey(mode))
			{
				SetLastError(484);
				return false;
			}

			updateIoResLgc = (Hashtable)modeUpdateIoResLgcTable[mode];

			return base.ChangeMode(mode);		
		}
		#endregion
        
		#region リソース取得ロジックを登録
		/// <summary>
		/// ResourceのデータのUpdateロジックを登録
		/// </summary>
		/// <param name="keyname">登録するロジックのキー</param>
		/// <param name="logic">追加するUpdateリソースロジック</param>
		/// <returns>処理結果(登録に成功した場合はtrue、そうでなければfalse)</returns>
		public virtual bool AddUpdateResourceLogic(
			string keyname, IUpdateResourceLogic logic)
		{
			// Empty keys, null logic and duplicate keys are all rejected with the same code 480.
			// Calling this before AddMode throws, because the table is still null.
			if(keyname.Equals("") || logic == null) {
				SetLastError(480);
				return false;
			}

			if(updateIoResLgc.ContainsKey(keyname)){
				SetLastError(480);
				return false;
			}

			updateIoResLgc.Add(keyname, logic);
			return true;
		}

		#endregion
        
		#region リソースのデータをアップデートする
		/// <summary>
		/// リソースのアップデートを実行
		/// </summary>
		/// <returns>true:成功、false:失敗</returns>
		public virtual bool UpdateResource()
		{
			lastError = 0;
			// With no mode added there is nothing to run, and this counts as success.
			if(updateIoResLgc == null) { return true; }

			// 全項目のViewの更新
			bool status  = true;
			// Logics run in Hashtable order, which is not registration order, and the loop stops
			// at the first failure. An empty table returns true, because status starts as true.
			foreach(object o in updateIoResLgc.Values){
	
				status = ((IUpdateResourceLogic)o).UpdateResource();
				if(!status) { break; }

			}
		
			return status;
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
		{ return errorCode + (24<<24) + (271<<16); }

		/// <summary>
		/// 最終エラーの設定
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{ lastError = GetLastError(errorCode); }

		#endregion		

	}
}
