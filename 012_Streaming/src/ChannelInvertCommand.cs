/*
 * Toggles a channel's inversion; it can run only while the channel is not initializing, and each
 * run flips the flag.
 */
namespace Streaming
{
    internal class ChannelInvertCommand : IExecutableCommand
    {
        private readonly BasicChannel channel;

        public ChannelInvertCommand(BasicChannel channel)
        {
            this.channel = channel;
        }

        public bool CanExecute()
        {
            return !channel.IsInitializing;
        }

        public void Execute()
        {
            channel.ToggleInvert();
        }
    }
}
