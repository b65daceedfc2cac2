/*
 * Asks the streaming model to confirm a stop when executed.
 */
namespace Streaming
{
    internal class PrestopCommand : IExecutableCommand
    {
        private StreamingModel model;
        private readonly StreamingViewState state;
        private readonly DynamicResourceTable resourceTable;

        public PrestopCommand(StreamingModel model, StreamingViewState state, DynamicResourceTable resourceTable)
        {
            this.model = model;
            this.state = state;
            this.resourceTable = resourceTable;
        }

        public bool CanExecute()
        {
            // No condition is checked, so this command is never disabled by its own state.
            return true;
        }

        public void Execute()
        {
            model.ConfirmStop();
        }
    }
}
