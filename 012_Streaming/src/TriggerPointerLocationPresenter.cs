/*
 * On each UpdateData, copies the channel's trigger level location into the pointer view model,
 * which raises WaveLocationChanged only when the value differs.
 */
namespace Streaming
{
	internal class TriggerPointerLocationPresenter
		: IPresenter
	{
		private BasicChannel ch;
		private TriggerPointerViewModel triggerPointerViewModel;

		public TriggerPointerLocationPresenter(BasicChannel ch, TriggerPointerViewModel triggerPointerViewModel)
		{
			this.ch = ch;
			this.triggerPointerViewModel = triggerPointerViewModel;
		}

		public void UpdateData()
		{
			var position = ch.TriggerLevelRelativeLocation;
			triggerPointerViewModel.UpdateLocation(position);
		}
	}
}
