/*
 * Runs a configuration sequence through the protocol manager while a progress dialog is shown
 * modally. ConfigraionParameter asks for confirmation when a message code is set, writes the
 * drive-permit command, starts polling the status command, and shows the dialog. The polling
 * callback writes each command key in turn and watches the status reading before moving on to the
 * next key. After the dialog closes, the queued sends are deleted and the drive-prohibit command
 * is written. The progress dialog and the command keys must be supplied through AddLogic and
 * AddCommandkey before a run.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// コンフィグレーション処理を行うクラスです。
	/// </summary>
	public class ConfigLogicImpl : DataCommunicationLogic, ICancelLogic, IConfirmingMessageCode
	{
		protected const string	CONFIGSTATUS		= "ConfigStatus";
		protected const string	CONFIGPARAMETER		= "ConfigParameter";
		protected const string	DRIVEPERMIT			= "DrivePermit";
		protected const string	DRIVEPROHIBIT		= "DriveProhibit";
		/// <summary>
		/// Number of polls without the expected status, counted after a write, before that command
		/// is treated as finished anyway.
		/// </summary>
		protected const int		checkCountMax		= 3;

		protected	int				checkCount;
		/// <summary>
		/// Status value the next poll must match: 1 right after a write, then 0 once the 1 has been
		/// seen.
		/// </summary>
		protected	int				checkStatus;
		/// <summary>
		/// True while a written command waits for its status to settle. When false, the next poll
		/// writes the next key.
		/// </summary>
		protected	bool			isCmdWrite;
		/// <summary>
		/// Set once status 1 has been seen after a write. From then on, mismatches no longer count
		/// toward checkCountMax.
		/// </summary>
		protected	bool			configBusyFlg;
		protected	string[]		cmdKeyList;
		protected	int				cmdListCnt;
		protected	DialogResult	retDialogResult;
		protected	int				confirmingMessageCode;
		protected	ArrayList		sendDataIdItemWriteMulti	= new ArrayList();
		/// <summary>
		/// Starts true and is cleared only after a run reaches a successful drive-prohibit write. A
		/// declined confirmation or any failure leaves it true.
		/// </summary>
		protected	bool			isReboot	= true;

		/// <summary>
		/// プロトコルマネージャをセットして生成します。
		/// </summary>
		/// <param name="protocolMan"></param>
		public ConfigLogicImpl( IProtocolManager protocolMan )
		{
			this.protocolMan = protocolMan;
		}
		/// <summary>
		/// 処理をキャンセルします。
		/// </summary>
		public virtual void Cancel()
		{
			// Closes only a dialog that is showing and not already closing. Setting DialogResult
			// on a modal form ends its ShowDialog call.
			if ( progressDlg.Visible && progressDlg.DialogResult == DialogResult.None )
			{
				progressDlg.DialogResult = DialogResult.Cancel;
			}
		}
		/// <summary>
		/// 使用ロジックを追加します。
		/// </summary>
		/// <param name="key">ロジック名称</param>
		/// <param name="o">オブジェクト</param>
		/// <returns>
		/// true:正常
		/// false:異常(エラーコードはLastErrorに設定)
		/// </returns>
		public override bool AddLogic( string key, object o )
		{
			// Only the ConfigProgressDialog key is accepted. Any other key, or a null dialog,
			// fails with code 832.
			if ( key == "ConfigProgressDialog" )
			{
				if ( o == null )
				{
					this.SetLastError( 832 );
					return false;
				}
				progressDlg	= (ProgressDialog)o;
				return true;
			}
			this.SetLastError( 832 );
			return false;
		}
		/// <summary>
		/// 使用ロジックについてチェックします。
		/// </summary>
		/// <returns>
		/// true:正常
		/// false:異常(エラーコードはLastErrorに設定)
		/// </returns>
		public override bool CheckSetLogic()
		{
			bool ret	= true;
			if ( progressDlg == null )
			{
				this.SetLastError( 836 );
				ret	= false;
			}
			return ret;
		}
		/// <summary>
		/// 終了時に送信データをクリアします。
		/// </summary>
		public virtual void ShutDownClearSendData()
		{
			protocolMan.ClearSendData();
		}
		public virtual void CancelProcess()
		{
		}
		public virtual void ShutDownCancelProcess()
		{
		}
		/// <summary>
		/// 確認メッセージコードを設定します。
		/// </summary>
		public virtual int ConfirmingMessageCode
		{
			set
			{
				confirmingMessageCode = value;
			}
		}
		/// <summary>
		/// コマンドキーを追加します。
		/// </summary>
		/// <param name="cmdkey">コマンドキーの配列</param>
		/// <returns>
		/// true:正常
		/// false:異常(エラーコードはLastErrorに設定)
		/// </returns>
		public virtual bool AddCommandkey( string[] cmdkey )
		{
			if ( cmdkey == null )
			{
				this.SetLastError( 834 );
				return false;
			}
			cmdKeyList	= cmdkey;
			return true;
		}
		/// <summary>
		/// ステータスのポーリング応答を処理します。
		/// </summary>
		/// <param name="result">応答結果</param>
		protected virtual void OnAdvancedPolingMultiResponse( int result )
		{
			// A non-zero result stores the error and calls Discontinu on the dialog.
			// ConfigraionParameter checks that error once CommandTransfer returns.
			if ( result != 0 )
			{
				lastError	= result;
				progressDlg.Discontinu();
				return;
			}
			try
			{
				if ( ! isCmdWrite )
				{
					// Once every key has been written, further polls return without sending
					// anything.
					if ( cmdListCnt >= cmdKeyList.Length )
					{
						return;
					}
					// 次のコマンドを書き込む
					string[]		keys	= new string[] { cmdKeyList[cmdListCnt] };
					SendDataIdItem	item	= protocolMan.NVWriteMulti( keys, new CommandRequestResponseHandler( OnWriteMultiResponse ) );
					sendDataIdItemWriteMulti.Add( item );
					isCmdWrite		= true;
					checkCount		= 0;
					checkStatus		= 1;
					configBusyFlg	= false;
				}
				else
				{
					bool			isEnd	= false;
					ICommandData	cmdData	= protocolMan.GetCommandData( CONFIGSTATUS );
					// Trace with checkCountMax 3: after a write, checkStatus is 1. A poll reading
					// 1 sets configBusyFlg and changes checkStatus to 0, and a later poll reading
					// 0 ends the command. If no poll reads 1, the third mismatching poll ends it
					// instead. After configBusyFlg is set, readings other than 0 simply wait.
					if ( cmdData.ResData == checkStatus )
					{
						if ( cmdData.ResData == 0 )
						{
							isEnd	= true;
						}
						if ( ! configBusyFlg )
						{
							configBusyFlg	= true;
							checkStatus		= 0;
						}
					}
					else if ( ! configBusyFlg )
					{
						checkCount++;
						if ( checkCount >= checkCountMax )
						{
							isEnd	= true;
						}
					}
					if ( isEnd )
					{
						// The next poll writes the following key. Each finished command calls
						// progressDlg.Continue once.
						isCmdWrite	= false;
						if ( cmdListCnt >= 0 )
						{
							progressDlg.Continue();
						}
						cmdListCnt++;
					}
				}
			}
			catch ( Exception )
			{
			}
		}
		/// <summary>
		/// 書き込み応答を処理します。
		/// </summary>
		/// <param name="result">応答結果</param>
		protected virtual void OnWriteMultiResponse( int result )
		{
			if ( result != 0 )
			{
				lastError	= result;
				progressDlg.Discontinu();
				return;
			}
		}
		/// <summary>
		/// コンフィグレーションを実行します。
		/// </summary>
		/// <returns>
		/// true:正常
		/// false:異常(エラーコードはLastErrorに設定)
		/// </returns>
		public virtual bool ConfigraionParameter()
		{
			lastError		= 0;
			retDialogResult	= DialogResult.None;
			isReboot		= true;
			// With a message code set, answering No skips the whole run but still returns true,
			// and IsReboot stays true.
			if ( confirmingMessageCode != 0
				&& ErrorMessageManager.GetErrorMessageManager().SetError( confirmingMessageCode, MessageBoxButtons.YesNo ) == DialogResult.No )
			{
				return true;
			}
			// 運転許可
			lastError	= protocolMan.Write( DRIVEPERMIT );
			if ( lastError != 0 )
			{
				return false;
			}
			// Resets the state left by any earlier run before polling starts. cmdKeyList must
			// already be set, or Length throws NullReferenceException.
			progressDlg.DialogResult	= DialogResult.None;
			cmdListCnt	= 0;
			isCmdWrite	= false;
			progressDlg.SetMaxCount( cmdKeyList.Length );
			// Expects a Hashtable added under the name Configuration through AddResource. A
			// missing entry passes null.
			progressDlg.SetResource( (Hashtable)resourceTable["Configuration"] );
			CommandTransfer();
			// An error stored by a callback while the dialog was open stops the run before
			// drive-prohibit is written.
			if ( lastError != 0 )
			{
				return false;
			}
			// 運転禁止
			lastError	= protocolMan.Write( DRIVEPROHIBIT );
			if ( lastError != 0 )
			{
				return false;
			}
			isReboot	= false;
			return true;
		}
		/// <summary>
		/// コマンドを転送します。
		/// </summary>
		protected void CommandTransfer()
		{
			string[]						keys		= new string[] { CONFIGSTATUS };
			CommandRequestResponseHandler	handler		= new CommandRequestResponseHandler( OnAdvancedPolingMultiResponse );
			SendDataIdItem					pollingItem	= protocolMan.NvPollingMulti( keys, handler );
			// Polling is started before the dialog is shown because ShowDialog blocks until the
			// dialog closes. The callbacks drive the progress while it blocks.
			progressDlg.ControlBoxDisable();
			progressDlg.SetCancelDisable();
			retDialogResult	= progressDlg.ShowDialog( (IWin32Window)ErrorMessageManager.GetErrorMessageManager().OwnerWindow );
			// After the dialog closes, every write queued by the callbacks and the polling request
			// are deleted. The write list is also emptied for the next run.
			if ( sendDataIdItemWriteMulti.Count != 0 )
			{
				foreach ( SendDataIdItem item in sendDataIdItemWriteMulti )
				{
					protocolMan.DeleteSendData( item );
				}
				sendDataIdItemWriteMulti.Clear();
			}
			if ( pollingItem != null )
			{
				protocolMan.DeleteSendData( pollingItem );
			}
		}
		/// <summary>
		/// 再起動が必要か取得します。
		/// </summary>
		public virtual bool IsReboot
		{
			get
			{
				return isReboot;
			}
		}
		/// <summary>
		/// ダイアログの結果を取得します。
		/// </summary>
		public virtual DialogResult Result
		{
			get
			{
				return retDialogResult;
			}
		}
		private int GetLastError( int errorCode )
		{
			// For example, 832 becomes 832 + 402653184 + 21299200 = 423953216.
			return errorCode + 402653184 + 21299200;
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
