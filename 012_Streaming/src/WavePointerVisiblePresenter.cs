/*
 * Presenter that copies the channel's visibility flag into the pointer view model each time
 * UpdateData is called.
 */
namespace Streaming {
    internal class WavePointerVisiblePresenter: IPresenter
    {
        private BasicChannel ch;
        private ChannelPointerViewModel pointerViewModel;
    
        public WavePointerVisiblePresenter(BasicChannel ch, ChannelPointerViewModel pointerViewModel)
        {
            this.ch = ch;
            this.pointerViewModel = pointerViewModel;
        }

        public void UpdateData()
        {
            this.pointerViewModel.UpdateVisible(this.ch.IsVisible);
        }
    }
}
