using System;

namespace WaveLib
{
	/// <summary>
	/// Sampling figures shared by all channels. SamplingTime is the driver's base sampling period
	/// and SamplingCycle the number of samples per channel; N is the sampling interval in base
	/// periods and PixelScale the time one pixel spans, both in SamplingTime units. TimeRate is the
	/// number of SamplingTime units in one unit of the time scale; the drawing divides by PixelScale
	/// as a whole number, so TimeRate is a multiple of the division width (for example 60 for 60
	/// pixels a division: PixelScale 1 at time scale 1, 2 at 2).
	/// </summary>
	public class WaveCommonItem
	{
		protected int samplingTime;
		protected int samplingCycle;
		protected decimal timeRate;
		protected int n = 1;
		protected int sampledN = 0;
		protected int pixelScale = 1;
		protected decimal timeScale = 0;
		protected WavePictureBoxManager picMan;

		public WaveCommonItem(int samplingTime, int samplingCycle, decimal timeRate)
		{
			this.samplingTime = samplingTime;
			this.samplingCycle = samplingCycle;
			this.timeRate = timeRate;
		}

		public virtual bool InitializeData(WavePictureBoxManager picMan)
		{
			this.picMan = picMan;
			this.Calculate();
			return true;
		}

		/// <summary>
		/// Takes a new time per division and works out the pixel scale and the smallest N whose
		/// SamplingCycle samples still span the whole wave area.
		/// </summary>
		public virtual void UpdateData(decimal timeScale)
		{
			this.timeScale = timeScale;
			this.Calculate();
		}

		protected virtual void Calculate()
		{
			if (this.picMan == null || this.timeScale <= 0)
			{
				return;
			}
			decimal perPixel = this.timeScale * this.timeRate / this.picMan.DivWidth;
			this.pixelScale = Math.Max(1, (int)perPixel);
			decimal span = perPixel * this.picMan.WaveReactangle.Width;
			this.n = Math.Max(1, (int)Math.Ceiling(span / (this.samplingTime * this.samplingCycle)));
		}

		public virtual int N
		{
			get { return this.n; }
		}

		public virtual int SampledN
		{
			get { return this.sampledN; }
			set { this.sampledN = value; }
		}

		public virtual int SamplingTime
		{
			get { return this.samplingTime; }
		}

		public virtual int SamplingCycle
		{
			get { return this.samplingCycle; }
		}

		public virtual int PixelScale
		{
			get { return this.pixelScale; }
		}
	}
}
