/*
 * Moves the trigger position by the amount held in a view model, passing that WaveDistance to the
 * trigger manager's trigger position object; the command is disabled while the trigger manager is
 * initializing.
 */
namespace Streaming
{
    internal class OffsetTriggerPositionCommand : IExecutableCommand
    {
        private IMoveAmountHolderViewModel triggerViewModel;
        private TriggerManager triggerManager;

        public OffsetTriggerPositionCommand(IMoveAmountHolderViewModel triggerViewModel, TriggerManager triggerManager)
        {
            this.triggerViewModel = triggerViewModel;
            this.triggerManager = triggerManager;
        }

        public bool CanExecute()
        {
            return !this.triggerManager.IsInitializing;
        }

        public void Execute()
        {
            WaveDistance amount = this.triggerViewModel.MoveAmount;
            this.triggerManager.TriggerPosition.ChangeTriggerPosition(amount);
        }
    }
}
