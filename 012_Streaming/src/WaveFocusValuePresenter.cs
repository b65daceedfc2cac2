/*
 * Copies the channel's focused value and its signal's unit text into the wave line view model,
 * which shows them beside the focus marker.
 */
namespace Streaming
{
    class WaveFocusValuePresenter : IPresenter
    {
        private BasicChannel ch;
        private WaveLineViewModel lineVM;
        public WaveFocusValuePresenter(BasicChannel ch, WaveLineViewModel lineVM)
        {
            this.ch = ch;
            this.lineVM=lineVM;
        }

        public void UpdateData()
        {

            decimal v = ch.FocusedValue.Value;
            WaveUnit u = ch.Signal.Unit;
            lineVM.UpdateFocusedValue(v);
            lineVM.UpdateFocusedUnit(u.Unit);
        }
    }
}
