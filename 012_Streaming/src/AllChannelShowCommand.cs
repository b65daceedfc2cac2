/*
 * Shows every channel through ChannelManager.ShowAll, and refuses to run while the channel manager
 * is still initializing.
 */
namespace Streaming
{
    internal class AllChannelShowCommand : IExecutableCommand
    {
        private readonly ChannelManager channelManager;

        public AllChannelShowCommand(ChannelManager channelManager)
        {
            this.channelManager = channelManager;
        }

        public bool CanExecute()
        {
            return !channelManager.IsInitializing;
        }

        public void Execute()
        {
            channelManager.ShowAll();
        }
    }
}
