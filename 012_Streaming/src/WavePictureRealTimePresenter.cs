/*
 * Requests a repaint on each UpdateData call through the view model's real-time path. That path
 * does nothing while real-time updating is forbidden.
 */
namespace Streaming
{
	/// <summary>
	/// プレゼンテータ
	/// </summary>
	public class WavePictureRealTimePresenter : IPresenter
	{

		private readonly WavePictureViewModel picViewModel;
		

		/// <summary>
		/// 波形ビューモデルを持つプレゼンテータ
		/// </summary>
		/// <param name="picViewModel"></param>
		public WavePictureRealTimePresenter(WavePictureViewModel picViewModel)
		{
			this.picViewModel = picViewModel;
		}

		public void UpdateData()
		{
			picViewModel.UpdateOnArbitatyTiming();
		}
	}
}
