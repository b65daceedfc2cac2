/*
 * Pushes the model's current time scale list into the view model, which raises its own event only
 * if the sequence differs from the one it already holds.
 */
using System.Collections.Generic;

namespace Streaming
{
    internal class TimeScaleListPresenter : IPresenter
    {
        private TimeScaleViewModel timeViewModel;
        private TimeScale timeScale;

        public TimeScaleListPresenter(TimeScaleViewModel timeViewModel, TimeScale timeScale)
        {
            this.timeViewModel = timeViewModel;
            this.timeScale = timeScale;
        }

        public void UpdateData()
        {
            IEnumerable<TimeScaleItem> data = timeScale.TimeScaleList;
            timeViewModel.UpdateTimeScaleList(data);
        }
    }
}
