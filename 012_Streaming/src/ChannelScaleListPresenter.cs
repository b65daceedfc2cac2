/*
 * Copies the scale list from a scale-holding model into its view model on each UpdateData call. It
 * neither filters nor caches the list.
 */
namespace Streaming
{
    class ChannelScaleListPresenter : IPresenter
    {
        private IScaleHolderModel channel;
        private IScaleHolderViewModel viewModel;
        public ChannelScaleListPresenter(
            IScaleHolderModel channel, IScaleHolderViewModel viewModel)
        {
            this.channel = channel;
            this.viewModel = viewModel;
        }
        public void UpdateData()
        {
            var list = channel.ScaleList;
            viewModel.UpdateScaleList(list);

        }
    }
}
