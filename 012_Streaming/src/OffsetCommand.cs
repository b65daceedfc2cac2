/*
 * Applies the offset entered in an analog channel's view model to that channel; the command is
 * unavailable while the channel is still initializing.
 */
namespace Streaming
{
    internal class OffsetCommand : IExecutableCommand
    {
        private AnalogChannelViewModel chSettingVM;
        private AnalogChannel ch;

        public OffsetCommand(AnalogChannelViewModel chSettingVM, AnalogChannel ch)
        {
            this.chSettingVM = chSettingVM;
            this.ch = ch;
        }

        public bool CanExecute()
        {
            return !this.ch.IsInitializing;
        }

        public void Execute()
        {
            decimal amount = this.chSettingVM.Offset;
            this.ch.ChangeOffset(amount);
        }

    }
}
