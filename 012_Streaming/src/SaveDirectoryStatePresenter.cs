namespace Streaming
{
    internal class SaveDirectoryStatePresenter : IPresenter
    {
        private readonly RecordSettingViewModel viewModel;
        private readonly StreamingModel model;

        public SaveDirectoryStatePresenter(RecordSettingViewModel viewModel, StreamingModel model)
        {
            this.viewModel = viewModel;
            this.model = model;
            // Nothing else subscribes this presenter, so it follows the run state itself.
            model.RunToggled += UpdateData;
            UpdateData();
        }

        /// <summary>
        /// The folder is fixed while a recording runs.
        /// </summary>
        public void UpdateData()
        {
            viewModel.UpdateSaveDirectoryNameChangeable(!model.IsRunning);
        }
    }
}
