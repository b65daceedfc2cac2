/*
 * Draws a trigger readout onto a Graphics surface: the trigger text, a status label at the top of
 * the wave area, the trigger channel's edge image just right of the text, and filled mark
 * polygons. Each Draw call reads every string, position and polygon fresh from the view-data
 * manager. The status table and the font, brushes and image attributes come from the base class.
 */
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using MEXE02CommonLib;
using WaveLib;

namespace WaveLib
{
	public class ExTriggerDrawViewLogicImpl : TriggerDrawViewLogicImpl
	{
		public ExTriggerDrawViewLogicImpl(
			WaveViewDataManager vdataMan,
			IColorManager colorManager
			) : base(vdataMan, colorManager)
		{
		}

		/// <summary>
		/// Disposes the image attributes and mark brush if they are set, and nulls each one
		/// afterwards.
		/// </summary>
		~ExTriggerDrawViewLogicImpl()
		{
			if (imgAtb != null)
			{
				imgAtb.Dispose();
				imgAtb = null;
			}

			if (markBrush != null)
			{
				markBrush.Dispose();
				markBrush = null;
			}
		}

		/// <summary>
		/// Triggerのドローを行う
		/// </summary>
		/// <param name="g">Gの参照</param>
		/// <returns>処理の成否</returns>
		public override bool Draw(Graphics g)
		{
			lastError = 0;

			textString = vdataMan.GetTriggerString();
			textPoint = vdataMan.GetTriggerPosition();

			g.DrawString(
				textString,
				textFont,
				textBrush,
				textPoint
				);

			int status = vdataMan.GetStatus();
			// The manager's status number is the key into the status table. The label is drawn at
			// the wave rectangle's left edge with y = 0.
			string statusStr = (string) triggerStatusTbl [status];
			
			Point statusPnt = new Point(vdataMan.WaveReactangle.Left, 0);

			g.DrawString(
				statusStr,
				textFont,
				textBrush,
				statusPnt
				);
			
			SizeF textRealSize = g.MeasureString(textString, textFont);

			// The edge image starts at the text origin plus the measured text width. For example,
			// text at x=40 that measures 55.7 px wide puts the image at x=95, because the cast
			// truncates.
			Point triggerEdgePnt = new Point(textPoint.X+(int) (textRealSize.Width), textPoint.Y);

			string triggerCh = vdataMan.GetTriggerCh();
			
			// Scans the channel table in order and takes the first entry whose ChName equals the
			// current trigger channel.
			IDictionaryEnumerator enm = vdataMan.GetTriggerChItemTbl().GetEnumerator();
			TriggerChItem triggerChItem = null;
			while(enm.MoveNext())
			{
				TriggerChItem item = (TriggerChItem) enm.Value;
				if (item.ChName == triggerCh)
				{
					triggerChItem = item;
					break;
				}
			}
			// The text and status are already drawn at this point, so only the edge image and
			// marks are skipped before returning false.
			if (triggerChItem == null)
			{
				SetLastError(4624);
				return false;
			}

			g.DrawImage(
				triggerChItem.EdgeImage,
				new Rectangle(triggerEdgePnt, triggerChItem.EdgeImage.Size),
				0,
				0,
				triggerChItem.EdgeImage.Width,
				triggerChItem.EdgeImage.Height,
				GraphicsUnit.Pixel,
				imgAtb
				);
			
			positionMarkPolygon = vdataMan.GetTriggerMarkPolygon();
			g.FillPolygon(markBrush, positionMarkPolygon);

			// レベルマークの描画
			if (vdataMan.GetTriggerLevelVisible(triggerCh))
			{
				levelMarkPolygon = vdataMan.GetTriggerLevelPolygon(triggerCh);
				g.FillPolygon(markBrush, levelMarkPolygon);
			}

			return true;
		}

		#region エラー処理

		/// <summary>
		/// 実際のエラーコードを返す
		/// </summary>
		/// <param name="errorCode">各クラスで設定したエラーコード</param>
		/// <returns>返すエラーコード</returns>
		private int GetLastError ( int errorCode )
		{
			// For example, 4624 (0x1210) becomes 0x10731210.
			return errorCode + 0x10000000 + 0x00730000;
		}

		/// <summary>
		/// 最後に処理したエラーコードを設定する
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError ( int errorCode )
		{
			lastError = GetLastError (errorCode);
		}

		#endregion エラー処理


	}
}
