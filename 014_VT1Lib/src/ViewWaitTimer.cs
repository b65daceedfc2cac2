using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace VT1Lib
{
	/// <summary>
	/// The view-wait of the dialogs (viewwaitparam cycle/cnt/margin/maxcnt): after a dialog is
	/// shown, ticks every cycle ms and runs the first update once cnt consecutive ticks came
	/// within margin ms of the previous interval, or after maxcnt ticks at the latest.
	/// </summary>
	public class ViewWaitTimer
	{
		private Timer timer = new Timer();
		private Stopwatch stopwatch = new Stopwatch();
		private Action onSteady;
		private int cnt = 3;
		private int margin = 2;
		private int maxcnt = 20;
		private int okCount;
		private int totalCount;
		private long lastElapsed;
		private long lastInterval;

		public ViewWaitTimer(Action onSteady)
		{
			this.onSteady = onSteady;
			timer.Interval = 30;
			timer.Tick += new EventHandler(OnTick);
		}

		public bool SetParameter(int cycle, int cnt, int margin, int maxcnt)
		{
			if (cycle <= 0 || cnt <= 0 || maxcnt <= 0)
			{
				return false;
			}
			timer.Interval = cycle;
			this.cnt = cnt;
			this.margin = margin;
			this.maxcnt = maxcnt;
			return true;
		}

		public void Start()
		{
			okCount = 0;
			totalCount = 0;
			lastElapsed = 0;
			lastInterval = timer.Interval;
			stopwatch.Reset();
			stopwatch.Start();
			timer.Start();
		}

		public void Stop()
		{
			timer.Stop();
			stopwatch.Stop();
		}

		private void OnTick(object sender, EventArgs e)
		{
			long elapsed = stopwatch.ElapsedMilliseconds;
			long interval = elapsed - lastElapsed;
			okCount = Math.Abs(interval - lastInterval) < margin ? okCount + 1 : 0;
			totalCount++;
			lastElapsed = elapsed;
			lastInterval = interval;
			if (okCount >= cnt || totalCount >= maxcnt)
			{
				Stop();
				onSteady();
			}
		}
	}
}
