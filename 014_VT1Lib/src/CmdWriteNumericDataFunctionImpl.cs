/*
 * Writes the number shown in a NumericUpDown to the driver as decimal text through a
 * CmdWriteLogic2. AddLogic must supply that logic before DoFunction(Control) runs, and
 * CheckSetLogic reports when it is missing. On a failed write the logic's error becomes LastError,
 * and a message box is shown unless the data manager classes the error as a port error. The data
 * manager is looked up from the document by name on the first failure and kept afterwards.
 * Subclasses override ConvertToDocData to turn the shown value into the integer that is sent.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Writes the number shown in a NumericUpDown (the control the function is started from) to
    /// the driver through its CmdWriteLogic2; a failure that is not a port error is shown.
    /// </summary>
    public class CmdWriteNumericDataFunctionImpl : IFunctionPrm, IAddLogic, ILastError
    {
        protected bool breakOperation;
        protected int lastError;
        protected IDocument doc;
        protected string dataManName;
        /// <summary>
        /// Null until the first failed write, then fetched from doc by dataManName and reused on
        /// later calls.
        /// </summary>
        protected CmdDataManagerImpl dataMan;
        protected CmdWriteLogic2 writeLgc;
        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

        public CmdWriteNumericDataFunctionImpl(IDocument doc, string dataManName)
        {
            this.doc = doc;
            this.dataManName = dataManName;
        }

        public virtual bool AddLogic(string key, object o)
        {
            // Null or any other type is refused and an earlier logic stays in place.
            if (!(o is CmdWriteLogic2))
            {
                SetLastError((int)ErrorCode.NoLogic);
                return false;
            }
            writeLgc = (CmdWriteLogic2)o;
            return true;
        }

        public virtual bool CheckSetLogic()
        {
            if (writeLgc == null)
            {
                SetLastError((int)ErrorCode.NoLogic);
                return false;
            }
            return true;
        }

        public virtual bool BreakOperation
        {
            get { return breakOperation; }
            set { breakOperation = value; }
        }

        /// <summary>
        /// Without a control there is no number to write.
        /// </summary>
        public virtual bool DoFunction()
        {
            SetLastError((int)ErrorCode.NoAttribute);
            return false;
        }

        public virtual bool DoFunction(Control ctl)
        {
            // Cleared first so LastError describes only this call.
            lastError = 0;
            if (!(ctl is NumericUpDown))
            {
                SetLastError((int)ErrorCode.NoAttribute);
                return false;
            }
            // Needs AddLogic to have succeeded. The integer is sent as decimal text, e.g. 42
            // becomes "42".
            if (writeLgc.WriteCmd(ConvertToDocData((NumericUpDown)ctl).ToString()))
            {
                return true;
            }
            lastError = writeLgc.LastError;
            if (dataMan == null)
            {
                dataMan = (CmdDataManagerImpl)doc.GetProperty(dataManName);
            }
            // Either way the call returns false and keeps the logic's error. Only the message box
            // depends on the port check.
            if (!dataMan.CheckPortError(lastError))
            {
                errMesManager.SetError(lastError, MessageBoxButtons.OK);
            }
            return false;
        }

        /// <summary>
        /// The number to write: the control's value as a whole number.
        /// </summary>
        protected virtual int ConvertToDocData(NumericUpDown numericUpDown)
        {
            // The decimal-to-int cast truncates toward zero: 3.7 gives 3, and -3.7 gives -3.
            return (int)numericUpDown.Value;
        }

        public virtual int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            // Puts the local code above a fixed base plus this class's number shifted left 16
            // bits, e.g. 800 gives 0x18780320.
            return errorCode + 0x18000000 + (120 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
