/*
 * Copies the channel's base line location into a base-line view model each time UpdateData is
 * called. The presenter holds only the two references set at construction.
 */
namespace Streaming
{
    class ChannelBaseLinePresenter : IPresenter
    {
        private BasicChannel channel;
        private IBaseLineHolderViewModel viewModel;
        public ChannelBaseLinePresenter(
            BasicChannel channel, IBaseLineHolderViewModel viewModel)
        {
            this.channel = channel;
            this.viewModel = viewModel;
        }
        public void UpdateData()
        {
            var location = channel.BaseLine;
            viewModel.UpdateBaseLine(location);

        }
    }
}
