using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// A dialog step that transfers data with every target axis of a multi-axis driver: it goes
    /// online (port, login), checks the system, writes the communication command, checks the
    /// version, forbids driving, runs the online sub-functions (loadsubfunc / pullsubfunc) with the
    /// IDs of the target banks (from the edit data managers named in editdatamanlist), permits
    /// driving, goes offline and runs the offline sub-functions. option[0] picks the "optionally"
    /// list instead of the "normally" one; the run stops at the first sub-function that fails or
    /// forbids the next step.
    /// </summary>
    public class DataCommunicationAllSubFunctionImpl : ISubFunctionWithOption, IConfirmingMessageCode2, ISwapMessageCode
    {
        /// <summary>
        /// confirmingmessage2 keys of the messages shown after the step.
        /// </summary>
        protected const string SUBFUNC_FAIL = "SubFunctionFail";
        protected const string DIFFERENT_SERIES = "DifferentSeries";
        protected const string DIFFERENT_SYSTEM = "DifferentSystem";
        protected const string DIFFERENT_MECHA = "DifferentMecha";

        protected IDocument doc;
        protected AxisBankInfoManagerImpl axisbankMan;
        protected int lastError = 0;
        protected int messageSubject = 0;
        protected bool isAllowedToDoNextStep = true;

        protected PortLogic portLogic;
        protected LoginLogoutLogic loginLogoutLogic;
        protected CheckSystemLogic checkSystemLogic;
        protected CmdWriteLogic cmdWriteLogic;
        protected VersionCheckLogicMultiBankImpl versionCheckLogic;
        protected DriveManageLogic driveManageLogic;

        protected List<string> editDataManagerNames = new List<string>();
        protected Dictionary<bool, List<ISubFunction>> subFunctionsTable = new Dictionary<bool, List<ISubFunction>>();
        protected Dictionary<bool, List<ISubFunction>> offlineSubFunctionsTable = new Dictionary<bool, List<ISubFunction>>();
        protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();
        protected Hashtable swapMessageCodeTbl = new Hashtable();

        public DataCommunicationAllSubFunctionImpl(IDocument doc, AxisBankInfoManagerImpl axisBankMan)
        {
            this.doc = doc;
            this.axisbankMan = axisBankMan;
            foreach (bool optional in new bool[] { false, true })
            {
                subFunctionsTable.Add(optional, new List<ISubFunction>());
                offlineSubFunctionsTable.Add(optional, new List<ISubFunction>());
            }
            foreach (string key in new string[] { SUBFUNC_FAIL, DIFFERENT_SERIES, DIFFERENT_SYSTEM, DIFFERENT_MECHA })
            {
                confirmingMessageCodeTable.Add(key, 0);
            }
        }

        #region 設定
        public bool AddEditDataManagerName(string name)
        {
            if (name.Equals("") || editDataManagerNames.Contains(name))
            {
                SetLastError(302);
                return false;
            }
            editDataManagerNames.Add(name);
            return true;
        }

        public bool AddOnlineSubFunction(ISubFunction subFunc, bool normally, bool optionally)
        {
            return AddSubFunction(subFunctionsTable, subFunc, normally, optionally);
        }

        public bool AddOfflineSubFunction(ISubFunction subFunc, bool normally, bool optionally)
        {
            return AddSubFunction(offlineSubFunctionsTable, subFunc, normally, optionally);
        }

        private bool AddSubFunction(Dictionary<bool, List<ISubFunction>> table, ISubFunction subFunc, bool normally, bool optionally)
        {
            if (subFunc == null)
            {
                SetLastError(806);
                return false;
            }
            if (normally)
            {
                table[false].Add(subFunc);
            }
            if (optionally)
            {
                table[true].Add(subFunc);
            }
            return true;
        }

        public virtual bool AddLogic(string key, object o)
        {
            lastError = 0;
            switch (key)
            {
                case "PortLogic": portLogic = o as PortLogic; return Checked(portLogic);
                case "LoginLogoutLogic": loginLogoutLogic = o as LoginLogoutLogic; return Checked(loginLogoutLogic);
                case "CheckSystemLogic": checkSystemLogic = o as CheckSystemLogic; return Checked(checkSystemLogic);
                case "CmdWriteLogic": cmdWriteLogic = o as CmdWriteLogic; return Checked(cmdWriteLogic);
                case "VersionCheckLogic": versionCheckLogic = o as VersionCheckLogicMultiBankImpl; return Checked(versionCheckLogic);
                case "DriveManageLogic": driveManageLogic = o as DriveManageMultiAxisLogicImpl; return Checked(driveManageLogic);
            }
            SetLastError(800);
            return false;
        }

        private bool Checked(object logic)
        {
            if (logic == null)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The online part needs port, login, system check and the communication command; the
        /// version check and the drive prohibition are optional.
        /// </summary>
        public virtual bool CheckSetLogic()
        {
            if (portLogic == null || loginLogoutLogic == null || checkSystemLogic == null || cmdWriteLogic == null || axisbankMan == null)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        public bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            confirmingMessageCodeTable[messageKey] = messageCode;
            return true;
        }

        public bool AddSwapMessageCode(int orgCode, int newCode)
        {
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                SetLastError(801);
                return false;
            }
            swapMessageCodeTbl.Add(orgCode, newCode);
            return true;
        }
        #endregion

        #region 実行
        /// <summary>
        /// Runs the step on all target axes.
        /// </summary>
        public virtual bool DoSubFunction(List<bool> option)
        {
            lastError = 0;
            messageSubject = 0;
            isAllowedToDoNextStep = true;
            if (!StartCommunication())
            {
                return Fail(SUBFUNC_FAIL, lastError, true);
            }
            bool isSeries, isSystem;
            bool isMecha = true;
            bool checkResult = checkSystemLogic is CheckSystemLogic2V2Impl
                ? ((CheckSystemLogic2V2Impl)checkSystemLogic).CheckSystem(out isSeries, out isSystem, out isMecha)
                : checkSystemLogic.CheckSystem(out isSeries, out isSystem);
            if (!checkResult)
            {
                return Fail(SUBFUNC_FAIL, checkSystemLogic.LastError, true);
            }
            if (!isSeries || !isSystem || !isMecha)
            {
                return Fail(!isSeries ? DIFFERENT_SERIES : !isSystem ? DIFFERENT_SYSTEM : DIFFERENT_MECHA, checkSystemLogic.LastError, true);
            }
            if (!cmdWriteLogic.WriteCmd())
            {
                return Fail(SUBFUNC_FAIL, cmdWriteLogic.LastError, true);
            }
            if (versionCheckLogic != null && !versionCheckLogic.ConfirmTheVersion())
            {
                return Fail(SUBFUNC_FAIL, versionCheckLogic.LastError, true);
            }
            List<bool> info = axisbankMan.GetTargetAxis();
            if (driveManageLogic != null && !((DriveManageMultiAxisLogicImpl)driveManageLogic).ProhibitionDrive(info))
            {
                return Fail(SUBFUNC_FAIL, driveManageLogic.LastError, true);
            }
            List<int> banks = axisbankMan.GetTargetBank(info);
            Dictionary<int, int[]> dataTable = banks == null ? null : CreateDataTable(banks);
            if (dataTable == null)
            {
                isAllowedToDoNextStep = false;
                if (driveManageLogic != null)
                {
                    driveManageLogic.PermissionDrive();
                }
                return Fail(SUBFUNC_FAIL, banks == null ? axisbankMan.LastError : lastError, true);
            }
            bool optional = option.First();
            RunSubFunctions(subFunctionsTable[optional], info, option, dataTable);
            if (portLogic.CheckPortError(lastError))
            {
                FinishCommunication(lastError);
                lastError = SwapMessageCode(lastError);
                return true;
            }
            if (driveManageLogic != null && !driveManageLogic.PermissionDrive())
            {
                lastError = driveManageLogic.LastError;
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
            }
            FinishCommunication(lastError);
            if (isAllowedToDoNextStep)
            {
                RunSubFunctions(offlineSubFunctionsTable[optional], info, option, dataTable);
            }
            lastError = SwapMessageCode(lastError);
            return true;
        }

        /// <summary>
        /// Sets the failure message and error, and goes offline when asked.
        /// </summary>
        private bool Fail(string messageKey, int error, bool finish)
        {
            lastError = error;
            messageSubject = confirmingMessageCodeTable[messageKey];
            if (finish)
            {
                FinishCommunication(lastError);
            }
            lastError = SwapMessageCode(lastError);
            return false;
        }

        private void RunSubFunctions(List<ISubFunction> subFunctions, List<bool> info, List<bool> option, Dictionary<int, int[]> dataTable)
        {
            foreach (ISubFunction subFunc in subFunctions)
            {
                isAllowedToDoNextStep = LoadDoSubFunction(subFunc, info, option, dataTable);
                if (!isAllowedToDoNextStep)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Opens the port and logs in; errors of the kept login go to lastError.
        /// </summary>
        protected virtual bool StartCommunication()
        {
            if (!portLogic.Open())
            {
                lastError = portLogic.LastError;
                return false;
            }
            if (!loginLogoutLogic.Login(result => lastError = result))
            {
                lastError = loginLogoutLogic.LastError;
                return false;
            }
            return true;
        }

        protected virtual void FinishCommunication(int errorCode)
        {
            loginLogoutLogic.Logout(errorCode);
            portLogic.Close();
        }

        /// <summary>
        /// A code with an entry in the swapmessage table (compared on its low 16 bits) becomes
        /// the new code.
        /// </summary>
        protected virtual int SwapMessageCode(int errorCode)
        {
            if (swapMessageCodeTbl.ContainsKey(errorCode & 0xFFFF))
            {
                return GetLastError((int)swapMessageCodeTbl[errorCode & 0xFFFF]);
            }
            return errorCode;
        }

        /// <summary>
        /// bank → IDs the edit data managers hold for it (multi-bank managers only).
        /// </summary>
        protected virtual Dictionary<int, int[]> CreateDataTable(List<int> banks)
        {
            Dictionary<int, ArrayList> gidTable = new Dictionary<int, ArrayList>();
            foreach (string name in editDataManagerNames)
            {
                EditDataManagerMultiBankImpl editMan = doc.GetProperty(name) as EditDataManagerMultiBankImpl;
                if (editMan == null)
                {
                    SetLastError(393);
                    return null;
                }
                foreach (KeyValuePair<int, ArrayList> pair in editMan.GetTargetGidTable(banks))
                {
                    if (!gidTable.ContainsKey(pair.Key))
                    {
                        gidTable.Add(pair.Key, new ArrayList());
                    }
                    gidTable[pair.Key].AddRange(pair.Value);
                }
            }
            Dictionary<int, int[]> dataTable = new Dictionary<int, int[]>();
            foreach (KeyValuePair<int, ArrayList> pair in gidTable)
            {
                dataTable.Add(pair.Key, (int[])pair.Value.ToArray(typeof(int)));
            }
            return dataTable;
        }

        /// <summary>
        /// Runs one sub-function with what it takes (IDs, axes, option); its error and message
        /// become this step's. False when it failed or forbids the next step.
        /// </summary>
        protected virtual bool LoadDoSubFunction(ISubFunction subFunc, List<bool> info, List<bool> option, Dictionary<int, int[]> dataTable)
        {
            bool ret;
            if (subFunc is ISubFunctionWithDataId)
            {
                ret = ((ISubFunctionWithDataId)subFunc).DoSubFunction(dataTable, info);
            }
            else if (subFunc is ISubFunctionWithInfoOption)
            {
                ret = ((ISubFunctionWithInfoOption)subFunc).DoSubFunction(info, option);
            }
            else if (subFunc is ISubFunctionWithInfo)
            {
                ret = ((ISubFunctionWithInfo)subFunc).DoSubFunction(info);
            }
            else if (subFunc is ISubFunctionWithOption)
            {
                ret = ((ISubFunctionWithOption)subFunc).DoSubFunction(option);
            }
            else
            {
                ret = subFunc.DoSubFunction();
            }
            lastError = subFunc.LastError;
            messageSubject = subFunc.MessageSubject;
            return ret && subFunc.IsAllowedToDoNextStep;
        }

        /// <summary>
        /// Without the option list the step cannot pick its sub-functions.
        /// </summary>
        public virtual bool DoSubFunction()
        {
            SetLastError(1161);
            return false;
        }

        public virtual bool DoFunction()
        {
            SetLastError(1161);
            return false;
        }
        #endregion

        public virtual int MessageSubject
        {
            get { return messageSubject; }
        }

        public virtual bool IsAllowedToDoNextStep
        {
            get { return isAllowedToDoNextStep; }
        }

        public virtual bool BreakOperation { get; set; }

        public virtual int LastError
        {
            get { return lastError; }
        }

        public virtual void MemoryRelease()
        {
            new MemoryRelease().MemRelease(this);
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (125 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
