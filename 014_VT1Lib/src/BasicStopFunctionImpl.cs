/*
 * A function that hands the data manager's queued send items to a communication logic for deletion
 * and then clears that queue. The logic arrives through AddLogic, and CheckSetLogic must pass
 * before DoFunction, which uses it without a null check. Message code swaps are kept in a table
 * keyed by the original code.
 */
using System.Collections;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
    #region class BasicStopFunctionImpl
    public class BasicStopFunctionImpl : IFunction, IAddLogic, ILastError, ISwapMessageCode
    {
        #region member variable

        protected bool breakOperation;

        protected int lastError;

        protected BasicDataManager dataMan;

        protected Hashtable swapMessageCodeTbl = new Hashtable();

        private CommuCommonLogic commuComLgc = null;
        #endregion

        #region Constructor
        public BasicStopFunctionImpl(BasicDataManager dataMan)
        {
            this.dataMan = dataMan;
        }
        #endregion

        #region IAddLogic メンバ

        /// <summary>
        /// Accepts any object, but keeps only a CommuCommonLogic, a later one replacing the
        /// earlier. Anything else is ignored and still reported as success.
        /// </summary>
        public virtual bool AddLogic(string key, object o)
        {
            bool bRet = true;

            if (o is CommuCommonLogic)
            {
                commuComLgc = (CommuCommonLogic)o;
            }
            return bRet;
        }

        public bool BreakOperation
        {
            get
            {
                return breakOperation;
            }
            set
            {
                breakOperation = value;
            }
        }

        public virtual bool CheckSetLogic()
        {
            bool bRet = true;

            // Without a communication logic, the check fails with local error 800.
            if (commuComLgc == null)
            {
                SetLastError(800);
                bRet = false;
            }
            return bRet;
        }

        #endregion

        #region IFunction メンバ

        public virtual bool DoFunction()
        {
            bool bRet = true;

            // The function always returns true; lastError is only reset here.
            lastError = 0;

            // The queued items are passed for deletion before the data manager's queue is cleared.
            ArrayList sendDataList = dataMan.GetSendDataList();
            commuComLgc.DeleteSendDatas(sendDataList);
            dataMan.ClearSendDataList();

            return bRet;
        }
        #endregion

        #region ILastError メンバ

        public int LastError
        {
            get
            {
                return lastError;
            }
        }

        #endregion

        #region ISwapMessageCode メンバ

        public bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // Each original code can be mapped once; a repeat is refused with local error 801, and
            // the first mapping is kept.
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                SetLastError(801);
                return false;
            }
            swapMessageCodeTbl.Add(orgCode, newCode);            
            return true;
        }

        #endregion

        #region エラーコードの取得、設定
        /// <summary>
        /// エラーコードの取得
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private int GetLastError(int errorCode)
        {
            // Moves a local code into this class's error range by adding two fixed offsets; for
            // example, 800 becomes 800 + 402653184 + 524288 = 403178272.
            return (errorCode + 402653184 + 524288);
        }
        /// <summary>
        /// エラーコード設定
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion
    }
    #endregion
}
