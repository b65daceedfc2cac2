using System.Collections;
using MEXE02CommonLib;
using VT1Lib;

namespace ARLib
{
	/// <summary>
	/// ReturnDriveFunctionImpl の概要の説明です。
	/// </summary>
	public class ReturnDriveFunctionImpl : IFunctionEx, IFunction, IAddLogic, ILastError, IReleaseObject, ISwapMessageCode
	{
		/// <summary>
		/// 動作停止フラグ
		/// </summary>
		private bool breakOperation = false;

		/// <summary>
		/// 最終エラーコード
		/// </summary>
		private int lastError = 0;

		/// <summary>
		/// データ管理部
		/// </summary>
		private CmdDataManagerImpl dataMan = null;

		/// <summary>
		/// リターンドライブロジック
		/// </summary>
		private RemoteDrivingLogic rmtLgc	= null;

		/// <summary>
		/// エラー処理済みフラグ
		/// </summary>
		private bool chkErrorProcess = false;

		/// <summary>
		/// メッセージコード変換テーブル
		/// </summary>
		private Hashtable swapMessageCodeTbl = new Hashtable();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dataMan">データ管理部</param>
		public ReturnDriveFunctionImpl(CmdDataManagerImpl dataMan)
		{
			this.dataMan = dataMan;
		}

		/// <summary>
		/// 処理中断
		/// </summary>
		public void Cancel()
		{
			// Assumes AddLogic has run; CheckSetLogic during parsing rejects a definition without
			// logic.
			rmtLgc.Cancel();
		}

		/// <summary>
		/// エラー停止
		/// </summary>
		public void ErrorStop(int code)
		{
			rmtLgc.ErrorStop();
			// Shows at most one message per run; DoFunction resets the flag so a drive failure and
			// an error stop do not both report.
			if( !chkErrorProcess )
			{
				// エラーメッセージ表示
				chkErrorProcess = true;
				int errorCode = code;
				// Only the low 16 bits select a replacement, e.g. 0x20060123 looks up 0x0123; a
				// mapped code is shifted into this class's range.
				if ( swapMessageCodeTbl.ContainsKey(errorCode & 0xFFFF) ) {
					errorCode = GetLastError((int)swapMessageCodeTbl[errorCode & 0xFFFF]);
				}
				ErrorMessageManager.GetErrorMessageManager().SetError(GetLastError(6304),
					errorCode, System.Windows.Forms.MessageBoxButtons.OK );
			}
		}

		/// <summary>
		/// ロジック登録
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="o">ロジック</param>
		/// <returns>true:成功、false:失敗</returns>
		public bool AddLogic(string key, object o)
		{
			lastError = 0;
			// パラメータが無か?
			if( key == null || o == null )
			{
				SetLastError(800);
				return false;
			}
			// Only the last registered logic is kept, and the key is ignored; a
			// non-RemoteDrivingLogic object throws here.
			rmtLgc	= (RemoteDrivingLogic)o;
			return true;
		}

		/// <summary>
		/// 動作中断フラグプロパティ
		/// </summary>
		public bool BreakOperation
		{
			get
			{
				return breakOperation;
			}
			set
			{
				breakOperation = value;
			}
		}

		/// <summary>
		/// ロジック登録確認
		/// </summary>
		/// <returns>true:成功、false:失敗</returns>
		public bool CheckSetLogic()
		{
			bool ret = true;
			if (rmtLgc == null)
			{
				SetLastError(800);
				ret = false;
			}

			return ret;;
		}

		/// <summary>
		/// 処理開始
		/// </summary>
		/// <returns>true：成功、false：失敗</returns>
		public bool DoFunction()
		{
			lastError = 0;
			// Reset before starting so an earlier run's message does not suppress this run's
			// report.
			chkErrorProcess = false;

			ErrorMessageManager msgMgr = ErrorMessageManager.GetErrorMessageManager();

			// 確認メッセージ表示
			if( msgMgr.SetError(GetLastError(6257), System.Windows.Forms.MessageBoxButtons.YesNo ) == System.Windows.Forms.DialogResult.Yes )
			{
				// リターンドライブロジック開始
				bool ret = rmtLgc.StartDrive();
				lastError = rmtLgc.LastError;
				if (!ret)
				{
					// If ErrorStop already reported during the drive, the failure falls through
					// and the method returns true.
					if (!(chkErrorProcess))
					{
						// エラーメッセージ表示
						chkErrorProcess = true;
						int errorCode = lastError;
						if ( swapMessageCodeTbl.ContainsKey(errorCode & 0xFFFF) ) {
							errorCode = GetLastError((int)swapMessageCodeTbl[errorCode & 0xFFFF]);
						}
						msgMgr.SetError(GetLastError(6304),
							errorCode, System.Windows.Forms.MessageBoxButtons.OK );
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 最終エラーコードを取得する。
		/// </summary>
		public int LastError
		{
			get
			{
				return lastError;
			}
		}


		/// <summary>
		/// リソース解 放要求 処理
		/// </summary>
		public void ReleaseObject()
		{
			rmtLgc.ReleaseObject();
		}

		/// <summary>
		/// メッセージコードを変更する。
		/// </summary>
		/// <param name="orgCode">置き換える前のコード</param>
		/// <param name="newCode">置き換えた後のコード</param>
		/// <returns>true:成功、false:失敗</returns>
		public bool AddSwapMessageCode( int orgCode, int newCode )
		{
			// 要素エラーチェック
			if ( swapMessageCodeTbl.ContainsKey(orgCode) )
			{
				SetLastError(801);
				return false;
			}
			// 登録
			swapMessageCodeTbl.Add(orgCode, newCode);
			return true;
		}

		/// <summary>
		/// 最終エラーコード作成
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns>最終エラーコード</returns>
		private int GetLastError(int errorCode)
		{
			//ReturnDriveFunctionImplのlastError
			return errorCode+536870912+524288;
		}

		/// <summary>
		/// 最終エラーコード登録
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

	}
}
