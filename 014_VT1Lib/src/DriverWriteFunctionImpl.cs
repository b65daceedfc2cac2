/// <summary>VAコード(バージョン) 1.0.7</summary>
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ドライバ下→上書込みの関数クラス
	/// </summary>
	public class DriverWriteFunctionImpl: IFunctionEx,IAddLogic,IDocumentSetter
	{
		#region フィールド
		private	bool						breakOperation;		//処理を中断させるか
		private int							lastError;			//エラーコード
		private	IDocument					doc;				//ドキュメント
		private CmdDataManagerImpl		cmdDataMan;			//コマンドデータマネージャ
		/// <summary>
		/// Managers and views are fetched from the document the first time a write succeeds and are
		/// cached for later calls.
		/// </summary>
		private DataManager					offDMan;			//編集中データマネージャ
		private OnlineDataManager			onDMan;				//接続中データマネージャ
		private	IEditViewManager			offVMan;			//編集中ビューマネージャ
		private	IViewManager				onVMan;				//接続中ビューマネージャ
		/// <summary>
		/// Names of edit-side view managers; DoFunction looks each one up again on every call, so
		/// offVMan holds only the last one found.
		/// </summary>
		private ArrayList					offVManNameList=new ArrayList(); //編集中のビューマネージャ名リスト
		private string						onVManName;			//接続中ビューマネージャ名
		private DriverWriteSuperLogic		driverWrSuperLgc;	//ドライバ書込みスーパーロジッククラス
		private	ErrorMessageManager			errMesManager = ErrorMessageManager.GetErrorMessageManager();
		#endregion

		#region コンストラクタ
		public DriverWriteFunctionImpl(CmdDataManagerImpl cmdDataMan)
		{
			this.cmdDataMan=cmdDataMan;
		}
		#endregion

		#region パブリック関数
		/// <summary>
		/// キャンセル要求時の処理
		/// </summary>
		public void Cancel() 
		{
			// Forwards to the super logic, which forwards to its NV logic; AddLogic must have run
			// first.
			driverWrSuperLgc.Cancel();		//スーパーロジッククラス
		}
		/// <summary>
		/// エラー発生時の処理
		/// </summary>
		public void ErrorStop(int code) 
		{
		}
		/// <summary>
		/// ロジックの追加
		/// </summary>
		/// <returns></returns>
		public bool AddLogic(string key,object o) 
		{
			// A null object is refused with 800, stored as 0x183E0320.
			if(o==null) 
			{
				SetLastError(800);
				return false;
			}
			// Any non-null object replaces the previous one and the key is ignored; an object of
			// another type throws InvalidCastException here.
			driverWrSuperLgc=(DriverWriteSuperLogic)o;
			return true;
		}
		/// <summary>
		/// 機能を中断するかどうか取得設定する
		/// </summary>
		public bool BreakOperation 
		{
			get             
			{ 
				return breakOperation;
			}
			set             
			{ 
				breakOperation=value;
			}
		}

		/// <summary>
		/// ロジックなどを使える状態にする
		/// 
		/// 1.ドキュメントの割り当て
		/// 2.マネージャの割り当て
		/// 3.必要変数の割り当て
		/// 4.ロジックなどの割り当て
		/// </summary>
		/// <returns></returns>
		public bool CheckSetLogic() 
		{
			bool result = true;
			// Parsing fails with 800 (0x183E0320) when AddLogic never received an object.
			if(driverWrSuperLgc == null) 
			{
				SetLastError(800);					
				result = false;
			}

			return result;
		}
		/// <summary>
		/// 機能を実行する
		/// </summary>
		/// <returns></returns>
		public bool DoFunction() 
		{
			bool result = true;

			lastError=0;

			// Asks for confirmation first with message 5545 (0x183E15A9); answering No skips the
			// write and returns true with lastError 0, so no error box follows.
			if(errMesManager.SetError(GetLastError(5545),MessageBoxButtons.YesNo) ==DialogResult.Yes ) 
			{
				// On success the online and edit-side data and views are refreshed, and the
				// document is marked as connected.
				result = driverWrSuperLgc.WriteDriver();	//ドライバ書込みスーパーロジッククラスへ移動
				if(result) 
				{
					//対接続中
					if(onDMan==null) 
					{
						// Looked up once; later calls reuse the cached manager.
						onDMan=(OnlineDataManager)doc.GetProperty("OnlineDataManager");
					}

					//変更データの初期化をする
					onDMan.ClearDownloadModify();

					if(onVMan==null) 
					{//接続中ビューマネージャの取り出し
						// The name comes from SetViewManager, which the parser calls before the
						// base parse.
						onVMan=(IViewManager)doc.GetProperty(onVManName);
					}

					//ビューの更新
					onVMan.UpdateView();

					//対編集中
					if(offDMan==null) 
					{
						// Looked up once, as with the online data manager.
						offDMan=(DataManager)doc.GetProperty("DataManager");
					}

					//変更データの初期化をする
					offDMan.ClearDownloadModify();

					//編集中ビューマネージの処理
					foreach(object item in offVManNameList) 
					{
						// Each name is looked up afresh; a name the document does not resolve
						// stops the loop with 393 (0x183E0189), and the view managers after it are
						// not updated.
						offVMan=(IEditViewManager)doc.GetProperty( (string)item );
						if(offVMan==null) 
						{//編集中ビューマネージャの取り出し
							SetLastError(393);
							result=false;
							break;
						}

						//編集中ビューの更新
						((IViewManager)offVMan).UpdateView();

					}
					//接続中になる
					doc.IsSynchro=true;
				}
				else 
				{
					// The super logic's code is kept as it is, with that class's own prefix.
					lastError=driverWrSuperLgc.LastError;
				}
			}

			// Skipped when lastError is 0, as after a cancel in the write dialog, which returns
			// false with no code; otherwise message 5760 (0x183E1680) is shown together with the
			// failing code.
			if(!result && lastError!=0)
			{
				errMesManager.SetError(GetLastError(5760),lastError,MessageBoxButtons.OK);
			}

			return result;
		}
		/// <summary>
		/// 最後の処理結果のエラーコードを返す
		/// </summary>
		/// <returns></returns>
		public int LastError 
		{
			get                 
			{ 
				return lastError;
			}
		}
		/// <summary>
		/// ドキュメントを登録する
		/// </summary>
		/// <returns></returns>
		public void SetDocument(IDocument doc) 
		{
			this.doc = doc;
		}
		/// <summary>
		/// 編集中のビューマネージャ一覧と接続中のビューマネージャを登録する
		/// </summary>
		/// <returns></returns>
		public void SetViewManager(ArrayList offViewManNameList,string onVManName) 
		{
			// The list is kept by reference, not copied.
			offVManNameList=offViewManNameList;               //編集中ビューマネージャ名リスト
			this.onVManName=onVManName;                       //接続中ビューマネージャ名
		}
		#endregion
		private int GetLastError(int errorCode)
		{
			// For example 393 (0x189) becomes 0x183E0189.
			return errorCode + 0x18000000 + 0x3E0000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
