/*
 * Keeps a rolling window of the newest activeSize integer samples for one channel and copies it
 * into fixed arrays on demand. Save enqueues a sample and drops the oldest once the count exceeds
 * activeSize, so after a save the queue never holds more than activeSize items. SnapShot
 * right-aligns the window in the arrays, and GetLastData returns the snapshot array as last
 * captured.
 */
using System.Collections.Generic;
using System.Linq;


namespace Streaming
{
	public class WaveLine
	{
		private Queue<int> waves;
		private Queue<int> heep;
		private int[] retArray;
		private int[] snapShot;
		private readonly int channelValue;
		private int activeSize;
		private int heepSize;

		public WaveLine(int channelValue, int activeSize = 256, int heepSize = 1024)
		{
			this.channelValue = channelValue;
			this.activeSize = activeSize;
			this.heepSize = heepSize;
			retArray = new int[activeSize];
			snapShot = new int[activeSize];
			waves = new Queue<int>(activeSize + 1);
			heep = new Queue<int>(heepSize + 1);
		}

		private WaveLine(int channelValue, int activeSize, int heepSize,Queue<int> queue)
		{
			this.channelValue = channelValue;
			this.activeSize = activeSize;
			this.heepSize = heepSize;
			retArray = new int[activeSize];
			this.waves = new Queue<int>(queue);
			heep = new Queue<int>(heepSize + 1);
		}

		public IEnumerable<int> GetLastData()
		{
			return snapShot;
		}

		public int StartIndex { get; private set; }


		public void Save(int data)
		{
			lock (this)
			{
				waves.Enqueue(data);
				if (waves.Count > activeSize)
				{
					waves.Dequeue();
				}
			}
		}



		internal void Clear()
		{
			waves.Clear();
			heep.Clear();
		}

		/// <summary>
		/// Throws InvalidOperationException when no sample has been saved, because LINQ Last throws
		/// on an empty sequence.
		/// </summary>
		internal int GetLatestData()
		{
			return waves.Last();
		}

		internal int GetIndexData(int index)
		{
			return waves.ElementAt(index);
		}

		internal void SnapShot()
		{
			lock (this)
			{
				// Right-aligns the samples. With activeSize 256 and 100 queued samples, StartIndex
				// is 156 and slots 0–155 keep their earlier contents.
				StartIndex = retArray.Length - waves.Count;
				waves.CopyTo(retArray, StartIndex);
				waves.CopyTo(snapShot, StartIndex);
			}
		}
	}
}
