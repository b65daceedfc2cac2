/*
 * Applies the edge chosen in the trigger settings to the selected trigger. Execute reads the
 * selection from the view model, looks the trigger up in TriggerManager by its key and changes
 * that trigger's edge. CanExecute blocks this while the manager is initializing.
 */
namespace Streaming
{
    class ChanngeTriggerEdgeCommand : IExecutableCommand
    {
        private readonly TriggerSettingViewModel viewModel;
        private readonly TriggerManager trigger;
        public ChanngeTriggerEdgeCommand(TriggerSettingViewModel viewModel, TriggerManager trigger)
        {
            this.viewModel = viewModel;
            this.trigger = trigger;
        }

        public bool CanExecute()
        {
            return !trigger.IsInitializing;
        }

        public void Execute()
        {
            var channel = viewModel.SelectedTrigger;
            var edge = viewModel.SelectedTriggerEdge;
            var current = trigger.GetTrigger(channel.Trigger.Key);
            trigger.ChangeTriggerEdge(current.Key, edge);

        }
    }
}
