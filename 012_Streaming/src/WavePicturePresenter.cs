/*
 * Requests a repaint on each communication cycle through the view model's unconditional path. The
 * request goes ahead even while real-time updating is forbidden.
 */
namespace Streaming
{
	/// <summary>
	/// プレゼンテータ
	/// </summary>
	public class WavePicturePresenter : IPresenter
	{
		private readonly WavePictureViewModel picViewModel;
		
		/// <summary>
		/// 波形ビューモデルを持つプレゼンテータ
		/// </summary>
		/// <param name="picViewModel"></param>
		public WavePicturePresenter(WavePictureViewModel picViewModel)
		{
			this.picViewModel = picViewModel;
		}

		public void UpdateData()
		{
			picViewModel.UpdateOnCommunicationTiming();
		}
	}
}
