/*
 * Copies the channel's current base line into the view model each time UpdateData is called, so
 * the view model follows the channel after every update cycle.
 */
namespace Streaming
{
	/// <summary>
	/// プレゼンテータ
	/// </summary>
	class WaveBaseLinePresenter: IPresenter
	{
		private BasicChannel channel;
		private IBaseLineHolderViewModel viewModel;

		public WaveBaseLinePresenter(BasicChannel channel, IBaseLineHolderViewModel viewModel)
		{
			this.channel = channel;
			this.viewModel = viewModel;
		}
		public void UpdateData()
		{
			WaveLocation baseLine = channel.BaseLine;
			viewModel.UpdateBaseLine(baseLine);
		}
	}
}
