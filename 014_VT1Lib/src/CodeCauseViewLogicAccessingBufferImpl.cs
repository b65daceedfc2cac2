using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Shows the cause text of the code held in entry idx of the data manager's selected buffer
    /// (the history entry the user picked).
    /// </summary>
    public class CodeCauseViewLogicAccessingBufferImpl : IUpdateLogic, IInitializeLogic, ILastError
    {
        protected CodeManager codeMan;
        protected CmdDataManager2WithSelectableBufferImpl dataMan;
        protected int bufferIdx;
        protected int lastError = 0;

        public CodeCauseViewLogicAccessingBufferImpl(CodeManager codeMan, CmdDataManager2WithSelectableBufferImpl dataMan, int bufferIdx)
        {
            this.codeMan = codeMan;
            this.dataMan = dataMan;
            this.bufferIdx = bufferIdx;
        }

        public bool Initialize(Control ctrl)
        {
            return Update(ctrl);
        }

        public bool Finalize()
        {
            return true;
        }

        public bool Update(object ctrl)
        {
            lastError = 0;
            int code = dataMan.GetBufferIntValue(bufferIdx);
            if (dataMan.LastError != 0)
            {
                lastError = dataMan.LastError;
                return false;
            }
            CodeItem item = codeMan.GetCodeItem(code);
            ((Control)ctrl).Text = item != null ? GetText(item) : "";
            return true;
        }

        /// <summary>
        /// The text of the code item this logic shows.
        /// </summary>
        protected virtual string GetText(CodeItem item)
        {
            return item.Cause;
        }

        public int LastError
        {
            get { return lastError; }
        }
    }
}
