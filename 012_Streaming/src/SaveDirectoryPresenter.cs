namespace Streaming
{
    internal class SaveDirectoryPresenter : IPresenter
    {
        private readonly RecordSettingViewModel viewModel;
        private readonly RecordManager recMan;

        public SaveDirectoryPresenter(RecordSettingViewModel viewModel, RecordManager recMan)
        {
            this.viewModel = viewModel;
            this.recMan = recMan;
            UpdateData();
        }

        public void UpdateData()
        {
            viewModel.UpdateSaveDirectoryName(recMan.SaveDirectoryName);
        }
    }
}
