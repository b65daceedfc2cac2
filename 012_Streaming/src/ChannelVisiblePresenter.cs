/*
 * Copies the channel's IsVisible flag into a visibility view model each time UpdateData runs,
 * leaving change detection to the view model.
 */
namespace Streaming
{
    class ChannelVisiblePresenter : IPresenter
    {
        private BasicChannel ch;
        private IVisibleHolderViewModel chVisibleVM;
        public ChannelVisiblePresenter(BasicChannel ch, IVisibleHolderViewModel chVisibleVM)
        {
            this.ch = ch;
            this.chVisibleVM = chVisibleVM;
        }
        public void UpdateData()
        {
            bool val = ch.IsVisible;
            chVisibleVM.UpdateVisible(val);

        }
    }
}
