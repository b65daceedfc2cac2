
/*
 * On each update, builds a new WaveLocation from the trigger position's division, step and their
 * maxima, passed as division, step, max step and max division, and hands it to the view model.
 */
namespace Streaming
{
	internal class TriggerPositionPresenter
		: IPresenter
	{
		ITriggerPositionHolderViewModel triggerViewModel;
		TriggerManager triggerManager;

		public TriggerPositionPresenter(ITriggerPositionHolderViewModel triggerViewModel, TriggerManager triggerManager)
		{
			this.triggerViewModel = triggerViewModel;
			this.triggerManager = triggerManager;
		}

		public void UpdateData()
		{
			var pos = triggerManager.TriggerPosition;
			var location = new WaveLocation(pos.Position.Division, pos.Position.Step, pos.Position.MaxStep, pos.Position.MaxDivision);
			triggerViewModel.UpdateTriggerPosition(location);
		}
	}
}
