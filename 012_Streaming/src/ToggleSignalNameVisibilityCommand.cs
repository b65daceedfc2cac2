namespace Streaming
{
    internal class ToggleSignalNameVisibilityCommand : IExecutableCommand
    {
        private readonly ISignalNameVisibleHolderModel model;

        public ToggleSignalNameVisibilityCommand(ISignalNameVisibleHolderModel model)
        {
            this.model = model;
        }

        public bool CanExecute()
        {
            return true;
        }

        public void Execute()
        {
            model.ToggleSignalNameVisibility();
        }
    }
}
