/*
 * Runs an NV initialization like InitializeFunctionImpl, but also requires a ConfigLogicImpl and
 * uses a different step order. DoFunction goes online, asks for a data range and an optional
 * confirmation, opens the port, logs in, checks the control unit and prohibits drive. It then
 * initializes NV for that range and checks whether a reboot is needed; if so, it runs the
 * configuration logic. Only after that does it clear the serial number and permit drive again.
 * Every path ends at processEnd, which shows one message chosen from lastError, and the method
 * always returns true.
 */
using System;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class InitializeFunction2Impl : InitializeFunctionImpl
    {
        /// <summary>
        /// Set through the "ConfigLogic" entry in LgcTbl. CheckSetLogic fails with 800 while it is
        /// still null.
        /// </summary>
        protected ConfigLogicImpl configLgc;

        public InitializeFunction2Impl(IDocument doc)
            : base(doc)
        {
            LgcTbl.Add("ConfigLogic", new SetLogic(SetConfigLgc));
        }

        public override bool CheckSetLogic()
        {
            if (configLgc == null)
            {
                SetLastError(800);
                return false;
            }

            return base.CheckSetLogic();
        }

        public override bool DoFunction()
        {
            bool isReboot = false;

            lastError = 0;
            // Checked before going online, so this early exit has no status bar or port to undo.
            if (portLgc.IsOpen)
            {
                SetLastError(5800);
                goto processEnd;
            }

            // StatusBarテキスト取得
            string statusTxt = (string)resourceTable["StatusBarTxt"];


            // オンラインする
            if (!statusBarMan.SetOnline(statusTxt, 5458))
            {
                lastError = statusBarMan.LastError;
                goto processEnd;
            }

            // データ範囲選択指示ダイアログ表示
            if (dataRangeSelectDlg.ShowDialog() == DialogResult.Cancel)
            {
                // A cancel in the range dialog is reported as 5450. The port is not open yet, so
                // only the status bar is reset.
                SetLastError(5450);
                statusBarMan.SetOffline();
                goto processEnd;
            }

            int getData = dataRangeSelectDlg.Range;

            // The chosen range selects the confirmation entry. For example, range 2 looks up
            // "InitializeWarningMessage2". With no entry the Hashtable returns null, and no
            // question is asked.
            object o = chkMessageCodeTbl["InitializeWarningMessage" + getData.ToString()];

            if (o != null)
            {
                // The stored code is shown exactly as registered, without this class's offset.
                int code = (int)o;
                // 確認メッセージ表示(初期化範囲選択に関する警告メッセージ)
                if (errMesManager.SetError(code, MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    SetLastError(5450);
                    statusBarMan.SetOffline();
                    goto processEnd;
                }
            }

            if (!portLgc.Open())
            {
                lastError = portLgc.LastError;
                // The session is not logged in yet, so there is no logout; the port is closed and
                // the status bar reset directly.
                portLgc.Close();
                statusBarMan.SetOffline();
                goto processEnd;
            }

            // Error responses received during login are written into lastError through
            // OnErrorResponse.
            CommandRequestResponseHandler handler = new CommandRequestResponseHandler(OnErrorResponse);

            // ログイン処理
            if (!loginoutLgc.Login(handler))
            {
                CommErrorProcess(loginoutLgc.LastError);
                goto processEnd;
            }

            bool isMpu;
            bool isDataType;

            // 制御ユニット情報チェック
            if (!chkSysLgc.CheckSystem(out isMpu, out isDataType))
            {
                // CommErrorProcess(int) stores the code, then logs out, closes the port and goes
                // offline.
                CommErrorProcess(lastError = chkSysLgc.LastError);
                goto processEnd;
            }

            // MPUチェック結果あり
            // MPU不一致
            if (!isMpu)
            {
                SetLastError(5648);
                CommErrorProcess();
                goto processEnd;
            }

            // データ種別チェック結果あり
            // データ種別不一致
            if (!isDataType)
            {
                SetLastError(5649);
                CommErrorProcess();
                goto processEnd;
            }

            if (!driveManLgc.ProhibitionDrive())
            {
                CommErrorProcess(driveManLgc.LastError);
                lastError = driveManLgc.LastError;
                // Keeps the low 16 bits of the drive error as the key into swapMessageCodeTbl. On
                // a match, lastError is replaced by the mapped code, re-based on this class's
                // offset.
                int preErr = lastError & 0x0000ffff;
                if (swapMessageCodeTbl.ContainsKey(preErr))
                {
                    SetLastError((int)swapMessageCodeTbl[preErr]);
                }
                goto processEnd;
            }

            // Stored before InitializeNv, so ShutDownCancelProcess, reachable through the progress
            // dialog's cancel logic set next, works on the same range.
            getRange = getData;

            // プログレスバーダイアログのキャンセル処理を設定する
            nvLgc.GetDialog().SetCancelLogic(this);

            // 初期化処理を行う
            if (!nvLgc.InitializeNv(getData))
            {
                CommErrorProcess(nvLgc.LastError);
                fu.IsSynchro = false;
                goto processEnd;
            }

            // RebootNV確認
            if (!nvLgc.CheckReboot(out isReboot))
            {
                CommErrorProcess(nvLgc.LastError);
                fu.IsSynchro = false;
                goto processEnd;
            }

            // When a reboot is needed, the I/F configuration runs. If its result is OK,
            // configLgc.IsReboot replaces the flag; otherwise the flag stays true.
            if (isReboot)
            {
                // I/F関連NV設定
                if (!configLgc.ConfigraionParameter())
                {
                    CommErrorProcess(configLgc.LastError);
                    fu.IsSynchro = false;
                    goto processEnd;
                }

                if (configLgc.Result == DialogResult.OK)
                {
                    isReboot = configLgc.IsReboot;
                }
            }


            // シリアル番号クリアを行う
            if (!seriLgc.ClearSerial())
            {
                CommErrorProcess(seriLgc.LastError);
                fu.IsSynchro = false;
                goto processEnd;
            }

            // 駆動許可要求
            if (!driveManLgc.PermissionDrive())
            {
                CommErrorProcess(driveManLgc.LastError);
                fu.IsSynchro = false;
                goto processEnd;
            }

            // Success path: logs out with lastError still 0, closes the port and goes offline.
            CommErrorProcess();

            // fu.IsSynchro is cleared on every path past InitializeNv, including success.
            fu.IsSynchro = false;

            processEnd:

            if (lastError == 0)
            {
                // On success, a needed reboot adds message 5445 as a second code next to 5449.
                if (isReboot)
                {
                    errMesManager.SetError(GetLastError(5449), GetLastError(5445), MessageBoxButtons.OK);
                }
                else
                {
                    errMesManager.SetError(GetLastError(5449), MessageBoxButtons.OK);
                }
            }
            else if (lastError == GetLastError(5450))
            {
                // A user cancel shows only the cancel message. Any other failure shows 5635
                // together with the actual code.
                errMesManager.SetError(lastError, MessageBoxButtons.OK);
            }
            else
            {
                errMesManager.SetError(GetLastError(5635), lastError, MessageBoxButtons.OK);
            }

            return true;
        }

        protected virtual void SetConfigLgc(Object o)
        {
            configLgc = (ConfigLogicImpl)o;
        }

        private int GetLastError(int errorCode)
        {
            // For example, 5450 + 402653184 + 21561344 = 424219978, the value the cancel check
            // above compares against.
            return errorCode + 402653184 + 21561344;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }

}
