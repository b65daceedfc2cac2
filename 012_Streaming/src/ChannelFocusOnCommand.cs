/*
 * Focuses a channel by its key through the channel manager. Whether it can run depends on the
 * manager's initializing flag, not on any one channel's.
 */
namespace Streaming
{
    internal class ChannelFocusOnCommand : IExecutableCommand
    {
        private readonly ChannelManager channelManager;
        private readonly string channelKey;

        public ChannelFocusOnCommand(ChannelManager channelManager, string channelKey)
        {
            this.channelManager = channelManager;
            this.channelKey = channelKey;
        }

        public bool CanExecute()
        {
            // While the manager is initializing, CanExecute is false, whatever the state of the
            // keyed channel.
            return !channelManager.IsInitializing;
        }

        /// <summary>
        /// Focuses this channel and takes the focus from all others.
        /// </summary>
        public void Execute()
        {
            channelManager.FocusOn(channelKey);
        }
    }
}
