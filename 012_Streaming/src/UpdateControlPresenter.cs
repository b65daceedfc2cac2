
/*
 * Allows real-time updates of the wave picture only while the streaming model is not running, and
 * disallows them while it runs.
 */
namespace Streaming
{
	internal class UpdateControlPresenter
		: IPresenter
	{
		private WavePictureViewModel picViewModel;
		private StreamingModel model;

		public UpdateControlPresenter(WavePictureViewModel picViewModel, StreamingModel model)
		{
			this.picViewModel = picViewModel;
			this.model = model;
		}

		public void UpdateData()
		{
			bool isConfigureable = !model.IsRunning;
			picViewModel.UpdateAllowRealTimeUpdate(isConfigureable);
		}
	}
}
