/*
 * Refreshes the view model's list of signals the channel can switch to, reading SelectableSignals
 * from the channel on every UpdateData call.
 */
namespace Streaming
{
    class ChannelSignalListPresenter : IPresenter
    {
        private BasicChannel channel;
        private BasicChannelViewModel viewModel;
        public ChannelSignalListPresenter(
            BasicChannel channel, BasicChannelViewModel viewModel)
        {
            this.channel = channel;
            this.viewModel = viewModel;
        }
        public void UpdateData()
        {
            var signals = channel.SelectableSignals;
            viewModel.ChangeSignalList(signals);

        }
    }
}
