using System.Collections;
using System.Text;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Copies the verify result kept by another function (the IVerifyResultHolder behind
    /// linkfuncname) to the clipboard: the differences the result dialog lists, a line each
    /// (parameter, PC value, drive value, tab-separated).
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
            StringBuilder text = new StringBuilder();
            foreach (VerifyResultItem item in holder.GetVerifyResult() ?? new ArrayList())
            {
                // the result function lists only the items it found a view for
                if (item.ViewManager != null)
                {
                    text.Append(item.ParamName + "\t" + item.PcValueStr + "\t" + item.DriverValueStr + "\r\n");
                }
            }
            Clipboard.SetDataObject(text.ToString());
            return true;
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
