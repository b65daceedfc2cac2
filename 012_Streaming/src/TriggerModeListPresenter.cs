/*
 * On each UpdateData, reads the trigger manager's mode items and passes them to the settings view
 * model to refresh the mode list.
 */
namespace Streaming
{
    internal class TriggerModeListPresenter : IPresenter
    {
        private TriggerSettingViewModel viewModel;
        private TriggerManager trigger;

        public TriggerModeListPresenter(TriggerSettingViewModel viewModel, TriggerManager trigger)
        {
            this.viewModel = viewModel;
            this.trigger = trigger;
        }

        public void UpdateData()
        {
            var data = trigger.TriggerModeItems;
            viewModel.UpdateTriggerModeList(data);
        }
    }
}
