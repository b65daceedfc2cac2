/*
 * Pushes the channel's visibility flag into the wave line view model each time UpdateData is
 * called.
 */
namespace Streaming
{
    class WaveLineVisiblePresenter:IPresenter
    {
        private BasicChannel ch;
        private WaveLineViewModel lineVM;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WaveLineVisiblePresenter(BasicChannel ch, WaveLineViewModel lineVM)
        {
            this.ch = ch;
            this.lineVM = lineVM;
        }

        public void UpdateData()
        {
            lineVM.UpdateVisible(ch.IsVisible);
        }
    }
}
