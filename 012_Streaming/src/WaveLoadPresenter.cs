/*
 * Formats the latest and peak load readings into one text line for the load view model, such as
 * Load:12.5% 25/200 (Peak:30.0%).
 */
using System.Linq;

namespace Streaming
{
    class WaveLoadPresenter:IPresenter
    {
        private Load load;
        private readonly LoadTextViewModel picViewModel;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WaveLoadPresenter(Load load, LoadTextViewModel picViewModel)
        {
            this.load = load;
            this.picViewModel = picViewModel;
        }

        public void UpdateData()
        {
            var per = load.LatestLoadData.Percent;
            float peakper = 0F;
            // Without peak data the peak shows as 0.0%. The latest reading gets no such check and
            // must exist.
            if (load.PeakLoadData != null) { 
            peakper = (load.PeakLoadData.Percent);
            }
            var loadStr = string.Format("Load:{0:0.0}% {1}/{2} (Peak:{3:0.0}%)", per, load.LatestLoadData.Value, load.LatestLoadData.Max, peakper);
            picViewModel.UpdateLoadText(loadStr);
        }
    }
}
