/*
 * Keeps a waveform's time per division, its label text and the label's point. The TimeScale setter
 * rebuilds the text on each change; the point stays empty until InitializeData fetches the text
 * area for the drawInfo row, column and string count.
 */
using System.Drawing;

namespace WaveLib
{
	/// <summary>
	/// Time per division of the waveform and the place of its label.
	/// </summary>
	public class TimeScaleItem
	{
		protected DrawDefaultInfo drawInfo;
		protected decimal timeScale;
		protected Point textPoint;
		protected string textString = "";

		public TimeScaleItem(DrawDefaultInfo drawInfo, decimal timeScale)
		{
			this.drawInfo = drawInfo;
			// Goes through the property so that a scale of 10 already reads "TIME=10" once the
			// constructor ends.
			this.TimeScale = timeScale;
		}

		public virtual bool InitializeData(WavePictureBoxManager picMan)
		{
			this.textPoint = picMan.GetTextArea(this.drawInfo.Row, this.drawInfo.Col, this.drawInfo.StrCount);
			return true;
		}

		public virtual decimal TimeScale
		{
			get { return this.timeScale; }
			set
			{
				this.timeScale = value;
				this.textString = "TIME=" + this.timeScale.ToString();
			}
		}

		public virtual Point TextPoint
		{
			get { return this.textPoint; }
		}

		public virtual string TextString
		{
			get { return this.textString; }
		}
	}
}
