/*
 * Runs verification-result formatting as a sub-step in a sequence and reports whether the next
 * step may run. DoSubFunction formats either the stored list or a given list through the
 * VerifyResultFunction3Impl base. Any error then blocks the next step and selects the
 * "VerifyResultFail" message code as the subject. The message codes are registered beforehand
 * through AddConfirmingMessageCode.
 */
using System.Collections.Generic;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 本体プログラム詳細機能。
    /// </summary>
    public class VerifyResultSubFunctionImpl : VerifyResultFunction3Impl, ISubFunction, IConfirmingMessageCode2, IVerifyResultHolder
    {
        /// <summary>
        /// The message code chosen after a failure; it is read through MessageSubject.
        /// </summary>
        protected int subject;
        protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();
        /// <summary>
        /// Reset to true at the start of each run and cleared only when that run fails.
        /// </summary>
        protected bool isAllowedToDoNextStep = true;

        /// <summary>
        /// 本体プログラム詳細機能のコンストラクタ
        /// </summary>
        public VerifyResultSubFunctionImpl(IDocument doc, string viewListManName) : base(doc, viewListManName)
        {
            // Starts empty, so GetVerifyResult returns a list even before SetVerifyResult.
            resultList = new ArrayList();
        }

        public virtual void SetVerifyResult(ArrayList resultList)
        {
            this.resultList = resultList;
        }

        public virtual bool DoSubFunction()
        {
            lastError = 0;
            isAllowedToDoNextStep = true;

            return DoSubFunction(resultList);
        }

        public virtual bool DoSubFunction(ArrayList resultList)
        {
            lastError = 0;
            isAllowedToDoNextStep = true;

            // Any failure is taken from lastError after the call, not from a return value.
            base.DoFunction(resultList);

            // 解析にエラーがある場合、エラーメッセージを出す
            bool flag = true;
            if (lastError != 0)
            {
                // If "VerifyResultFail" was never registered, TryGetValue sets subject to 0.
                confirmingMessageCodeTable.TryGetValue("VerifyResultFail", out subject);

                flag = false;
                //次工程のダウンロードを行わないようにする。
                isAllowedToDoNextStep = false;
            }

            return flag;
        }

		private void SetLastError(int errorCode)
        {
			lastError = GetLastError(errorCode);
        }

        private int GetLastError(int errorCode)
        {
			// Unlike the other classes, this uses a single fixed base plus the local code.
			return 459735040 + errorCode;
        }

        #region IConfirmingMessageCode2 メンバ

        public int MessageSubject
        {
            get { return subject; }
        }

        public bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            bool flag = true;

            try
            {
                // Dictionary.Add throws on a duplicate key, which becomes false with local code
                // 297. The first code for a key is kept.
                confirmingMessageCodeTable.Add(messageKey, messageCode);
            }
            catch
            {
                flag = false;
                SetLastError(297);
            }
            return flag;
        }

        #endregion

        public bool IsAllowedToDoNextStep
        {
            get { return isAllowedToDoNextStep; }
        }

        public ArrayList GetVerifyResult()
        {
            // The list currently held in resultList, which is not a copy.
            return resultList;
        }

    }
}
