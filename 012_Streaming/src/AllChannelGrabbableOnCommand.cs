/*
 * Turns grabbing on for every channel through ChannelManager.GrabbableOnAll, and refuses to run
 * while the channel manager is still initializing.
 */
namespace Streaming
{
    internal class AllChannelGrabbableOnCommand : IExecutableCommand
    {
        private readonly ChannelManager channelManager;

        public AllChannelGrabbableOnCommand(ChannelManager channelManager)
        {
            this.channelManager = channelManager;
        }

        public bool CanExecute()
        {
            return !channelManager.IsInitializing;
        }

        public void Execute()
        {
            channelManager.GrabbableOnAll();
        }
    }
}
