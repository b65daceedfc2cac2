using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Draws the trigger label, the trigger position mark and, when the trigger channel has a level,
	/// its level mark. Edge images are drawn with black mapped to the label colour.
	/// </summary>
	public class TriggerDrawViewLogicImpl : WaveDrawBase, IDrawLogic
	{
		protected ImageAttributes imgAtb;
		protected SolidBrush markBrush;
		protected Hashtable triggerStatusTbl = new Hashtable();
		protected Point[] positionMarkPolygon;
		protected Point[] levelMarkPolygon;

		public TriggerDrawViewLogicImpl(WaveViewDataManager vdataMan, IColorManager colorManager)
			: base(vdataMan, colorManager)
		{
			Color color = colorManager.GetProperty("WaveScaleLine");
			markBrush = new SolidBrush(color);
			imgAtb = new ImageAttributes();
			ColorMap map = new ColorMap();
			map.OldColor = Color.Black;
			map.NewColor = color;
			imgAtb.SetRemapTable(new ColorMap[] { map });
		}

		/// <summary>
		/// Text shown for a sampling status (the data manager's GetStatus value).
		/// </summary>
		public virtual bool SetTriggerStatus(int status, string text)
		{
			lastError = 0;
			triggerStatusTbl[status] = text;
			return true;
		}

		public virtual bool Draw(Graphics g)
		{
			lastError = 0;
			textString = vdataMan.GetTriggerString();
			textPoint = vdataMan.GetTriggerPosition();
			g.DrawString(textString, textFont, textBrush, textPoint);

			positionMarkPolygon = vdataMan.GetTriggerMarkPolygon();
			g.FillPolygon(markBrush, positionMarkPolygon);

			string triggerCh = vdataMan.GetTriggerCh();
			if (vdataMan.GetTriggerLevelVisible(triggerCh))
			{
				levelMarkPolygon = vdataMan.GetTriggerLevelPolygon(triggerCh);
				g.FillPolygon(markBrush, levelMarkPolygon);
			}
			return true;
		}
	}
}
