/*
 * Runs a history refresh as a function: an optional suspend write, a history read through the code
 * logic, a redraw of the top view manager and an optional resume write. Logics arrive through
 * AddLogic, which keeps the code logic and stores write logics by key, and only the keys
 * HistoryRenewalSuspend and HistoryRenewalResumed are looked up. Errors other than port errors are
 * shown through the error message manager, with some codes swapped for message codes through
 * swapMessageCodeTbl.
 */
namespace VT1Lib
{
    using MEXE02CommonLib;
    using System.Collections;
    using System.Windows.Forms;

    public class HistoryStartFunctionImpl : MonitorStartFunctionImpl
    {
        private const string SUSPEND = "HistoryRenewalSuspend";
        private const string RESUMED = "HistoryRenewalResumed";
        private ICodeLogic codeLgc;
        private Hashtable suspendResumedLgcTbl = new Hashtable();
        private ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

        public HistoryStartFunctionImpl(CmdDataManagerImpl dataMan) : base(dataMan) 
        {
        }

        /// <summary>
        /// A function without a code logic is rejected, because UpdateViewHistory calls it without
        /// a null check.
        /// </summary>
        public override bool CheckSetLogic()
        {
            bool res = true;
            if (codeLgc == null)
            {
                SetLastError(800);
                res = false;
            }
            return res;
        }

        public override bool DoFunction()
        {
            lastError = 0;
            return UpdateViewHistory();
        }

        /// <summary>
        /// An ICodeLogic replaces any earlier one, and a CmdWriteLogic is stored under its key,
        /// where Hashtable.Add throws if that key is already present. Any other object is ignored,
        /// but true is still returned.
        /// </summary>
        public override bool AddLogic(string key, object o)
        {
            if (o is ICodeLogic)
            {
                codeLgc = (ICodeLogic)o;
            }
            else if (o is CmdWriteLogic)
            {
                suspendResumedLgcTbl.Add(key, o);
            }
            return true;
        }

        private bool UpdateViewHistory()
        {
            bool res = false;
            lastError = 0;
            // 一時停止指示
            CmdWriteLogic temp = (CmdWriteLogic)suspendResumedLgcTbl[SUSPEND];
            // If the suspend write fails, the function returns early, and neither the read nor the
            // resume runs. A function set up without a suspend logic writes nothing here.
            res = (temp == null) || CmdWrite(temp);
            if (!res)
            {
                return res;
            }
            // 履歴読込
            res = codeLgc.ReadHistory();
            if (!res)
            {
                lastError = codeLgc.LastError;
            }
            else
            {
                // 描画
                IViewManager topViewMan = dataMan.ViewManager;
                // Local code 5394 is set when the data manager has no view manager.
                if (topViewMan == null)
                {
                    SetLastError(5394);
                    res = false;
                }
                else
                {
                    // History-aware managers such as HistoryBaseViewManagerImpl get
                    // UpdateViewHistory, and others get a plain UpdateView.
                    if (topViewMan is IViewManager2)
                    {
                        res = ((IViewManager2)topViewMan).UpdateViewHistory();
                    }
                    else
                    {
                        res = topViewMan.UpdateView();
                    }
                    if (!res)
                    {
                        lastError = ((ILastError)topViewMan).LastError;
                    }
                }
            }
            if (!res)
            {
                // Port errors get no message here. For other errors the low 16 bits of lastError
                // are looked up: a hit shows the swapped message code offset by GetLastError, and
                // a miss shows the raw code 5671.
                if (dataMan.CheckPortError(lastError))
                {
                }
                else
                {
                    int errCode = 5671;
                    if (swapMessageCodeTbl.ContainsKey(lastError & 0xffff))
                    {
                        errCode = GetLastError((int)swapMessageCodeTbl[lastError & 0xffff]);
                    }
                    errMesManager.SetError(errCode, lastError, MessageBoxButtons.OK);
                }
            }
            // 再開指示
            temp = (CmdWriteLogic)suspendResumedLgcTbl[RESUMED];
            // Resume runs even after a read or draw failure. The return value is the result of the
            // resume alone, or of the read and draw when no resume logic is set.
            if (temp != null)
            {
                res = CmdWrite(temp);
            }

            return res;
        }

        /// <summary>
        /// Writes one command. On failure it stores the logic's error and shows it unless it is a
        /// port error, using the swapped message code when the low 16 bits are in the table and the
        /// error itself otherwise.
        /// </summary>
        private bool CmdWrite(CmdWriteLogic cmdLgc)
        {
            bool res;

            res = cmdLgc.WriteCmd();
            if (!res)
            {
                lastError = cmdLgc.LastError;
                if (dataMan.CheckPortError(lastError))
                {
                }
                else
                {
                    int errCode = lastError;
                    if (swapMessageCodeTbl.ContainsKey(errCode & 0xffff))
                    {
                        errCode = GetLastError((int)swapMessageCodeTbl[errCode & 0xffff]);
                    }
                    errMesManager.SetError(errCode, lastError, MessageBoxButtons.OK);
                }
            }

            return res;
        }
        private int GetLastError(int errorCode)
        {
            return (errorCode + 402653184 + 48431104);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
