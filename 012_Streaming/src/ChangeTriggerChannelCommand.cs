/*
 * Switches the trigger source to the trigger selected in the trigger settings view, passing its
 * key to the TriggerManager. It runs only when three things hold: the manager is not initializing,
 * trigger source changes are enabled, and a trigger is selected.
 */
namespace Streaming
{
    internal class ChangeTriggerChannelCommand : IExecutableCommand
    {
        private readonly TriggerSettingViewModel viewModel;
        private readonly TriggerManager triggerManager;

        public ChangeTriggerChannelCommand(TriggerSettingViewModel viewModel, TriggerManager triggerManager)
        {
            this.viewModel = viewModel;
            this.triggerManager = triggerManager;
        }

        public bool CanExecute()
        {
            return !triggerManager.IsInitializing && triggerManager.IsTriggerSourceChangeEnabled && viewModel.SelectedTrigger != null;
        }

        /// <summary>
        /// Enables the trigger of the chosen channel; all others are disabled.
        /// </summary>
        public void Execute()
        {
            triggerManager.EnableTrigger(viewModel.SelectedTrigger.Trigger.Key);
        }
    }
}
