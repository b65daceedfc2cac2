
/*
 * On each update, copies whether the channel's trigger is enabled into the pointer view model,
 * whose event fires only when that value changes.
 */
namespace Streaming
{
	internal class TriggerPresenter
		: IPresenter
	{
		BasicChannel ch;
		ITriggerEnableHolderViewModel pointerViewModel;

		public TriggerPresenter(BasicChannel ch, ITriggerEnableHolderViewModel pointerViewModel)
		{
			this.ch = ch;
			this.pointerViewModel = pointerViewModel;
		}

		public void UpdateData()
		{
			bool enabled = ch.IsTriggerEnabled;
			pointerViewModel.UpdateTriggerEnabled(enabled);
		}
	}
}
