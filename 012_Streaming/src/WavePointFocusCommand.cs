/*
 * Command that copies the line view model's focused index into the channel's focused wave index;
 * CanExecute always returns true.
 */
namespace Streaming {
    class WavePointFocusCommand:IExecutableCommand
    {
        private readonly BasicChannel ch;
        private WaveLineViewModel viewModel;

        public WavePointFocusCommand(BasicChannel ch, WaveLineViewModel viewModel)
        {
            this.ch = ch;
            this.viewModel = viewModel;
        }

        public bool CanExecute()
        {
            return true;
        }

        public void Execute()
        {
            var index = this.viewModel.FocusedIndex;
            ch.UpdateFocusWaveIndex(index);
        }
    }
}
