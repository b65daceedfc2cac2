/*
 * Copies the channel's grabbable flag into the view model on each UpdateData. The view model
 * raises GrabbableChanged every time, even when the value has not changed.
 */
namespace Streaming
{
    internal class ChannelGrabbablePresenter : IPresenter
    {
        private readonly BasicChannel channel;
        private readonly ChannelGrabbableViewModel viewModel;

        public ChannelGrabbablePresenter(BasicChannel channel, ChannelGrabbableViewModel viewModel)
        {
            this.channel = channel;
            this.viewModel = viewModel;
        }

        public void UpdateData()
        {
            viewModel.UpdateGrabbable(channel.IsGrabbable);
        }
    }
}
