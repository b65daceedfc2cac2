/*
 * Shows an entry's measures text instead of its cause. Reading the buffer and leaving the text
 * empty for an unknown code both stay in the base class.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// The measures (what to do) counterpart of CodeCauseViewLogicAccessingBufferImpl.
    /// </summary>
    public class CodeMeasureViewLogicAccessingBufferImpl : CodeCauseViewLogicAccessingBufferImpl
    {
        public CodeMeasureViewLogicAccessingBufferImpl(CodeManager codeMan, CmdDataManager2WithSelectableBufferImpl dataMan, int bufferIdx)
            : base(codeMan, dataMan, bufferIdx)
        {
        }

        protected override string GetText(CodeItem item)
        {
            return item.Measures;
        }
    }
}
