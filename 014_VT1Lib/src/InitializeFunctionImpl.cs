/*
 * Carries out NV initialization of a connected unit and holds the logic objects and message tables
 * it needs. The constructor registers each logic key in LgcTbl with a setter. Parsers then fill
 * the object through AddLogic, AddConfirmingMessageCode and AddSwapMessageCode. CheckSetLogic
 * requires the drive, serial, NV and shutdown NV logics. DoFunction runs the whole session, from
 * going online to logout, and shows a single message at the end. ShutDownCancelProcess is the hook
 * handed to the NV progress dialog.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class InitializeFunctionImpl : DataCommunicationFunctionImpl,
                                            ICancelLogic,
                                            IConfirmingMessageCode2,
                                            ISwapMessageCode
    {
        /// <summary>
        /// Confirmation message codes keyed by "InitializeWarningMessage" plus the range number.
        /// Each key can be added only once.
        /// </summary>
        protected Hashtable chkMessageCodeTbl = new Hashtable();
        /// <summary>
        /// Maps the low 16 bits of a drive-prohibition error to a replacement message code.
        /// </summary>
        protected Hashtable swapMessageCodeTbl = new Hashtable();
        /// <summary>
        /// Created in the constructor from protocolMan, not supplied by a parser.
        /// </summary>
        protected CommuCommonLogic commuCommonLgc;
        protected DriveManageLogic driveManLgc;
        protected SerialLogic seriLgc;
        protected NvLogic nvLgc;
        /// <summary>
        /// A second NV logic, run only from ShutDownCancelProcess.
        /// </summary>
        protected NvLogic shDnNvLgc;

        /// <summary>
        /// The range chosen in the latest DoFunction run, kept so that ShutDownCancelProcess can
        /// reuse it.
        /// </summary>
        protected int getRange;

        public InitializeFunctionImpl(IDocument doc) : base(doc)
        {
            LgcTbl.Add("SerialLogic", new SetLogic(SetSeriLgc));
            LgcTbl.Add("NvLogic", new SetLogic(SetNvLgc));
            LgcTbl.Add("DriveManageLogic", new SetLogic(SetDriveManageLgc));
            LgcTbl.Add("InitializeDataRangeSelectDialog", new SetLogic(SetDialog));
            LgcTbl.Add("ShutDownNvLogic", new SetLogic(SetShutDownNvLgc));
            commuCommonLgc = new CommuCommonLogic(protocolMan);
        }

        /// <summary>
        /// Order of the cancel: stop the running transfer, drop the queued send data, then run the
        /// shutdown NV logic on getRange if it is set. A failure of that last step is kept in
        /// lastError.
        /// </summary>
        public virtual void ShutDownCancelProcess()
        {
            // 通信データ送信をキャンセルする
            commuCommonLgc.Cancel();

            // 通信データ送信リストから初期化設定NVキーを削除
            protocolMan.ClearSendData();

            // シャットダウン処理を行う
            if (shDnNvLgc != null)
            {
                if (!shDnNvLgc.InitializeNv(getRange))
                {
                    lastError = shDnNvLgc.LastError;
                }
            }
        }

        public virtual void ShutDownClearSendData()
        {
        }


        public virtual void CancelProcess()
        {
        }


        public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            if (chkMessageCodeTbl.ContainsKey(messageKey))
            {
                // A duplicate key fails with 302, and the first code stays.
                SetLastError(302);
                return false;
            }

            chkMessageCodeTbl.Add(messageKey, messageCode);

            return true;
        }

        public virtual bool AddSwapMessageCode(int orgCode, int newCode)
        {
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                // A duplicate original code fails with 801, and the first mapping stays.
                SetLastError(801);
                return false;
            }

            swapMessageCodeTbl.Add(orgCode, newCode);

            return true;
        }



        public override bool AddLogic(string key, Object o)
        {
            // An empty key or a null object is rejected with 800 before the base class sees it.
            if (key.Equals("") || o == null)
            {
                SetLastError(800);
                return false;
            }

            return base.AddLogic(key, o);
        }

        public override bool CheckSetLogic()
        {
            // All four logics must be present; otherwise 800.
            if (driveManLgc == null || seriLgc == null || nvLgc == null || shDnNvLgc == null)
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
            // An already open port gives 5800 before going online, so nothing needs to be undone.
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
                // Cancel in the range dialog: 5450, and the status bar goes offline.
                SetLastError(5450);
                statusBarMan.SetOffline();
                goto processEnd;
            }

            int getData = dataRangeSelectDlg.Range;

            // For range 3 the key is "InitializeWarningMessage3". A missing key yields null, so no
            // confirmation is asked.
            object o = chkMessageCodeTbl["InitializeWarningMessage" + getData.ToString()];

            if (o != null)
            {
                int code = (int)o;
                // 確認メッセージ表示(初期化範囲選択に関する警告メッセージ)
                if (errMesManager.SetError(code, MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    // Answering anything but Yes is treated like the dialog cancel.
                    SetLastError(5450);
                    statusBarMan.SetOffline();
                    goto processEnd;
                }
            }

            if (!portLgc.Open())
            {
                // Not logged in yet, so the port is closed and the status bar reset without a
                // logout.
                lastError = portLgc.LastError;
                portLgc.Close();
                statusBarMan.SetOffline();
                goto processEnd;
            }

            // The handler writes error responses from login into lastError through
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
                // The assignment inside the argument stores the code, and CommErrorProcess then
                // logs out and closes the port.
                CommErrorProcess(lastError = chkSysLgc.LastError);
                goto processEnd;
            }

            // MPUチェック結果あり
            // MPU不一致
            if (!isMpu)
            {
                // MPU mismatch gives 5648. The session is already logged in, so CommErrorProcess
                // logs out and closes the port.
                SetLastError(5648);
                CommErrorProcess();
                goto processEnd;
            }

            // データ種別チェック結果あり
            // データ種別不一致
            if (!isDataType)
            {
                // Data type mismatch gives 5649, with the same cleanup.
                SetLastError(5649);
                CommErrorProcess();
                goto processEnd;
            }

            if (!driveManLgc.ProhibitionDrive())
            {
                CommErrorProcess(driveManLgc.LastError);
                lastError = driveManLgc.LastError;
                // The offsets added by the GetLastError methods shown here are multiples of 65536,
                // so a code below 65536 survives the mask. For example, 414651920 & 0xffff is
                // 5648.
                int preErr = lastError & 0x0000ffff;
                if (swapMessageCodeTbl.ContainsKey(preErr))
                {
                    SetLastError((int)swapMessageCodeTbl[preErr]);
                }
                goto processEnd;
            }

            // Stored before the dialog's cancel logic is set and InitializeNv starts, so a cancel
            // during the transfer uses this range.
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
            

            // In this class, drive is permitted right after InitializeNv, before the reboot check
            // and the serial clear.
            if (!driveManLgc.PermissionDrive())
            {
                CommErrorProcess(driveManLgc.LastError);
                fu.IsSynchro = false;
                goto processEnd;
            }

            // RebootNV確認
            if (!nvLgc.CheckReboot(out isReboot))
            {
                // A failure here comes after drive was permitted again, and still logs out and
                // clears fu.IsSynchro.
                CommErrorProcess(nvLgc.LastError);
                fu.IsSynchro = false;
                goto processEnd;
            }

            // シリアル番号クリアを行う
            if (!seriLgc.ClearSerial())
            {
                CommErrorProcess(seriLgc.LastError);
                fu.IsSynchro = false;
                goto processEnd;
            }

            // Success: log out with lastError still 0, close the port and go offline.
            CommErrorProcess();

            fu.IsSynchro = false;

        processEnd:

            if (lastError == 0)
            {
                if (isReboot)
                {
                    // When NV asked for a reboot, success shows 5449 together with 5445.
                    errMesManager.SetError(GetLastError(5449), GetLastError(5445), MessageBoxButtons.OK);
                }
                else
                {
                    errMesManager.SetError(GetLastError(5449), MessageBoxButtons.OK);
                }
            }
            else if (lastError == GetLastError(5450))
            {
                // The user's cancel shows only its own message.
                errMesManager.SetError(lastError, MessageBoxButtons.OK);
            }
            else
            {
                // Any other failure shows 5635 followed by the actual error code.
                errMesManager.SetError(GetLastError(5635), lastError, MessageBoxButtons.OK);
            }

            // Always true; callers read the outcome from lastError and the message shown.
            return true;
        }


        protected virtual void CommErrorProcess(int lasterror)
        {
            // Overwrites lastError before the cleanup, so Logout receives this code.
            lastError = lasterror;
            CommErrorProcess();
        }

        protected virtual void CommErrorProcess()
        {
            // Logout gets the current lastError, and the port is closed only after it.
            loginoutLgc.Logout(lastError);
            portLgc.Close();
            statusBarMan.SetOffline();
        }

        public virtual void OnErrorResponse(int result)
        {
            // Called by the login handler; a later step can still overwrite this value.
            lastError = result;
        }

        protected virtual void SetDriveManageLgc(Object o)
        {
            driveManLgc = (DriveManageLogic)o;
        }

        protected virtual void SetSeriLgc(Object o)
        {
            seriLgc = (SerialLogic)o;
        }

        protected virtual void SetNvLgc(Object o)
        {
            nvLgc = (NvLogic)o;
        }

        protected virtual void SetShutDownNvLgc(Object o)
        {
            shDnNvLgc = (NvLogic)o;
        }

        private int GetLastError(int errorCode)
        {
            // The offset is 402653184 + 11993088 = 414646272, so 5450 becomes 414651722.
            return errorCode + 402653184 + 11993088;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }

}
