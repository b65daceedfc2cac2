namespace Streaming
{
    internal class TriggerLevelChangeEnablePresenter : IPresenter
    {
        private readonly ITriggerLevelChangeableHolderViewModel viewModel;
        private readonly ITriggerLevelChangableModel model;

        public TriggerLevelChangeEnablePresenter(ITriggerLevelChangeableHolderViewModel viewModel, ITriggerLevelChangableModel model)
        {
            this.viewModel = viewModel;
            this.model = model;
        }

        public void UpdateData()
        {
            viewModel.UpdateTriggerLevelChangeEnabled(model.IsTriggerLevelChangeEnabled);
        }
    }
}
