namespace Streaming
{
    internal class TriggerEdgePresenter : IPresenter
    {
        private readonly TriggerSettingViewModel viewModel;
        private readonly TriggerManager triggerManager;

        public TriggerEdgePresenter(TriggerSettingViewModel viewModel, TriggerManager triggerManager)
        {
            this.viewModel = viewModel;
            this.triggerManager = triggerManager;
        }

        public void UpdateData()
        {
            viewModel.UpdateSelectedTriggerEdge(triggerManager.CurrentTriggerEdge);
        }
    }
}
