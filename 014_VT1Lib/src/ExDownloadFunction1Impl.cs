/*
 * Runs a download to the connected device as a document function. DoFunction asks for
 * confirmation, checks the target system and the serial, hands the transfer to the download super
 * logic, optionally verifies, and then updates the serial, the modified-state bits and the views.
 * The serial, verify and download super logics arrive through setters registered in LgcTbl, and
 * DoFunction uses them without null checks. A permit table, set once by the parser, lets a system
 * that fails the system check still be downloaded to if the user agrees. Errors are kept in
 * lastError with this class's offset added and are reported at the single ERROREND label.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
/// <summary>
/// ExDownloadFunction1Impl の概要の説明です。
/// </summary>
public class ExDownloadFunction1Impl : DataCommunicationFunctionImpl, IConfirmingMessageCode2
{
	protected CommuCommonLogic commuCommonLgc;
	/// <summary>
	/// Performs the actual transfer; its LastError, Result and IsReboot decide the final message in
	/// DoFunction.
	/// </summary>
	protected ExDownloadSuperLogic1Impl downloadSuperLgc;
	protected SerialLogic seriLgc;
	protected VerifySuperLogic vrfSpLgc;

	/// <summary>
	/// List of Hashtables holding boxed uint "pid" and "sid" values; entries of any other type make
	/// the unboxing casts in DoFunction throw InvalidCastException. It stays null until
	/// SetDownloadPermitTbl is first called.
	/// </summary>
	protected ArrayList downloadPermitTbl;

	/// <summary>
	/// Reset at every run of DoFunction; it ends up true only when the current Pid/Sid pair is in
	/// the permit table and the user did not answer No.
	/// </summary>
	protected bool chkDlPermit = false;

	/// <summary>
	/// Maps a message key to a message code; DoFunction looks up "DownloadWarningMessage5" here.
	/// </summary>
	protected Hashtable chkMessageCodeTbl = new Hashtable();

	/// <summary>
	/// ExDownloadFunction1Implのコンストラクタです。
	/// </summary>
	public ExDownloadFunction1Impl(IDocument doc) : base(doc)
	{
		// Each key maps to a setter that casts and stores the logic object; a setter given an
		// object of another type throws InvalidCastException.
		LgcTbl.Add( "SerialLogic", new SetLogic( SetSeriLgc ) );
		LgcTbl.Add( "VerifySuperLogic", new SetLogic( SetVerifySuperLgc ) );
		LgcTbl.Add( "DownloadSuperLogic", new SetLogic( SetDnldSuperLgc ) );
		LgcTbl.Add( "DownloadDataRangeSelectDialog", new SetLogic( SetDialog ) );

		commuCommonLgc = new CommuCommonLogic(protocolMan);
	}
	
	/// <summary>
	/// 拡張メッセージコードを追加します。
	/// </summary>
	/// <param name="messegeKey">コードにつけられたキー</param>
	/// <param name="messegeCode">メッセージコード</param>
	/// <returns></returns>
	public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
	{
		// A duplicate key is refused with 302 rather than overwritten, so the first code
		// registered for a key is kept.
		if(chkMessageCodeTbl.ContainsKey(messageKey))
		{
			SetLastError(302);
			return false;
		}
		chkMessageCodeTbl.Add(messageKey, messageCode);
		return true;
	}

	/// <summary>
	/// 論理を追加します。
	/// </summary>
	/// <param name="key">Xml表記名</param>
	/// <param name="o">セットされる論理</param>
	/// <returns>正常ならtrue,異常ならfalse</returns>
	public override bool AddLogic(string key, object o)
	{
		// An empty key or a null logic fails with 800 before the base class sees it; a null key
		// would throw at key.Equals.
		if (key.Equals("") || o == null) {
			SetLastError(800);
			return false;
		}

		return base.AddLogic(key, o);
	}

	/// <summary>
	/// 全ての論理がセットされているかを確認します。
	/// このメソッドを呼ぶ前にdoc.AddRoot()が呼んであは、
	/// それ用の必要な論理もセットされているかを確認します。
	/// </summary>
	/// <returns>正常ならtrue,異常ならfalse</returns>
	public override bool CheckSetLogic()
	{
		// All three logics are required because DoFunction dereferences them directly; the base
		// check runs only when all three are present.
		if (downloadSuperLgc == null 
			|| seriLgc == null || vrfSpLgc == null) {
			SetLastError(800);
			return false;
		}
		return base.CheckSetLogic();
	}

	/// <summary>
	/// 機能を実行します。これはEngine側から実行されます。
	/// </summary>
	/// <returns>正常ならtrue,異常ならfalse</returns>
	public override bool DoFunction()
	{
		int range = 0;
		// lastError also serves as the success flag at ERROREND, so it must start at zero.
		lastError = 0;

		downloadSuperLgc.ClearResult();

		// 警告メッセージ
		range = 5;
		// range is fixed at 5, so the key looked up is "DownloadWarningMessage5". With no such
		// entry the warning is skipped, and any answer other than Yes stores 5441 and jumps to the
		// report.
		object code = chkMessageCodeTbl["DownloadWarningMessage" + range.ToString()];
		if(code != null)
		{
			int mesCode = (int)code;
			if(errMesManager.SetError(mesCode, MessageBoxButtons.YesNo) != DialogResult.Yes)
			{
				SetLastError(5441);
				goto ERROREND;
			}
		}

		
		// A,Bであるかをチェックする
		bool chkRslt = false;
		bool chkOky = false;
		// CheckSystem fills chkOky (A) and chkRslt (B); a false return means the check itself
		// failed, and the checker's own LastError is reported.
		if(!chkSysLgc.CheckSystem(out chkOky, out chkRslt))
		{
			this.CommonFinishDownload(chkSysLgc.LastError);
			goto ERROREND;
		}

		chkDlPermit = false;
		// A failed A or B check is only forgiven when the system's current Pid and Sid pair
		// appears in the permit table.
		if(!chkOky || !chkRslt)
		{
			SystemItem si = chkSysLgc.GetSystem();
			uint sid = si.Sid;
			uint pid = si.Pid;

			if(downloadPermitTbl != null)
			{
				foreach(Hashtable ht in downloadPermitTbl)
				{
					// Scanning continues after a match, which does not change the outcome because
					// the flag is only ever set to true.
					if((uint)ht["pid"] == pid && (uint)ht["sid"] == sid)
					{
						chkDlPermit = true;
					}
				}
			}
		}
	
		// D
		if(chkDlPermit == true)
		{
			// The question is 5550 by default and 5551 when the current system also appears in
			// fu.ModeList; answering No withdraws the permission.
			int errCode = 5550;
			if(fu.ModeList != null)
			{
				foreach(Hashtable ht in fu.ModeList)
				{
					if((uint)ht["pid"] == fu.GetSystem().Pid && (uint)ht["sid"] == fu.GetSystem().Sid)
					{
						errCode = 5551;
					}
				}
			}
			if(errMesManager.SetError(GetLastError(errCode), MessageBoxButtons.YesNo) == DialogResult.No )
			{
				chkDlPermit = false;
			}
		}

		// Without permission, A is tested before B, so a system failing both checks reports 5648.
		if(chkDlPermit == false)
		{
			// A
			if(chkOky == false)
			{
				SetLastError(5648);
				CommonFinishDownload();
				goto ERROREND;
			}

			// B
			if(chkRslt == false)
			{
				SetLastError(5649);
				CommonFinishDownload();
				goto ERROREND;
			}
		}

		// シリアルをチェックする
		if(!seriLgc.CheckSerial())
		{
			CommonFinishDownload(seriLgc.LastError);
			goto ERROREND;
		}

		bool do_diff_download = dataRangeSelectDlg.IsDiffDownload;
		// A differential download needs the serial to be in sync; otherwise 5444 aborts before
		// anything is sent.
		if( !seriLgc.IsSynchroSerial && do_diff_download)
		{
			SetLastError(5444);
			CommonFinishDownload();
			goto ERROREND;
		}
		
		// 実行
		if(!downloadSuperLgc.DownloadSuperLogicCore(range))
		{
			// The super logic's code is copied unchanged, without this class's offset.
			lastError = downloadSuperLgc.LastError;
			goto ERROREND;
		}

		// ベリファイの実行
		if( dataRangeSelectDlg.IsVerify && !Verify(range) )
		{
			// Verify has already shown its own message, so this path returns false at once instead
			// of reporting at ERROREND.
			CommonFinishDownload();
			return false;
		}


		bool rslt = true;

		// 成功したのでレンジに関係なくシステム全データのシリアル更新。
		// 全データダウンロード終了処理
		if(range == 0)
		{
			rslt = AllDownloadEndProcess();
			if(rslt)
			{
				// 変更状態ビット操作
				this.ClearDownloadModify(range);
			}
		}
		else
		{
			if( do_diff_download )
			{
				// Modified bits for the range's data groups are cleared first;
				// DiffDownloadEndProcess then marks the function as synchronized.
				this.ClearDownloadModify(range);
				rslt = DiffDownloadEndProcess();
			}
			else
			{
				// まだ、途中ですがシリアルの設計上失敗したらエラーを返します
				rslt = RangeDownloadEndProcess(range);
				if(rslt)
				{
					// If the serial is still out of sync after the end process, range becomes 0,
					// so the view managers for range 0 are refreshed below instead of those for
					// range 5.
					if(!seriLgc.IsSynchroSerial)
					{
						range = 0;
					}
				}
			}
		}

		// 一連の処理の終了
		if(rslt)
		{
			// Once the function counts as synchronized, the undo and redo buffers are also marked
			// as downloaded.
			if(fu.IsSynchro)
			{
				// Redoバッファ、Undoバッファをダウンロードした状態にする
				DataManager dm = (DataManager)fu.GetProperty("DataManager");
				dm.SetUndoBufferDownloadModify();
				dm.SetRedoBufferDownloadModify();
			}

			this.CommonFinishDownload();

			// Entries that do not implement IViewManager are skipped.
			foreach ( object o in GetViewManList(range) )
			{
				if(o is IViewManager)
				{
					((IViewManager)o).UpdateView();
				}
			}
		}

		ERROREND:;

		// Zero means every step succeeded; message 5440 is shown, together with 5445 when the
		// super logic requests a reboot.
		if(lastError == 0)
		{
			if(downloadSuperLgc.IsReboot)
			{
				// 再起動要求付きの完了メッセージを表示
				errMesManager.SetError(GetLastError(5440), GetLastError(5445), MessageBoxButtons.OK);
			}
			else
			{
				errMesManager.SetError(GetLastError(5440), MessageBoxButtons.OK);
			}
		}
		else
		{
			// Example: declining the warning stores 5441 + 0x1A280000 = 0x1A281541, whose low 16
			// bits are 0x1541 = 5441, so only that message is shown. Other codes are shown under
			// 5633 (None) or 5647 (Cancel).
			switch((int)downloadSuperLgc.Result)
			{
				case (int)DialogResult.None:
					if((lastError & 0x0000ffff) == 5441) 
					{
						errMesManager.SetError(lastError, MessageBoxButtons.OK);
					}
					else
					{
						errMesManager.SetError(GetLastError(5633), lastError, MessageBoxButtons.OK);
					}
					break;

				case (int)DialogResult.Cancel:
					if((lastError & 0x0000ffff) == 5441) 
					{
						errMesManager.SetError(lastError, MessageBoxButtons.OK);
					}
					else
					{
						errMesManager.SetError(GetLastError(5647), lastError, MessageBoxButtons.OK);
					}
					break;

				// Any other result is reported under 5633, and this is the only failure handled
				// after ERROREND that returns false.
				default:
					errMesManager.SetError(GetLastError(5633), lastError, MessageBoxButtons.OK);

					// ポートクローズしているので返しておく
					return false;
			}
		}

		return true;	// errMessの処理で戻る場合もあるから
		
	}

	/// <summary>
	/// ダウンロード後の変更状態ビットの操作を行います。
	/// 派生クラスでオーバーライドします。
	/// </summary>
	protected virtual void ClearDownloadModify(int range)
	{
		// Group ids for the range come from GetGidList, and the DataManager clears their
		// modified-state bits.
		DataManager dm = (DataManager)fu.GetProperty("DataManager");

		ArrayList gidList = GetGidList(range);
		dm.ClearDownloadModify(gidList);
	}


	/// <summary>
	/// 全データダウンロードを行うときのシリアルの更新を行います。
	/// </summary>
	/// <returns></returns>
	protected virtual bool AllDownloadEndProcess()
	{
		// A failed serial update is passed to CommonFinishDownload with the serial logic's code
		// and leaves IsSynchro unchanged.
		if(!seriLgc.UpdateSerial())
		{
			this.CommonFinishDownload(seriLgc.LastError);
			return false;
		}

		fu.IsSynchro = true;
		return true;
	}

	/// <summary>
	/// 途中までのデータダウンロードを行ったときの、シリアル更新などの操作を行います。
	/// </summary>
	/// <returns>正常ならtrue、異常ならfalse</returns>
	protected virtual bool RangeDownloadEndProcess(int range)
	{
		DataManager dataMan = (DataManager)fu.GetProperty("DataManager");

		// Without a DataManager nothing can be updated, so 804 is returned.
		if(dataMan == null)
		{
			SetLastError(804);
			this.CommonFinishDownload(lastError);
			return false;
		}

		// 状態を更新する前にシリアルのチェックを行っておく。
		seriLgc.CheckSerial();

		// The return value of CheckSerial above is not used; only IsSynchroSerial is read. When
		// the serial is out of sync, it is rewritten and SetDownloadModify marks the data as
		// modified, so only the range cleared next counts as downloaded.
		if(!seriLgc.IsSynchroSerial)
		{
			if(!seriLgc.UpdateSerial())
			{
				this.CommonFinishDownload(seriLgc.LastError);
				return false;
			}

			// 全シリアル更新時の他データの変更状態ビットの調整は派生クラスのほうで実装します
			dataMan.SetDownloadModify();
		}

		ClearDownloadModify(range);

		bool rslt = dataMan.IsDownloadModify();
		// IsSynchro becomes the negation: if any data is still modified after this range is
		// cleared, the function is not synchronized.
		fu.IsSynchro =! rslt;


		return true;
	}


	/// <summary>
	/// 差分ダウンロードを行ったときの、シリアル更新などの操作を行います。
	/// </summary>
	/// <returns>正常ならtrue、異常ならfalse</returns>
	protected virtual bool DiffDownloadEndProcess()
	{
		// No serial update is needed here, because DoFunction only allows a differential download
		// when the serial is already in sync.
		fu.IsSynchro = true;
		return true;
	}


	/// <summary>
	/// ベリファイを行いその結果を表示します。
	/// ダウンロードされたデータ全てが、送信されたデータと
	/// 同等であるかを検証します。
	/// </summary>
	/// <param name="range">レンジ</param>
	/// <returns>正常ならtrue,異常ならfalse</returns>
	protected virtual bool Verify( int range )
	{
		// Results are cleared first so that mismatches from an earlier run are not reported.
		vrfSpLgc.ClearResult();

		Data[] data = GetDatas(range);

		DataManager dMan  = (DataManager) fu.GetProperty("DataManager");

		// A failed verify run is reported here as 5442 when it was cancelled, and as 5634
		// otherwise, with the verify logic's code shown underneath.
		if(!vrfSpLgc.Verify(dMan, data))
		{
			lastError = vrfSpLgc.LastError;

			if(vrfSpLgc.Result == DialogResult.Cancel)
			{
				errMesManager.SetError(GetLastError(5442), lastError, MessageBoxButtons.OK);
			}
			else
			{
				errMesManager.SetError(GetLastError(5634), lastError, MessageBoxButtons.OK);
			}
			return false;
		}

		ArrayList varifyResult = vrfSpLgc.GetVerifyResult();
		// A non-empty result list stores 5548 and offers to show it through VerifyResultFunction;
		// 394 is stored if that function is not registered. Every branch in this block returns
		// false.
		if(varifyResult != null && varifyResult.Count != 0)
		{
			SetLastError(5548);

			if(errMesManager.SetError(GetLastError(5633), lastError, MessageBoxButtons.YesNo)
				== DialogResult.Yes)
			{
				VerifyResultFunctionImpl vrfr
					= (VerifyResultFunctionImpl)fu.GetFunction("VerifyResultFunction");

				if(vrfr != null)
				{
					vrfr.DoFunction(varifyResult);
				}
				else
				{
					SetLastError(394);
					return false;
				}
			}
			return false;
		}
		
		
		return true;
	}


	/// <summary>
	/// /デバイスからの応答が有ったときに実行されます.
	/// 派生クラスで使用します。１７パケットのステータスなどから
	/// 応答ダウンロードの際にはこのメソッドを呼んでください。
	/// </summary>
	public virtual void OnErrorResponse(int result)
	{
		// The device's result gets this class's offset like any other code.
		SetLastError(result);
	}


	/// <summary>
	/// エラーを指定して一連のダウンロードを終了するときに使用
	/// </summary>
	/// <returns></returns>
	protected virtual void CommonFinishDownload(int lasterror)
	{
		// The code is stored before the hook runs, so an override of the parameterless overload
		// can read it.
		this.lastError = lasterror;

		this.CommonFinishDownload();

	}
	

	/// <summary>
	/// 一連のダウンロード処理を終了するときに使用
	/// </summary>
	/// <returns></returns>
	protected virtual void CommonFinishDownload( )
	{

	}

	/// <summary>
	/// ダウンロード系が可能なシステムIDを設定します。
	/// </summary>
	public virtual void SetDownloadPermitTbl( ArrayList permitTbl )
	{
		// Only the first table is kept; later calls are ignored.
		if(downloadPermitTbl == null)
		{
			downloadPermitTbl = permitTbl;
		}
	}

	/// <summary>
	/// シリアルロジックをセットします。
	/// </summary>
	/// <param name="o">シリアルロジック</param>
	protected virtual void SetSeriLgc(object o)
	{
		seriLgc = (SerialLogic)o;
	}

	/// <summary>
	/// ベリファイスーパーロジックをセットします。
	/// </summary>
	/// <param name="o">シリアルロジック</param>
	protected virtual void SetVerifySuperLgc(object o)
	{
		vrfSpLgc = (VerifySuperLogic)o;
	}

	/// <summary>
	/// ダウンロードスーパーロジックをセットします。
	/// </summary>
	/// <param name="o">シリアルロジック</param>
	protected virtual void SetDnldSuperLgc(object o)
	{
		downloadSuperLgc = (ExDownloadSuperLogic1Impl)o;
	}

	/// <summary>
	/// エラーコードを返します
	/// </summary>
	/// <param name="errorCode">エラーコード。0x????</param>
	/// <returns>エラーコード</returns>
	private int GetLastError(int errorCode)
	{
		// Example: 5441 becomes 5441 + 0x1A280000 = 0x1A281541. The raw code stays in the low 16
		// bits while it is below 0x10000.
		return errorCode + 0x18000000 + 0x02280000;
	}

	/// <summary>
	/// エラーコードをセットします
	/// </summary>
	/// <param name="errorCode">エラーコード</param>
	private void SetLastError(int errorCode)
	{
		lastError =  GetLastError(errorCode);
	}

}

}
