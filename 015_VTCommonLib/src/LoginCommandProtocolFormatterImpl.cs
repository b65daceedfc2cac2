/*
 * Handles a login exchange. GetWriteCommand produces a zero-filled command with only the header
 * byte set. ErrorResponse accepts any reply whose first byte equals the expected response header.
 * ProcessResponse takes nothing from the reply. Errors are composed with this class's offset.
 */
namespace VTCommonLib
{
    using MEXE02CommonLib;
    using System;

    public class LoginCommandProtocolFormatterImpl : CommandProtocolFormatterImpl
    {
        public LoginCommandProtocolFormatterImpl(int commandSize, int responseSize) : base(commandSize, responseSize)
        {
        }

        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x14000000) + 0xe0000;
        }

        public override int ErrorResponse(int axis, ICommandData data, byte[] response)
        {
            try
            {
                // No axis is ORed into the header and no checksum is checked, unlike the general
                // command formatters.
                int num = ((CommandData) data).ResHeader;
                if (response[0] != num)
                {
                    this.SetLastError(0x1401);
                    return base.lastError;
                }
                return 0;
            }
            catch (Exception)
            {
                this.SetLastError(0x1415);
                return base.lastError;
            }
        }

        public override byte[] GetWriteCommand(int axis, ICommandData data)
        {
            CommandData data2 = (CommandData) data;
            // Every byte after the header stays zero and no check byte is added.
            byte[] command = new byte[base.GetCommandSize()];
            // The axis is recorded in the inherited field but is not placed in the command.
            this.axis = (byte) axis;
            command[0] = data2.CmdHeader;
            return command;
        }

        public override void ProcessResponse(ICommandData data, byte[] response)
        {
        }

        private void SetLastError(int errorCode)
        {
            base.lastError = this.GetLastError(errorCode);
        }
    }
}
