using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Draws the time scale label ("TIME=1" plus the time unit).
	/// </summary>
	public class TimeScaleDrawViewLogicImpl : WaveDrawBase, IDrawLogic
	{
		public TimeScaleDrawViewLogicImpl(WaveViewDataManager vdataMan, IColorManager colorManager)
			: base(vdataMan, colorManager)
		{
		}

		public virtual bool Draw(Graphics g)
		{
			lastError = 0;
			textString = vdataMan.GetTimeString() + vdataMan.GetTimeUnit();
			textPoint = vdataMan.GetTimePoint();
			g.DrawString(textString, textFont, textBrush, textPoint);
			return true;
		}
	}

	/// <summary>
	/// Draws the time cursors T1 and T2 as dashed vertical lines, with their times from the left
	/// edge and the difference, while they are visible.
	/// </summary>
	public class TMeasureDrawViewLogicImpl : WaveDrawBase, IDrawLogic
	{
		protected Pen pen;

		public TMeasureDrawViewLogicImpl(WaveViewDataManager vdataMan, IColorManager colorManager)
			: base(vdataMan, colorManager)
		{
			pen = new Pen(colorManager.GetProperty("WaveScaleLine"), 1);
			pen.DashStyle = DashStyle.Dash;
		}

		public virtual bool Draw(Graphics g)
		{
			lastError = 0;
			if (!vdataMan.GetTMeasureVisible())
			{
				return true;
			}
			Rectangle rect = vdataMan.WaveReactangle;
			Point[] lines = vdataMan.GetTMeasurePositionX();
			Point[] labels = vdataMan.GetTMeasurePosition();
			decimal[] times = new decimal[2];
			for (int i = 0; i < 2; i++)
			{
				g.DrawLine(pen, lines[i].X, rect.Top, lines[i].X, rect.Bottom);
				// Time per pixel is the time scale over the division width.
				times[i] = (lines[i].X - rect.Left) * vdataMan.GetTimeScale() / vdataMan.DivWidth;
			}
			string unit = vdataMan.GetTimeUnit();
			g.DrawString("T1=" + times[0].ToString("0.###") + unit, textFont, textBrush, labels[0]);
			g.DrawString("T2=" + times[1].ToString("0.###") + unit + " dT=" + Math.Abs(times[1] - times[0]).ToString("0.###") + unit,
				textFont, textBrush, labels[1]);
			return true;
		}
	}

	/// <summary>
	/// Draws the level cursors V1 and V2 of the measured channel as dashed horizontal lines in the
	/// channel's colour, with their values and the difference, while they are visible.
	/// </summary>
	public class VMeasureDrawViewLogicImpl : WaveDrawBase, IDrawLogic
	{
		public VMeasureDrawViewLogicImpl(WaveViewDataManager vdataMan, IColorManager colorManager)
			: base(vdataMan, colorManager)
		{
		}

		public virtual bool Draw(Graphics g)
		{
			lastError = 0;
			if (!vdataMan.GetVMeasureVisible())
			{
				return true;
			}
			string chName = vdataMan.GetVMeasureCh();
			Rectangle rect = vdataMan.WaveReactangle;
			Point[] lines = vdataMan.GetVMeasurePositionY();
			Point[] labels = vdataMan.GetVMeasurePosition();
			decimal[] values = new decimal[2];
			using (Pen pen = new Pen(colorManager.GetProperty(chName), 1))
			using (SolidBrush brush = new SolidBrush(colorManager.GetProperty(chName)))
			{
				pen.DashStyle = DashStyle.Dash;
				for (int i = 0; i < 2; i++)
				{
					g.DrawLine(pen, rect.Left, lines[i].Y, rect.Right, lines[i].Y);
					values[i] = vdataMan.ConvertToYValue(chName, lines[i].Y);
				}
				string unit = vdataMan.GetChSignalUnit(chName);
				g.DrawString("V1=" + values[0].ToString("0.###") + unit, textFont, brush, labels[0]);
				g.DrawString("V2=" + values[1].ToString("0.###") + unit + " dV=" + Math.Abs(values[1] - values[0]).ToString("0.###") + unit,
					textFont, brush, labels[1]);
			}
			return true;
		}
	}
}
