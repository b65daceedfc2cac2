/*
 * Lights the buttons from the selected history row's network I/O value instead of its direct I/O
 * value. The bit mapping and colours stay in the base class.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// The network I/O counterpart of CodeDirectIoViewLogicImpl.
    /// </summary>
    public class CodeNetIoViewLogicImpl : CodeDirectIoViewLogicImpl
    {
        public CodeNetIoViewLogicImpl(HistoryViewDataManager vdataMan)
            : base(vdataMan)
        {
        }

        protected override int GetIoValue()
        {
            return vdataMan.GetNetIo();
        }
    }
}
