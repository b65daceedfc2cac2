using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Warning logic: its commands (generalcommand in a warninglgcdata file) are registered in
    /// the protocol manager it is built on by WarningLogicParserImpl.
    /// </summary>
    public class WarningLogicImpl : ILastError
    {
        protected IProtocolManager protMan;
        protected int lastError;

        public WarningLogicImpl(IProtocolManager protMan)
        {
            this.protMan = protMan;
        }

        public int LastError
        {
            get { return lastError; }
        }
    }
}
