/*
 * Toggles a channel's grabbable flag; it can run only while the channel is not initializing.
 */
namespace Streaming
{
    internal class ChannelGrabbableCommand : IExecutableCommand
    {
        private readonly BasicChannel channel;

        public ChannelGrabbableCommand(BasicChannel channel)
        {
            this.channel = channel;
        }

        public bool CanExecute()
        {
            return !channel.IsInitializing;
        }

        public void Execute()
        {
            // It toggles, so a second run restores the flag.
            channel.ToggleGrabbable();
        }
    }
}
