/*
 * Wraps CmdWriteLogic so that the command key starts empty and is set afterwards through
 * SetCommandKeyName, which always returns true.
 */
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 指令書き込みロジッククラスです。（プロトコルリビジョン２．０）
    /// </summary>
    public class CmdWriteLogicV2 : CmdWriteLogic, ICommandKeyName, ILastError
    {
        public CmdWriteLogicV2(IProtocolManager protMan) : base(protMan, "") { }
        public bool SetCommandKeyName(string name)
        {
            cmdKey = name;
            return true;
        }
        private int GetLastError(int errorCode) { return errorCode + 0x19970000; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); }
    }
}
