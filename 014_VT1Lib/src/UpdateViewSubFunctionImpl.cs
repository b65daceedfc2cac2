/*
 * Sets the column-display mode from the current axis type, then refreshes the display resources
 * and every view. The constructor looks up three managers in the document by name and throws
 * NullReferenceException if any of them is missing. Both confirming message codes must be
 * registered through AddConfirmingMessageCode before DoSubFunction is called, otherwise
 * DoSubFunction fails with subject 2816. MessageSubject, LastError and IsAllowedToDoNextStep then
 * report the outcome of the most recent DoSubFunction call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class UpdateViewSubFunctionImpl : ISubFunction, IFunction, IAddLogic, ILastError, IMemoryRelease, IConfirmingMessageCode2
    {
        protected int lastError;
        protected int messageSubject;
        protected ColumnsShowManagerImpl colMan;
        protected ColumnsShowDisplayInfoManagerImpl colDispMan;
        protected AxisBankInfoManagerImpl axisBankMan;
        protected CommuFunctionUtil util;

        protected readonly string SUBFUNC_COMPLETED = "SubFuncCompleted";
        protected readonly string SUBFUNC_FAIL = "SubFuncFail";
        protected readonly int MessageNotRegistered = -1;

        /// <summary>
        /// Starts true, and afterwards reflects only the most recent DoSubFunction call.
        /// </summary>
        protected bool isAllowedToDoNextStep = true;
        protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();

        public UpdateViewSubFunctionImpl(IDocument doc, string axisBankManName, string colManName, string colDispManName)
        {
            axisBankMan = doc.GetProperty(axisBankManName) as AxisBankInfoManagerImpl;
            colMan = doc.GetProperty(colManName) as ColumnsShowManagerImpl;
            colDispMan = doc.GetProperty(colDispManName) as ColumnsShowDisplayInfoManagerImpl;

            util = new CommuFunctionUtil(doc);

            // The exception message holds one line per missing manager, for example "get property
            // Error:" plus colManName when only that lookup failed.
            if (axisBankMan == null || colMan == null || colDispMan == null)
                throw new NullReferenceException((axisBankMan == null ? "get property Error:" + axisBankManName + "\r\n" : "")
                                                    + (colMan == null ? "get property Error:" + colManName + "\r\n" : "")
                                                    + (colDispMan == null ? "get property Error:" + colDispManName + "\r\n" : ""));

            // -1 marks a key that has not yet been given a real message code.
            confirmingMessageCodeTable.Add(SUBFUNC_COMPLETED, MessageNotRegistered);
            confirmingMessageCodeTable.Add(SUBFUNC_FAIL, MessageNotRegistered);
            
        }

        #region ISubFunction メンバ
        public virtual bool DoSubFunction()
        {

            // If either default key still holds -1, the refresh is refused with error 297 and the
            // next step is blocked.
            if (confirmingMessageCodeTable.Any(pair => pair.Value == MessageNotRegistered))
            {
                this.messageSubject = 2816;
                lastError = GetLastError(297);
                isAllowedToDoNextStep = false;

                return false;
            }
            else
            {
                isAllowedToDoNextStep = true;
            }

            lastError = 0;
            messageSubject = 0;

            // The axis type is written to ColShow before the display resources and views are
            // refreshed.
            int axisType = axisBankMan.GetCurrentAxisType();
            colMan.ColShow = axisType;
            // On failure the error is copied from the object that failed, the FAIL message code
            // becomes the subject, and the view refresh below is skipped.
            if (!colDispMan.UpdateAllResource())
            {
                lastError = colDispMan.LastError;
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                isAllowedToDoNextStep = false;

                return false;
            }

            if (!util.UpdateAllView())
            {
                lastError = util.LastError;
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                isAllowedToDoNextStep = false;

                return false;
            }

            // On success lastError stays 0 and the subject is the registered completion code.
            messageSubject = confirmingMessageCodeTable[SUBFUNC_COMPLETED];

            return true;
        }

        public virtual int MessageSubject
        {
            get { return messageSubject; }
        }

        public virtual bool IsAllowedToDoNextStep
        {
            get { return isAllowedToDoNextStep; }
        }

        #endregion

        #region IFunction メンバ

        public virtual bool BreakOperation { get; set; }

        /// <summary>
        /// Not supported here: it always records 1161 and returns false.
        /// </summary>
        public virtual bool DoFunction()
        {
            SetLastError(1161);
            return false;
        }

        #endregion

        #region IAddLogic メンバ

        /// <summary>
        /// Logic cannot be added to this sub-function; every call records 1161 and fails.
        /// </summary>
        public virtual bool AddLogic(string key, object o)
        {
            SetLastError(1161);
            return false;
        }

        /// <summary>
        /// There is no logic to check, so this always succeeds.
        /// </summary>
        public virtual bool CheckSetLogic()
        {
            lastError = 0;
            return true;
        }

        #endregion

        #region ILastError メンバ

        public int LastError
        {
            get { return lastError; }
        }

        #endregion

        #region IMemoryRelease メンバ

        public virtual void MemoryRelease()
        {
            new MemoryRelease().MemRelease(this);
        }

        #endregion

        #region IConfirmingMessageCode2 メンバ

        public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            this.lastError = 0;
            try
            {
                // The indexer adds new keys or overwrites existing ones, including keys other than
                // the two defaults; a null key throws and is reported as 297.
                confirmingMessageCodeTable[messageKey] = messageCode;
            }
            catch
            {
                SetLastError(297);
                return false;
            }
            return true;
        }

        #endregion




        #region LastError関連
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        private int GetLastError(int errorCode)
        {
            // For example, 297 becomes 297 + 402653184 + 64684032 = 467337513.
            return (errorCode + 402653184 + 64684032);
        }
        #endregion

}
}
