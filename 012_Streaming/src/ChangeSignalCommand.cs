/*
 * Passes the signal chosen in the channel view model to the channel's ChangeSignal; it refuses to
 * run while the channel initializes or before a signal is selected.
 */
namespace Streaming
{
    internal class ChangeSignalCommand : IExecutableCommand
    {
        private readonly BasicChannelViewModel viewModel;
        private readonly BasicChannel channel;

        public ChangeSignalCommand(BasicChannelViewModel viewModel, BasicChannel channel)
        {
            this.viewModel = viewModel;
            this.channel = channel;
        }

        public bool CanExecute()
        {
            return !channel.IsInitializing && viewModel.SelectedSignal != null;
        }

        public void Execute()
        {
            channel.ChangeSignal(viewModel.SelectedSignal);
        }
    }
}
