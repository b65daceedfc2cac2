/*
 * Command that turns focus off on the model it wraps. CanExecute blocks it only while that model
 * is also initializable and reports IsInitializing.
 */
namespace Streaming
{
    class FocusOffCommand : IExecutableCommand
    {
        IFocusableModel triggerPosition;

        public FocusOffCommand(IFocusableModel triggerPosition)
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
            triggerPosition.FocusOff();
        }
    }
}
