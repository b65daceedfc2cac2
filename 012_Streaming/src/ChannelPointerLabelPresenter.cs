/*
 * Reads the channel's PointerLabel and passes it to the pointer view model's UpdateLabel.
 * UpdateLabel raises LabelUpdated only when the text differs from the stored text.
 */
namespace Streaming
{
    /// <summary>
    /// チャネルの指標のモデルを監視してビューモデルに反映させる機能。
    /// </summary>
    class ChannelPointerLabelPresenter : IPresenter
    {
        BasicChannel channel;
        private readonly WavePictureViewModel picViewModel;
        ChannelPointerViewModel viewModel;

        public ChannelPointerLabelPresenter(BasicChannel channel, WavePictureViewModel picViewModel, ChannelPointerViewModel viewModel)
        {
            this.channel = channel;
            this.picViewModel = picViewModel;
            this.viewModel = viewModel;
        }

        public void UpdateData()
        {
            string label = channel.PointerLabel;
            var font = picViewModel.Font;
            viewModel.UpdateLabel(label);

        }
    }
}
