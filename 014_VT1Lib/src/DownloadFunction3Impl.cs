/*
 * Runs a download from the connected system into the document. DoFunction checks that the port is
 * free, takes the range and options from the range dialog, and may ask for a per-range
 * confirmation. It then opens the port, logs in, checks the connected PID/SID against a permit
 * table, and compares serial and version before handing the transfer to the download super logic.
 * Afterwards it may verify, sets serial and synchronization state for a full, differential or
 * ranged download, logs out and refreshes views. The logic slots must be filled through the setter
 * table, and confirmed by CheckSetLogic, before DoFunction runs.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DownloadFunction3Impl の概略の説明です。
	/// </summary>
	public class DownloadFunction3Impl : DataCommunicationFunctionImpl, IConfirmingMessageCode2
	{
		protected CommuCommonLogic commuCommonLgc;
		protected DownloadSuperLogic3Impl downloadSuperLgc;
		protected SerialLogic seriLgc;
		protected VerifySuperLogic vrfSpLgc;
		/// <summary>
		/// Entries are Hashtables holding boxed uint "pid" and "sid"; while this stays null, no ID
		/// mismatch can be permitted.
		/// </summary>
		protected ArrayList downloadPermitTbl;
		/// <summary>
		/// Recomputed in each DoFunction run: true only when the connected pair is in the permit
		/// table and the user did not answer No to the warning.
		/// </summary>
		protected bool chkDlPermit;
		protected VersionCheckLogicV2Impl versionCheckLogic;
		/// <summary>
		/// Maps "DownloadWarningMessage" plus a range number to a message code, filled through
		/// AddConfirmingMessageCode.
		/// </summary>
		protected Hashtable chkMessageCodeTbl = new Hashtable();

		/// <summary>
		/// Each LgcTbl key maps to a setter that casts the supplied object to its field's type, so
		/// an object of the wrong type fails at that cast.
		/// </summary>
		public DownloadFunction3Impl(IDocument doc) : base(doc)
		{
			LgcTbl.Add("SerialLogic",new SetLogic(SetSeriLgc));
			LgcTbl.Add("VerifySuperLogic", new SetLogic(SetVerifySuperLgc));
			LgcTbl.Add("DownloadSuperLogic", new SetLogic(SetDnldSuperLgc));
			LgcTbl.Add("DownloadDataRangeSelectDialog", new SetLogic(SetDialog));
			LgcTbl.Add("VersionCheckLogic", new SetLogic(SetVersionCheckLgc));
			// The base constructor has already run when this line executes, so protocolMan is
			// available.
			commuCommonLgc = new CommuCommonLogic(protocolMan);
		}

		//==============================================================
		//Name			: AddConfirmingMessageCode
		//Function		: メッセージコード追加
		//Return		: 正常 - true, 異常 - false
		//==============================================================
		public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
		{
			// Keys are unique: a second code for the same key is refused with 302 and the first
			// one stays.
			if (chkMessageCodeTbl.ContainsKey(messageKey))
			{
				SetLastError(302);
				return false;
			}
			chkMessageCodeTbl.Add(messageKey, messageCode);
			return true;
		}

		//==============================================================
		//Name			: AddLogic
		//Function		: Logic追加
		//Contents		: フレーム側outに使用する
		//Return		: true:正常、false:異常
		//==============================================================
		public override bool AddLogic(string key, object o)
		{
			// An empty key or a null object is rejected with 800 before the base class sees it.
			if (key.Equals("") || o == null)
			{
				SetLastError(800);
				return false;
			}
			return base.AddLogic (key, o);
		}

		//==============================================================
		//Name			: CheckSetLogic												
		//Function		: Logic設定のチェックを行う									
		//Return		: entry.....true:正常終了,false:異常終了					
		//Augment		: none														
		//Remarks		: DoFunctionを呼び出す前にSet系関数を使ってlogicを設定する	
		//==============================================================
		public override bool CheckSetLogic()
		{
			// All four slots, including the version check, must be filled; otherwise 800 is set
			// and the base check is not reached.
			if (downloadSuperLgc == null ||
				seriLgc == null ||
				vrfSpLgc == null ||
				versionCheckLogic == null)
			{
				SetLastError(800);
				return false;
			}
			return base.CheckSetLogic ();
		}

		//==============================================================
		//Name			: DoFunction
		//Function		: ダウンロード機能実体化関数									
		//Return		: entry.....true:機能実行成功,false:機能実行失敗
		//Augment		: None
		//Remarks		: None
		//==============================================================
		public override bool DoFunction()
		{
			int range = 0;
			lastError = 0;

			// Cleared before any step, so the super logic's Result and flags read at MeProcEnd
			// start from this run's reset.
			downloadSuperLgc.ClearResult();

			//===== データ通信ポートで処理中かを調べる =====
			if (portLgc.IsOpen)
			{
				// An already open port stops the run before anything is opened, so no cleanup is
				// needed.
				SetLastError(5800);
				goto MeProcEnd;
			}

			//===== メッセージコード取得とステータスバーの操作 =====
			string str = (string)resourceTable["StatusBarTxt"];
			// The status bar receives the offset code from GetLastError, not the raw 5457.
			if (!statusBarMan.SetOnline(str, GetLastError(5457)))
			{
				lastError = statusBarMan.LastError;
				goto MeProcEnd;
			}
			//===== ダウンロード範囲の選択画面を表示し、ダウンロードを中止するか選択させる =====
			DialogResult dr = dataRangeSelectDlg.ShowDialog();
			// The port is not open yet, so a cancel only resets the status bar. At MeProcEnd, 5441
			// is treated as a user cancel.
			if (dr == DialogResult.Cancel)
			{
				SetLastError(5441);
				statusBarMan.SetOffline();
				goto MeProcEnd;
			}
			range = dataRangeSelectDlg.Range;

			//===== ダウンロード確認メッセージを表示し、ダウンロードを中止するか選択させる =====
			object cmc = chkMessageCodeTbl["DownloadWarningMessage" + range.ToString()];
			// For range 2 the key is "DownloadWarningMessage2". If there is no entry, the
			// Hashtable indexer yields null and no confirmation is asked.
			if (cmc != null)
			{
				int messageCode = (int)cmc;
				// Any answer other than Yes counts as the same cancel, 5441.
				if (errMesManager.SetError(messageCode, MessageBoxButtons.YesNo) != DialogResult.Yes)
				{
					SetLastError(5441);
					statusBarMan.SetOffline();
					goto MeProcEnd;
				}
			}

			//===== データ通信ポートを開く =====
			if (!portLgc.Open())
			{
				// Close runs even after a failed Open. There is no logout because login has not
				// happened yet.
				lastError = portLgc.LastError;
				portLgc.Close();
				statusBarMan.SetOffline();
				goto MeProcEnd;
			}

			//===== 通信共通処理後のエラー取得メソッドをデリゲートで受ける =====
			CommandRequestResponseHandler handler = new CommandRequestResponseHandler(OnErrorResponse);

			//===== LoginOutLogicのログイン処理を実行 =====
			if (!loginoutLgc.Login(handler))
			{
				// From login onward, every failure goes through CommonFinishDownload so that
				// logout, port close and status reset happen together. The handler passed to Login
				// sends error responses to OnErrorResponse.
				CommonFinishDownload(loginoutLgc.LastError);
				goto MeProcEnd;
			}

			// The two out flags carry the PID and SID comparison used by the permit logic below. A
			// false return ends the run with the check logic's own error.
			if (!chkSysLgc.CheckSystem(out bool isPidCorrect, out bool isSidCorrect))
			{
				CommonFinishDownload(chkSysLgc.LastError);
				goto MeProcEnd;
			}

			chkDlPermit = false;
			// The permit table is consulted only when at least one ID differs. If both match,
			// chkDlPermit stays false, but the mismatch checks below pass anyway.
			if (!(isSidCorrect && isPidCorrect))
			{
				SystemItem connectedSystemItem = chkSysLgc.GetSystem();

				uint osid = connectedSystemItem.Sid;
				uint opid = connectedSystemItem.Pid;
				if (downloadPermitTbl != null)
				{
					IEnumerator ie = downloadPermitTbl.GetEnumerator();
					while (ie.MoveNext())
					{
						Hashtable permitItem = (Hashtable)ie.Current;

						// The unboxing casts need boxed uint values, which is how the parser
						// builds this table. Any matching entry permits, and the loop does not
						// stop early.
						if ((uint)permitItem["pid"] == opid &&
							(uint)permitItem["sid"] == osid)
						{
							chkDlPermit = true;
						}
					}
				}
			}

			if (chkDlPermit)
			{
				// 5550 is the default warning. It becomes 5551 when the document's own PID/SID
				// pair is found in fu.ModeList.
				int dlErrorCode = 5550;
				if (fu.ModeList != null)
				{
					IEnumerator ie = fu.ModeList.GetEnumerator();
					while (ie.MoveNext())
					{
						Hashtable permitItem = (Hashtable)ie.Current;

						if ((uint)permitItem["pid"] == fu.GetSystem().Pid &&
							(uint)permitItem["sid"] == fu.GetSystem().Sid)
						{
							dlErrorCode = 5551;
						}
					}
				}
				// Only an explicit No withdraws the permission; any other answer keeps it.
				if (errMesManager.SetError(GetLastError(dlErrorCode), MessageBoxButtons.YesNo) 
					== DialogResult.No)
				{
					chkDlPermit = false;
				}
			}

			// Without permission, a PID mismatch is reported before a SID mismatch. With
			// permission, both mismatches are let through.
			if (!chkDlPermit)
			{
				if (!isPidCorrect)
				{
					SetLastError(5648);
					CommonFinishDownload();
					goto MeProcEnd;
				}

				if (!isSidCorrect)
				{
					SetLastError(5649);
					CommonFinishDownload();
					goto MeProcEnd;
				}
			}

			//===== シリアルロジックのシリアル比較処理をコールする =====
			if (!seriLgc.CheckSerial())
			{
				CommonFinishDownload(seriLgc.LastError);
				goto MeProcEnd;
			}
			
			bool isDiff;
			isDiff = dataRangeSelectDlg.IsDiffDownload;

			//==例外
			if(!seriLgc.IsSynchroSerial	&&	isDiff != false)
			{
				SetLastError(5444);
				CommonFinishDownload();
				goto MeProcEnd;
			}

			//===== バージョンチェックのConfirmTheVersionメソッドをコールする =====
			if (!versionCheckLogic.ConfirmTheVersion())
			{
				CommonFinishDownload(versionCheckLogic.LastError);
				goto MeProcEnd;
			}

			//===== スーパーロジックのDownloadSuperLogicCoreメソッドをコールする =====
			if (!downloadSuperLgc.DownloadSuperLogicCore(range))
			{
				// Logout receives the lastError held before this call. The super logic's error is
				// copied afterwards, so that is the one shown at MeProcEnd.
				CommonFinishDownload();
				lastError = downloadSuperLgc.LastError;
				goto MeProcEnd;
			}
			
			//===== ベリファイ処理を実行 =====
			if (dataRangeSelectDlg.IsVerify)
			{
				// Verify shows its own messages, so on failure DoFunction returns false straight
				// away and skips MeProcEnd.
				if (!Verify(range))
				{
					CommonFinishDownload();
					return false;
				}
			}

			//===== 受信保存処理が正常終了したとき =====
			bool eResult = true;
			// Range 0 is the full download: the serial is updated first, and modify flags are
			// cleared only if that worked. The differential branch clears flags before its end
			// process. The ranged branch clears inside RangeDownloadEndProcess.
			if (range == 0)
			{
				eResult = AllDownloadEndProcess();
				if (eResult) ClearDownloadModify(range);
			}
			else
			{
				if (isDiff)
				{
					ClearDownloadModify(range);

					eResult = DiffDownloadEndProcess();
				}
				else
				{
					eResult = RangeDownloadEndProcess(range);
					if (eResult)
					{
						// With an unsynchronized serial, range becomes 0, so the refresh below
						// asks GetViewManList with the same value as a full download.
						if (!seriLgc.IsSynchroSerial)
						{
							range = 0;
						}
					}
				}
			}

			// The failing end processes have already called CommonFinishDownload, so only the
			// message remains.
			if (!eResult)
			{
				goto MeProcEnd;
			}

			// The undo and redo buffers are told of the download only when the document ended up
			// synchronized.
			if (fu.IsSynchro)
			{
				DataManager dm = (DataManager)fu.GetProperty("DataManager");

				// UNDO,REDO機能対応
				dm.SetUndoBufferDownloadModify();
				dm.SetRedoBufferDownloadModify();
			}

			CommonFinishDownload();

			IEnumerator it = GetViewManList(range).GetEnumerator();
			while (it.MoveNext())
			{
				// Entries that are not IViewManager are skipped rather than cast.
				if (!(it.Current is IViewManager)) continue;

				IViewManager vm = (IViewManager)it.Current;

				vm.UpdateView();
			}

		// Every path except a verify failure ends here. A lastError of 0 means success.
		MeProcEnd :
			//===== メッセージを表示 =====
			if (lastError == 0)
			{
				// The reboot notice takes precedence. Otherwise, when IsConfig is set,
				// ConfigurationFunction runs only after a Yes and only if it is registered.
				if (downloadSuperLgc.IsReboot)
				{
					errMesManager.SetError(GetLastError(5440), GetLastError(5445), MessageBoxButtons.OK);
				}
				else if (downloadSuperLgc.IsConfig)
				{
					if (errMesManager.SetError(GetLastError(5440), GetLastError(5604), MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						IFunction config = fu.GetFunction("ConfigurationFunction");
						if (config != null) config.DoFunction();
					}
				}
				else
				{
					errMesManager.SetError(GetLastError(5440), MessageBoxButtons.OK);
				}
			}
			else
			{
				// None and Cancel show a message and still return true; any other Result returns
				// false.
				DialogResult dlgResult = downloadSuperLgc.Result;

				if (dlgResult == DialogResult.None)
				{
					// The offsets leave the low 16 bits alone: 5441 is stored as 0x19BF1541, and
					// masking with 0xffff gives 5441 again. A user cancel is shown by itself;
					// other errors appear under 5633.
					if ((lastError & 0xffff) == 5441)
					{
						errMesManager.SetError(lastError, MessageBoxButtons.OK);
					}
					else
					{
						errMesManager.SetError(GetLastError(5633), lastError, MessageBoxButtons.OK);
					}
				}
				else if (dlgResult == DialogResult.Cancel)
				{
					// After a cancelled transfer, errors other than a user cancel are shown under
					// 5647 instead of 5633.
					if ((lastError & 0xffff) == 5441)
					{
						errMesManager.SetError(lastError, MessageBoxButtons.OK);
					}
					else
					{
						errMesManager.SetError(GetLastError(5647), lastError, MessageBoxButtons.OK);
					}
				}
				else
				{
					errMesManager.SetError(GetLastError(5633), lastError, MessageBoxButtons.OK);

					return false;
				}
			}

			return true;
		}

		//==============================================================
		//Name			: ClearDownloadModify				
		//Function		: ダウンロード済の差分情報をクリアする						
		//Remarks		: None										
		//==============================================================
		protected virtual void ClearDownloadModify(int range)
		{
			DataManager dm = (DataManager)fu.GetProperty("DataManager");
			// Only the groups GetGidList returns for this range have their flags cleared.
			ArrayList glist = GetGidList(range);
			dm.ClearDownloadModify(glist);
		}

		//==============================================================
		//Name			: AllDownloadEndProcess
		//Function		: 全機能の受信保存終了処理										
		//Notes			: シリアルの更新を行う
		//				: Manager.IsSynchro=SyncClass.SYNCHRONIZEに設定する											
		//==============================================================
		protected virtual bool AllDownloadEndProcess()
		{
			// シリアル更新
			if (!seriLgc.UpdateSerial())
			{
				// Failure closes the session here, so DoFunction only has to show the message.
				CommonFinishDownload(seriLgc.LastError);
				return false;
			}

			fu.IsSynchro = true;

			return true;
		}

		//==============================================================
		//Name			: RangeDownloadEndProcess
		//Function		: 範囲指定の受信保存終了処理										
		//Notes			: シリアルの更新を行う										
		//==============================================================
		protected virtual bool RangeDownloadEndProcess(int range)
		{
			// A missing DataManager ends the session with 804.
			DataManager dm = (DataManager)fu.GetProperty("DataManager");
			if (dm == null) 
			{
				SetLastError(804);
				CommonFinishDownload(lastError);
				return false;
			}

			// CheckSerial runs again, with its result unused, before IsSynchroSerial is read
			// below.
			seriLgc.CheckSerial();

			// シリアル更新
			if (seriLgc.IsSynchroSerial == false) 
			{	// ドキュメントシリアルへの更新
				if (!seriLgc.UpdateSerial())
				{
					CommonFinishDownload(seriLgc.LastError);
					return false;
				}
				// This runs before the range's flags are cleared. IsSynchro then becomes true only
				// if IsDownloadModify finds nothing left after that clear.
				dm.SetDownloadModify();
			}
			ClearDownloadModify(range);			// 機能のみ差分クリア

			bool isDownloadModify = dm.IsDownloadModify();

			fu.IsSynchro = (!isDownloadModify) ? true : false; 

			return true;
		}

		//==============================================================
		//Name			: DiffDownloadEndProcess
		//Function		: 変分の受信保存終了処理										
		//Notes			: シリアルの更新は行わない										
		//==============================================================
		protected virtual bool DiffDownloadEndProcess()
		{
			// The serial is left unchanged, and the document is marked synchronized.
			fu.IsSynchro = true;
			return true;
		}

		//==============================================================
		//Name			: Verify
		//Function		: ベリファイ処理を実行する
		//Notes			: None
		//==============================================================
		protected virtual bool Verify(int range)
		{
			// Cleared first, so the result table read below comes from this call.
			vrfSpLgc.ClearResult();

			Data[] datas = GetDatas(range);

			DataManager dm = (DataManager)fu.GetProperty("DataManager");
			if (!vrfSpLgc.Verify(dm, datas))
			{
				lastError = vrfSpLgc.LastError;

				// A cancelled verify is shown under 5442, and any other failure under 5634, each
				// with the verify logic's error.
				if (vrfSpLgc.Result == DialogResult.Cancel)
				{
					errMesManager.SetError(GetLastError(5442), lastError, MessageBoxButtons.OK);
				}
				else
				{
					errMesManager.SetError(GetLastError(5634), lastError, MessageBoxButtons.OK);
				}

				return false;
			}

			ArrayList resulttbl = vrfSpLgc.GetVerifyResult();

			// When differences are found, 5548 is set and a Yes opens VerifyResultFunction. Either
			// way false is returned, so no success message follows.
			if (resulttbl != null && resulttbl.Count != 0)
			{
				SetLastError(5548);
				if (errMesManager.SetError(GetLastError(5633), lastError, MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					VerifyResultFunctionImpl vrfFun = (VerifyResultFunctionImpl)fu.GetFunction("VerifyResultFunction");
					if (vrfFun != null)
					{
						vrfFun.DoFunction(resulttbl);
					}
					else
					{
						// If VerifyResultFunction is not registered, 394 replaces 5548.
						SetLastError(394);
						return false;
					}
				}

				return false;
			}

			return true;
		}

		//==============================================================
		//Name			: OnErrorResponse
		//Description	: 照合局側からのエラー応答を処理する。
		//Remarks		: CommandRequestResponseHandler のデリゲートメソッド
		//Return		: None
		//==============================================================
		public virtual void OnErrorResponse(int result) 
		{
			// Codes from the communication side get the same offset as this class's own codes.
			SetLastError(result);
		}

		//==============================================================
		//Name			: CommonFinishDownload
		//Function		: ダウンロード共通終了処理										
		//Return		: None			
		//Augment		: lasterror ログアウトロジックに渡すエラー				
		//Remarks		: None														
		//==============================================================
		protected virtual void CommonFinishDownload(int lasterror)
		{
			// lastError is set first so that Logout receives it.
			lastError = lasterror;
			CommonFinishDownload ();
		}

		protected virtual void CommonFinishDownload()
		{
			loginoutLgc.Logout(lastError);
			portLgc.Close();
			statusBarMan.SetOffline();
		}

		//==============================================================
		//Name			: SetDownloadPermitTbl										
		//Function		: ダウンロードが許可されている照合局の対応表を設定		
		//Return		: None														
		//Augment		: DownloadPermitパーサでこの関数を呼んで使用する			
		//Remarks		: 最初に読み込んだものが有効になる(fu.ModeListと同じ)		
		//==============================================================
		public virtual void SetDownloadPermitTbl(ArrayList permitTbl)
		{
			// Only the first non-null table is kept; later calls are ignored.
			if (downloadPermitTbl == null)
			{
				downloadPermitTbl = permitTbl;
			}
		}

		protected virtual void SetSeriLgc(object o)
		{
			seriLgc = (SerialLogic)o;
		}

		protected virtual void SetVerifySuperLgc(object o)
		{
			vrfSpLgc = (VerifySuperLogic)o;
		}

		protected virtual void SetDnldSuperLgc(object o)
		{
			downloadSuperLgc = (DownloadSuperLogic3Impl)o;
		}

		protected virtual void SetVersionCheckLgc(object o)
		{
			versionCheckLogic = (VersionCheckLogicV2Impl)o;
		}

		private int GetLastError(int errorCode)
		{
			// For example, 5441 (0x1541) plus 0x19BF0000 gives 0x19BF1541. Raw codes must stay
			// below 65536 for the masks in DoFunction to recover them.
			return errorCode + 0x18000000 + 0x01BF0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
