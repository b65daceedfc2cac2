/*
 * Switches the trigger manager to the trigger mode picked in the view model. It can run only while
 * the manager is not initializing and some mode is selected.
 */
namespace Streaming
{
    internal class ChangeTriggerModeCommand : IExecutableCommand
    {
        private readonly TriggerSettingViewModel viewModel;
        private readonly TriggerManager triggerManager;

        public ChangeTriggerModeCommand(TriggerSettingViewModel viewModel, TriggerManager triggerManager)
        {
            this.viewModel = viewModel;
            this.triggerManager = triggerManager;
        }

        public bool CanExecute()
        {
            return !triggerManager.IsInitializing && viewModel.SelectedTriggerMode != null;
        }

        public void Execute()
        {
            // The mode is read when Execute runs, and Execute does not check CanExecute itself.
            triggerManager.ChangeTriggerMode(viewModel.SelectedTriggerMode);
        }
    }
}
