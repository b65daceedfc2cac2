/*
 * Passes the directory name being edited in the record settings view to
 * RecordManager.ChangeUserDirectory; it runs only while the view model reports the name as
 * changeable.
 */
namespace Streaming
{
    internal class ChangeSaveDirectoryCommand : IExecutableCommand
    {
        private readonly RecordSettingViewModel viewModel;
        private readonly RecordManager recMan;

        public ChangeSaveDirectoryCommand(RecordSettingViewModel viewModel, RecordManager recMan)
        {
            this.viewModel = viewModel;
            this.recMan = recMan;
        }

        public bool CanExecute()
        {
            return viewModel.SaveDirectoryNameChangeable;
        }

        public void Execute()
        {
            recMan.ChangeUserDirectory(viewModel.ChangingSaveDirectoryName);
        }
    }
}
