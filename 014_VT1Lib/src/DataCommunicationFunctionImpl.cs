using System;
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Base of the functions that move parameter data between the document and the driver
    /// (download, upload, initialize). It holds what they share: the port, login and system-check
    /// logics (loadlogic keys PortLogic, LoginLogoutLogic, CheckSystemLogic), the data-range
    /// dialog (set through SetDialog), the status bar and message managers, resources
    /// (StatusBarTxt), and the table of edit managers per data range (rangeinfo → AddEditManTable).
    /// </summary>
    public abstract class DataCommunicationFunctionImpl : IFunction, IAddLogic, ILastError, IResourceData
    {
        protected delegate void SetLogic(object o);

        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
        protected StatusBarManager statusBarMan = StatusBarManager.GetStatusBarManager();

        /// <summary>
        /// The document the function works on.
        /// </summary>
        protected IDocument fu;
        protected IProtocolManager protocolMan;
        protected int lastError = 0;
        protected bool breakOperation;

        protected Hashtable LgcTbl = new Hashtable();
        protected PortLogic portLgc;
        protected LoginLogoutLogic loginoutLgc;
        protected CheckSystemLogic chkSysLgc;
        protected DataRangeSelectDialog dataRangeSelectDlg;

        protected Hashtable resourceTable = new Hashtable();

        /// <summary>
        /// Range number (as text) → names of the edit data managers the range covers.
        /// </summary>
        protected Hashtable editManTable = new Hashtable();

        public DataCommunicationFunctionImpl(IDocument doc)
        {
            fu = doc;
            protocolMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
            portLgc = new PortLogic(doc);
            LgcTbl.Add("PortLogic", new SetLogic(SetPortLgc));
            LgcTbl.Add("LoginLogoutLogic", new SetLogic(SetLoginoutLgc));
            LgcTbl.Add("CheckSystemLogic", new SetLogic(SetChkSysLgc));
        }

        #region IAddLogic
        /// <summary>
        /// Hands a loaded logic to the setter registered for its key; keys nobody registered are
        /// ignored.
        /// </summary>
        public virtual bool AddLogic(string key, object o)
        {
            if (key.Equals("") || o == null)
            {
                SetLastError(800);
                return false;
            }
            SetLogic setLgc = (SetLogic)LgcTbl[key];
            if (setLgc != null)
            {
                setLgc(o);
            }
            return true;
        }

        public virtual bool CheckSetLogic()
        {
            if (portLgc == null || loginoutLgc == null || chkSysLgc == null)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }
        #endregion

        public abstract bool DoFunction();

        public virtual bool BreakOperation
        {
            get { return breakOperation; }
            set { breakOperation = value; }
        }

        #region IResourceData
        public virtual bool AddResource(string controlName, object resource)
        {
            lastError = 0;
            if (controlName.Equals("") || resource == null || resourceTable.ContainsKey(controlName))
            {
                SetLastError(801);
                return false;
            }
            resourceTable.Add(controlName, resource);
            return true;
        }
        #endregion

        #region データ範囲
        /// <summary>
        /// Range number → names of the edit data managers in that range.
        /// </summary>
        public bool AddEditManTable(string rangeNo, string[] editMans)
        {
            if (rangeNo.Equals("") || editMans == null || editManTable.ContainsKey(rangeNo))
            {
                SetLastError(835);
                return false;
            }
            editManTable.Add(rangeNo, editMans);
            return true;
        }

        /// <summary>
        /// The edit data managers of a range that exist in the document.
        /// </summary>
        private ArrayList GetEditManList(int range)
        {
            ArrayList list = new ArrayList();
            string[] names = (string[])editManTable[range.ToString()];
            if (names == null)
            {
                return list;
            }
            foreach (string name in names)
            {
                object editMan = fu.GetProperty(name);
                if (editMan is IEditDataManager)
                {
                    list.Add(editMan);
                }
            }
            return list;
        }

        /// <summary>
        /// The IDs (gids) of a range.
        /// </summary>
        protected ArrayList GetGidList(int range)
        {
            ArrayList gidList = new ArrayList();
            foreach (IEditDataManager editMan in GetEditManList(range))
            {
                gidList.AddRange(editMan.GetGidList());
            }
            return gidList;
        }

        /// <summary>
        /// Copies of the data of a range; from range 5 up (the difference ranges) only the data
        /// changed since the last download.
        /// </summary>
        protected virtual Data[] GetDatas(int range)
        {
            DataManager dataMan = (DataManager)fu.GetProperty("DataManager");
            ArrayList dataList = new ArrayList();
            foreach (int gid in GetGidList(range))
            {
                Data data = dataMan.GetData(gid);
                if (data.DownloadModifyFlag || range < 5)
                {
                    dataList.Add(data.Clone());
                }
            }
            return (Data[])dataList.ToArray(typeof(Data));
        }

        /// <summary>
        /// The view managers showing the data of a range (to be updated after a transfer).
        /// </summary>
        protected IEnumerable GetViewManList(int range)
        {
            ArrayList viewManList = new ArrayList();
            foreach (object editMan in GetEditManList(range))
            {
                if (editMan is DataManagerBaseImpl)
                {
                    IViewManager viewMan = ((DataManagerBaseImpl)editMan).ViewManager;
                    if (viewMan != null && !viewManList.Contains(viewMan))
                    {
                        viewManList.Add(viewMan);
                    }
                }
            }
            return viewManList;
        }
        #endregion

        #region ロジック設定
        protected void SetDialog(object o)
        {
            dataRangeSelectDlg = (DataRangeSelectDialog)o;
        }
        private void SetPortLgc(object o)
        {
            portLgc = (PortLogic)o;
        }
        private void SetLoginoutLgc(object o)
        {
            loginoutLgc = (LoginLogoutLogic)o;
        }
        private void SetChkSysLgc(object o)
        {
            chkSysLgc = (CheckSystemLogic)o;
        }
        #endregion

        public virtual int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (116 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
