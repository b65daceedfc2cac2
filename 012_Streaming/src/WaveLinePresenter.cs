/*
 * Pulls the channel's latest wave samples on each UpdateData call and passes them to the wave-line
 * view model. The view model replaces its data only when the sequence differs.
 */
using System.Collections.Generic;

namespace Streaming
{
	/// <summary>
	/// プレゼンテータ
	/// </summary>
	class WaveLinePresenter: IPresenter
	{
		private BasicChannel channel;
		private WaveLineViewModel viewModel;

		public WaveLinePresenter(BasicChannel channel, WaveLineViewModel viewModel)
		{
			this.channel = channel;
			this.viewModel = viewModel;
		}
		public void UpdateData()
		{
			IEnumerable<WaveData> datas = channel.GetLastDatas();
			viewModel.UpdateWaveData(datas);
		}
	}
}
