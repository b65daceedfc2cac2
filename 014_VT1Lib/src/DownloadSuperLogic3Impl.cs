/*
 * Runs one download to the device in a fixed order: prohibit drive, send the selected data through
 * the download logic and its modal progress dialog, write NV on success, read the reboot and
 * config flags, exchange encoder IDs, then permit drive again unless a dialog reported shutdown.
 * Results are kept in fields shared with the base class (lastError, retDialogResult, dlData,
 * getRange) and in isConfig, which callers read through IsConfig afterwards. CheckSetLogic must
 * pass before the core runs, because the core casts nvLgc to NvConfigLogic.
 */
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DownloadSuperLogic3Impl の概要の説明です。
	/// </summary>
	public class DownloadSuperLogic3Impl : DownloadSuperLogicImpl
	{
        protected const string CONECTEDENCODER = "ConnectedEncoder";
        protected const string SIDEX0          = "SIDex[0]";
        protected const string SIDEX1          = "SIDex[1]";
        protected const string MEXESIDEX0      = "Data-2550";
        protected const string MEXESIDEX1      = "Data-2551";
        protected const string GETCONECTEDENCODER  = "GetConectedEncoder";
        protected const string GETSIDEX0       = "GetSidex0";
        protected const string GETSIDEX1       = "GetSidex1";
        protected const string SETMEXESIDEX0   = "SetMexeSidex0";
        protected const string SETMEXESIDEX1   = "SetMexeSidex1";

        /// <summary>
        /// Filled only by CheckRebootConfig, so it keeps its earlier value when a download stops
        /// before that step.
        /// </summary>
        protected bool isConfig = false;

		/// <param name="doc">ドキュメントオブジェクト</param>
		public DownloadSuperLogic3Impl( IDocument doc )
            : base(doc)
        {
        }

		/// <returns>順調に動作したならばtrue、問題があったならfalseを返す。</returns>
		public override bool CheckSetLogic()
		{
			// The is test also rejects null; the cast to NvConfigLogic later in
			// DownloadSuperLogicCore is the reason for the check, and the base checks run only
			// after it passes.
			if( !(nvLgc is NvConfigLogic) )
			{
				SetLastError( (int)VT100LIBRARY.Nv情報管理オブジェクト未設定 );
				return false;
			}
			return base.CheckSetLogic();
        }

        public override bool DownloadSuperLogicCore(int range)
        {
            Data[] downloadData = GetDatas( range );
            return DownloadSuperLogicCore( range, downloadData );
        }

        
        /// <summary>
		/// ドライブ禁止とダウンロードのロジックオブジェクトを動作させて、ダウンロードを行う。
		/// </summary>
		/// <param name="range"></param>
		/// <param name="downloadData">ダウンロードデータ</param>
		/// <returns>順調にダウンロードできたならtrue、問題があったならfalseを返す。</returns>
		public virtual bool DownloadSuperLogicCore(int range, Data[] downloadData )
		{
			// Resets the per-call results so nothing from a previous download leaks into this one;
			// an empty selection returns before the drive is touched.
			getRange = range;
			retDialogResult = DialogResult.None;
			lastError = 0;
            if (downloadData.Length == 0)
            {
                SetLastError((int)VT100LIBRARY.ダウンロード箇所未選択);
                return false;
            }

            #region ドライブ禁止
            if (!driveManLgc.ProhibitionDrive())
            {
                lastError = driveManLgc.LastError;

                // Only the low 16 bits are looked up; if swapMessageCodeTbl has a replacement,
                // lastError becomes that code with this class's category bits, otherwise the raw
                // drive error is kept.
                int code = lastError & 0xffff;
                if (swapMessageCodeTbl.ContainsKey(code))
                {
                    SetLastError((int)swapMessageCodeTbl[code]);
                }
                retDialogResult = DialogResult.Abort;
                return false;
            }
            #endregion

            // dlData records how far the transfer got: 0 here, 1 when the progress dialog returns
            // OK, 2 when it returns Abort.
            dlData = 0;
            bool retVal = false;

			//ダウンロード開始
			if( !dwlLgc.Download( downloadData ) )
			{
                // A not-selected error counts as success with nothing sent; the drive is still
                // re-permitted at the end.
                if ((dwlLgc.LastError & 0xffff) == (int)VT100LIBRARY.ダウンロード箇所未選択)
                {
                    //未選択エラーの場合は何もしない。
                    retDialogResult = DialogResult.OK;
                    retVal = true;
                }
                else
                {
                    lastError = dwlLgc.LastError;
                    retDialogResult = DialogResult.Abort;
                    retVal = false;
                }
			}
			else
			{
				ProgressDialog dwlFrm = dwlLgc.GetDialog();
				dwlFrm.SetCancelLogic(this);
				retDialogResult = dwlFrm.ShowDialog( ErrorMessageManager.GetErrorMessageManager().OwnerWindow );		//親Windowを指定してダイアログ表示

                // 次にWriteNv処理が走るためキャンセルロジックオブジェクトをセット
                nvLgc.GetDialog().SetCancelLogic(this);

                dwlLgc.ClearWriteMultiCommand();

				if( retDialogResult == DialogResult.OK )
				{
                    dlData = 1;

					// A port error returns at once without re-permitting the drive; other NV
					// failures fall through to the permission step with retVal false.
					if( !nvLgc.WriteNv( range ) )
					{
						lastError = nvLgc.LastError;
						retDialogResult = DialogResult.Abort;

						//特別なポートエラーだったのでダウンロードダイアログを閉じる。
						if( commuCommonLgc.CheckPortError( lastError ) )
						{
							return false;
						}
					}
					else
					{
						// Shutdown gives false, and because ShutDownStatus is tested again at the
						// end, drive permission is skipped too.
						if( nvLgc.ShutDownStatus )
						{
							retVal = false;
						}
						else
						{
                            if (!((NvConfigLogic)nvLgc).CheckRebootConfig(out isReboot, out isConfig))
                            {
                                lastError = nvLgc.LastError;
                                retDialogResult = DialogResult.Abort;

                                //特別なポートエラーだったのでダウンロードダイアログを閉じる。
                                if (commuCommonLgc.CheckPortError(lastError))
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                // If the device reports no connected encoder (0), the SIDs stored
                                // in the system item are written. If it reports one (1), the
                                // encoder's SIDex[0] and SIDex[1] are read and SIDex[0] is compared
                                // with Sid0. On a mismatch both written values become 0, so the
                                // stored IDs are never paired with a different encoder.
                                int conectedEncoder = 0;
                                uint sidex0 = 0;
                                uint sidex1 = 0;

                                // Each protocol step stores its result in lastError, and any
                                // nonzero value returns false at once, which also skips
                                // PermissionDrive; protocolMan must be a ProtocolManager2Impl, or
                                // these casts throw InvalidCastException.
                                lastError = protocolMan.Write(GETCONECTEDENCODER);
                                if (lastError == 0)
                                {
                                    conectedEncoder = ((ProtocolManager2Impl)protocolMan).GetAddressItem(CONECTEDENCODER).Data;
                                }
                                else
                                {
                                    return false;
                                }

                                // The system item must be a SystemItem2, since Sid0 and Sid1 are
                                // read through that cast.
                                SystemItem sys = doc.GetSystem();
                                if (conectedEncoder == 0)
                                {
                                    sidex0 = ((SystemItem2)sys).Sid0;
                                    sidex1 = ((SystemItem2)sys).Sid1;
                                }
                                else if (conectedEncoder == 1)
                                {
                                    lastError = protocolMan.Write(GETSIDEX0);
                                    if (lastError == 0)
                                    {
                                        // Data is an int, so the casts to uint here and back to
                                        // int before the SET commands keep the same 32-bit pattern
                                        // in the default unchecked context.
                                        sidex0 = (uint)((ProtocolManager2Impl)protocolMan).GetAddressItem(SIDEX0).Data;
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                    lastError = protocolMan.Write(GETSIDEX1);
                                    if (lastError == 0)
                                    {
                                        sidex1 = (uint)((ProtocolManager2Impl)protocolMan).GetAddressItem(SIDEX1).Data;
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                    // Example: stored Sid0 100 and encoder SIDex[0] 100 keep both
                                    // values read from the encoder; an encoder reporting 101 leads
                                    // to 0 and 0 being written.
                                    if (sidex0 != ((SystemItem2)sys).Sid0)
                                    {
                                        sidex0 = 0;
                                        sidex1 = 0;
                                    }
                                }
                                else
                                {
                                    //あり得ないブロック
                                    return false;
                                }

                                ((ProtocolManager2Impl)protocolMan).GetAddressItem(MEXESIDEX0).Data = (int)sidex0;
                                // Each item is filled before its SET command runs, and both writes
                                // must succeed for retVal to become true.
                                lastError = protocolMan.Write(SETMEXESIDEX0);
                                if (lastError != 0)
                                {
                                    return false;
                                }
                                ((ProtocolManager2Impl)protocolMan).GetAddressItem(MEXESIDEX1).Data = (int)sidex1;
                                lastError = protocolMan.Write(SETMEXESIDEX1);
                                if (lastError != 0)
                                {
                                    return false;
                                }

                                retVal = true;
                            }
						}
					}
				}
				else if( retDialogResult == DialogResult.Cancel )
				{
					//ダウンロード中のキャンセルの場合、ダウンロード必須として
					//ドライブ許可するかどうか判別するために次のifで外に抜けないようにしておく。
					if( (lastError & 0xffff) != (int)VT100LIBRARY.ダウンロードキャンセル )
					{
						// Any cancel other than the download-cancel code returns without
						// re-permitting the drive; lastError holds whatever was set after the
						// reset at entry.
						return false;
					}
					//ダウンロードをキャンセルした場合、NVへの書込み必須状態にする。
					retVal = false;
				}
				else if( retDialogResult == DialogResult.Abort )
				{
                    //ダウンロード中に通信エラーが発生した場合は、リードモード解除を行う。
                    //通信エラーで失敗した場合は、キャンセルと同じとしてダウンロード必須にする。
                    dlData = 2;

                    lastError = dwlLgc.LastError;
                    
                    // A port error from the download returns at once; otherwise ReadNv runs for
                    // the same range, and only a port error from it also returns early.
                    bool retry = commuCommonLgc.CheckPortError( lastError );
                    if (!retry)
                    {
                        // リードモード解除
                        if (!nvLgc.ReadNv(range))
                        {
                            retry = commuCommonLgc.CheckPortError(nvLgc.LastError);
                        }
                    }
                    if (retry)
                    {
                        return false;
                    }

					retVal = false;
				}
			}

            // Every path that reaches here re-permits the drive unless either dialog reported
            // shutdown; a failure overrides retVal and reports Abort.
            if (!dwlLgc.GetDialog().ShutDownStatus && !nvLgc.ShutDownStatus &&
                !driveManLgc.PermissionDrive())
			{
				lastError = driveManLgc.LastError;
				retDialogResult = DialogResult.Abort;
				return false;
			}

			// True only after download, NV write and ID exchange all succeed, or for the
			// not-selected case.
			return retVal;
		}

        /// <summary>
        /// CONFIG実行用のデータを書き込んだかどうかを示すフラグを取得する
        /// </summary>
        public bool IsConfig
        {
            get
            {
                return isConfig;
            }
        }


        private int GetLastError(int errorCode)
        {
            // ORs the code with this class's function and object category values; SetLastError
            // stores the result in lastError.
            return errorCode | (int)VT100LIBRARY.ファンクション | (int)VT100LIBRARY.ダウンロードスーパーロジックオブジェクト;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
	}
}
