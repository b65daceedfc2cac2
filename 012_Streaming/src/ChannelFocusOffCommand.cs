/*
 * Takes the focus from one channel; it can run only while that channel is not initializing.
 */
namespace Streaming
{
    internal class ChannelFocusOffCommand : IExecutableCommand
    {
        private readonly BasicChannel channel;

        public ChannelFocusOffCommand(BasicChannel channel)
        {
            this.channel = channel;
        }

        public bool CanExecute()
        {
            return !channel.IsInitializing;
        }

        public void Execute()
        {
            channel.FocusOff();
        }
    }
}
