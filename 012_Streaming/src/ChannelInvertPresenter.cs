/*
 * Copies the channel's inversion flag into any inversion-holding view model on each UpdateData. It
 * never reads the view model and keeps no state.
 */
namespace Streaming
{
    internal class ChannelInvertPresenter : IPresenter
    {
        private readonly BasicChannel channel;
        private readonly IInversionHolderViewModel viewModel;

        public ChannelInvertPresenter(BasicChannel channel, IInversionHolderViewModel viewModel)
        {
            this.channel = channel;
            this.viewModel = viewModel;
        }

        public void UpdateData()
        {
            viewModel.UpdateInverted(channel.IsInverted);
        }
    }
}
