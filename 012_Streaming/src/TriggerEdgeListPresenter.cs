/*
 * On each UpdateData, reads the edge collection from the trigger manager and passes it to the
 * settings view model to refresh the edge list.
 */
namespace Streaming
{
    internal class TriggerEdgeListPresenter : IPresenter
    {
        private TriggerSettingViewModel viewModel;
        private TriggerManager triggerManager;

        public TriggerEdgeListPresenter(TriggerSettingViewModel viewModel, TriggerManager triggerManager)
        {
            this.viewModel = viewModel;
            this.triggerManager = triggerManager;
        }

        #region IPresenter メンバ

        public void UpdateData()
        {
            var data =  triggerManager.EdgeCollection;
            viewModel.UpdateTriggerEdgeList(data);
        }

        #endregion
    }
}
