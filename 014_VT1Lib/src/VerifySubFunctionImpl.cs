/*
 * Runs the verify step of a multi-axis communication sequence. The caller gives lists of ids per
 * bank; these are resolved to data and read from the drive through the multi-bank upload logic
 * behind a modal progress dialog. Each uploaded value is then compared with the data manager's
 * value. The outcome is reported through three values reset on every run: lastError,
 * messageSubject (a confirming message code looked up by key) and isAllowedToDoNextStep, which a
 * mismatch, a cancel or a failure turns off. The upload logic must be added under "UploadLogic"
 * first; the result sub-function is optional.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Verify step of a multi-axis communication: reads the given ids of every bank from the
    /// drive (UploadLogic: a multi-bank upload logic), keeps the parameters whose drive value
    /// differs from the data manager's, and hands that list to its "VerifyResultSubFunction"
    /// (loadsubfunc or pullsubfunc). When differences were found the following steps are not
    /// run.
    /// </summary>
    public class VerifySubFunctionImpl : ISubFunctionWithDataId, ISubFuncContainer, IFunction, IAddLogic, ILastError,
        IMemoryRelease, IVerifyResultHolder, ICancelLogic, IConfirmingMessageCode2
    {
        /// <summary>
        /// Key of the optional VerifyResultSubFunctionImpl that receives the mismatch list.
        /// </summary>
        protected readonly string VERIFYRESULTSUBFUNC = "VerifyResultSubFunction";
        protected readonly string SUBFUNC_FAIL = "SubFunctionFail";
        protected readonly string SUBFUNC_MISMATCH = "VerifyMismatch";

        protected IDataManager dataMan;
        protected IProtocolManager protocolMan;
        protected UploadMultiBankLogicV2Impl uplLgc;
        protected CommuCommonLogic commuCommonLgc;
        protected Dictionary<string, ISubFunction> subFuncTable = new Dictionary<string, ISubFunction>();
        /// <summary>
        /// Both keys are seeded with 0 in the constructor, and AddConfirmingMessageCode only
        /// overwrites or adds, so the lookups in DoSubFunction and Fail always find them.
        /// </summary>
        protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();
        protected ArrayList verifyResultList = new ArrayList();
        protected int lastError;
        protected int messageSubject;
        protected bool isAllowedToDoNextStep = true;

        public VerifySubFunctionImpl(IDataManager dataMan, IProtocolManager protocolMan)
        {
            this.dataMan = dataMan;
            this.protocolMan = protocolMan;
            commuCommonLgc = new CommuCommonLogic(protocolMan);
            confirmingMessageCodeTable.Add(SUBFUNC_FAIL, 0);
            confirmingMessageCodeTable.Add(SUBFUNC_MISMATCH, 0);
        }

        /// <param name="data">bank -> ids to verify</param>
        /// <param name="info">target axes</param>
        public virtual bool DoSubFunction(Dictionary<int, int[]> data, List<bool> info)
        {
            // verifyResultList is replaced, not cleared, so a list handed out earlier by
            // GetVerifyResult keeps its contents.
            lastError = 0;
            messageSubject = 0;
            isAllowedToDoNextStep = true;
            verifyResultList = new ArrayList();

            // Example: data {0: [10, 11], 1: [10]} yields {0: [Data 10, Data 11], 1: [Data 10]},
            // the same id read once for each bank.
            Dictionary<int, Data[]> datas = new Dictionary<int, Data[]>();
            foreach (KeyValuePair<int, int[]> bank in data)
            {
                List<Data> list = new List<Data>();
                foreach (int gid in bank.Value)
                {
                    list.Add(dataMan.GetData(gid));
                }
                datas.Add(bank.Key, list.ToArray());
            }
            // A failure here returns before the progress dialog is ever shown.
            if (!uplLgc.Upload(datas))
            {
                return Fail(uplLgc.LastError);
            }
            ProgressDialog sendDlg = uplLgc.GetDialog();
            // The dialog gets this object as its ICancelLogic, whose CancelProcess cancels
            // commuCommonLgc.
            sendDlg.SetCancelLogic(this);
            DialogResult result = sendDlg.ShowDialog(ErrorMessageManager.GetErrorMessageManager().OwnerWindow);
            // The queued multi-write commands are cleared for every dialog outcome, before that
            // outcome is judged.
            uplLgc.ClearWriteMultiCommand();
            // A user cancel is not an error: true is returned with lastError 0, but the following
            // steps are blocked.
            if (result == DialogResult.Cancel)
            {
                isAllowedToDoNextStep = false;
                return true;
            }
            if (result != DialogResult.OK)
            {
                return Fail(uplLgc.LastError);
            }

            // Example: uploaded Gid 10 with Val 5 while the data manager holds 3 adds
            // VerifyResultItem(10, 3, 5); equal values add nothing.
            foreach (DataItem item in uplLgc.GetUploadData())
            {
                int pcValue = dataMan.GetValue(item.Gid);
                if (pcValue != item.Val)
                {
                    verifyResultList.Add(new VerifyResultItem(item.Gid, pcValue, item.Val));
                }
            }
            // No differences: true, next steps still allowed and messageSubject left at 0.
            if (verifyResultList.Count == 0)
            {
                return true;
            }
            // Differences always block the next steps. If no suitable result sub-function is
            // registered, the list is reachable only through GetVerifyResult and true is still
            // returned.
            isAllowedToDoNextStep = false;
            messageSubject = confirmingMessageCodeTable[SUBFUNC_MISMATCH];
            ISubFunction resultSubFunc;
            if (subFuncTable.TryGetValue(VERIFYRESULTSUBFUNC, out resultSubFunc) && resultSubFunc is VerifyResultSubFunctionImpl)
            {
                if (!((VerifyResultSubFunctionImpl)resultSubFunc).DoSubFunction(verifyResultList))
                {
                    return Fail(resultSubFunc.LastError);
                }
            }
            return true;
        }

        /// <summary>
        /// Every failure sets the fail message code and blocks the next steps along with storing
        /// the error.
        /// </summary>
        protected virtual bool Fail(int error)
        {
            lastError = error;
            messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
            isAllowedToDoNextStep = false;
            return false;
        }

        public virtual bool DoSubFunction()
        {
            // Needs the ids to verify: DoSubFunction(Dictionary, List)
            SetLastError(0x489);
            return false;
        }

        /// <summary>
        /// The plain IFunction entry is also refused with 0x489; only the two-argument
        /// DoSubFunction does the work.
        /// </summary>
        public virtual bool DoFunction()
        {
            SetLastError(0x489);
            return false;
        }

        public ArrayList GetVerifyResult()
        {
            return verifyResultList;
        }

        public virtual int MessageSubject
        {
            get { return messageSubject; }
        }

        public virtual bool IsAllowedToDoNextStep
        {
            get { return isAllowedToDoNextStep; }
        }

        public virtual bool BreakOperation { get; set; }

        /// <summary>
        /// Only the key "UploadLogic" with an UploadMultiBankLogicV2Impl is accepted; anything else
        /// returns false with 800.
        /// </summary>
        public virtual bool AddLogic(string key, object o)
        {
            lastError = 0;
            uplLgc = o as UploadMultiBankLogicV2Impl;
            if (key != "UploadLogic" || uplLgc == null)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        public virtual bool CheckSetLogic()
        {
            lastError = 0;
            if (uplLgc == null)
            {
                SetLastError(805);
                return false;
            }
            return true;
        }

        public virtual bool AddSubFunc(string key, ISubFunction subFunc)
        {
            lastError = 0;
            // A null sub-function or an already used key is refused with 806, so an added
            // sub-function cannot be replaced.
            if (subFunc == null || subFuncTable.ContainsKey(key))
            {
                SetLastError(806);
                return false;
            }
            subFuncTable.Add(key, subFunc);
            return true;
        }

        public virtual bool CheckSetSubFunc()
        {
            // Always succeeds because the result sub-function is optional.
            lastError = 0;
            return true;
        }

        public virtual ISubFunction GetSubFunc(string key)
        {
            ISubFunction subFunc;
            subFuncTable.TryGetValue(key, out subFunc);
            return subFunc;
        }

        public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            lastError = 0;
            confirmingMessageCodeTable[messageKey] = messageCode;
            return true;
        }

        /// <summary>
        /// CancelProcess and ShutDownCancelProcess both cancel the communication logic;
        /// ShutDownClearSendData has nothing to clear here.
        /// </summary>
        public virtual void CancelProcess()
        {
            commuCommonLgc.Cancel();
        }

        public virtual void ShutDownClearSendData()
        {
        }

        public virtual void ShutDownCancelProcess()
        {
            commuCommonLgc.Cancel();
        }

        public virtual int LastError
        {
            get { return lastError; }
        }

        public virtual void MemoryRelease()
        {
            new MEXE02CommonLib.MemoryRelease().MemRelease(this);
        }

        private void SetLastError(int errorCode)
        {
            // Adds 0x1B800000 to the raw code; for example, 0x489 becomes 0x1B800489.
            lastError = errorCode + 0x18000000 + 0x03800000;
        }
    }
}
