
/*
 * Passes the manager's source-change flag to the settings view model. The manager throws
 * InvalidOperationException if the flag is read before EnableChangeTriggerSource or
 * DisableChangeTriggerSource has run.
 */
namespace Streaming
{
	internal class TriggerSourceChangeEnablePresenter
		: IPresenter
	{
		TriggerSettingViewModel triggerViewModel;
		TriggerManager triggerManager;

		public TriggerSourceChangeEnablePresenter(TriggerSettingViewModel triggerViewModel, TriggerManager triggerManager)
		{
			this.triggerViewModel = triggerViewModel;
			this.triggerManager = triggerManager;
		}

		public void UpdateData()
		{
			var isAvailable = triggerManager.IsTriggerSourceChangeEnabled;
			triggerViewModel.UpdateTriggerSourceChangeEnabled(isAvailable);
		}
	}
}
