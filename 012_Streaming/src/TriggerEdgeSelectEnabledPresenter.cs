namespace Streaming
{
    internal class TriggerEdgeSelectEnabledPresenter : IPresenter
    {
        private readonly ITriggerEdgeChangableHolderViewModel viewModel;
        private readonly ITriggerEdgeChangableModel model;

        public TriggerEdgeSelectEnabledPresenter(ITriggerEdgeChangableHolderViewModel viewModel, ITriggerEdgeChangableModel model)
        {
            this.viewModel = viewModel;
            this.model = model;
        }

        public void UpdateData()
        {
            viewModel.UpdateTriggerEdgeChangeEnabled(model.IsTriggerEdgeChangeEnabled);
        }
    }
}
