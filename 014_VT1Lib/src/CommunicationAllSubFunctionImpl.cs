/*
 * Runs an ordered list of sub-functions as one communication operation. When needed, it switches
 * the device online for the run and back offline afterwards. Sub-functions sit in two lists in
 * subFunctionTable: the false key holds the normal run and the true key the optional run, and
 * DoSubFunction picks one by the first entry of its option list. Each step gets the target axis
 * list from the axis bank manager and is dispatched by LoadDoSubFunction according to the
 * ISubFunction variant it implements. The step's LastError and MessageSubject are copied after
 * every call, so after a run they describe the last executed step unless a mode change or the axis
 * lookup overrides them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CommunicationAllSubFunctionImpl : ISubFunctionWithOption, IConfirmingMessageCode2
    {
        /// <summary>
        /// Error of the last run, read through LastError; 0 means success.
        /// </summary>
        protected int lastError = 0;
        /// <summary>
        /// Message code for the caller, taken from confirmingMessageCodeTable or from the last
        /// executed step; 0 when none applies.
        /// </summary>
        protected int messageSubject = 0;
        protected IOnlineModeManager onlineModeMan;
        protected AxisBankInfoManagerImpl axisBankMan;

        protected readonly String SUBFUNC_FAIL = "SubFunctionFail";
        protected readonly String ONLINE_FAIL = "IllegalOnlineExecution";

        /// <summary>
        /// Reset to true at the start of each run and cleared when a step fails or forbids the next
        /// step.
        /// </summary>
        protected bool isAllowedToDoNextStep = true;
        /// <summary>
        /// When true, a run is refused if the device is already online, so runs only proceed from
        /// the offline state.
        /// </summary>
        protected bool isOfflineOnly = true;

        protected Dictionary<bool, List<ISubFunction>> subFunctionTable = new Dictionary<bool, List<ISubFunction>>();
        /// <summary>
        /// Message codes for SUBFUNC_FAIL and ONLINE_FAIL; both stay 0 until
        /// AddConfirmingMessageCode sets them.
        /// </summary>
        protected Dictionary<String, int> confirmingMessageCodeTable = new Dictionary<string, int>();
        protected List<Func<bool>> checkSetLogicList = new List<Func<bool>>();
        protected Dictionary<String, Func<Object, bool>> setLogicTable = new Dictionary<string, Func<Object, bool>>();

        public CommunicationAllSubFunctionImpl(IOnlineModeManager onlineModeMan, AxisBankInfoManagerImpl axisBankMan, bool isOfflineOnly)
        {
            this.onlineModeMan = onlineModeMan;
            this.axisBankMan = axisBankMan;
            this.isOfflineOnly = isOfflineOnly;
            this.subFunctionTable.Add(true, new List<ISubFunction>());
            subFunctionTable.Add(false, new List<ISubFunction>());
            this.confirmingMessageCodeTable.Add(SUBFUNC_FAIL, 0);
            this.confirmingMessageCodeTable.Add(ONLINE_FAIL, 0);
        }

        /// <summary>
        /// A sub-function can go into both lists, or into neither if both flags are false, in which
        /// case it is never run. Always returns true.
        /// </summary>
        public virtual bool AddSubFunction(ISubFunction subFunc, bool isNormally, bool isOptionally)
        {
            if (isNormally)
            {
                subFunctionTable[false].Add(subFunc);
            }
            if (isOptionally)
            {
                subFunctionTable[true].Add(subFunc);
            }
            return true;
        }

        /// <summary>
        /// option must hold at least one element, because Enumerable.First throws
        /// InvalidOperationException on an empty list. The whole list is also passed on to steps
        /// that take options.
        /// </summary>
        public virtual bool DoSubFunction(List<bool> option)
        {
            bool isOffline = false;

            lastError = 0;
            messageSubject = 0;
            isAllowedToDoNextStep = true;

            // isOffline records that the device started offline, so it is put back offline after
            // the steps.
            if (!this.onlineModeMan.IsOnline)
            {
                if (!this.onlineModeMan.RequestOnline())
                {
                    lastError = ((ILastError)onlineModeMan).LastError;
                    messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                    return false;
                }
                isOffline = true;
            }
            else
            {
                // If the device is already online and isOfflineOnly is set, the run is refused
                // with the ONLINE_FAIL message and lastError left at 0.
                if (isOfflineOnly)
                {
                    messageSubject = confirmingMessageCodeTable[ONLINE_FAIL];
                    return false;
                }
            }

            bool bError = false;
            // A null axis list skips all steps but still reaches the offline restore before the
            // failure is reported.
            List<bool> infoList = axisBankMan.GetTargetAxis();

            if (infoList == null)
            {                
                lastError = this.axisBankMan.LastError;
                bError = true;
            }
            else
            {
                bool isOptional = option.First();
                List<ISubFunction> dictionary = subFunctionTable[isOptional];

                // Stops at the first step that fails or forbids the next step. That step's error
                // and message are kept, and the caller is told not to go on.
                for (int i = 0; i < dictionary.Count; i++)
                {
                    if (!LoadDoSubFunction(dictionary[i], infoList, option))
                    {
                        // This flag is what tells callers that a step stopped the run; the return
                        // value below reflects only lastError.
                        isAllowedToDoNextStep = false;
                        break;
                    }
                }
            }
            

            // This runs whether or not the steps succeeded. If switching back fails, its error
            // replaces any step error and messageSubject becomes the SUBFUNC_FAIL code.
            if (isOffline)
            {
                if (!this.onlineModeMan.RequestOffline(false))
                {
                    messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                    lastError = ((ILastError)onlineModeMan).LastError;
                    return false;
                }
            }

            if (bError)
            {
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                return false;
            }
            // a step that failed (its error kept) fails the run
            return lastError == 0;
        }

        /// <summary>
        /// The first interface matched in this order decides which DoSubFunction overload is
        /// called, so an object implementing several gets exactly one call. The method returns
        /// false when the call failed or when the step's IsAllowedToDoNextStep is false; a step
        /// that returns true but forbids the next step still ends the run.
        /// </summary>
        protected virtual bool LoadDoSubFunction(ISubFunction subFunc, List<bool> infoList, List<bool> optionList)
        {
            bool bReturn = true;

            if (subFunc is ISubFunctionWithInfoOption)
            {
                bReturn = ((ISubFunctionWithInfoOption)subFunc).DoSubFunction(infoList, optionList);
            }
            else if (subFunc is ISubFunctionWithInfo)
            {
                bReturn = ((ISubFunctionWithInfo)subFunc).DoSubFunction(infoList);
            }
            else if (subFunc is ISubFunctionWithOption)
            {
                bReturn = ((ISubFunctionWithOption)subFunc).DoSubFunction(optionList);
            }
            else
            {
                bReturn = subFunc.DoSubFunction();
            }

            bool bIsAllowedToDoNextStep = subFunc.IsAllowedToDoNextStep;

            bool bReturn2 = true;
            if (!bIsAllowedToDoNextStep || !bReturn)
            {
                bReturn2 = false;
            }

            // Copied even on success, so a successful step overwrites the error and message of an
            // earlier one.
            lastError = subFunc.LastError;
            messageSubject = subFunc.MessageSubject;

            return bReturn2;
        }

        /// <summary>
        /// The parameterless entry points of the implemented interfaces set error 1161 and return
        /// false; runs go through DoSubFunction(List&lt;bool&gt;).
        /// </summary>
        public virtual bool DoSubFunction()
        {
            SetLastError(1161);
            return false;
        }

        #region Properties

        public virtual int MessageSubject
        {
            get { return messageSubject; }
        }

        public virtual bool IsAllowedToDoNextStep
        {
            get { return this.isAllowedToDoNextStep; }
        }
        public virtual bool BreakOperation { get; set; }

        #endregion

        #region IFunction

        public virtual bool DoFunction()
        {
            SetLastError(1161);
            return false;
        }
        #endregion

        #region IAddLogic

        public virtual bool AddLogic(string key, object o)
        {
            SetLastError(1161);
            return false;
        }

        /// <summary>
        /// Always succeeds; the parser calls it after all sub-functions have been added.
        /// </summary>
        public virtual bool CheckSetLogic()
        {
            return true;
        }

        #endregion

        #region ILastError

        public virtual int LastError
        {
            get { return this.lastError; }
        }

        #endregion

        #region IMemoryRelease

        public virtual void MemoryRelease()
        {
            MemoryRelease mr = new MemoryRelease();
            mr.MemRelease(this);
        }
        #endregion

        #region ÉçÅ[ÉJÉãä÷êî

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }

        /// <summary>
        /// Maps a local code into this class's range. For example, 1161 becomes 1161 +
        /// ErrorType.ClassLibrary + 60555264.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + (int)ErrorType.ClassLibrary + 60555264;
        }

        #endregion

        /// <summary>
        /// The indexer adds an unknown key or overwrites an existing one, so the two built-in keys
        /// can be reassigned. A null key makes the Dictionary throw, which is reported as code 297.
        /// </summary>
        public bool AddConfirmingMessageCode(String messageKey, int messageCode)
        {
            try
            {
                this.confirmingMessageCodeTable[messageKey] = messageCode;
            }
            catch
            {
                SetLastError(297);
                return false;
            }

            return true;
        }
    }
}
