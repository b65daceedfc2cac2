/*
 * Function object that asks an online mode manager to enable or disable a named mode on behalf of
 * a view manager. The parser sets the mode name, direction and view manager name beforehand.
 * DoFunction then makes one request and, on failure, translates the manager's error through
 * swapMessageCodeTbl.
 */
using System.Collections;

using MEXE02CommonLib;

namespace VT1Lib
{
    public class ModeRequestFunctionImpl : IFunction, IAddLogic, ILastError, IErrorMessageCode, ISwapMessageCode
    {
        protected bool breakOperation;
        protected int lastError;

        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

        protected IOnlineModeManager onlineModeMan;
        /// <summary>
        /// Maps low 16-bit error codes to replacement codes, which DoFunction prefixes with this
        /// class's prefix.
        /// </summary>
        protected Hashtable swapMessageCodeTbl = new Hashtable();

        protected bool enabled = false;
        protected int errorTitleCode = 0;

        protected string modeName = "";
        protected string viewManName = "";

        public ModeRequestFunctionImpl(IOnlineModeManager onlineModeMan)
        {
            this.onlineModeMan = onlineModeMan;
        }

        public bool BreakOperation
        {
            set { breakOperation = value; }
            get { return breakOperation; }
        }

        public bool DoFunction()
        {
            bool ret = false;

            if (enabled)
            {
                ret = onlineModeMan.RequestEnableMode(modeName, viewManName);
            }
            else
            {
                ret = onlineModeMan.RequestDisableMode(modeName, viewManName);
            }

            if (ret == false)
            {
                lastError = onlineModeMan.LastError;

                int orgLastError = lastError;
                if (swapMessageCodeTbl.ContainsKey(orgLastError & 0xffff)) //上位は除かないと比較できない
                {
                    // A match is replaced and prefixed: low bits 100 mapped to 200 give 0x198B0000
                    // + 200; without a match the manager's code stays as is.
                    lastError = GetLastError((int)swapMessageCodeTbl[orgLastError & 0xffff]);
                }
                // Checked after the swap, so a code translated to 5475 is cleared as well;
                // DoFunction still returns false with lastError 0.
                if ((lastError & 0xffff) == 5475)
                {
                    lastError = 0;
                    // Modechange者の場合は、排他しない
                }
            }
            return ret;
        }
        /// <summary>
        /// Accepts and ignores any logic; CheckSetLogic likewise always reports success.
        /// </summary>
        public bool AddLogic(string key, object o)
        {
            return true;
        }

        public bool CheckSetLogic()
        {
            return true;
        }

        public int LastError
        {
            get { return lastError; }
        }

        public int ErrorMessageCode
        {
            // Stored with this class's prefix in errorTitleCode.
            set { errorTitleCode = GetLastError(value); }
        }

        public bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // A repeated orgCode fails with 801 and the first mapping stays.
            if (swapMessageCodeTbl.ContainsKey(orgCode) == true)
            {
                SetLastError(801);
                return false;
            }

            swapMessageCodeTbl.Add(orgCode, newCode);

            return true;
        }

        public virtual string ModeName
        {
            set { modeName = value; }
        }

        public virtual bool Enabled
        {
            set { enabled = value; }
        }

        public virtual string ViewManName
        {
            set { viewManName = value; }
        }

        private int GetLastError(int errorCode)
        {
            int LastError = errorCode;

            LastError += (((6) << 26) | ((24) << 20) | (11 << 16));
            return LastError;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
            return;
        }


    }
}
