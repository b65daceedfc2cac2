/*
 * Runs a device initialization in a fixed order. It asks the user for a data range and an optional
 * confirmation, opens the port, logs in and checks the connected system. It then blocks drive,
 * reinitializes the NV data for that range, permits drive again, checks the reboot configuration
 * and clears the serial number, and reports the outcome in a message box. The logic objects it
 * drives arrive by key through the setter table filled in the constructor, and CheckSetLogic
 * refuses to continue until all four are present. The chosen range is kept in getRange so
 * ShutDownCancelProcess works on the same range.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	public class InitializeFunction3Impl : DataCommunicationFunctionImpl,
											ICancelLogic, IConfirmingMessageCode2, ISwapMessageCode
	{
		public InitializeFunction3Impl(IDocument doc) : base(doc)
		{
			// 各ロジックの抽出キーとハンドラ関数を登録。以下登録したキーは、ParserImpl内で使用される。
			LgcTbl.Add("SerialLogic", new SetLogic(SetSeriLgc));
			LgcTbl.Add("NvLogic", new SetLogic(SetNvConfLgc));
			LgcTbl.Add("DriveManageLogic", new SetLogic(SetDriveManageLgc));
			LgcTbl.Add("InitializeDataRangeSelectDialog", new SetLogic(SetDialog));
			LgcTbl.Add("ShutDownNvLogic", new SetLogic(SetShutDownNvLgc));

			// 通信コマンド汎用実行ロジック
			commuCommonLgc = new CommuCommonLogic(protocolMan);
		}

		#region プロパティ
		#endregion

		#region 関数
		/// <summary>
		/// Cancels the running command and discards queued send data before rerunning the shutdown
		/// NV initialization over getRange; a failure there is kept in lastError.
		/// </summary>
		public virtual void ShutDownCancelProcess()
		{
			commuCommonLgc.Cancel();
			protocolMan.ClearSendData();
			if ((shDnNvLgc != null) && !shDnNvLgc.InitializeNv(getRange)) {
				this.lastError = shDnNvLgc.LastError;
			}
		}

		public virtual void ShutDownClearSendData()
		{
		}

		/// <summary>
		/// キャンセルコード
		/// </summary>
		public virtual void CancelProcess()
		{
		}

		/// <summary>
		/// MessageCode内の、確認メッセージコードを登録する
		/// </summary>
		/// <param name="messageKey"></param>
		/// <param name="messageCode"></param>
		/// <returns></returns>
		public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
		{
			// A key already present is rejected with code 302 instead of calling Hashtable.Add,
			// which would throw on a duplicate, so the first registered code for a key stays.
			if (this.chkMessageCodeTbl.ContainsKey(messageKey))
			{
				SetLastError(302);
				return false;
			}
			this.chkMessageCodeTbl.Add(messageKey, messageCode);
			return true;
		}

		public virtual bool AddSwapMessageCode(int orgCode, int newCode)
		{
			// A repeated original code is refused with 801 instead of letting Hashtable.Add throw;
			// the first mapping for that code stays in effect.
			if (swapMessageCodeTbl.ContainsKey(orgCode))
			{
				SetLastError(801);
				return false;
			}
			this.swapMessageCodeTbl.Add(orgCode, newCode);
			return true;
		}

		public override bool AddLogic(string key, object o)
		{
			// パラメータのチェックを行う
			if ((key.Equals("")) || (o == null))
			{
				SetLastError(800);
				return false;
			}
			return base.AddLogic(key, o);
		}

		public override bool CheckSetLogic()
		{
			// パラメータのチェックを行う
			if ((driveManLgc == null) || (seriLgc == null) || (nvLgc == null) || (shDnNvLgc == null))
			{
				SetLastError(800);
				return false;
			}
			return base.CheckSetLogic();
		}

		public override bool DoFunction()
		{
			bool dataBaseBool = false;
			bool dataChecked = false;
			bool sysResult;
			bool sysResult2;
			bool sysResult3;
			bool sysChecked;

			// lastError is cleared first because the final report only branches on whether it is
			// still zero.
			lastError = 0;

			// 通信機器の接続前にはCOMポートチェックを行う
			if (portLgc.IsOpen)
			{
				this.SetLastError(5800);
			}
			else
			{
				string onLine = (string)this.resourceTable["StatusBarTxt"];
				if (!statusBarMan.SetOnline(onLine, 5458))
				{
					this.lastError = statusBarMan.LastError;
				}
				else
				{
					// 消去範囲選択ダイアログを表示する。
					if (dataRangeSelectDlg.ShowDialog() == DialogResult.Cancel)
					{
						this.SetLastError(5450);		// キャンセルされました
						statusBarMan.SetOffline();
					}
					else
					{
						// 選択したデータ区分で分岐する
						int dataRange = dataRangeSelectDlg.Range;

						// MessageCode内の、確認メッセージコードを取得する
						object chkCode = this.chkMessageCodeTbl["InitializeWarningMessage" + dataRange.ToString()];
						// 確認メッセージを発行する
						if ((chkCode != null) && (this.errMesManager.SetError((int)chkCode, MessageBoxButtons.YesNo) != DialogResult.Yes))
						{
							this.SetLastError(5450);		// キャンセルされました
							statusBarMan.SetOffline();
						}
						// 15-11-10 ソフト→ハード側対策として、確認ダイアログの“はい”を押して直ぐにポートを開く。
						else if (!this.portLgc.Open())
						{
							this.lastError = this.portLgc.LastError;
							this.portLgc.Close();
							this.statusBarMan.SetOffline();
						}
						else
						{
							// Error responses that arrive during login are written into lastError
							// by OnErrorResponse.
							CommandRequestResponseHandler errResHandle = new CommandRequestResponseHandler(this.OnErrorResponse);
							if (!this.loginoutLgc.Login(errResHandle))
							{
								// ログインコマンド失敗
								this.CommErrorProcess(this.loginoutLgc.LastError);
							}
							else
							{
								// Only the V2 check logic reports a third result; for any other
								// implementation sysResult3 is forced to true so that check
								// passes.
								if (this.chkSysLgc is CheckSystemLogic2V2Impl)
								{
									sysChecked = ((CheckSystemLogic2V2Impl)chkSysLgc).CheckSystem(out sysResult, out sysResult2, out sysResult3);
								}
								else
								{
									sysChecked = this.chkSysLgc.CheckSystem(out sysResult, out sysResult2);
									sysResult3 = true;
								}

								if (!sysChecked)
								{
									this.CommErrorProcess(this.lastError = chkSysLgc.LastError);
								}
								// 型式名チェック結果チェック
								else if (!sysResult)
								{
									this.SetLastError(5648);
									this.CommErrorProcess();
								}
								// ファンクション名チェック結果チェック
								else if (!sysResult2)
								{
									this.SetLastError(5649);
									this.CommErrorProcess();
								}
								// ファンクション名枝番チェック結果チェック
								else if (!sysResult3)
								{
									this.SetLastError(5657);
									this.CommErrorProcess();
								}
								//ドライブ禁止ロジックを実行
								else if (!this.driveManLgc.ProhibitionDrive())
								{
									this.CommErrorProcess(driveManLgc.LastError);
									this.lastError = driveManLgc.LastError;
									// The lookup uses only the low 16 bits, which strips the
									// offset: 0x19C3012E & 0xFFFF gives 0x012E (302).
									// CommErrorProcess has already logged out with the unswapped
									// code, and the replacement value gets this class's offset
									// added again by SetLastError.
									int swapCode = this.lastError & 0xffff;
									if (swapMessageCodeTbl.ContainsKey(swapCode))
									{
										this.SetLastError((int)this.swapMessageCodeTbl[swapCode]);
									}
								}
								else
								{
									// getRange is stored and this object is registered as the
									// dialog's cancel logic before InitializeNv starts, so
									// ShutDownCancelProcess, if invoked meanwhile, works on the
									// range being initialized.
									getRange = dataRange;
									nvLgc.GetDialog().SetCancelLogic(this);
									// 初期化
									if (!this.nvLgc.InitializeNv(dataRange))
									{
										this.CommErrorProcess(this.nvLgc.LastError);
										fu.IsSynchro = false;
									}
									//ドライブ許可ロジックを実行
									else if (!this.driveManLgc.PermissionDrive())
									{
										this.CommErrorProcess(driveManLgc.LastError);
										fu.IsSynchro = false;
									}
									else if (!this.nvLgc.CheckRebootConfig(out dataBaseBool, out dataChecked))
									{
										this.CommErrorProcess(this.nvLgc.LastError);
										fu.IsSynchro = false;
									}
										// シリアル番号クリア
									else if (!this.seriLgc.ClearSerial())
									{
										this.CommErrorProcess(this.seriLgc.LastError);
										fu.IsSynchro = false;
									}
									else
									{
										// ログアウトとステータスバーの表示をRomに保存された定数通りに設定
										this.CommErrorProcess();
										fu.IsSynchro = false;
									}
								}
							}
						}
					}
				}
			}

			// 初期化に成功したら
			if (this.lastError == 0)
			{
				if (dataBaseBool)
				{
					// 初期状態で起動し直してください
					errMesManager.SetError(GetLastError(5449), GetLastError(5445), MessageBoxButtons.OK);
				}
				else if (dataChecked)
				{
					if (errMesManager.SetError(GetLastError(5449), GetLastError(5604), MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						//コンフィギュレーション
						IFunction fw = fu.GetFunction("ConfigurationFunction");
						if (fw != null) fw.DoFunction();
					}
				}
				else
				{
					// 初期化完了しました、SetErrorを使用しているのは、当機能が呼ばれる前にエラーが発生して、
					// エンターキーが押されていない可能性があるため
					errMesManager.SetError(GetLastError(5449), MessageBoxButtons.OK);
				}
			}
			else
			{
				// A cancellation is shown as its own message; any other code is shown together
				// with message 5635.
				if (lastError == GetLastError(5450))
				{
					errMesManager.SetError(this.lastError, MessageBoxButtons.OK);
				}
				else
				{
					errMesManager.SetError(GetLastError(5635), this.lastError, MessageBoxButtons.OK);
				}
			}

			// True is returned even after a failure, so callers can tell the outcome only from
			// lastError.
			return true;
		}

		protected virtual void CommErrorProcess(int lasterror)
		{
			// lastError is set before the shared cleanup so Logout receives the failing code.
			this.lastError = lasterror;
			CommErrorProcess();
		}

		protected virtual void CommErrorProcess()
		{
			this.loginoutLgc.Logout(this.lastError);
			this.portLgc.Close();
			statusBarMan.SetOffline();
		}

		public virtual void OnErrorResponse(int result)
		{
			lastError = result;
		}

		// ドライブ管理ロジックのAddLogicの対象
		protected virtual void SetDriveManageLgc(object o)
		{
			driveManLgc = (DriveManageLogic)o;
		}

		// シリアルロジックのAddLogicの対象
		protected virtual void SetSeriLgc(object o)
		{
			seriLgc = (SerialLogic)o;
		}

		// 初期化ロジックのAddLogicの対象
		protected virtual void SetNvConfLgc(object o)
		{
			nvLgc = (NvConfigLogic)o;
		}

		protected virtual void SetShutDownNvLgc(object o)
		{
			shDnNvLgc = (NvLogic)o;
		}

		private int GetLastError(int errorCode)
		{
			// Adds this class's fixed offset to a local code: 302 becomes 302 + 0x18000000 +
			// 0x1C30000 = 0x19C3012E.
			return (errorCode + 0x18000000 + 0x1C30000);
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion


		#region フィールド

		protected CommuCommonLogic				commuCommonLgc;
		protected DriveManageLogic					driveManLgc;
		protected SerialLogic					seriLgc;
		protected NvConfigLogic					nvLgc;
		protected NvLogic						shDnNvLgc;
		
		// 初期化範囲
		protected int							getRange;

		// 通信再開の確認を行うメンバー。
		protected Hashtable	chkMessageCodeTbl = new Hashtable();

		#endregion
		/// <summary>
		/// Maps the low 16 bits of a drive-prohibition error to a replacement local code;
		/// DoFunction consults it only when ProhibitionDrive fails.
		/// </summary>
		protected Hashtable swapMessageCodeTbl = new Hashtable();
	}
}
