/*
 * Draws one channel when it is visible: the wave points clipped to the wave rectangle, the channel
 * string at its stored point, and the channel name with an "->" arrow ending at the channel's
 * ground position.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using MEXE02CommonLib;

namespace WaveLib {
	public class ChDrawViewLogic2Impl : ChDrawViewLogicImpl {
		public ChDrawViewLogic2Impl(string chName, WaveViewDataManager vdataMan, IColorManager colorManager) : base(chName, vdataMan, colorManager) {
		}

		public override bool Draw(Graphics g) {
			lastError = 0;

			if (vdataMan.GetChVisible(chName)) {
				Point[] pointArray = vdataMan.GetWaveData(chName);

				if (pointArray != null) {
					PointF[] pa = null;
					// For CH1 to CH4 each point is followed by a copy shifted 0.0001 right,
					// doubling the array, e.g. (3,7),(4,9) becomes
					// (3,7),(3.0001,7),(4,9),(4.0001,9).
					if (chName == "CH1" || chName == "CH2" || chName == "CH3" || chName == "CH4") {
						pa = new PointF[pointArray.Length * 2];

						for (int i = 0; i < pointArray.Length; i++) {
							pa[i * 2] = pointArray[i];
							pa[i * 2 + 1].X = pointArray[i].X + 0.0001f;
							pa[i * 2 + 1].Y = pointArray[i].Y;
						}
					} else {
						pa = new PointF[pointArray.Length];

						for (int i = 0; i < pointArray.Length; i++) {
							pa[i] = pointArray[i];
						}
					}

					// The previous clip is saved and restored so the clip to the wave rectangle
					// limits only the trace, not the labels drawn after it.
					Region oldRegion = g.Clip;
					g.SetClip(vdataMan.WaveReactangle);
					g.DrawLines(pen, pa);
					g.Clip = oldRegion;
				}

				// グラウンドの表示
				Point positGnd = vdataMan.GetChGnd(chName);

				// CH名の表示
				textString = vdataMan.GetChString(chName);
				textPoint = vdataMan.GetChPoint(chName);

				g.DrawString( textString, textFont, textBrush, textPoint);
				// CH名の表示
				SizeF size = g.MeasureString(chName, textFont);
				// The name ends at the ground x with its top a quarter text height below ground y,
				// while the arrow is centered on ground y.
				g.DrawString(chName, textFont, textBrush, (positGnd.X - size.Width), (positGnd.Y + size.Height / 4));
				// ->表示
				string strArrow = "->";
				size = g.MeasureString(strArrow, textFont);
				g.DrawString(strArrow, textFont, textBrush, (positGnd.X - size.Width), (positGnd.Y - size.Height / 2));
			}

			return true;
		}

		private int GetLastError(int errorCode) {
			return errorCode + (1 << 28) + (5 << 20) + (6 << 16);
		}
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
