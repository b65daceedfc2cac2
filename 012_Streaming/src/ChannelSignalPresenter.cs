/*
 * Forwards the channel's currently selected Signal to the view model on each UpdateData call, so
 * the view follows whatever the channel last stored.
 */
namespace Streaming
{
    class ChannelSignalPresenter : IPresenter
    {
        private BasicChannel channel;
        private ISignalHolderViewModel viewModel;
        public ChannelSignalPresenter(
            BasicChannel channel, ISignalHolderViewModel viewModel)
        {
            this.channel = channel;
            this.viewModel = viewModel;
        }
        public void UpdateData()
        {
            var signal = channel.Signal;
            viewModel.UpdateSelectedSignal(signal);

        }
    }
}
