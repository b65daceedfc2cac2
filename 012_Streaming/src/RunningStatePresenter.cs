namespace Streaming
{
    internal class RunningStatePresenter : IPresenter
    {
        private readonly RunStopViewModel viewModel;
        private readonly StreamingModel model;

        public RunningStatePresenter(RunStopViewModel viewModel, StreamingModel model)
        {
            this.viewModel = viewModel;
            this.model = model;
        }

        public void UpdateData()
        {
            viewModel.UpdateRunning(model.IsRunning);
        }
    }
}
