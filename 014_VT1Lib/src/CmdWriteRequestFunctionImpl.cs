/*
 * Runs a command write as a user function: after an optional Yes/No confirmation it brings the
 * device online if needed, calls the write logic, goes back offline only if this call went online,
 * and then shows either the error or the completion message. Codes in lastError carry this class's
 * prefix. A failure code is replaced through swapMessageCodeTbl, matched on its low 16 bits. The
 * write logic must be supplied through AddLogic before DoFunction runs, and CheckSetLogic reports
 * when it is missing.
 */
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// CmdWriteRequestFunctionImpl の概要の説明です。
	/// </summary>
	public class CmdWriteRequestFunctionImpl : IFunction, IAddLogic, ILastError, IConfirmingMessageCode, IErrorMessageCode, ISwapMessageCode, ICompleteMessageCode, IMemoryRelease
	{
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
		
		protected	bool			breakOperation;
		protected	int				lastError;

		protected	IDocument			doc;

		protected	CmdWriteLogic		writeLgc;

		protected	int					completeMessageCode;
		protected	int					errorTitleCode;
		protected	int					chkMessageCode;

		protected	IOnlineModeManager	onlineModeMan;
		/// <summary>
		/// True only when this DoFunction call switched the device online, so the same call
		/// switches it back offline.
		/// </summary>
		protected	bool				requestOnline;


		/// <summary>
		/// Maps an unprefixed low-16-bit code to an unprefixed replacement, which DoFunction
		/// prefixes with GetLastError.
		/// </summary>
		protected	Hashtable			swapMessageCodeTbl = new Hashtable();

		//コンストラクタ
		public CmdWriteRequestFunctionImpl(IDocument doc, IOnlineModeManager onlineModeMan)
		{
			this.doc = doc;
			this.onlineModeMan = onlineModeMan;
		}

		#region IFunction メンバ

		/// <summary>
		/// The key is ignored; an object that is not a CmdWriteLogic throws InvalidCastException.
		/// </summary>
		public bool AddLogic(string key, object o)
		{
			// 未使用ですが、IFunctionの仕様です。
			writeLgc = (CmdWriteLogic) o;
			return true;
		}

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

		public bool CheckSetLogic()
		{
			bool ret = true;
			if ( writeLgc == null )
			{
				SetLastError(800);	// Logic is not defined
				ret = false;
			}
			return ret;
		}

		public bool DoFunction()
		{
			lastError = 0;

			// 確認ダイアログ
			if ( chkMessageCode != 0 )
			{
				if ( errMesManager.SetError(chkMessageCode, MessageBoxButtons.YesNo) != DialogResult.Yes )
				{
					// Declining is not a failure: nothing is written, and no further message is
					// shown.
					return true;
				}
			}

			// オンライン管理
			requestOnline = false;
			bool ret = true;
			if ( !onlineModeMan.IsOnline )
			{
				ret = onlineModeMan.RequestOnline();
				if ( !ret )
				{
					// Only the low 16 bits are compared. For the code tested below, no dialog is
					// shown. Any other code shows 5654 with the prefix (0x19991616), or its swap
					// replacement when the table has key 0x1616.
					lastError = ((ILastError) onlineModeMan).LastError;
					// 制御装置コモン初期化エラーの場合は、オフラインにして再送しないようにします。
					if ((lastError  & 0xffff)!= 0x1563)
					{
						// 制御装置が対応していない場合があります。対応していない場合はメッセージを置き換えます。
						int errCode = GetLastError(5654);

						if ( swapMessageCodeTbl.ContainsKey(errCode & 0xffff) )
						{
							errCode = GetLastError((int) swapMessageCodeTbl[(errCode & 0xffff)]);
						}
						errMesManager.SetError(errCode, lastError, MessageBoxButtons.OK);
					}
					return ret;
				}
				requestOnline = true;
			}

			// 書込
			ret = writeLgc.WriteCmd();
			if ( !ret )
			{
				lastError = writeLgc.LastError;

				// 通信エラーは終了
				if ( onlineModeMan.CheckPortError(lastError) )
				{
					// A port error returns false at once and skips the offline step below.
					onlineModeMan.ErrorNotify(lastError);
					errMesManager.SetError(errorTitleCode, lastError, MessageBoxButtons.OK);
					return false;
				}

				// メッセージを置き換えます。
				int errCode = lastError;
				// Example: a write error 0x12345678 is looked up as 0x5678, and if that maps to
				// 10, lastError becomes 0x1999000A.
				if ( swapMessageCodeTbl.ContainsKey(errCode & 0xffff) )
				{
					errCode = GetLastError((int) swapMessageCodeTbl[(errCode & 0xffff)]);
				}
				lastError = errCode;
			}
			// オフライン管理
			if ( requestOnline )
			{
				// A failed offline request replaces any write error with the manager's own error.
				ret = onlineModeMan.RequestOffline(false);
				if ( !ret )
				{
					lastError = ((ILastError) onlineModeMan).LastError;
				}
			}

			// メッセージ
			if ( lastError != 0 )
			{
				errMesManager.SetError(errorTitleCode, lastError, MessageBoxButtons.OK);
			}
			else
			{
				// The completion code is shown as it was set, without the prefix that the
				// confirmation and error-title codes get.
				errMesManager.SetError(completeMessageCode, MessageBoxButtons.OK);
			}

			// 戻り値
			return ret;
		}

		public int LastError
		{
			get
			{
				return lastError;
			}
		}
		#endregion

		#region IConfirmingMessageCode メンバ

		public int ConfirmingMessageCode
		{
			set
			{
				// Stored with this class's prefix; 0 stays 0 (no confirmation).
				chkMessageCode = value == 0 ? 0 : GetLastError(value);
			}
		}
		#endregion

		#region ICompleteMessageCode メンバ

		public int CompleteMessageCode
		{
			set
			{
				completeMessageCode = value;
			}
		}
		#endregion

		#region IErrorMessageCode メンバ

		public int ErrorMessageCode
		{
			set
			{
				errorTitleCode = GetLastError(value);
			}
		}
		#endregion

		#region ISwapMessageCode メンバ

		/// <summary>
		/// The key must be the unprefixed low-16-bit code, because lookups use errCode &amp;
		/// 0xffff. A repeated key is refused with error 801, and the first mapping is kept.
		/// </summary>
		public bool AddSwapMessageCode(int orgCode, int newCode)
		{
			if ( swapMessageCodeTbl.ContainsKey( orgCode ))
			{
				SetLastError(801);	//Already registed
				return false;
			}
			swapMessageCodeTbl.Add(orgCode, newCode);
			return true;
		}
		#endregion

		/// <summary>
		/// Example: 800 becomes 0x19990000 + 0x320 = 0x19990320, and the low 16 bits stay the
		/// caller's code while it is below 0x10000.
		/// </summary>
		private	int	GetLastError( int errorCode )
		{
			int MAJOR_ERR_MOBILE_MANAGER_MEMBER = 0x18000000;  // メカ組込み制御ツール
			int MINOR_ERR_CMD_WRITE_REQUEST_FUNC = 0x01990000;
			return errorCode + MAJOR_ERR_MOBILE_MANAGER_MEMBER + MINOR_ERR_CMD_WRITE_REQUEST_FUNC;
		}

		private	void	SetLastError( int errorCode )
		{
			lastError = GetLastError(errorCode);
		}
		#region IMemoryRelease メンバ

		public virtual void MemoryRelease()
		{
			MemoryRelease release = new MemoryRelease();
			release.MemRelease( this );
		}

		#endregion
	}
}
