namespace Streaming
{
    internal class ToggleIndividualModeCommand : IExecutableCommand
    {
        private readonly ChannelManager channelManager;

        public ToggleIndividualModeCommand(ChannelManager channelManager)
        {
            this.channelManager = channelManager;
        }

        public bool CanExecute()
        {
            return !channelManager.IsInitializing;
        }

        public void Execute()
        {
            channelManager.ToggleIndividualGrab();
        }
    }
}
