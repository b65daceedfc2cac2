/*
 * Keeps the online state and at most one active device mode for the document. AddLogic sorts
 * loaded logics into the port logic, the login logic, pre-stop functions and a keyed table, and
 * CheckSetLogic must then confirm the required ones exist. RequestEnableMode goes online on
 * demand, lets a mode of higher priority replace the current one and records which views use it;
 * RequestDisableMode turns a mode off once no view holds it. Stop is the shared tear-down that
 * every offline route ends in.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Keeps the document online or offline and the device modes (ModeListItem) that the views
    /// request while online. Going online opens the port and logs in; going offline first asks
    /// the online views and the pre-stop functions, then disables every mode, logs out and
    /// closes the port.
    /// </summary>
    public class OnlineModeManager : IOnlineModeManager, IAddLogic, ILastError, IMemoryRelease
    {
        /// <summary>
        /// Code returned when a request is refused without a message: another mode of higher
        /// priority is active, or a pre-stop check was declined. Callers test the low 16 bits
        /// (0x1563) and then show nothing.
        /// </summary>
        public const int REQUEST_REFUSED = 5475;

        protected IDocument doc;
        protected ClientWindowManager clientWinMan;
        protected int lastError;

        protected PortLogic portLgc;
        protected LoginLogoutLogic loginoutLgc;
        // Functions run before going offline (loaded with loadlogic, e.g. PreStopFunctionCheckStatus)
        protected ArrayList preStopFuncList = new ArrayList();
        // Other logics by key; ModeListItem.ExtensionLogicName names one of them
        protected Hashtable logicTable = new Hashtable();

        /// <summary>
        /// Mode items by key, filled by AddModeListItem; every enable or disable looks its mode up
        /// here.
        /// </summary>
        protected Hashtable modeListTable = new Hashtable();
        /// <summary>
        /// The mode last enabled through RequestEnableMode; null while none is, and always null
        /// after Stop.
        /// </summary>
        protected ModeListItem currentMode;
        protected bool isOnline;
        /// <summary>
        /// Set by ErrorNotify and cleared by the next successful online; while set, RequestOffline
        /// skips PreStop.
        /// </summary>
        protected bool isErrorNotified;

        public OnlineModeManager(IDocument doc, ClientWindowManager clientWinMan)
        {
            this.doc = doc;
            this.clientWinMan = clientWinMan;
        }

        #region IAddLogic

        public virtual bool AddLogic(string key, object o)
        {
            lastError = 0;
            if (o == null)
            {
                SetLastError(800);
                return false;
            }
            // The type tests run in this order, so a PortLogic or LoginLogoutLogic never lands in
            // the other lists and its key is ignored; a second port or login logic replaces the
            // first.
            if (o is PortLogic)
            {
                portLgc = (PortLogic)o;
            }
            else if (o is LoginLogoutLogic)
            {
                loginoutLgc = (LoginLogoutLogic)o;
            }
            else if (o is IPreStop && o is IFunction)
            {
                // Pre-stop functions keep their load order, which is the order PreStop runs them
                // in; their keys are not checked.
                preStopFuncList.Add(o);
            }
            else
            {
                // Only logics for the keyed table must have distinct keys.
                if (logicTable.ContainsKey(key))
                {
                    SetLastError(801);
                    return false;
                }
                logicTable.Add(key, o);
            }
            return true;
        }

        public virtual bool CheckSetLogic()
        {
            lastError = 0;
            if (portLgc == null || loginoutLgc == null)
            {
                SetLastError(800);
                return false;
            }
            // An extension logic named by a mode must have been loaded
            foreach (ModeListItem item in modeListTable.Values)
            {
                // An empty ExtensionLogicName means the mode needs no extension logic; only modes
                // already added are checked, so modes must be added before CheckSetLogic runs.
                if (item.ExtensionLogicName != "" && !logicTable.ContainsKey(item.ExtensionLogicName))
                {
                    SetLastError(800);
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region IOnlineModeManager

        public virtual bool AddModeListItem(string key, object modeListItem)
        {
            lastError = 0;
            if (modeListTable.ContainsKey(key))
            {
                SetLastError(801);
                return false;
            }
            // The cast throws for any object other than a ModeListItem.
            modeListTable.Add(key, (ModeListItem)modeListItem);
            return true;
        }

        public virtual bool RequestOnline()
        {
            lastError = 0;
            // Already online counts as success, with nothing opened again.
            if (isOnline)
            {
                return true;
            }
            if (!portLgc.Open())
            {
                lastError = portLgc.LastError;
                return false;
            }
            // OnErrorResponse is registered for later error responses; a failed login closes the
            // port just opened so no half-online state remains.
            if (!loginoutLgc.Login(new CommandRequestResponseHandler(OnErrorResponse)))
            {
                lastError = loginoutLgc.LastError;
                portLgc.Close();
                return false;
            }
            // isOnline is set before OnOnline so that Stop, on its failure, logs out and closes
            // the port; Stop can overwrite lastError, hence the copy kept in error.
            isOnline = true;
            isErrorNotified = false;
            if (!OnOnline())
            {
                int error = lastError;
                Stop();
                lastError = error;
                return false;
            }
            return true;
        }

        public virtual bool RequestOffline(bool shutdown)
        {
            lastError = 0;
            if (!isOnline)
            {
                return true;
            }
            // After an error the device cannot answer, so nothing is asked before stopping
            if (!isErrorNotified && !PreStop(shutdown))
            {
                // On shutdown a refused pre-stop is ignored and the manager goes offline anyway;
                // otherwise it stays online with PreStop's error.
                if (!shutdown)
                {
                    return false;
                }
            }
            int error = 0;
            // Every mode is disabled even after one fails; only the first failure met in the
            // table's enumeration order is kept, e.g. B failing with x and then C with y gives x.
            foreach (ModeListItem item in modeListTable.Values)
            {
                if (!item.ModeDisable() && error == 0)
                {
                    error = item.LastError;
                }
            }
            // Logout receives whatever lastError holds here, 0 or PreStop's error on a forced
            // shutdown; the disable error replaces it afterwards.
            Stop();
            lastError = error;
            return error == 0;
        }

        public virtual bool RequestEnableMode(string mode, string viewManName)
        {
            lastError = 0;
            // A Hashtable gives null for an unknown key, reported here with minor code 5796.
            ModeListItem item = (ModeListItem)modeListTable[mode];
            if (item == null)
            {
                SetLastError(5796);
                return false;
            }
            // Going online here runs the full RequestOnline path, whose error is kept.
            if (!isOnline && !RequestOnline())
            {
                return false;
            }
            // Asking again for the current mode skips the priority check and enables it once more.
            if (currentMode != null && currentMode != item)
            {
                // A smaller number is a higher priority: an active mode of the same or higher
                // priority keeps the device
                if (currentMode.ModePriority <= item.ModePriority)
                {
                    // E.g. an active priority 1 against a request of 2, or 2 against 2, is
                    // refused; an active 3 against a request of 2 is displaced.
                    SetLastError(REQUEST_REFUSED);
                    return false;
                }
                // A mode that cannot be turned off keeps the device, and the new one is not
                // enabled.
                if (!currentMode.ModeDisable())
                {
                    lastError = currentMode.LastError;
                    return false;
                }
                // The displaced mode's views lose their online claim with it.
                currentMode.ClearOnlineViewManList();
                currentMode = null;
            }
            if (item.ExtensionLogicName != "")
            {
                // An extension logic that is not an IStatusCheckLogic lets the request pass
                // without a check.
                IStatusCheckLogic check = logicTable[item.ExtensionLogicName] as IStatusCheckLogic;
                if (check != null && !check.IsStatusOk)
                {
                    lastError = check.LastError;
                    // A refusal with no code of its own becomes REQUEST_REFUSED so callers show no
                    // message.
                    if (lastError == 0)
                    {
                        SetLastError(REQUEST_REFUSED);
                    }
                    return false;
                }
            }
            if (!item.ModeEnable())
            {
                lastError = item.LastError;
                return false;
            }
            currentMode = item;
            // Each view is recorded once even if it enables the same mode again; a null or empty
            // name enables the mode with no view holding it.
            if (viewManName != null && viewManName != "" && !HasView(item, viewManName))
            {
                item.AddOnlineViewManName(viewManName);
            }
            return true;
        }

        public virtual bool RequestDisableMode(string mode, string viewManName)
        {
            lastError = 0;
            ModeListItem item = (ModeListItem)modeListTable[mode];
            if (item == null)
            {
                SetLastError(5796);
                return false;
            }
            if (viewManName != null && viewManName != "")
            {
                item.RemoveOnlineViewManName(viewManName);
            }
            // The mode stays on while another view still uses it
            if (item.OnlineViewManList.Count > 0)
            {
                // E.g. two views enabled the mode: the first disable only drops its name, and the
                // second finds the list empty and turns the mode off.
                return true;
            }
            // Any mode, current or not, can be disabled here; currentMode is cleared only when it
            // matches, even if ModeDisable failed.
            bool ret = item.ModeDisable();
            if (!ret)
            {
                lastError = item.LastError;
            }
            if (currentMode == item)
            {
                currentMode = null;
            }
            return ret;
        }

        public virtual void ErrorNotify(int errorNo)
        {
            // The device no longer answers: no mode command is sent until the next online
            isErrorNotified = true;
            // Stop later clears these flags again; the login logic's pending send data is dropped
            // at once.
            foreach (ModeListItem item in modeListTable.Values)
            {
                item.ErrorNotifyFlg = true;
            }
            if (loginoutLgc != null)
            {
                loginoutLgc.ClearSendData();
            }
        }

        public virtual bool PreStop(bool shutdown)
        {
            lastError = 0;
            // Views are asked first, then pre-stop functions in load order; the first refusal ends
            // the check and nothing already asked is undone.
            foreach (IViewManager viewMan in GetOnlineViewManagers())
            {
                if (!viewMan.PreStop(shutdown))
                {
                    lastError = viewMan.LastError;
                    if (lastError == 0)
                    {
                        SetLastError(REQUEST_REFUSED);
                    }
                    return false;
                }
            }
            foreach (IFunction func in preStopFuncList)
            {
                if (!func.DoFunction())
                {
                    lastError = func.LastError;
                    if (lastError == 0)
                    {
                        SetLastError(REQUEST_REFUSED);
                    }
                    return false;
                }
            }
            return true;
        }

        public virtual void Stop()
        {
            // The views are collected before the mode lists are cleared below, since
            // GetOnlineViewManagers reads those lists.
            foreach (IViewManager viewMan in GetOnlineViewManagers())
            {
                viewMan.Stop();
            }
            foreach (ModeListItem item in modeListTable.Values)
            {
                item.ClearOnlineViewManList();
                item.ErrorNotifyFlg = false;
            }
            currentMode = null;
            // Logout and Close run only while online, so a repeated Stop only clears the mode
            // lists again.
            if (isOnline)
            {
                // Logout receives the current lastError, which RequestOnline and RequestOffline
                // arrange before calling Stop.
                loginoutLgc.Logout(lastError);
                portLgc.Close();
                isOnline = false;
            }
        }

        public virtual bool CheckPortError(int errorCode)
        {
            IProtocolManager protMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
            // No protocol manager in the document counts as not a port error.
            return protMan != null && protMan.CheckPortError(errorCode);
        }

        public virtual bool IsOnline
        {
            get { return isOnline; }
        }

        public virtual string CurrentModeName
        {
            // null, not an empty string, while no mode is enabled.
            get { return currentMode == null ? null : currentMode.ModeName; }
        }

        public virtual bool StopbySuspend()
        {
            lastError = 0;
            if (!isOnline)
            {
                return true;
            }
            // The port goes away while the machine sleeps, so the device is not asked anything
            ErrorNotify(0);
            // ErrorNotify drops the login logic's pending send data before Stop logs out;
            // isErrorNotified stays set until the next successful online.
            Stop();
            return true;
        }

        public virtual bool CheckIsOnlineViewMan(string viewManName)
        {
            // While offline no view counts as online, even if a list still names it.
            if (!isOnline)
            {
                return false;
            }
            foreach (ModeListItem item in modeListTable.Values)
            {
                if (HasView(item, viewManName))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Runs right after the port is open and logged in; a false result takes the manager
        /// offline again with lastError kept.
        /// </summary>
        protected virtual bool OnOnline()
        {
            return true;
        }

        /// <summary>
        /// The view managers of every mode's online view list that the window still holds.
        /// </summary>
        protected ArrayList GetOnlineViewManagers()
        {
            ArrayList list = new ArrayList();
            if (clientWinMan == null)
            {
                return list;
            }
            // Only views the window still holds are returned, each once even when several modes
            // list it.
            foreach (IViewManager viewMan in clientWinMan.ViewManagerTable.Values)
            {
                foreach (ModeListItem item in modeListTable.Values)
                {
                    if (HasView(item, viewMan.ViewManagerName) && !list.Contains(viewMan))
                    {
                        list.Add(viewMan);
                    }
                }
            }
            return list;
        }

        protected static bool HasView(ModeListItem item, string viewManName)
        {
            foreach (string name in item.OnlineViewManList)
            {
                // Names are compared with exact, case-sensitive string equality.
                if (name == viewManName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Login-keep failure reported by the protocol: the device is gone.
        /// </summary>
        public virtual void OnErrorResponse(int result)
        {
            // A 0 result is not an error and changes nothing.
            if (result == 0)
            {
                return;
            }
            ErrorNotify(result);
            // Set after ErrorNotify, which does not touch lastError.
            lastError = result;
        }

        public int LastError
        {
            get { return lastError; }
        }

        public virtual void MemoryRelease()
        {
            MemoryRelease memRelease = new MemoryRelease();
            memRelease.MemRelease(this);
        }

        protected int GetLastError(int errorCode)
        {
            // 402653184 is 0x18000000, the same first offset the other classes add; e.g.
            // SetLastError(801) stores 801 + 402653184 + 41156608.
            return errorCode + 402653184 + 41156608;
        }

        protected void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
