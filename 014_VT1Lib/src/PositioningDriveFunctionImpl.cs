/*
 * Function that writes the positioning drive command through its CmdWriteLogic, but only while the
 * protocol manager reports the port open. The logic arrives through AddLogic, and CheckSetLogic
 * confirms that it was set. Errors raised here get this class's offsets, while a failed write
 * passes on the logic's own code.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Function of the positioning screen: sends the positioning drive command of its
    /// CmdWriteLogic (loadlogic) while the port is open.
    /// </summary>
    public class PositioningDriveFunctionImpl : IFunction, IAddLogic, ILastError, IMemoryRelease
    {
        protected IProtocolManager protMan;
        protected CmdWriteLogic cmdWriteLgc;
        protected int lastError;

        public PositioningDriveFunctionImpl(IProtocolManager protMan)
        {
            this.protMan = protMan;
        }

        public bool BreakOperation { get; set; }

        public virtual bool DoFunction()
        {
            lastError = 0;
            if (!protMan.IsOpen)
            {
                // ポート未オープン
                SetLastError(5800);
                return false;
            }
            // cmdWriteLgc is not null-checked here, so CheckSetLogic must have succeeded before
            // DoFunction is called.
            if (!cmdWriteLgc.WriteCmd())
            {
                lastError = cmdWriteLgc.LastError;
                return false;
            }
            return true;
        }

        public virtual bool AddLogic(string key, object o)
        {
            lastError = 0;
            // The key is not looked at. An object that is not a CmdWriteLogic also clears a logic
            // set earlier.
            cmdWriteLgc = o as CmdWriteLogic;
            if (cmdWriteLgc == null)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        public virtual bool CheckSetLogic()
        {
            lastError = 0;
            if (cmdWriteLgc == null)
            {
                SetLastError(800);
                return false;
            }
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
            // Every code raised in this class, 5800 and 800, gets the same two fixed offsets
            // added.
            lastError = errorCode + 402653184 + 62390272;
        }
    }
}
