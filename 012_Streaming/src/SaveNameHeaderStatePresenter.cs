/*
 * Keeps the record file name header editable only while streaming is stopped, by following the
 * model's run state.
 */
namespace Streaming
{
    internal class SaveNameHeaderStatePresenter : IPresenter
    {
        private readonly RecordSettingViewModel viewModel;
        private readonly StreamingModel model;

        public SaveNameHeaderStatePresenter(RecordSettingViewModel viewModel, StreamingModel model)
        {
            this.viewModel = viewModel;
            this.model = model;
            // Nothing else subscribes this presenter, so it follows the run state itself.
            model.RunToggled += UpdateData;
            // Called once here so the view model holds the right state before the first run
            // toggle.
            UpdateData();
        }

        public void UpdateData()
        {
            viewModel.UpdateSaveNameHeaderChangeable(!model.IsRunning);
        }
    }
}
