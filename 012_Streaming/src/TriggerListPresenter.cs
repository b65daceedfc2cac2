namespace Streaming
{
    internal class TriggerListPresenter : IPresenter
    {
        private readonly TriggerSettingViewModel viewModel;
        private readonly ChannelManager channelManager;

        public TriggerListPresenter(TriggerSettingViewModel viewModel, ChannelManager channelManager)
        {
            this.viewModel = viewModel;
            this.channelManager = channelManager;
        }

        public void UpdateData()
        {
            viewModel.UpdateTriggerList(channelManager.EnumerateChannels());
        }
    }
}
