/*
 * Copies an analog channel's current offset into a view model that holds offsets, so the displayed
 * value follows the channel.
 */
namespace Streaming
{
    internal class OffsetPresenter : IPresenter
    {
        private IOffsetHolderViewModel chSettingVM;
        private AnalogChannel ch;

        public OffsetPresenter(IOffsetHolderViewModel chSettingVM, AnalogChannel ch)
        {
            this.chSettingVM = chSettingVM;
            this.ch = ch;
        }

        public void UpdateData()
        {
            decimal num = this.ch.Offset;
            this.chSettingVM.UpdateOffset(num);
        }
    }
}
