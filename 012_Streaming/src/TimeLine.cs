/*
 * Buffers integer time samples in two bounded FIFO queues. Save appends to both and drops the
 * oldest entry once a queue exceeds its capacity, which is 256 and 1024 by default. Reads and the
 * snapshot use the smaller queue only, and SnapShot copies it right-aligned into a fixed array
 * that GetLastData returns. The lock on that queue guards Save, GetSaveData and SnapShot, but not
 * the other members.
 */
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
    public class TimeLine
    {
        private Queue<int> time;
        private Queue<int> heep;
        private int activeCount;
        private int heepCount;
        int[] retArray;
        int[] snapShot;

        public TimeLine(int activeCount = 1<<8, int heepCount=1<<10)
        {
            this.activeCount = activeCount;
            this.heepCount = heepCount;
            time = new Queue<int>(activeCount);
            heep = new Queue<int>(heepCount); ;
            retArray = new int[activeCount];
            snapShot = new int[activeCount];
        }

        public int StartIndex
        {
            get;
            private set;
        }

        public void Save(int t)
        {
            lock (time)
            {
                time.Enqueue(t);
                heep.Enqueue(t);
                // Each enqueue puts a queue at most one entry over capacity, so a single Dequeue
                // restores the bound.
                if (time.Count > activeCount)
                {
                    time.Dequeue();
                }
                if (heep.Count > heepCount)
                {
                    heep.Dequeue();
                }
            }
        }

        public IEnumerable<int> GetLastData()
        {
            return snapShot;
        }

        public IEnumerable<int> GetSaveData()
        {
            int[] ret = null;
            lock (time)
            {
                ret = new int[time.Count];
                time.CopyTo(ret, 0);
            }
            return ret;
        }

        internal decimal GetLatestData()
        {
            return (decimal)time.Last();
        }

        internal void Clear()
        {
            time.Clear();
            heep.Clear();
        }

        internal int GetIndexData(int index)
        {
            return time.ElementAt(index);
        }

        internal void SnapShot()
        {
            lock (time)
            {
                // Right-aligns the data. With 256 slots and 10 saved values, StartIndex is 246 and
                // the values fill slots 246 to 255, while earlier slots keep whatever a previous
                // snapshot left there.
                StartIndex = retArray.Length - time.Count;
                time.CopyTo(retArray, StartIndex);
                time.CopyTo(snapShot, StartIndex);
            }
        }
    }
}
