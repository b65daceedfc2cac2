/*
 * Command that turns focus on for the model it wraps. CanExecute blocks it only while that model
 * is also initializable and reports IsInitializing.
 */
namespace Streaming
{
    class FocusOnCommand : IExecutableCommand
    {
        IFocusableModel triggerPosition;

        public FocusOnCommand(IFocusableModel triggerPosition)
        {
            this.triggerPosition = triggerPosition;
        }

        public bool CanExecute()
        {
            // A model that is not initializable can always execute.
            if (triggerPosition is IInitializableModel)
            {
                return (!((IInitializableModel)triggerPosition).IsInitializing);
            }
            return true;
        }

        public void Execute()
        {
            triggerPosition.FocusOn();
        }
    }
}
