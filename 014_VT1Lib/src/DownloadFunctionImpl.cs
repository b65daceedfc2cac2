/*
 * Runs a download from the connected system into the document, in the same steps as the variant
 * with a version check, but without one. DoFunction takes range and options from the range dialog,
 * confirms per range, opens the port and logs in. It then checks PID/SID against the permit table
 * and compares serials before the download super logic transfers the data. The result then drives
 * optional verification, serial and synchronization updates, logout and view refresh. Failures
 * after login share CommonFinishDownload, and CheckSetLogic must confirm the three injected logics
 * first.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DownloadFunctionImpl の概略の説明です。
	/// </summary>
	public class DownloadFunctionImpl : DataCommunicationFunctionImpl, IConfirmingMessageCode2
	{
		protected CommuCommonLogic commuCommonLgc;
		protected DownloadSuperLogicImpl downloadSuperLgc;
		protected SerialLogic seriLgc;
		protected VerifySuperLogic vrfSpLgc;
		/// <summary>
		/// A list of Hashtables with "pid" and "sid" entries, set once through
		/// SetDownloadPermitTbl. While it is null, no ID mismatch is permitted.
		/// </summary>
		protected ArrayList downloadPermitTbl;
		/// <summary>
		/// True only when the connected pair is permitted and the warning was not answered No; it
		/// is reset on each run.
		/// </summary>
		protected bool chkDlPermit;
		/// <summary>
		/// Maps "DownloadWarningMessage" plus a range number to the confirmation message code.
		/// </summary>
		protected Hashtable chkMessageCodeTbl = new Hashtable();

		/// <summary>
		/// Each LgcTbl key maps to a setter that casts the object into its field, so an object of
		/// the wrong type fails at the cast.
		/// </summary>
		public DownloadFunctionImpl(IDocument doc) : base(doc)
		{
			LgcTbl.Add("SerialLogic",new SetLogic(SetSeriLgc));
			LgcTbl.Add("VerifySuperLogic", new SetLogic(SetVerifySuperLgc));
			LgcTbl.Add("DownloadSuperLogic", new SetLogic(SetDnldSuperLgc));
			LgcTbl.Add("DownloadDataRangeSelectDialog", new SetLogic(SetDialog));
			commuCommonLgc = new CommuCommonLogic(protocolMan);
		}

		//==============================================================
		//Name			: AddConfirmingMessageCode
		//Function		: メッセージコード追加
		//Return		: 正常 - true, 異常 - false
		//==============================================================
		public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
		{
			// A duplicate key is refused with 302, and the first code stays.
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
			// An empty key or a null object is refused with 800.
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
			// The super, serial and verify logics are all required; the base check runs only when
			// they are set.
			if (downloadSuperLgc == null || seriLgc == null || vrfSpLgc == null)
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

			// Cleared before any step, so the super logic's state read at MeProcEnd starts from
			// this run's reset.
			downloadSuperLgc.ClearResult();

			//===== データ通信ポートで処理中かを調べる =====
			if (portLgc.IsOpen)
			{
				// A port that is already open stops the run before anything is opened.
				SetLastError(5800);
				goto MeProcEnd;
			}

			//===== メッセージコード取得とステータスバーの操作 =====
			string str = (string)resourceTable["StatusBarTxt"];
			if (!statusBarMan.SetOnline(str, GetLastError(5457)))
			{
				lastError = statusBarMan.LastError;
				goto MeProcEnd;
			}
			//===== ダウンロード範囲の選択画面を表示し、ダウンロードを中止するか選択させる =====
			DialogResult dr = dataRangeSelectDlg.ShowDialog();
			if (dr == DialogResult.Cancel)
			{
				// The port is still closed, so only the status bar is reset. 5441 marks a user
				// cancel for the closing block.
				SetLastError(5441);
				statusBarMan.SetOffline();
				goto MeProcEnd;
			}
			range = dataRangeSelectDlg.Range;

			//===== ダウンロード確認メッセージを表示し、ダウンロードを中止するか選択させる =====
			object cmc = chkMessageCodeTbl["DownloadWarningMessage" + range.ToString()];
			// For range 3 the key is "DownloadWarningMessage3". If there is no entry, no
			// confirmation is asked.
			if (cmc != null)
			{
				int messageCode = (int)cmc;
				// Any answer other than Yes cancels with 5441.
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
				// No logout here, because login has not run yet.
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
				// OnErrorResponse, passed in as the handler, stores error responses with this
				// class's offset. From here on, every failure ends the session through
				// CommonFinishDownload.
				CommonFinishDownload(loginoutLgc.LastError);
				goto MeProcEnd;
			}

			// The out flags give the PID and SID comparison used below. A false return ends the
			// run with the check logic's error.
			if (!chkSysLgc.CheckSystem(out bool isPidCorrect, out bool isSidCorrect))
			{
				CommonFinishDownload(chkSysLgc.LastError);
				goto MeProcEnd;
			}

			chkDlPermit = false;
			// The table is searched only when an ID differs; a full match needs no permission.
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

						// The casts require boxed uint values. Any matching entry sets the flag,
						// and the loop does not stop early.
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
				// Becomes 5551 when the document's own pair is in fu.ModeList; otherwise the 5550
				// warning is shown.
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
				// Only an explicit No withdraws the permission.
				if (errMesManager.SetError(GetLastError(dlErrorCode), MessageBoxButtons.YesNo) 
					== DialogResult.No)
				{
					chkDlPermit = false;
				}
			}

			// Unpermitted mismatches are reported with PID (5648) before SID (5649).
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

			//===== スーパーロジックのDownloadSuperLogicCoreメソッドをコールする =====
			if (!downloadSuperLgc.DownloadSuperLogicCore(range))
			{
				// Logout is given the lastError from before this call. The super logic's error
				// then replaces it for the closing message.
				CommonFinishDownload();
				lastError = downloadSuperLgc.LastError;
				goto MeProcEnd;
			}
			
			//===== ベリファイ処理を実行 =====
			if (dataRangeSelectDlg.IsVerify)
			{
				// Verify has already shown its message, so the closing block is skipped.
				if (!Verify(range))
				{
					CommonFinishDownload();
					return false;
				}
			}

			//===== 受信保存処理が正常終了したとき =====
			bool eResult = true;
			// A full download (range 0) updates the serial, then clears flags on success. A
			// differential download clears flags first. A ranged download clears inside its own
			// end process.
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
						// With an unsynchronized serial, range becomes 0, so GetViewManList gets
						// the same value as for a full download.
						if (!seriLgc.IsSynchroSerial)
						{
							range = 0;
						}
					}
				}
			}

			// On failure the end process has already finished the session.
			if (!eResult)
			{
				goto MeProcEnd;
			}

			// Undo and redo buffers are updated only when the document is synchronized.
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
				// Each entry is cast to IViewManager directly.
				IViewManager vm = (IViewManager)it.Current;

				vm.UpdateView();
			}

		MeProcEnd :
			//===== メッセージを表示 =====
			if (lastError == 0)
			{
				if (downloadSuperLgc.IsReboot)
				{
					errMesManager.SetError(GetLastError(5440), GetLastError(5445), MessageBoxButtons.OK);
				}
				else
				{
					errMesManager.SetError(GetLastError(5440), MessageBoxButtons.OK);
				}
			}
			else
			{
				// None and Cancel show a message and fall through to return true; any other Result
				// returns false.
				DialogResult dlgResult = downloadSuperLgc.Result;

				if (dlgResult == DialogResult.None)
				{
					// The offset leaves the low 16 bits as the raw code: 5441 is stored as
					// 0x18321541, and masking with 0xffff gives 5441.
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
					if ((lastError & 0xffff) == 5441)
					{
						errMesManager.SetError(lastError, MessageBoxButtons.OK);
					}
					else
					{
						// Failures after a cancelled transfer are shown under 5647 rather than
						// 5633.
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
			// Clears flags only for the groups this range maps to.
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
				// The session is closed here on failure.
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
			DataManager dm = (DataManager)fu.GetProperty("DataManager");
			// A missing DataManager is 804 and ends the session.
			if (dm == null) 
			{
				SetLastError(804);
				CommonFinishDownload(lastError);
				return false;
			}

			// Its result is ignored, and IsSynchroSerial is read afterwards.
			seriLgc.CheckSerial();

			// シリアル更新
			if (seriLgc.IsSynchroSerial == false) 
			{	// ドキュメントシリアルへの更新
				if (!seriLgc.UpdateSerial())
				{
					CommonFinishDownload(seriLgc.LastError);
					return false;
				}
				// Set before this range's clear, so IsSynchro is true only when IsDownloadModify
				// finds nothing left afterwards.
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
			// The serial stays as it is.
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
			vrfSpLgc.ClearResult();

			// Datas for this range are checked against the DataManager.
			Data[] datas = GetDatas(range);

			DataManager dm = (DataManager)fu.GetProperty("DataManager");
			if (!vrfSpLgc.Verify(dm, datas))
			{
				lastError = vrfSpLgc.LastError;

				// A cancel is shown under 5442 and other failures under 5634.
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

			// When differences are found, 5548 is set and a Yes opens VerifyResultFunction. False
			// is returned either way.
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
						// If VerifyResultFunction is missing, 394 replaces 5548.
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
			// Stored before logout, so Logout receives it.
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
			// The first non-null table wins; later calls change nothing.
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
			downloadSuperLgc = (DownloadSuperLogicImpl)o;
		}

		private int GetLastError(int errorCode)
		{
			// Adds 0x18320000, so 5441 (0x1541) becomes 0x18321541. Raw codes below 65536 survive
			// the 0xffff mask.
			return errorCode + 0x18000000 + 0x00320000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
