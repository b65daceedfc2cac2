/*
 * A start function that first puts the system into IO test mode through an IoTestModeLogic and
 * then runs the inherited monitor start. AddLogic keeps an IoTestModeLogic here and passes every
 * other logic object to the base class.
 */
using MEXE02CommonLib;
using VT1Lib;

namespace ARLib
{
    /// <summary>
    /// Summary description for IO test start function implementation.
    /// </summary>
    public class IoTestStartFunctionImpl:MonitorStartFunctionImpl
    {
        private IoTestModeLogic ioTestModeLgc = null;

        public IoTestStartFunctionImpl(BasicDataManager dataMan)
            : base(dataMan)
        {
        }

        public override bool AddLogic(string key, object o)
        {
            bool f = false;
            // A later IoTestModeLogic replaces an earlier one.
            if( o is IoTestModeLogic )
            {
                ioTestModeLgc = (IoTestModeLogic)o;
                f = true;
            }
            else
            {
                f = base.AddLogic(key,o);
            }

            return f;
        }

        public override bool DoFunction()
        {
            bool ret = false;
            lastError = 0;

            // Needs an IoTestModeLogic added through AddLogic beforehand; the field is null
            // otherwise.
            ret = ioTestModeLgc.OnIoTestMode();
            if( !ret )
            {
                lastError = ioTestModeLgc.LastError;
                // Keeps the low 16 bits and maps them into this class's range. For example,
                // 0x20050007 gives 7; if the table maps 7 to 12, lastError becomes 0x20000000 +
                // 0x30000 + 12 = 0x2003000C. An unmapped code is kept as it is.
                int err = lastError & 0xFFFF;
                if( this.swapMessageCodeTbl.ContainsKey(err) )
                {
                    SetLastError((int)this.swapMessageCodeTbl[err]);
                }
            }
            else
            {
                // The base start runs only after IO test mode has been entered.
                ret = base.DoFunction();
            }

            return ret;
        }

        private int GetLastError(int errorCode)
        {
            return (0x20000000 +
                    0x30000 +
                    errorCode);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
