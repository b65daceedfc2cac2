/*
 * Runs the interactive download with a compatibility check. It opens the port, logs in, checks the
 * system, download permission and serial, lets the compatibility logic adjust the data, then
 * downloads, optionally verifies, and finishes. CheckSetLogic requires the compatibility logic, a
 * DownloadSuperLogic4Impl and a VerifySuperLogic3Impl, because DoFunction and Verify cast to those
 * types. Every failure or cancel jumps to the END label, which picks the final message from
 * lastError and downloadSuperLgc.Result.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	public partial class DownloadFunctionWithCompatibilityCheckImpl : DownloadFunctionImpl
	{
		/// <summary>
		/// Set through the "CompatibilityCheckLogic" entry in LgcTbl when the definition is parsed.
		/// </summary>
		protected CompatibilityCheckLogicImpl compatibilityCheckLogic;
		/// <summary>
		/// Copied from the compatibility logic on each run. When it is true, the end-of-download
		/// processing steps are skipped.
		/// </summary>
		protected bool isOverwrite = false;

		public DownloadFunctionWithCompatibilityCheckImpl(IDocument doc)
			: base(doc)
		{
			LgcTbl.Add("CompatibilityCheckLogic", new SetLogic(SetCompatibilityCheckLgc));
		}

		#region IAddLogic メンバ
		public override bool CheckSetLogic()
		{
			if (compatibilityCheckLogic == null
				|| !(downloadSuperLgc is DownloadSuperLogic4Impl)
				|| !(vrfSpLgc is VerifySuperLogic3Impl))
			{
				SetLastError((int)ERROR.NOT_SET_EXTENDNAL_LOGIC);
				return false;
			}
			return base.CheckSetLogic();
		}
		#endregion

		#region 内部メソッド
		/// <summary>
		/// 実行メソッド
		/// </summary>
		/// <returns>true:成功 false:失敗</returns>
		public override bool DoFunction()
		{
			int dataRange = 0;
			lastError = (int)ERROR.NOERROR;
			// Clears the previous Result, because the END branch reads it to choose a message.
			downloadSuperLgc.ClearResult();

			if (portLgc.IsOpen)
			{
				SetLastError((int)ERROR.ALREADY_OPEN);
				goto END;
			}

			string statusBarTxt = (string)resourceTable["StatusBarTxt"];
			// Goes online in the status bar before the dialogs. Every later exit before the port
			// opens calls SetOffline to undo this.
			if (!statusBarMan.SetOnline(statusBarTxt, GetLastError((int)VT1_ERROR.COMMUNICATION_DOWNLOAD)))
			{
				lastError = statusBarMan.LastError;
				goto END;
			}

			if (dataRangeSelectDlg.ShowDialog() == DialogResult.Cancel)
			{
				SetLastError((int)ERROR.CANCELED_DOWNLOAD_DLG);
				statusBarMan.SetOffline();
				goto END;
			}

			dataRange = dataRangeSelectDlg.Range;

			// A warning is shown only if a message code is configured for this range, for example
			// under the key "DownloadWarningMessage2" for range 2.
			object chkMes = chkMessageCodeTbl["DownloadWarningMessage" + dataRange];
			if (chkMes != null)
			{
				if (errMesManager.SetError((int)chkMes, MessageBoxButtons.YesNo) != DialogResult.Yes)
				{
					SetLastError((int)ERROR.CANCELED_DOWNLOAD_DLG);
					statusBarMan.SetOffline();
					goto END;
				}
			}

			// The port is closed even when Open fails, and the status bar goes back offline.
			if (!(portLgc.Open()))
			{
				//ポートオープンに失敗した
				lastError = portLgc.LastError;
				portLgc.Close();
				statusBarMan.SetOffline();
				goto END;
			}

			CommandRequestResponseHandler h = new CommandRequestResponseHandler(OnErrorResponse);
			//登録
			if (!(loginoutLgc.Login(h)))
			{
				CommonFinishDownload(loginoutLgc.LastError);
				goto END;
			}

			//1Kip対応定義キーワードを読む
			bool isAllTypeDl;
			bool isAllEditDl;
			// CheckSystem reports whether every system type may be downloaded to and whether every
			// editor right may.
			if (!(chkSysLgc.CheckSystem(out isAllTypeDl, out isAllEditDl)))
			{
				CommonFinishDownload(chkSysLgc.LastError);
				goto END;
			}

			chkDlPermit = false;
			//1Kip対応定義キーワードで、システム種別で対応確認が必要な場合、
			//あるいは編集権限で対応確認が必要な場合
			if (!(isAllTypeDl && isAllEditDl))
			{
				SystemItem si = chkSysLgc.GetSystem();
				uint sid = si.Sid;
				uint pid = si.Pid;
				if (downloadPermitTbl != null)	//1Kip非対応の定義ファイルの場合は、チェックしないためnullのまま定義する
				{
					IEnumerator chkTbl = downloadPermitTbl.GetEnumerator();
					while (chkTbl.MoveNext())
					{
						Hashtable h2 = (Hashtable)chkTbl.Current;
						if ((uint)h2["pid"] == pid && (uint)h2["sid"] == sid)
						{
							chkDlPermit = true;
						}
					}
				}
			}

			if (chkDlPermit)
			{
				// The warning code is switched to WARNING_2_1KIP when the connected system appears
				// in fu.ModeList.
				int return_error_code = (int)Message.WARNING;

				//v9.8 DLCAN3.3(DLCAN202,DLCAN205)対応のため追加
				//Mod4ディスプレイ対応のため追加
				if (fu.ModeList != null)
				{
					IEnumerator m1 = fu.ModeList.GetEnumerator();
					while (m1.MoveNext())
					{
						Hashtable h1 = (Hashtable)m1.Current;
						if ((uint)h1["pid"] == fu.GetSystem().Pid && (uint)h1["sid"] == fu.GetSystem().Sid)
						{
							//指定したPID,SIDが1Kip対応のディスプレイだったときの警告はメッセージコード変更（対応のみ）
							return_error_code = (int)Message.WARNING_2_1KIP; 
						}
					}
				}

				// Answering No here turns the permit off, so the checks below then refuse the
				// download.
				if (errMesManager.SetError(GetLastError(return_error_code), MessageBoxButtons.YesNo) == DialogResult.No)
				{
					chkDlPermit = false;
				}
			}

			// The type flag is checked before the edit flag, so when both are false the user sees
			// NO_PERMIT_DISPLAY.
			if (!chkDlPermit)
			{
				if (!isAllTypeDl)
				{
					SetLastError((int)VT1FuncMessageProc.ERROR.NO_PERMIT_DISPLAY);
					CommonFinishDownload();
					goto END;
				}

				if (!isAllEditDl)
				{
					SetLastError((int)VT1FuncMessageProc.ERROR.NO_PERMIT_EDIT);
					CommonFinishDownload();
					goto END;
				}
			}

			//シリアルチェック
			if (!(seriLgc.CheckSerial()))
			{
				CommonFinishDownload(seriLgc.LastError);
				goto END;
			}

			//SVTとデータレンジのハッシュが不整合の場合 ASN02108
			bool isDiffDl = dataRangeSelectDlg.IsDiffDownload;
			// A differential download needs a synchronized serial. Otherwise it stops with
			// ASN02108.
			if (!seriLgc.IsSynchroSerial && isDiffDl)
			{
				SetLastError((int)VT1FuncMessageProc.ERROR.ASN02108);
				CommonFinishDownload();
				goto END;
			}
			
			Data[] datas = GetDatas(dataRange);

			// The compatibility check receives datas by ref and may replace it. The core download
			// then sends the array it returns.
			if (!(compatibilityCheckLogic.CompatibilityCheck(ref datas)))
			{
				CommonFinishDownload(compatibilityCheckLogic.LastError);
				goto END;
			}
			isOverwrite = compatibilityCheckLogic.IsOverwrite;

			if (!(((DownloadSuperLogic4Impl)downloadSuperLgc).DownloadSuperLogicCore(dataRange, datas)))
			{
				CommonFinishDownload();
				lastError = downloadSuperLgc.LastError;
				goto END;
			}
			//データベリファイ
			if (dataRangeSelectDlg.IsVerify)
			{
				if (!(Verify(datas)))
				{
					CommonFinishDownload();
					// Returns false directly and skips END, because Verify has already shown its
					// own message.
					return false;
				}
			}

			//追加シーケンスのための見張りが必要
			bool chg = true;
			// After a successful download, the end processing depends on the kind of download. A
			// full-memory download runs AllDownloadEndProcess, a differential one runs
			// DiffDownloadEndProcess, and a range download runs RangeDownloadEndProcess. None of
			// these runs when isOverwrite is set.
			if (dataRange == (int)Range.ALLMEM)
			{
				if (!isOverwrite)
				{
					chg = AllDownloadEndProcess();
					if (chg)
					{
						ClearDownloadModify(dataRange);
					}
				}
			}
			else
			{
				if (isDiffDl)
				{
					if (!isOverwrite)
					{
						ClearDownloadModify(dataRange);
						chg = DiffDownloadEndProcess();
					}
				}
				else
				{
					if (!isOverwrite)
					{
						chg = RangeDownloadEndProcess(dataRange);
					}

					if (chg)
					{
						//1Kip対応
						if (!seriLgc.IsSynchroSerial)
						{
							//v9.3 データベリファイオンで、部分ダウンロード(VTL,コメント1分,モジュール名称)のみ同期確認しない場合に
							//低速部を反映する
							dataRange = (int)Range.ALLMEM;
						}
					}
				}
			}


			if (chg)
			{
				// Marks the undo and redo buffers as changed by the download, but only when fu is
				// synchronized.
				if (fu.IsSynchro)
				{
					//DataManager更新
					DataManager dataManager = (DataManager)fu.GetProperty("DataManager");
					dataManager.SetUndoBufferDownloadModify();
					dataManager.SetRedoBufferDownloadModify();
                }

				CommonFinishDownload();

				//v9.12 全ブロックでの割込設定ダウンロード後、割込設定部の元データ、変更後データが書き換わらないための対応
				foreach (IViewManager viewMan in GetViewManList(dataRange))
				{
					viewMan.UpdateView();
				}
			}
		END:
			if (lastError == (int)ERROR.NOERROR)
			{
				if (downloadSuperLgc.IsReboot)//再起動のメッセージ
				{
					errMesManager.SetError(GetLastError((int)Message.FINISH_DL), GetLastError((int)Message.INFORM_DL_REBOOT), MessageBoxButtons.OK);
				}
				else
				{
					errMesManager.SetError(GetLastError((int)Message.FINISH_DL), MessageBoxButtons.OK);
				}
			}
			else
			{
				//v9.9 キャンセルとUSER_ditail=0追加通信エラーのメッセージを別々に処理
				DialogResult result = downloadSuperLgc.Result;
				if (result == DialogResult.None)
				{
					// The offsets added by GetLastError leave the low 16 bits at zero, so masking
					// with 0xffff recovers the raw code. A user cancel is shown on its own, while
					// other errors are shown as a download error.
					if ((lastError & 0xffff) == (int)ERROR.CANCELED_DOWNLOAD_DLG)
					{
						//エラーのメッセージ通常の処理
						errMesManager.SetError(lastError, MessageBoxButtons.OK);
					}
					else
					{
						//通信情報の通常の処理
						errMesManager.SetError(GetLastError((int)Message.FINISH_DL_ERROR), lastError, MessageBoxButtons.OK);
					}
				}
				else if (result == DialogResult.Cancel)
				{
					if ((lastError & 0xffff) == (int)ERROR.CANCELED_DOWNLOAD_DLG)
					{
						errMesManager.SetError(lastError, MessageBoxButtons.OK);
					}
					else
					{
						//他アプリの起動キャンセルのとき DLCAN3.3対応 - 5647:通信を中断しました
						errMesManager.SetError(GetLastError((int)Message.STOP_DL), lastError, MessageBoxButtons.OK);
					}
				}
				else
				{
					// Any other Result makes this the only END path that returns false. Every
					// other END path returns true, even after an error.
					errMesManager.SetError(GetLastError((int)Message.FINISH_DL_ERROR), lastError, MessageBoxButtons.OK);
					return false;
				}
			}
			return true;
		}

		//PLCの読み取り反映状態 Verify
		protected virtual bool Verify(Data[] verifyMasterData)
		{
			vrfSpLgc.ClearResult();
            // On a verify failure, a user cancel gets the stop-verify message and any other
            // failure gets a different message.
            if (!(((VerifySuperLogic3Impl)vrfSpLgc).Verify(verifyMasterData)))
            {
                lastError = vrfSpLgc.LastError;

                if (vrfSpLgc.Result == DialogResult.Cancel)
                {
                    errMesManager.SetError(GetLastError((int)Message.STOP_VERIFY), lastError, MessageBoxButtons.OK);
                }
                else
                {
                    errMesManager.SetError(GetLastError(5634), lastError, MessageBoxButtons.OK);
                }
                return false;
            }
			ArrayList vrfyResult = vrfSpLgc.GetVerifyResult();
			// A non-empty mismatch list always returns false. Answering Yes first opens the verify
			// result function to show the mismatches.
			if(vrfyResult != null && vrfyResult.Count != 0)
			{
				SetLastError((int)Message.WARNING_MISMATCH_DATA);
				if(errMesManager.SetError(GetLastError((int)Message.FINISH_DL_ERROR),lastError,MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					VerifyResultFunctionImpl verResFunc = (VerifyResultFunctionImpl)fu.GetFunction("VerifyResultFunction");
					if (verResFunc != null)
						verResFunc.DoFunction(vrfyResult);
					else 
					{
						SetLastError((int)VTCommonLib.USERERROR.USERERR_NOFUNC_VERRESFUNC);
						return false;
					}
				}
				return false;
			}
			return true;
		}

		protected virtual void SetCompatibilityCheckLgc(object o)
		{
			compatibilityCheckLogic = (CompatibilityCheckLogicImpl)o;
		}

		private int GetLastError(int errorCode)
		{
			// Code 1 becomes 0x1A530001.
			return errorCode + 0x18000000 + 0x02530000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
