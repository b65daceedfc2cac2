/*
 * Hides every channel through ChannelManager.HideAll, and refuses to run while the channel manager
 * is still initializing.
 */
namespace Streaming
{
    internal class AllChannelHideCommand : IExecutableCommand
    {
        private readonly ChannelManager channelManager;

        public AllChannelHideCommand(ChannelManager channelManager)
        {
            this.channelManager = channelManager;
        }

        public bool CanExecute()
        {
            return !channelManager.IsInitializing;
        }

        public void Execute()
        {
            channelManager.HideAll();
        }
    }
}
