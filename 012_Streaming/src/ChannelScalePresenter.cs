/*
 * Pushes the model's currently selected scale to the view model through ChangeSelectedScale
 * whenever UpdateData runs, holding no state besides its two references.
 */
namespace Streaming
{
    class ChannelScalePresenter : IPresenter
    {
        private IScaleHolderModel channel;
        private IScaleHolderViewModel viewModel;
        public ChannelScalePresenter(
            IScaleHolderModel channel, IScaleHolderViewModel viewModel)
        {
            this.channel = channel;
            this.viewModel = viewModel;
        }
        public void UpdateData()
        {
            var scale = channel.Scale;
            viewModel.ChangeSelectedScale(scale);

        }
    }
}
