using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Finds which drivers answer on the axes of a series, over one application protocol manager:
    /// for every axis it sends the search command (the first generalcommand; its answer holds PID
    /// and SID) in a worker thread while a progress dialog (loadlogic ProgressDialog) is shown.
    /// Error codes listed as unconnectionerrorcode mean "no driver on this axis" (the axis stays
    /// null); any other error stops the search. An optional GetStringLogic adds a text per axis; an
    /// optional login logic logs in before the search and out after it.
    /// </summary>
    public class SystemSearchLogicImpl : ISystemSearchLogic, IAddLogic, ICancelLogic, ILastError
    {
        protected IProtocolManager protMan;
        protected string protManName;
        protected int lastError = 0;

        /// <summary>
        /// Search command keys, axis → SearchSystemItem (null: nothing answered).
        /// </summary>
        protected ArrayList cmdKeyList = new ArrayList();
        protected Hashtable searchTable = new Hashtable();
        protected ArrayList unConnectionErrorCodeList = new ArrayList();

        protected ProgressDialog prgDlg;
        protected GetStringLogicImpl getStringLgc;
        protected ILoginLogoutLogic loginoutLgc;
        protected ManualResetEvent searchCompleteEvent = new ManualResetEvent(false);
        protected bool cancelFlg = false;
        protected bool isFinedFlg = false;
        protected bool useLoginCommandKey = true;
        protected bool useID = true;
        protected DialogResult result = DialogResult.None;

        public SystemSearchLogicImpl(string protManName, IProtocolManager protMan)
        {
            this.protManName = protManName;
            this.protMan = protMan;
        }

        #region 設定
        public void AddSearchCommandKey(string key)
        {
            cmdKeyList.Add(key);
        }

        public void AddUnConnectionErrorCode(int code)
        {
            unConnectionErrorCodeList.Add(code & 0xFFFF);
        }

        public bool SetSearchAxisList(ArrayList axisList)
        {
            searchTable.Clear();
            foreach (AxisItem axisItem in axisList)
            {
                searchTable[axisItem.Axis] = null;
            }
            return true;
        }

        public bool AddLogic(string key, object o)
        {
            if (o is ProgressDialog)
            {
                prgDlg = (ProgressDialog)o;
            }
            else if (o is GetStringLogicImpl)
            {
                getStringLgc = (GetStringLogicImpl)o;
            }
            else if (o is ILoginLogoutLogic)
            {
                loginoutLgc = (ILoginLogoutLogic)o;
            }
            else
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        public bool CheckSetLogic()
        {
            if (prgDlg == null || cmdKeyList.Count == 0)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Whether each axis is logged in (with the protocol manager's latest login command)
        /// before it is asked.
        /// </summary>
        public bool UseLoginCommandKey
        {
            set { useLoginCommandKey = value; }
        }

        /// <summary>
        /// Whether the axes are addressed by their ID; without, only the axis the protocol manager
        /// is set to is asked.
        /// </summary>
        public bool UseID
        {
            set { useID = value; }
        }

        public string ProtocolManagerName
        {
            get { return protManName; }
        }
        #endregion

        #region 検索
        public DialogResult Result
        {
            get { return result; }
        }

        /// <summary>
        /// True when the last search found at least one driver.
        /// </summary>
        public bool IsFined
        {
            get { return isFinedFlg; }
        }

        public Hashtable GetSearchResult()
        {
            return searchTable;
        }

        public bool SearchSystem()
        {
            if (!useID)
            {
                return SearchSystem(protMan.GetAxis());
            }
            return Search();
        }

        public bool SearchSystem(int axis)
        {
            searchTable.Clear();
            searchTable[axis] = null;
            return Search();
        }

        /// <summary>
        /// Runs CheckSystemThread beside the progress dialog; true when it ran to the end.
        /// </summary>
        protected virtual bool Search()
        {
            lastError = 0;
            cancelFlg = false;
            isFinedFlg = false;
            // each search starts afresh: no result and an empty table (a search that stops before its
            // dialog, as a login the driver does not answer, reports its error, not the earlier rows)
            result = DialogResult.None;
            foreach (object axis in new ArrayList(searchTable.Keys))
            {
                searchTable[axis] = null;
            }
            searchCompleteEvent.Reset();
            prgDlg.SetMaxCount(searchTable.Count);
            prgDlg.SetCancelLogic(this);
            // the callers (upload to a new document, the doc upload's fallback) leave the port closed
            if (!protMan.OpenPort(protMan.GetAxis()))
            {
                lastError = ((ILastError)protMan).LastError;
                return false;
            }
            // a login logic (V2 link) settles the protocol version the search commands are built for
            if (loginoutLgc != null && !loginoutLgc.Login(null))
            {
                lastError = loginoutLgc.LastError;
                protMan.ClosePort();
                return false;
            }
            // the search starts once the dialog is up, so that its progress calls find a window
            EventHandler start = null;
            start = delegate
            {
                prgDlg.Shown -= start;
                Thread thread = new Thread(CheckSystemThread);
                thread.IsBackground = true;
                thread.Start();
            };
            prgDlg.Shown += start;
            result = prgDlg.ShowDialog();
            if (result == DialogResult.Cancel)
            {
                cancelFlg = true;
                SetLastError(0x820);
            }
            searchCompleteEvent.WaitOne();
            if (loginoutLgc != null)
            {
                loginoutLgc.Logout(0);
            }
            protMan.ClosePort();
            return result == DialogResult.OK;
        }

        /// <summary>
        /// Asks every axis of searchTable (worker thread); moves the progress dialog on per axis.
        /// </summary>
        public virtual void CheckSystemThread()
        {
            int protAxis = protMan.GetAxis();
            ArrayList axes = new ArrayList(searchTable.Keys);
            foreach (int axis in axes)
            {
                if (cancelFlg)
                {
                    break;
                }
                if (useID)
                {
                    protMan.SetAxis(axis);
                }
                if (useLoginCommandKey && protMan.LatestLoginCommandKey != "" && !SendCommand(protMan.LatestLoginCommandKey, true))
                {
                    prgDlg.Discontinu();
                    break;
                }
                SearchSystemItem item;
                if (!ReadSystemItem(out item))
                {
                    prgDlg.Discontinu();
                    break;
                }
                if (item != null && getStringLgc != null)
                {
                    string addStr = getStringLgc.GetString();
                    if (addStr == null)
                    {
                        lastError = getStringLgc.LastError;
                        prgDlg.Discontinu();
                        break;
                    }
                    item.AdditionalStrings = addStr;
                }
                searchTable[axis] = item;
                isFinedFlg |= item != null;
                prgDlg.Continue();
            }
            protMan.SetAxis(protAxis);
            searchCompleteEvent.Set();
        }

        /// <summary>
        /// Asks the current axis: the first search command's answer holds PID and SID. False
        /// stops the search; item null means no driver answered.
        /// </summary>
        protected virtual bool ReadSystemItem(out SearchSystemItem item)
        {
            item = null;
            string key = (string)cmdKeyList[0];
            if (!SendCommand(key, false))
            {
                return false;
            }
            if (lastError == 0)
            {
                ICommandData data = protMan.GetCommandData(key);
                item = CreateSystemItem();
                item.Pid = (uint)(ushort)data.ResData23;
                item.Sid = (uint)(ushort)data.ResData01;
            }
            return true;
        }

        protected virtual SearchSystemItem CreateSystemItem()
        {
            return new SearchSystemItem();
        }

        /// <summary>
        /// Sends one command; false (search stopped) on an error that is not a "not connected" one.
        /// </summary>
        protected bool SendCommand(string command, bool login)
        {
            lastError = login ? protMan.WriteSP(command) : protMan.Write(command);
            return lastError == 0 || unConnectionErrorCodeList.Contains(lastError & 0xFFFF);
        }
        #endregion

        #region ICancelLogic
        public void CancelProcess()
        {
            cancelFlg = true;
        }

        public void ShutDownCancelProcess()
        {
            cancelFlg = true;
        }

        public void ShutDownClearSendData()
        {
            protMan.ClearSendData();
        }
        #endregion

        public int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (124 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
