/*
 * Shows the record manager's file name header in the record setting view model, once at
 * construction and again on each UpdateData call.
 */
namespace Streaming
{
    internal class RecordNameHeaderPresenter : IPresenter
    {
        private RecordSettingViewModel recSettingViewModel;
        private RecordManager recMan;

        public RecordNameHeaderPresenter(RecordSettingViewModel recSettingViewModel, RecordManager recMan)
        {
            this.recSettingViewModel = recSettingViewModel;
            this.recMan = recMan;
            UpdateData();
        }

        public void UpdateData()
        {
            this.recSettingViewModel.UpdateSaveNameHeader(recMan.FileNameHeader);
        }
    }
}
