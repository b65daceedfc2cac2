/*
 * Toggles a channel's visibility as a command and refuses to run while the channel is still
 * initializing.
 */
namespace Streaming
{
    class ChannelVisibleCommand : IExecutableCommand
    {
        BasicChannel ch;
        public ChannelVisibleCommand(BasicChannel ch)
        {
            this.ch = ch;
        }
        public bool CanExecute()
        {
            return !ch.IsInitializing;
        }

        public void Execute()
        {
            ch.ToggleVisible();
        }
    }
}
