/*
 * Runs the HMI cancel operation against a connected unit. Collaborating logic objects are injected
 * by key through AddLogic, and CheckSetLogic verifies the required ones. DoFunction then walks a
 * chain: status bar online, dialog, confirmation, port open, login, system check and HMI cancel.
 * Each step runs only if the previous one succeeded, and a failure tears down login, port and
 * status bar. Every step, and the protocol callback OnErrorResponse, writes the shared lastError
 * field, and DoFunction picks its closing message from it.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	//-----------------------------*
	// HMICancel function class		 *
	//-----------------------------*
    public class HMICancelFunctionImpl : IFunction, IAddLogic, ILastError, IResourceData,
		ICancelLogic, IConfirmingMessageCode2, ISwapMessageCode , IMemoryRelease
	{
		// For Memory leak
		//*********************************************
		//* Function: MemoryRelease()				*
		//* Argument: void							*
		//* Return: void							*
		//*********************************************
		public virtual void MemoryRelease()
		{
			MemoryRelease mem = new MemoryRelease();
			mem.MemRelease(this);
		}
				
		//-------------------*
		//	 members		  *
		//-------------------*
		// ドキュメント
		protected IDocument			doc;

		// ラストエラー
		protected int		lastError = 0;

		// 中断
		protected bool				breakOperation;

		// プロトコルマネージャ
		protected IProtocolManager	protocolMan;

		// Port ロジック
		protected PortLogic			 portLgc;

		// ログイン / ログアウトロジック
		protected LoginLogoutLogic	 loginoutLgc;

		// 条件確認ロジック
		protected CheckSystemLogic	 chkSysLgc;

		// HMIキャンセルロジック
		protected HMICancelLogic	 hmiCancelLgc;

		// ダイアログ
		protected HMICancelDialog		  dlg;

		// 通信共通ロジック
		protected CommuCommonLogic commuCommonLgc;

		// 走行用起動ロジック
		protected DriveManageLogic driveManLgc;

		// シリアル転送ロジック
		protected SerialLogic	   seriLgc;

		// NVロジック
		protected NvLogic			 nvLgc;

		// NV初期化ロジック
		protected NvLogic			 shDnNvLgc;

		// NV領域決定
		protected int				 getRange;

		// エラーメッセージマネージャ
		protected ErrorMessageManager	errMesManager	= ErrorMessageManager.GetErrorMessageManager();

		// ステータスバーマネージャ
		protected StatusBarManager	 statusBarMan	=StatusBarManager.GetStatusBarManager();

		// リソーステーブル
		protected Hashtable		  resourceTable  = new Hashtable();

		// ロジック用テーブル
		protected Hashtable		  LgcTbl		 = new Hashtable();

		// コファーム番号テーブル
		protected Hashtable		 chkMessageCodeTbl = new Hashtable();

		// メッセージコードテーブル
		protected Hashtable		 swapMessageCodeTbl = new Hashtable();

		//----------------------*
		//	コンストラクタ		*
		//----------------------*
		public HMICancelFunctionImpl(IDocument doc)
		{
			this.doc = doc;
			// Maps configuration keys to setter delegates. ShutDownNvLogic and NvLogic both cast
			// to NvLogic but fill different fields.
			LgcTbl.Add("LoginLogoutLogic",	  new SetLogic(SetLoginoutLgc));
			LgcTbl.Add("SerialLogic",		  new SetLogic(SetSeriLgc));
			LgcTbl.Add("CheckSystemLogic",	  new SetLogic(SetChkSysLgc));
			LgcTbl.Add("HMICancelLogic",	  new SetLogic(SetHMICancelLgc));
			LgcTbl.Add("ShutDownNvLogic",	  new SetLogic(SetShutDownNvLgc));
			LgcTbl.Add("NvLogic",	  new SetLogic(SetNvLgc));
			LgcTbl.Add("DriveManageLogic",	  new SetLogic(SetDriveManageLgc));
			LgcTbl.Add("HMICancelDialog",	  new SetLogic(SetDialog));

			// The ProtocolManager must already be a document property at construction. The port
			// and common communication logic are created here rather than injected, so
			// CheckSetLogic's portLgc test passes once construction succeeds.
			protocolMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
			portLgc = new PortLogic(doc);
			commuCommonLgc = new CommuCommonLogic(protocolMan);
		}

		// 強制シャットダウン処理
		public virtual void ShutDownCancelProcess()
		{
			// Stops any running communication and drops queued send data before re-initializing
			// the NV area getRange. The NV step runs only if shutdown NV logic was injected, and
			// its failure is kept in lastError.
			commuCommonLgc.Cancel();
			protocolMan.ClearSendData();
			if(shDnNvLgc != null && !shDnNvLgc.InitializeNv(getRange))
				lastError = shDnNvLgc.LastError;
		}

		public virtual void ShutDownClearSendData()
		{
		}

		public virtual void CancelProcess()
		{
		}

		// コンファーム番号を追加する
		public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
		{
			// A duplicate key is rejected with local code 302, and the first value is kept.
			if( chkMessageCodeTbl.ContainsKey(messageKey) )
			{
				SetLastError(302);
				return false;
			}
			chkMessageCodeTbl.Add(messageKey, messageCode);
			return true;
		}

		public virtual bool AddSwapMessageCode(int orgCode, int newCode)
		{
			// A duplicate original code is rejected with local code 801, and the first mapping is
			// kept.
			if(swapMessageCodeTbl.ContainsKey(orgCode))
			{
				SetLastError(801);
				return false;
			}
			swapMessageCodeTbl.Add(orgCode, newCode);
			return true;
		}

		//----------------------*
		//	Public members		*
		//----------------------*
		// ロジックを追加する
		public bool AddLogic(string key, object o)
		{
			// An empty key or null object gives local code 800. A key not found in LgcTbl still
			// returns true and stores nothing.
			if(key.Equals("") || o == null)
			{
				SetLastError(800);
				return false;
			}
			SetLogic setMethod = (SetLogic)LgcTbl[key];
			// The setter casts o, so an object of the wrong type throws InvalidCastException here.
			if(setMethod != null)
				setMethod(o);
			return true;
		}

		// ロジックがすべて設定しているかをチェック
		public bool CheckSetLogic()
		{
			// The drive, serial and plain NV logic are optional; only these six must be set.
			if(portLgc == null || loginoutLgc == null ||
				chkSysLgc == null || hmiCancelLgc == null || shDnNvLgc == null || dlg == null
				)
			{
				SetLastError(800);
				return false;
			}
			return true;
		}

		// 機能の実行
		public bool DoFunction()
		{
			bool result = false;
			lastError = 0;

			// ステータスバーオンライン
			string statusText;
			// Comes from AddResource under StatusBarTxt; if that resource was never added, a null
			// text is passed.
			statusText =(string)resourceTable["StatusBarTxt"];
			if(!statusBarMan.SetOnline( statusText, 5471 ))
				{ lastError = statusBarMan.LastError; }

			// ダイアログ起動
			else if(dlg.ShowDialog() == DialogResult.Cancel)
				{ SetLastError(5470); statusBarMan.SetOffline(); }

			// メッセージ表示
			else if( errMesManager.SetError(
				5602, MessageBoxButtons.YesNo)
				!= DialogResult.Yes )
				{ SetLastError(5470); statusBarMan.SetOffline(); }

			// PORTの接続
			else if(!portLgc.Open())
				{ lastError = portLgc.LastError; portLgc.Close(); statusBarMan.SetOffline(); }

			else
			{
				// エラー処理用
				CommandRequestResponseHandler chkCallback;
				// Protocol error responses arrive through OnErrorResponse and overwrite lastError
				// directly.
				chkCallback = new CommandRequestResponseHandler(OnErrorResponse);

				// ログイン
				if(!loginoutLgc.Login(chkCallback))
					{ CommErrorProcess(loginoutLgc.LastError); }
				else
				{
					// 条件確認
					bool trans,typok, canvoc, ans;
					// Only the V2 check reports canvoc; for other implementations canvoc is forced
					// true so that test passes.
					if(chkSysLgc is CheckSystemLogic2V2Impl)
						ans = ((CheckSystemLogic2V2Impl)chkSysLgc).CheckSystem(out trans, out typok, out canvoc);
					else
					{
						ans = chkSysLgc.CheckSystem(out trans, out typok);
						canvoc = true;
					}
					if( !ans )
						{ CommErrorProcess(lastError = chkSysLgc.LastError); }
					else if( !trans )
						{ SetLastError(5648); CommErrorProcess(); }
					else if( !typok )
						{ SetLastError(5649); CommErrorProcess(); }
					else if( !canvoc )
						{ SetLastError(5657); CommErrorProcess(); }
					else
					{
						// HMIキャンセル
						hmiCancelLgc.GetDialog().SetCancelLogic(this);
						string accessKey;
						// The access key is read from the configured dialog after ShowDialog has
						// closed it.
						accessKey = dlg.GetAccessKey();
						if(!hmiCancelLgc.HMICancel(accessKey))
						{
							CommErrorProcess(hmiCancelLgc.LastError);
							// Only the low 16 bits are looked up. If the table maps 18 to 5600 and
							// lastError has low word 0x0012, lastError becomes GetLastError(5600).
							int	 swapMessage = lastError & 0xffff;
							if(swapMessageCodeTbl.ContainsKey(swapMessage))
							{
								SetLastError((int)swapMessageCodeTbl[swapMessage]);
							}
						}
						else CommErrorProcess();
					}
				}
			}

			// lastError 0 shows the completion message built from local code 5469.
			if(lastError == 0)
			{
				// 正常表示
				if(result)
					errMesManager.SetError(GetLastError(5469), 5445, MessageBoxButtons.OK);
				else
					errMesManager.SetError(GetLastError(5469), MessageBoxButtons.OK);

			}
			else if(lastError == GetLastError(5470))
			{
				// 中断表示
				errMesManager.SetError(lastError, MessageBoxButtons.OK);
			}
			else
			{
				// エラー表示	 
				errMesManager.SetError(
					GetLastError(5652),
					lastError, MessageBoxButtons.OK);
			}

			// Returns true whatever happens; callers see the outcome only through LastError and
			// the messages shown.
			return true;
		}

		public virtual bool BreakOperation {
			get { return breakOperation; }
			set { breakOperation = value; }
		}

		// リソースを追加する
		public virtual bool AddResource(string controlName, object resource)
		{
      // An empty name, a null resource and a duplicate name all fail with local code 801.
      lastError = 0;
			if(controlName.Equals("") || resource == null)
				{ SetLastError(801);    return false;  }
				
			if( resourceTable.ContainsKey(controlName) )
				{ SetLastError(801);  return false;  }

			resourceTable.Add(controlName,resource);

			return true;
		}

		// 通信側のエラー処理
		protected virtual void CommErrorProcess(int lasterror)
		{
			// Stores the code first so that Logout receives it.
			lastError = lasterror;
			CommErrorProcess();
		}
		protected virtual void CommErrorProcess()
		{
			loginoutLgc.Logout(lastError);
			portLgc.Close();
			statusBarMan.SetOffline();
		}

		public virtual void OnErrorResponse(int result)
		{
			lastError = result;
		}

		private void SetDialog(object o)			{ dlg = (HMICancelDialog)o; }
		private void SetLoginoutLgc(object o)		{ loginoutLgc = (LoginLogoutLogic)o; }
		private void SetChkSysLgc(object o)			{ chkSysLgc = (CheckSystemLogic)o; }
		protected virtual void SetDriveManageLgc(object o)	{ driveManLgc = (DriveManageLogic)o; }
		protected virtual void SetSeriLgc(object o)		{ seriLgc = (SerialLogic)o; }
		protected virtual void SetHMICancelLgc(object o)	{ hmiCancelLgc = (HMICancelLogic)o; }
		protected virtual void SetShutDownNvLgc(object o)	{ shDnNvLgc = (NvLogic)o; }
		protected virtual void SetNvLgc(object o)	{ nvLgc = (NvLogic)o; }
		

		//------------------------------*
		//	Error process (private)	 *
		//------------------------------*
		// ラストエラーを返す
		public virtual int	LastError { get { return lastError; } }
		private int GetLastError( int errorCode )
		{
			// Example: local code 5470 gives 402653184 + 28049408 + 5470 = 430708062.
			return 402653184 + errorCode + 28049408;
		}
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

		protected delegate void SetLogic(object o);
	}
}
