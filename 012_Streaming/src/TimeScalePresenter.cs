/*
 * Copies the model's current time scale into the view model's selection, which raises
 * SelectedTimeScaleChanged only when the display text or millisecond value differs.
 */
namespace Streaming
{
    internal class TimeScalePresenter : IPresenter
    {
        private TimeScaleViewModel timeViewModel;
        private TimeScale timeScale;

        public TimeScalePresenter(TimeScaleViewModel timeViewModel, TimeScale timeScale)
        {
            this.timeViewModel = timeViewModel;
            this.timeScale = timeScale;
        }

        public void UpdateData()
        {
            TimeScaleItem data = timeScale.CurrentTimeScale;
            timeViewModel.UpdateSelectedTimeScale(data);
        }
    }
}
