namespace Streaming
{
    internal class SaveEnabledPresenter : IPresenter
    {
        private readonly StreamingViewModel viewModel;
        private readonly StreamingModel model;

        public SaveEnabledPresenter(StreamingViewModel viewModel, StreamingModel model)
        {
            this.viewModel = viewModel;
            this.model = model;
        }

        /// <summary>
        /// A record can be saved only while streaming is stopped.
        /// </summary>
        public void UpdateData()
        {
            viewModel.UpdateSaveEnabled(!model.IsRunning);
        }
    }
}
