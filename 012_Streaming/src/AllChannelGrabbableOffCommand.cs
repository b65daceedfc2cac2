/*
 * Turns grabbing off on every channel through ChannelManager.GrabbableOffAll, and refuses to run
 * while the channel manager is still initializing.
 */
namespace Streaming
{
    internal class AllChannelGrabbableOffCommand : IExecutableCommand
    {
        private readonly ChannelManager channelManager;

        public AllChannelGrabbableOffCommand(ChannelManager channelManager)
        {
            this.channelManager = channelManager;
        }

        public bool CanExecute()
        {
            return !channelManager.IsInitializing;
        }

        public void Execute()
        {
            channelManager.GrabbableOffAll();
        }
    }
}
