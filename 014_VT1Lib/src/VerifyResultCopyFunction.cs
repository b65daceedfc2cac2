using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Shows the verify result kept by another function (the IVerifyResultHolder behind
    /// linkfuncname) in the document's "VerifyResultFunction".
    /// </summary>
    public class VerifyResultCopyFunction : IFunction, IAddLogic, ILastError, IMemoryRelease
    {
        protected IDocument doc;
        protected string linkFuncName;
        protected IVerifyResultHolder resultHolder;
        protected int lastError;

        public VerifyResultCopyFunction(IDocument doc, string linkFuncName)
        {
            this.doc = doc;
            this.linkFuncName = linkFuncName;
        }

        public bool BreakOperation { get; set; }

        public virtual bool DoFunction()
        {
            lastError = 0;
            IVerifyResultHolder holder = GetVerifyResultHolder();
            if (holder == null)
            {
                if (lastError == 0)
                {
                    SetLastError(2562);
                }
                return false;
            }
            VerifyResultFunctionImpl resultFunc = doc.GetFunction("VerifyResultFunction") as VerifyResultFunctionImpl;
            if (resultFunc == null)
            {
                SetLastError(2563);
                return false;
            }
            ArrayList resultList = holder.GetVerifyResult() ?? new ArrayList();
            resultFunc.DoFunction(resultList);
            lastError = resultFunc.LastError;
            return lastError == 0;
        }

        /// <summary>
        /// The linked function itself must hold the result; subclasses look further.
        /// </summary>
        protected virtual IVerifyResultHolder GetVerifyResultHolder()
        {
            if (resultHolder == null)
            {
                resultHolder = doc.GetFunction(linkFuncName) as IVerifyResultHolder;
            }
            return resultHolder;
        }

        public virtual bool AddLogic(string key, object o)
        {
            return true;
        }

        public virtual bool CheckSetLogic()
        {
            return true;
        }

        public int LastError
        {
            get { return lastError; }
        }

        public virtual void MemoryRelease()
        {
            new MEXE02CommonLib.MemoryRelease().MemRelease(this);
        }

        private void SetLastError(int errorCode)
        {
            lastError = errorCode + 402653184 + 65536000;
        }
    }
}
