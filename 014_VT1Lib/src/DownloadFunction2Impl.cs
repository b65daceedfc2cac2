/*
 * Carries out a download to the target device as one guarded sequence. The steps are: status bar
 * online, range dialog, optional warning, open the port, log in, check the system with the PID/SID
 * permit table, check the serial, compare fonts, run the core download and an optional verify.
 * Range-specific end processing and a view refresh follow. Each failure breaks out of a
 * single-pass loop with lastError set, and the end of DoFunction turns lastError and
 * downloadSuperLgc.Result into one message box. Collaborators arrive by name through AddLogic, and
 * CheckSetLogic requires four of them.
 */
using System;

using System.Windows.Forms;
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// MONITOUCH への転送処理クラス
	/// </summary>
	public class DownloadFunction2Impl : DataCommunicationFunctionImpl
									  , IConfirmingMessageCode2
	{
		#region コンストラクタ、フィールド

		/// <summary>通信共通処理</summary>
		protected CommuCommonLogic commuCommonLgc;
		/// <summary>転送総合処理</summary>
		protected DownloadSuperLogicImpl downloadSuperLgc;
		/// <summary>シリアル処理</summary>
		protected SerialLogic seriLgc;
		/// <summary>ベリファイ総合処理</summary>
		protected VerifySuperLogic vrfSpLgc;
		/// <summary>文字列比較処理</summary>
		protected StringCompareLogicImpl strCompLgc;
		/// <summary>全体転送警告メッセージコードテーブル</summary>
		protected Hashtable chkMessageCodeTbl = new Hashtable();
		/// <summary>転送許可テーブル</summary>
		protected ArrayList downloadPermitTbl;
		/// <summary>転送許可フラグ</summary>
		protected bool chkDlPermit;

		/// <summary>
		/// MX2ドキュメントを格納するコンストラクタ
		/// </summary>
		/// <param name="doc">MX2ドキュメント</param>
		public DownloadFunction2Impl(IDocument doc) : base(doc)
		{
			// 実際に使うのはこちらのクラスのメソッドなので、
			// 「SetLogic」を呼び出して生成するのは除く
			LgcTbl.Add("SerialLogic", new SetLogic(SetSeriLgc));
			// Each LgcTbl key maps to one of the setters below, which casts the object to its
			// field's type, so an object of another type under that key throws
			// InvalidCastException.
			LgcTbl.Add("VerifySuperLogic", new SetLogic(SetVerifySuperLgc));
			LgcTbl.Add("DownloadSuperLogic", new SetLogic(SetDnldSuperLgc));
			LgcTbl.Add("DownloadDataRangeSelectDialog", new SetLogic(SetDialog));
			LgcTbl.Add("StringCompareLogic", new SetLogic(SetStrCompLgc));
			commuCommonLgc = new CommuCommonLogic(protocolMan);
		}
		#endregion

		#region 公開メソッド
		/// <summary>
		/// 機能の実行処理を行う
		/// </summary>
		/// <returns>機能の実行処理の結果</returns>
		public override bool DoFunction()
		{
			int range = (int)GlobalConstant.DataType.All;
			lastError = 0;

			//統合転送エラーコードを初期化
			downloadSuperLgc.ClearResult();

			// The loop body runs once. Each break skips the remaining steps and lands on the
			// reporting block after the loop, which uses lastError to choose between the success
			// and error messages.
			do
			{
				if (portLgc.IsOpen)
				{
					// A port that is already open counts as busy. This exits with 5800 before the
					// status bar or the port is touched.
					SetLastError(5800);
					break;
				}

				// オンライン表示する
				string statusBarTxt = (string)resourceTable["StatusBarTxt"];
				if (!statusBarMan.SetOnline(statusBarTxt, GetLastError(5457)))
				{
					lastError = statusBarMan.LastError;
					break;
				}

				// 範囲選択ダイアログの表示
				DialogResult ret = dataRangeSelectDlg.ShowDialog();
				// Only Cancel aborts; any other dialog result continues with the dialog's Range.
				if (ret == DialogResult.Cancel)
				{
					SetLastError(5441);
					statusBarMan.SetOffline();
					break;
				}
				range = dataRangeSelectDlg.Range;

				//全体転送の場合のみ確認メッセージを表示
				object chkMessageCode = chkMessageCodeTbl["DownloadWarningMessage" + range.ToString()];
				// The lookup key is "DownloadWarningMessage" plus the range number, for example
				// "DownloadWarningMessage3" for range 3. A range with no registered code shows no
				// warning.
				if (chkMessageCode != null)
				{
					int messageCode = (int)chkMessageCode;
					//確認メッセージ(ユーザがキャンセルした場合)
					if (errMesManager.SetError(messageCode, MessageBoxButtons.YesNo) != DialogResult.Yes)
					{
						SetLastError(5441);
						statusBarMan.SetOffline();
						break;
					}
				}
				if (!portLgc.Open())
				{
					lastError = portLgc.LastError;
					// Close runs even though Open failed. No logout is needed because login has
					// not happened yet.
					portLgc.Close();
					statusBarMan.SetOffline();
					break;
				}
				CommandRequestResponseHandler loginHalder = new CommandRequestResponseHandler(OnErrorResponse);
				if (!loginoutLgc.Login(loginHalder))
				{
					// OnErrorResponse may already have stored an offset code during Login, but
					// this call overwrites lastError with loginoutLgc.LastError. From here on,
					// failures go through CommonFinishDownload, which logs out, closes the port
					// and returns the status bar to offline.
					CommonFinishDownload(loginoutLgc.LastError);
					break;
				}

				// システム判定
				bool pidCmp, sidCmp;
				if (!chkSysLgc.CheckSystem(out pidCmp, out sidCmp))
				{
					CommonFinishDownload(chkSysLgc.LastError);
					break;
				}
				
				//1986設定不具合対応 pid,sidによるデータの互換性確認
				chkDlPermit = false;
				// The permit table is searched only on a PID or SID mismatch. On a full match
				// chkDlPermit stays false, but the mismatch checks below pass because both flags
				// are true.
				if (!pidCmp || !sidCmp)
				{
					SystemItem obj = chkSysLgc.GetSystem();
					uint sid = obj.Sid;
					uint pid = obj.Pid;

					if (this.downloadPermitTbl != null)
					{
						foreach (Hashtable table in this.downloadPermitTbl)
						{
							// Table entries hold boxed uint values, as built by
							// DownloadFunction2ParserImpl; any other boxed type would make these
							// casts throw.
							if ((uint)table["pid"] == pid
								&&
								(uint)table["sid"] == sid)
							{
								//sid,pid互換性OK
								chkDlPermit = true;
								break;
							}
						}
					}
				}

				//対応モデルリストを確認し、使用可能な場合
				if (chkDlPermit)
				{
					// The confirmation text is code 5550 by default, or 5551 when the document's
					// own PID/SID appears in fu.ModeList. Only an explicit No withdraws the
					// permit.
					int specifyErrCode = 5550;
					if (fu.ModeList != null)
					{
						foreach (Hashtable table in fu.ModeList)
						{
							if ((uint)table["pid"] == fu.GetSystem().Pid
								&&
								(uint)table["sid"] == fu.GetSystem().Sid)
							{
								specifyErrCode = 5551;
							}
						}
					}
					//確認メッセージ(ユーザがキャンセルした場合)
					if (errMesManager.SetError(GetLastError(specifyErrCode), MessageBoxButtons.YesNo) == DialogResult.No)
					{
						chkDlPermit = false;
					}
				}

				//使用可能チェック用テーブルに存在しない場合＋OK確認されない場合
				if (chkDlPermit == false)
				{
					//仕様と違う機器に転送しようとしている場合
					if (!pidCmp)
					{
						// When permission is withheld, a PID mismatch is reported ahead of a SID
						// mismatch.
						SetLastError(5648);
						CommonFinishDownload();
						break;
					}
					if (!sidCmp)
					{
						SetLastError(5649);
						CommonFinishDownload();
						break;
					}
				}
				
				//コミュニケーションエラー
				if (!seriLgc.CheckSerial())
				{
					CommonFinishDownload(seriLgc.LastError);
					break;
				}

				//ダウンロード要否判定チェック
				bool isDiffDownload = dataRangeSelectDlg.IsDiffDownload;
				// A difference download needs matching serials. If the serials differ and the
				// dialog asked for a difference download, code 5444 stops the sequence.
				if (!seriLgc.IsSynchroSerial && isDiffDownload != false)
				{
					SetLastError(5444);
					CommonFinishDownload();
					break;
				}

				//フォントの互換性をチェック
				if (!strCompLgc.CompareString())
				{
					CommonFinishDownload(strCompLgc.LastError);
					break;
				}

				if (!downloadSuperLgc.DownloadSuperLogicCore(range))
				{
					// CommonFinishDownload logs out with the lastError held so far. lastError
					// takes downloadSuperLgc.LastError only afterwards, for the messages below.
					CommonFinishDownload();
					lastError = downloadSuperLgc.LastError;
					break;
				}
				// ベリファイの実行
				if (dataRangeSelectDlg.IsVerify)
				{
					// Verify shows its own message, so a failed verify returns false at once and
					// skips the reporting block after the loop.
					if (!Verify(range))
					{
						CommonFinishDownload();
						return false;
					}
				}
				bool retb = true;
				// A whole download updates the serial and clears modify flags only on success. A
				// difference download clears the flags for the range and then marks the document
				// synchronized. Any other range goes through RangeDownloadEndProcess.
				if (range == (int)GlobalConstant.DataType.All)
				{
					retb = AllDownloadEndProcess();
					if (retb)
					{
						ClearDownloadModify(range);
					}
				}
				else if (isDiffDownload)
				{
					ClearDownloadModify(range);
					retb = DiffDownloadEndProcess();
				}
				else
				{
					retb = RangeDownloadEndProcess(range);
					if (retb)
					{
						// If the serials still differ after a range download, range widens to All
						// so that GetViewManList refreshes every view.
						if (!seriLgc.IsSynchroSerial)
						{
							range = (int)GlobalConstant.DataType.All;
						}
					}
				}
				if (retb)
				{
					// The undo and redo buffers are marked only when end processing has left the
					// document synchronized.
					if (fu.IsSynchro)
					{
						DataManager dataMan = (DataManager)fu.GetProperty("DataManager");
						dataMan.SetUndoBufferDownloadModify();
						dataMan.SetRedoBufferDownloadModify();
					}
					CommonFinishDownload();
					foreach (IViewManager viewMan in GetViewManList(range))
					{
						viewMan.UpdateView();
					}
				}
				//上記以外の場合は何もしない
			} while (false);
			
			if (lastError == 0)
			{
				// On success, a pending reboot adds message 5445 to the completion message 5440.
				if (downloadSuperLgc.IsReboot)
				{
					errMesManager.SetError(GetLastError(5440), 
						                   GetLastError(5445), 
						                   MessageBoxButtons.OK);
				}
				else
				{
					errMesManager.SetError(GetLastError(5440), 
						                   MessageBoxButtons.OK);
				}
			}
			else
			{
				DialogResult result = downloadSuperLgc.Result;
				if (result == DialogResult.None)	//ExtBufおよびDataのターゲット側ダウンロードに失敗した場合
				{
					//ErrorCode.Download.DownloadUserCancel以外の場合
					if ((lastError & 0xffff) != 5441)
					{
						errMesManager.SetError(GetLastError(5633),
							                   lastError,
							                   MessageBoxButtons.OK);
					}
					else
					{
						errMesManager.SetError(lastError,
							                   MessageBoxButtons.OK);
					}
				}
				else if (result == DialogResult.Cancel)	//ユーザがキャンセルした場合
				{	//ErrorCode.Download.DownloadUserCancel以外の場合
					if ((lastError & 0xffff) != 5441)
					{
						errMesManager.SetError(GetLastError(5647),
							                   lastError,
							                   MessageBoxButtons.OK);
					}
					else
					{
						errMesManager.SetError(lastError,
							                   MessageBoxButtons.OK);
					}
				}
				else 	//フォントデータ取得以外のOK判定の場合(単独転送にてFontDataを転送指示ミス等) 
				{
					errMesManager.SetError(GetLastError(5633),
						                   lastError,
						                   MessageBoxButtons.OK);
					// This branch alone returns false. The other error branches show their message
					// and reach return true.
					return false;
				}
			}
			return true;
		}
		#endregion

		#region protected メソッド
		/// <summary>
		/// 備考欄内容を表示して、シリアルを OFFLINE にしない場合は、
		/// このメソッドをオーバーライドして処理を変更して下さい。
		/// </summary>
		/// <param name="range"></param>
		protected virtual void ClearDownloadModify(int range)
		{
			DataManager dataMan = (DataManager)fu.GetProperty("DataManager");
			// 制御命令を格納したテーブルを取得
			//（DataManager に登録されているテーブルの関数を使って、制御命令のテーブルを取得）
			ArrayList list = this.GetGidList(range);
			
			dataMan.ClearDownloadModify(list);
		}

		/// <summary>
		/// シリアル値更新・ダウンロード要否クリア処理
		/// </summary>
		/// <returns>処理結果</returns>
		protected virtual bool AllDownloadEndProcess()
		{
			//シリアル値更新
			if (!seriLgc.UpdateSerial())
			{
				CommonFinishDownload(seriLgc.LastError);
				return false;
			}
			
			//全体転送の印(GID:0x85)の設定
			//DataManagerクラスに転送対象のデータを設定
			fu.IsSynchro = true;
			return true;
		}

		/// <summary>
		/// 個別転送時の終了処理
		/// </summary>
		/// <param name="range">転送対象のデータ種別</param>
		/// <returns>処理結果</returns>
		protected virtual bool RangeDownloadEndProcess(int range)
		{	//DataManager取得
			DataManager dataMan = (DataManager)fu.GetProperty("DataManager");
			if (dataMan == null)
			{
				SetLastError(804);
				CommonFinishDownload(lastError);
				return false;
			}

			//SERIALが同じだった場合は個別転送しているのでシリアル値を加算してやる。
			seriLgc.CheckSerial();
			// CheckSerial runs first so that IsSynchroSerial is current. When the serials differ,
			// the serial is updated and the whole-data modify flag is set.
			if (!seriLgc.IsSynchroSerial)
			{
				if (!seriLgc.UpdateSerial())
				{
					CommonFinishDownload(seriLgc.LastError);
					return false;
				}

				//DataManagerクラスに全転送フラグを設定
				dataMan.SetDownloadModify();
			}

			// ダウンロード完了模型データ処理
			ClearDownloadModify(range);

			//ダウンロード要否のクリア判定
			bool retb = dataMan.IsDownloadModify();

			//全体転送の印(GID:0x85)の設定
			//DataManagerクラスに転送対象のデータを設定
			fu.IsSynchro = !retb;	//0x85に書き込む(シリアルが同じの時)

			// fu.IsSynchro is now true only if no data is still flagged as modified after this
			// range was cleared.
			return true;
		}

		/// <summary>
		/// 差分転送終了処理
		/// </summary>
		/// <returns>処理結果</returns>
		protected virtual bool DiffDownloadEndProcess()
		{
			//全体転送の印(GID:0x85)の設定
			//DataManagerクラスに転送対象のデータを設定
			fu.IsSynchro = true;
			return true;
		}
		
		/// <summary>
		/// ベリファイ要求を行う
		/// </summary>
		/// <param name="range">ベリファイ対象の範囲</param>
		/// <returns>ベリファイの結果</returns>
		protected virtual bool Verify(int range)
		{
			// Clearing first stops a Result from an earlier run from choosing the message: Cancel
			// gives 5442 and any other outcome gives 5634.
			vrfSpLgc.ClearResult();
			VTCommonLib.Data[] dataList = base.GetDatas(range);
			DataManager dataMan = (DataManager)fu.GetProperty("DataManager");
			if (!vrfSpLgc.Verify(dataMan, dataList))
			{
				lastError = vrfSpLgc.LastError;
				if (vrfSpLgc.Result == DialogResult.Cancel)
				{
					errMesManager.SetError(GetLastError(5442), 
						                   lastError, MessageBoxButtons.OK);
				}
				else
				{
					errMesManager.SetError(GetLastError(5634), 
						                   lastError, MessageBoxButtons.OK);
				}
				return false;
			}
			//** ベリファイ結果が不一致の場合の処理 **//
			ArrayList verifyResult = vrfSpLgc.GetVerifyResult();
			// A non-empty result list means a mismatch. Code 5548 is set, and the user is asked
			// whether to show the details; every answer returns false, and a missing
			// VerifyResultFunction gives code 394.
			if (verifyResult != null && verifyResult.Count != 0)
			{
				SetLastError(5548);
				if (errMesManager.SetError(GetLastError(5633), 
					                       lastError, MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					VerifyResultFunctionImpl func = (VerifyResultFunctionImpl)fu.GetFunction("VerifyResultFunction");
					if (func != null)
					{
						func.DoFunction(verifyResult);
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
        /// エラーレスポンスの処理
        /// </summary>
        /// <param name="result">返答の情報</param>
		public virtual void OnErrorResponse(int result)
		{
			// 最終エラー設定
			SetLastError(result);
		}

        /// <summary>
        /// コミュニケーション後のターゲット側の終了処理
        /// </summary>
        /// <param name="lasterror">最終エラー</param>
		protected virtual void CommonFinishDownload(int lasterror)
		{
			// lastError is overwritten first, so Logout receives the caller's code.
			lastError = lasterror;
			CommonFinishDownload();
		}

        /// <summary>
        /// コミュニケーション後のターゲット側の終了処理
        /// 最終エラー設定済みオーバーロード
        /// </summary>
		protected virtual void CommonFinishDownload()
		{
			// loginoutを解除
			loginoutLgc.Logout(this.lastError);
			// ポートを閉じる
			portLgc.Close();
			// OFFLINEにしておく
			statusBarMan.SetOffline();
		}
		#endregion
		
		#region プロパティ
		/// <summary>全体転送用パラメータ設定</summary>
		/// <param name="permitTbl">pid, sidのダウンロード許可テーブル</param>
		public virtual void SetDownloadPermitTbl(ArrayList permitTbl)
		{
			// Only the first call stores a table. Later calls are ignored, even when they pass a
			// different list.
			if (downloadPermitTbl == null)
			{
				//***** 1回目 *****
				downloadPermitTbl = permitTbl;
				return;
			}
		}
		#endregion
		
		#region プライベートメソッド
		/// <summary> 必要なロジックの追加処理 </summary>
		/// <param name="o">追加するロジック</param>
		protected virtual void SetSeriLgc(object o)
		{
			seriLgc = (SerialLogic)o;
		}
		/// <summary> 必要なロジックの追加処理 </summary>
		/// <param name="o">追加するロジック</param>
		protected virtual void SetVerifySuperLgc(object o)
		{
			vrfSpLgc = (VerifySuperLogic)o;
		}
		/// <summary> 必要なロジックの追加処理 </summary>
		/// <param name="o">追加するロジック</param>
		protected virtual void SetDnldSuperLgc(object o)
		{
			downloadSuperLgc = (DownloadSuperLogicImpl)o;
		}
		/// <summary> 必要なロジックの追加処理 </summary>
		/// <param name="o">追加するロジック</param>
		protected virtual void SetStrCompLgc(object o)
		{
			strCompLgc = (StringCompareLogicImpl)o;
		}
		#endregion

		#region IConfirmingMessageCode2member 実装
		/// <summary> 全体転送警告メッセージコード設定処理</summary>
		/// <param name="messageKey">ダウンロードボタンメッセージキー名</param>
		/// <param name="messageCode">ダウンロードボタンメッセージコード</param>
		/// <returns></returns>
		public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
		{
			// A duplicate key is rejected with code 302, and the first code stays in place.
			if (chkMessageCodeTbl.ContainsKey(messageKey))
			{
				SetLastError(302);
				return false;
			}
			chkMessageCodeTbl.Add(messageKey, messageCode);

			return true;
		}
		#endregion

		#region 一個上のメソッド オーバーライド

	    /// <summary>
	    /// ロジックまたはクラスの追加を行う
	    /// </summary>
	    /// <param name="key">キー名</param>
	    /// <param name="o">追加するロジックまたはクラス</param>
	    /// <returns>ロジックまたはクラス追加の結果</returns>
	    public override bool AddLogic(string key, object o)
		{
			// An empty key or a null object is rejected with code 800 before the base class sees
			// it.
			if (key.Equals("") || o == null)
			{
				SetLastError(800);
				return false;
			}
			return base.AddLogic(key, o);
		}
		
		/// <summary>
		/// 機能に必要なロジックが追加されているかの整合チェックを行う
		/// </summary>
		/// <returns></returns>
		public override bool CheckSetLogic()
		{
			// All four fields must be set through AddLogic. Any further requirements are left to
			// the base check.
			if (downloadSuperLgc == null 
				|| seriLgc == null
				|| vrfSpLgc == null
				|| strCompLgc == null
				)
			{
				SetLastError(800);
				return false;
			}
			return base.CheckSetLogic();
		}		
		#endregion
		
		#region プライベート

		/// <summary>
		/// エラーコードを取得する
		/// </summary>
		/// <param name="errorCode">元のエラーコード</param>
		/// <returns>エラーコード</returns>
		private int GetLastError(int errorCode){ 
			return errorCode + 402653184 + 23068672;
		}

		/// <summary>
		/// エラーコードを設定する
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode){ 
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
