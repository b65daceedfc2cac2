/*
 * Copies a channel's focus state into a focusable view model each time UpdateData runs; it keeps
 * no state of its own.
 */
namespace Streaming
{
    internal class ChannelFocusPresenter : IPresenter
    {
        private readonly BasicChannel channel;
        private readonly IFocusableViewModel viewModel;

        public ChannelFocusPresenter(BasicChannel channel, IFocusableViewModel viewModel)
        {
            this.channel = channel;
            this.viewModel = viewModel;
        }

        public void UpdateData()
        {
            viewModel.UpdateFocused(channel.IsFocused);
        }
    }
}
