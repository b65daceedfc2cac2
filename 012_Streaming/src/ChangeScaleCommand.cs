/*
 * Applies the scale chosen in any scale-holding view model to its model through ChangeScale; it
 * refuses to run until a scale has been selected.
 */
namespace Streaming
{
    internal class ChangeScaleCommand : IExecutableCommand
    {
        private readonly IScaleHolderViewModel viewModel;
        private readonly IScaleHolderModel model;

        public ChangeScaleCommand(IScaleHolderViewModel viewModel, IScaleHolderModel model)
        {
            this.viewModel = viewModel;
            this.model = model;
        }

        public bool CanExecute()
        {
            return viewModel.SelectedScale != null;
        }

        public void Execute()
        {
            model.ChangeScale(viewModel.SelectedScale);
        }
    }
}
