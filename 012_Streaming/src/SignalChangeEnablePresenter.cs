namespace Streaming
{
    internal class SignalChangeEnablePresenter : IPresenter
    {
        private readonly BasicChannel channel;
        private readonly BasicChannelViewModel viewModel;

        public SignalChangeEnablePresenter(BasicChannel channel, BasicChannelViewModel viewModel)
        {
            this.channel = channel;
            this.viewModel = viewModel;
        }

        public void UpdateData()
        {
            viewModel.UpdateSignalChangeEnabled(channel.IsSignalChangeEnabled);
        }
    }
}
