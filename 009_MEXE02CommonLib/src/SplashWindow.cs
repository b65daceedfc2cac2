/*
 * Shows a borderless, top-most window sized to its image, centred on the screen, that closes
 * itself about two seconds later. ShowSplash shows it modelessly and returns at once. The close is
 * driven by a Windows Forms timer, so it only fires while messages are being processed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BitmapResourceLib;

namespace MEXE02CommonLib
{
	/// <summary>
	/// 起動時のスプラッシュウィンドウ。言語ごとの画像を BitmapManager の "Splash" グループから表示し、
	/// メインウィンドウのメッセージループが動き出してから一定時間で閉じる。
	/// </summary>
	public class SplashWindow : Form
	{
		private const int SHOW_MILLISECONDS = 2000;
		private Timer closeTimer;

		protected SplashWindow(Image image)
		{
			this.FormBorderStyle = FormBorderStyle.None;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.BackgroundImage = image;
			this.ClientSize = image.Size;
			closeTimer = new Timer();
			closeTimer.Interval = SHOW_MILLISECONDS;
			closeTimer.Tick += new EventHandler(OnCloseTimerTick);
			closeTimer.Start();
		}

		/// <summary>
		/// 言語名（"Japanese"、"English" など）のスプラッシュ画像を表示する。画像が無ければ何もしない。
		/// </summary>
		public static void ShowSplash(string language)
		{
			Image image = BitmapManager.GetBitmapManager().GetImage("Splash", language);
			if(image == null)
				return;
			SplashWindow splash = new SplashWindow(image);
			splash.Show();
			// Refresh paints the image at once, before any message loop is running to handle the
			// paint message.
			splash.Refresh();
		}

		private void OnCloseTimerTick(object sender, EventArgs e)
		{
			closeTimer.Stop();
			// The timer is stopped and disposed before closing, so the close runs only once.
			closeTimer.Dispose();
			Close();
		}
	}
}
