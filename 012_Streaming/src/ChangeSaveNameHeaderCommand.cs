/*
 * Passes the file name header being edited in the record settings view to
 * RecordManager.ChangeFileNameHeader; it runs only while the view model reports the header as
 * changeable.
 */
namespace Streaming
{
    internal class ChangeSaveNameHeaderCommand : IExecutableCommand
    {
        private readonly RecordSettingViewModel viewModel;
        private readonly RecordManager recMan;

        public ChangeSaveNameHeaderCommand(RecordSettingViewModel viewModel, RecordManager recMan)
        {
            this.viewModel = viewModel;
            this.recMan = recMan;
        }

        public bool CanExecute()
        {
            return viewModel.SaveNameHeaderChangeable;
        }

        public void Execute()
        {
            recMan.ChangeFileNameHeader(viewModel.ChangingSaveNameHeader);
        }
    }
}
