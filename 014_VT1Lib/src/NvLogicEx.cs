/*
 * Variant of NvLogic whose write and initialize start in the watch phase (isCmdWrite true,
 * cmdListCnt -1) instead of sending the first key at once. The first poll cycle therefore waits
 * for an NV busy-then-idle sequence, or 3 misses, before the inherited handler moves cmdListCnt to
 * 0 and sends the first key. Because the index starts at -1, that initial wait does not advance
 * the progress dialog. Reading is inherited unchanged.
 */
namespace VT1Lib
{
	/// <summary>
	/// NvLogic を拡張を行うクラス
	/// </summary>
	public class NvLogicEx: NvLogic
	{
		public NvLogicEx(MEXE02CommonLib.IProtocolManager protocolMan)
			:base(protocolMan)
		{ }

		/// <summary>
		/// NVの書き込み
		/// </summary>
		/// <param name="range">範囲</param>
		public override bool WriteNv(int range)
		{
			// The watch fields are set here because the base handler resets them only when it
			// sends a key, and this run begins without a send.
			lastError = 0;
			
			// プログレスバーの初期化
			progressDlg.DialogResult = System.Windows.Forms.DialogResult.None;

			// コマンドキーのリストを作る
			cmdKeyList = (string[])writeRangeCmdkeyTable[range];
            
			// 要素数を数える変数を初期化
			cmdListCnt = -1;	// 1個目のコマンドでnext
			// コマンドの要素数を数える
			enumCmdList = cmdKeyList.GetEnumerator();
			// NVの書き込み系のコマンドは True
			isCmdWrite	 = true;
			// リトライ回数
			checkCount	 = 0;
			// チェックのステータス(Notやシステムエラー検出に使用)
			checkStatus	 = 1;
			// 初期状態にして開始を待つようにする
			NVBusyFlg	 = false;

			// プログレスバーの最大値を設定
			progressDlg.SetMaxCount(cmdKeyList.Length);
			// プログレスバーにメッセージを設定
			progressDlg.SetResource((System.Collections.Hashtable)resourceTable["Write"]);
			// 書き込みを実行する
			TransferNv();
			// lastError is set by the poll callbacks while the dialog is open.
			if (lastError != 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// NVの初期化
		/// </summary>
		/// <param name="range">範囲</param>
		public override bool InitializeNv(int range)
		{
			// Same as the write override, but it uses the "Init" table and resource entry.
			lastError = 0;

			// プログレスバーの初期化
			progressDlg.DialogResult = System.Windows.Forms.DialogResult.None;

			// コマンドキーのリストを作る
			cmdKeyList = (string[])initRangeCmdkeyTable[range];
			
			// 要素数を数える変数を初期化
			cmdListCnt = -1;	//	1個目のコマンドでnext
			// コマンドの要素数を数える
			enumCmdList = cmdKeyList.GetEnumerator();
			// NVの書き込み系のコマンドは True
			isCmdWrite	 = true;
			// リトライ回数
			checkCount	 = 0;
			// チェックのステータス(Notやシステムエラー検出に使用)
			checkStatus	 = 1;
			// 初期状態にして開始を待つようにする
			NVBusyFlg	 = false;

			// プログレスバーの最大値を設定
			progressDlg.SetMaxCount(cmdKeyList.Length);
			// プログレスバーにメッセージを設定
			progressDlg.SetResource((System.Collections.Hashtable)resourceTable["Init"]);
			// 初期化を実行する
			TransferNv();
			if (lastError != 0)
			{
				return false;
			}
			return true;
		}


		#region エラー番号

		private int GetLastError(int errorCode)
		{
			// This class's codes start at 0x18F80000.
			return errorCode + 0x18000000 + 0x00F80000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion エラー番号
	}

}
