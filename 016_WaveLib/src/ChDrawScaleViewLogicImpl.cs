/*
 * Draws a vertical measuring scale for one channel at a fixed x position. It shows a line with end
 * caps, a tick at every division above and below the channel's ground y, and value labels every
 * div divisions. A rotated label with the channel name, signal name and unit sits next to it. The
 * constructor registers the scale's x position and tick width with the view data manager, which
 * must be an ExWaveViewDataManager, or the cast throws. Optional resources added through
 * AddResource, such as "UnitOption", change how the unit text is wrapped.
 */
using System;
using System.Drawing;

using MEXE02CommonLib;

namespace WaveLib {
	public class ChDrawScaleViewLogicImpl : ChDrawViewLogicImpl, IResourceData {
		int endLineWidth = 0;
		int measureWidth = 0;
		int div = 0;
		int linePosX = 0;
		System.Collections.Hashtable scalePosList = new System.Collections.Hashtable();
		System.Collections.Hashtable resourceTbl = new System.Collections.Hashtable();

		public ChDrawScaleViewLogicImpl(string chName, WaveViewDataManager vdataMan, IColorManager colorManager, int linePosX, int div, int measureWidth)
			: base(chName, vdataMan, colorManager) {
			this.linePosX = linePosX;
			this.div = div;
			this.measureWidth = measureWidth;
			// End caps are one and a half tick widths, e.g. measureWidth 10 gives endLineWidth 15,
			// so each cap runs 7 pixels to each side of the line.
			endLineWidth = measureWidth / 2 + measureWidth;

			((ExWaveViewDataManager)vdataMan).SetChScalePositionX(chName, linePosX);
			((ExWaveViewDataManager)vdataMan).SetChScalePositionOffset(chName, measureWidth);
		}

		#region IResourceData メンバ
		/// <summary>
		/// Rejects an empty key or null resource with 833 and a duplicate key with 302; the first
		/// value stored under a key is never replaced.
		/// </summary>
		public bool AddResource(string keyName, object resource) {
			if (keyName.Equals("") || resource == null) {
				SetLastError(833);
				return false;
			}

			if (resourceTbl.ContainsKey(keyName)) {
				SetLastError(302);
				return false;
			}

			resourceTbl.Add(keyName, resource);
			return true;
		}
		#endregion

		public override bool Draw(Graphics g) {
			lastError = 0;

			int posTop = vdataMan.WaveReactangle.Top;
			int posBottom = vdataMan.WaveReactangle.Bottom;
			decimal baseLine = ((ExWaveViewDataManager)vdataMan).GetChBaseLineValue(chName);

			Point[] poly = vdataMan.GetTriggerLevelPolygon(chName);
			// The horizontal offset of the channel label is the x distance between the first two
			// points of the channel's trigger level polygon.
			int labelHMargin = ((Point)poly[0]).X - ((Point)poly[1]).X;

			if (vdataMan.GetChVisible(chName)) {
				g.DrawLine(pen, linePosX, posTop, linePosX, posBottom);
				g.DrawLine(pen, linePosX - endLineWidth / 2, posTop, linePosX + endLineWidth / 2, posTop);
				g.DrawLine(pen, linePosX - endLineWidth / 2, posBottom, linePosX + endLineWidth / 2, posBottom);
				decimal scale = vdataMan.GetChScale(chName);
				int i = 0;

				// Minor ticks start at the ground line and step down by DivHeight until the bottom
				// of the wave rectangle; the next loop steps up from one division above ground.
				for (int y = vdataMan.GetChGndY(chName); y < posBottom; y += vdataMan.DivHeight) {
					g.DrawLine(pen, linePosX - measureWidth / 2, y, linePosX + measureWidth / 2, y);
					i++;
				}

				i = 1;
				for (int y = vdataMan.GetChGndY(chName) - vdataMan.DivHeight; y > posTop; y -= vdataMan.DivHeight) {
					g.DrawLine(pen, linePosX - measureWidth / 2, y, linePosX + measureWidth / 2, y);
					i++;
				}

				i = 0;
				// Labels fall every div divisions, and below ground the value decreases, e.g.
				// scale 0.5, div 2 and baseline 0 give 0, -1, -2 going down.
				for (int y = vdataMan.GetChGndY(chName); y < posBottom; y += vdataMan.DivHeight * div) {
					decimal value = i * -scale * (decimal)div + baseLine;
					string txt = value.ToString();
					RevolutionLabelText(g, txt, linePosX, y);
					i++;
				}
				i = 1;
				// Above ground the label values increase from baseline, e.g. with the same numbers
				// 1, 2 going up; the ground label itself comes from the previous loop.
				for (int y = vdataMan.GetChGndY(chName) - vdataMan.DivHeight * div; y > posTop; y -= vdataMan.DivHeight * div) {
					decimal value = i * scale * div + baseLine;
					string txt = value.ToString();
					RevolutionLabelText(g, txt, linePosX, y);
					i++;
				}

				// CHとシグナルをラベル表示
				string unitText = ConvertUnitString(vdataMan.GetChItem(chName).SignalLevelUnit);

				string getLable = chName + "  " + vdataMan.GetChSignalName(chName) + unitText;
				RevolutionText(g, getLable, linePosX + labelHMargin, posBottom);
			}

			return true;
		}
		
		/// <summary>
		/// Wraps the unit with the "Top" and "End" strings of the "UnitOption" table when that
		/// resource exists, e.g. "[" and "]" around "V" give "[V]". A missing key adds nothing
		/// because a null string concatenates as empty.
		/// </summary>
		private string ConvertUnitString(string unitStr) {
			string retVal = unitStr;
			System.Collections.Hashtable unitOptionTbl = (System.Collections.Hashtable)resourceTbl["UnitOption"];
			if (unitOptionTbl != null) {
				string topStr = (string)unitOptionTbl["Top"];
				string endStr = (string)unitOptionTbl["End"];

				retVal = topStr + unitStr + endStr;
			}
			return retVal;
		}
		
		/// <summary>
		/// Rotating 270 degrees makes the text run upward from (X + measureWidth/2, Y + pen width).
		/// The extra 90-degree rotation and the reverse translation return the transform to where
		/// it started.
		/// </summary>
		private void RevolutionText(Graphics g, string text, int X, int Y) {
			SizeF size = g.MeasureString(text, textFont);
			int trX = X + (measureWidth / 2);
			int trY = Y + (int)pen.Width;
			g.TranslateTransform(trX, trY);
			g.RotateTransform(270);
			g.DrawString(text, textFont, textBrush, 0, 0);
			g.RotateTransform(90);
			g.TranslateTransform(-trX, -trY);
		}

		private void RevolutionLabelText(Graphics g, string text, int X, int Y) {
			SizeF size = g.MeasureString(text, textFont);
			// After the rotation the text extends right by its height and up by its width.
			// Shifting left by the height plus half the pen and half the tick ends the label just
			// left of the tick. Shifting down by half the width centers it on the tick's y.
			int trX = X - (int)size.Height - (int)pen.Width / 2 - (measureWidth / 2);
			int trY = Y + (int)(size.Width / 2) + (int)pen.Width / 2;
			g.TranslateTransform(trX, trY);
			g.RotateTransform(270);
			g.DrawString(text, textFont, textBrush, 0, 0);
			g.RotateTransform(90);
			g.TranslateTransform(-trX, -trY);
		}

		private int GetLastError(int errorCode) {
			// For example, 833 becomes 0x106D0341.
			return errorCode + (1 << 28) + (6 << 20) + (13 << 16);
		}
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
