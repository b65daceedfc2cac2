using System.Drawing;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Common part of the waveform draw logics: the view data, the label font ("WaveTextFont") and
	/// a label brush in the scale line colour, which a logic may replace with its own colour.
	/// </summary>
	public abstract class WaveDrawBase : ILastError
	{
		protected WaveViewDataManager vdataMan;
		protected IColorManager colorManager;
		protected int lastError = 0;
		protected Font textFont;
		protected SolidBrush textBrush;
		protected string textString = "";
		protected Point textPoint;

		protected WaveDrawBase(WaveViewDataManager vdataMan, IColorManager colorManager)
		{
			this.vdataMan = vdataMan;
			this.colorManager = colorManager;
			this.textFont = DrawingManager.GetInstance().GetFont("WaveTextFont");
			this.textBrush = new SolidBrush(colorManager.GetProperty("WaveScaleLine"));
		}

		~WaveDrawBase()
		{
			if (textBrush != null)
			{
				textBrush.Dispose();
				textBrush = null;
			}
		}

		public virtual int LastError
		{
			get { return lastError; }
		}
	}
}
