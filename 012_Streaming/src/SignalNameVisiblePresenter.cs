namespace Streaming
{
    internal class SignalNameVisiblePresenter : IPresenter
    {
        private readonly ISignalNameVisibleHolderModel model;
        private readonly ISignalNameVisibleHolderViewModel viewModel;

        public SignalNameVisiblePresenter(ISignalNameVisibleHolderModel model, ISignalNameVisibleHolderViewModel viewModel)
        {
            this.model = model;
            this.viewModel = viewModel;
        }

        public void UpdateData()
        {
            viewModel.UpdateSignalNameVisibility(model.IsSignalNameVisible);
        }
    }
}
