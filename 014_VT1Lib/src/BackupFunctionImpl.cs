/*
 * Runs the whole backup as one user command. The constructor adds a BackupDialog entry to the
 * inherited logic table so AddLogic can inject the dialog, and CheckSetLogic requires it before
 * checking the base requirements. DoFunction walks a fixed chain: status bar online, dialog,
 * Yes/No confirmation, port open, login, system check, drive lock, backup with the dialog's keys,
 * and drive unlock. Every step after login ends through CommErrorProcess, which logs out, closes
 * the port and clears the status bar. The final message is chosen from lastError alone.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class BackupFunctionImpl : BackupRestoreFunctionImpl
    {
        //******************************************************************************
        //機　能： コンストラクタ
        //******************************************************************************
        public BackupFunctionImpl(IDocument doc)
            : base(doc)
        {
            LgcTbl.Add("BackupDialog", new SetLogic(SetDialog));
        }
        //******************************************************************************
        //機　能： ファンクション実行
        //******************************************************************************
        public override bool DoFunction()
        {
            bool ret;
            bool swapFlag = false;

            lastError = 0;

            // Hashtable returns null for a missing key, so without a StatusBarTxt resource the
            // title is null.
            string title = (string)resourceTable["StatusBarTxt"];

            if (!statusBarMan.SetOnline(title, 5467))
            {
                lastError = statusBarMan.LastError;
            }
            else
            {
                // A cancel here stores this class's 5453, so the end message shows the plain
                // cancel text instead of the general failure wrapper.
                DialogResult dlgRet = backupDlg.ShowDialog();

                if (dlgRet == DialogResult.Cancel)
                {
                    SetLastError(5453);
                    statusBarMan.SetOffline();
                }
                else
                {
                    // Any answer other than Yes is handled as a cancel with the same 5453.
                    dlgRet = errMesManager.SetError(5600,
                                                    MessageBoxButtons.YesNo);

                    if (dlgRet != DialogResult.Yes)
                    {
                        SetLastError(5453);
                        statusBarMan.SetOffline();
                    }
                    else
                    {
                        // ポートのオープン処理
                        ret = portLgc.Open();

                        // コマンド要求応答発生時の実装を決める
                        CommandRequestResponseHandler commandRequestResponseHandler = this.OnErrorResponse;

                        // The handler built above sends error responses during login to
                        // OnErrorResponse, which overwrites lastError with the reported result.
                        if (ret)
                        {
                            // ログイン処理
                            ret = loginoutLgc.Login(commandRequestResponseHandler);

                            if (ret)
                            {
                                // システムチェック
                                bool chksrvhopCheck;
                                bool chkNeedSurvCheck;
                                bool chkNeedFirmCheck;

                                // Only the V2 checker reports the firmware condition; with any
                                // other checker it is set to true, so that check cannot fail.
                                if (chkSysLgc is CheckSystemLogic2V2Impl)
                                {
                                    ret = ((CheckSystemLogic2V2Impl)chkSysLgc).CheckSystem(out chksrvhopCheck, out chkNeedSurvCheck, out chkNeedFirmCheck);
                                }
                                else
                                {
                                    ret = chkSysLgc.CheckSystem(out chksrvhopCheck, out chkNeedSurvCheck);
                                    chkNeedFirmCheck = true;    // 常用相当
                                }
                                
                                if (ret)
                                {
                                    // The three conditions are checked in order and only the first
                                    // false one is reported: 5648, then 5649, then 5657.
                                    if (!chksrvhopCheck)
                                    {
                                        SetLastError(5648);
                                        CommErrorProcess();
                                    }
                                    else if (!chkNeedSurvCheck)
                                    {
                                        SetLastError(5649);
                                        CommErrorProcess();
                                    }
                                    else if (!chkNeedFirmCheck)
                                    {
                                        SetLastError(5657);
                                        CommErrorProcess();
                                    }
                                    else
                                    {
                                        // ドライブ操作禁止処理
                                        if (!driveManLgc.ProhibitionDrive())
                                        {
                                            CommErrorProcess(driveManLgc.LastError);
                                            lastError = driveManLgc.LastError;
                                            // Only the low 16 bits are matched against the swap
                                            // table. For example, an error whose low half equals
                                            // an orgCode added through AddSwapMessageCode is
                                            // replaced by that newCode plus this class's offsets.
                                            int err = driveManLgc.LastError & 0xffff;
                                            if (swapMessageCodeTbl.ContainsKey(err))
                                            {
                                                SetLastError((int)swapMessageCodeTbl[err]);
                                            }
                                        }
                                        else
                                        {
                                            // Hands this function to the backup logic's dialog as
                                            // its cancel handler before the transfer starts.
                                            backupRestoreLgc.GetDialog().SetCancelLogic(this);

                                            string accKey = backupDlg.GetAccessKey();
                                            string wrtKey = backupDlg.GetWriteKey();

                                            // バックアップ処理
                                            if (!backupRestoreLgc.Backup(accKey, wrtKey))
                                            {
                                                // CommErrorProcess copies the backup error into
                                                // lastError first, so the swap lookup below reads
                                                // that value.
                                                CommErrorProcess(backupRestoreLgc.LastError);
                                                int err = lastError & 0xffff;
                                                if (swapMessageCodeTbl.ContainsKey(err))
                                                {
                                                    SetLastError((int)swapMessageCodeTbl[err]);
                                                }
                                            }
                                            else if (!driveManLgc.PermissionDrive())
                                            {
                                                CommErrorProcess(driveManLgc.LastError);
                                            }
                                            else
                                            {
                                                // The success path also goes through
                                                // CommErrorProcess to log out, close the port and
                                                // clear the status bar, with lastError still 0.
                                                CommErrorProcess();
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    CommErrorProcess(chkSysLgc.LastError);
                                }
                            }
                            else
                            {
                                CommErrorProcess(loginoutLgc.LastError);
                            }
                        }
                        else
                        {
                            // Login never happened, so only the port is closed and the status bar
                            // cleared, with no logout.
                            lastError = portLgc.LastError;
                            portLgc.Close();
                            statusBarMan.SetOffline();
                        }
                    }
                }
            }

            // 処理終了メッセージを表示する
            if (lastError == 0)
            {
                // OKのみ
                if (swapFlag)
                {
                    errMesManager.SetError(GetLastError(5452), 5445, MessageBoxButtons.OK);
                }
                else
                {
                    // lastError 0 shows the completion message 5452. Any code other than this
                    // class's 5453 is shown under the failure message 5650, with the code as
                    // detail.
                    errMesManager.SetError(GetLastError(5452), MessageBoxButtons.OK);
                }
            }
            else if (lastError == GetLastError(5453))
            {
                // OKのみ
                errMesManager.SetError(lastError, MessageBoxButtons.OK);
            }
            else
            {
                // OKのみ
                errMesManager.SetError(GetLastError(5650),
                                              lastError,
                                              MessageBoxButtons.OK);
            }

            // Always returns true: failures reach the user as a message and stay in LastError, not
            // in the return value.
            return true;
        }

        private void SetDialog(object o)
        {
            // Registered under BackupDialog in the constructor; an object of another type throws
            // InvalidCastException here.
            backupDlg = (BackupDialog)o;
        }
        //******************************************************************************
        //機　能： ファンクションを実行する為に必要なメソッドが設定されているかを確認する
        //******************************************************************************
        public override bool CheckSetLogic()
        {
            // This is checked before the base list, so a missing dialog reports 800 from this
            // class's code range.
            if (backupDlg == null)
            {
                SetLastError(800);
                return false;
            }
            return base.CheckSetLogic();
        }

        //*************************************************************************
        //    機　能： ドキュメント固有のエラーコードを返す
        //    引　数： int        errorCode   ：エラーコード
        //    戻り値： エラーコード
        //*************************************************************************
        private int GetLastError(int errorCode)
        {
            // 800 maps to 800 + 402653184 + 27590656 = 430244640; the same offset lets the 5453
            // comparison in DoFunction match.
            return errorCode + 402653184 + 27590656;
        }
        //*************************************************************************
        //    機　能： 最終エラーへの設定
        //    引　数： int        errorCode   ：エラーコード
        //    戻り値： 無し
        //*************************************************************************
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
