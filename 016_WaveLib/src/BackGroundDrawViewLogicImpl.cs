/*
 * Paints the waveform background: a WaveBack fill, the frame of the wave rectangle, and a grid of
 * WaveScaleLine lines at each division, drawn dotted except the fifth line in each direction,
 * which is solid. The public Draw renders this once into a bitmap sized to the view data manager's
 * picture box. After that it only copies the bitmap, so later changes to size or divisions reach
 * the screen only if the bitmap is null again.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using MEXE02CommonLib;

namespace WaveLib {
	public class BackGroundDrawViewLogicImpl : WaveDrawBase, IDrawLogic, ILastError {
		protected Bitmap baseBitmap = null;
		protected SolidBrush viewBrush = null;
		protected Pen pen = null;

		public BackGroundDrawViewLogicImpl(WaveViewDataManager vdataMan, IColorManager colorManager) : base(vdataMan, colorManager) {
			viewBrush = new SolidBrush(colorManager.GetProperty("WaveBack"));
			pen = new Pen(colorManager.GetProperty("WaveScaleLine"), 1);
		}

		~BackGroundDrawViewLogicImpl() {
			if (viewBrush != null) {
				viewBrush.Dispose();
				viewBrush = null;
			}
			if (pen != null) {
				pen.Dispose();
				pen = null;
			}
		}
		#region IDrawLogic メンバ

		public virtual bool Draw(Graphics g) {
			lastError = 0;
			bool isDraw = true;
			// The bitmap is the cache. It is built only while null, and it stays null only when
			// rendering into it fails.
			if (baseBitmap == null) {
				Size wavePBSize;
				wavePBSize = vdataMan.WavePictureBoxSize;
				baseBitmap = new Bitmap(wavePBSize.Width, wavePBSize.Height);
				// If rendering fails, the bitmap is discarded so that a later call redraws it.
				isDraw = Draw(baseBitmap);
				if (!isDraw) {
					baseBitmap.Dispose();
					baseBitmap = null;
				}
			}

			if (isDraw) {
				g.DrawImage(baseBitmap, 0, 0);
			}
			return isDraw;
		}

		/// <summary>
		/// Renders the whole background into the given bitmap, records error 4772 and returns false
		/// if any drawing step throws, and always disposes the Graphics it created.
		/// </summary>
		protected virtual bool Draw(Bitmap bitmap) {
			lastError = 0;
			bool isDraw = false;
			Graphics g = Graphics.FromImage(bitmap);
			try {
				Rectangle rect = vdataMan.WaveReactangle;
				int divHeight = vdataMan.DivHeight;
				int divWidth = vdataMan.DivWidth;
				g.FillRectangle(viewBrush, 0, 0, bitmap.Width, bitmap.Height);
				g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);

				// Draws interior horizontal lines only, e.g. Height 400 and DivHeight 50 give y =
				// 1 to 7. Lines land at Top+50 through Top+350, and the fifth one is solid.
				for (int y = 1; y < (rect.Height / divHeight); y++) {
					if (y == 5) {
						pen.DashStyle = DashStyle.Solid;
					} else {
						pen.DashStyle = DashStyle.Dot;
					}
					int yv = rect.Top + (divHeight * y);
					g.DrawLine(pen, rect.Left, yv, rect.Right, yv);
				}
				// Uses <=, so the last vertical line can reach rect.Right, e.g. Width 500 and
				// DivWidth 50 give x = 1 to 10, and x = 10 falls on the right edge of the frame.
				for (int x = 1; x <= (rect.Width / divWidth); x++) {
					if (x == 5) {
						pen.DashStyle = DashStyle.Solid;
					} else {
						pen.DashStyle = DashStyle.Dot;
					}
					int xv = rect.Left + (divWidth * x);
					g.DrawLine(pen, xv, rect.Top, xv, rect.Bottom);
				}
				isDraw = true;
			} catch {
				SetLastError(4772);
				isDraw = false;
			} finally {
				g.Dispose();
			}
			return isDraw;
		}
		#endregion

		private int GetLastError(int errorCode) {
			// For example, 4772 becomes 0x100012A4.
			return errorCode + (1 << 28);
		}
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
