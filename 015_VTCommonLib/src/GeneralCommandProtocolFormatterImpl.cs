/*
 * Uses the inherited command formatting unchanged, adding only a private error-code composition
 * with its own offset, so that 0x1401 becomes 0x140D1401.
 */
namespace VTCommonLib
{
    public class GeneralCommandProtocolFormatterImpl : CommandProtocolFormatterImpl
    {
        public GeneralCommandProtocolFormatterImpl(int commandSize, int responseSize) : base(commandSize, responseSize)
        {
        }

        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x14000000) + 0xd0000;
        }

        private void SetLastError(int errorCode)
        {
            base.lastError = this.GetLastError(errorCode);
        }
    }
}
