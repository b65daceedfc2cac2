/*
 * Same countdown rules as SingleMode, but PullStopRequired turns true as soon as the first
 * countdown expires and stays true until Reset. So a caller sees an update requested and a stop
 * requested on that same tick. Before the first expiry, updates are always requested and no stop
 * is asked for.
 */
using System.Collections.Generic;

namespace Streaming
{
    internal class SingleStopMode : IMode
    {
        private bool onceHit = false;
        private bool hit;
        private List<int> waitCountList = new List<int>();

        #region IMode メンバ

        public void Reset()
        {
            onceHit = false;
            hit = false;
            waitCountList.Clear();
        }

        public void AddNewWaitCount(int waitCount)
        {
            waitCountList.Add(waitCount);
        }

        public bool PullUpdateRequired()
        {
            if (onceHit == false)
            {
                return true;
            }

            return hit;
        }

        /// <summary>
        /// Tied to onceHit, so it is false again only after Reset clears the flag.
        /// </summary>
        public bool PullStopRequired()
        {
            return onceHit;
        }

        public void DecrementCount()
        {
            for (int i = 0; i < waitCountList.Count; i++)
            {
                waitCountList[i]--;
            }

            hit = false;
            if (waitCountList.Count > 0 && waitCountList[0] <= 0)
            {
                if (onceHit == false)
                {
                    hit = true;
                    onceHit = true;
                }
                waitCountList.RemoveAt(0);
            }
        }
    }
    #endregion
}
