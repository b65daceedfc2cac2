/*
 * A trigger mode that keeps a queue of countdowns, one per AddNewWaitCount, and ticks them all
 * down with each DecrementCount. PullUpdateRequired stays true until the first countdown expires.
 * After that it is true only on a tick where the head of the queue reached zero or below, and
 * PullStopRequired never asks to stop.
 */
using System.Collections.Generic;

namespace Streaming
{
    internal class NormalMode : IMode
    {
        private bool onceHit = false;
        private bool hit;
        private List<int> waitCountList = new List<int>();

        #region IMode メンバ

        public void Reset()
        {
            onceHit = false;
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

            if (hit == true)
            {
                return true;
            }

            return false;
        }

        public bool PullStopRequired()
        {
            return false;
        }

        /// <summary>
        /// At most one entry is removed per call, so two entries already at or below zero are
        /// consumed on two calls in a row. Example: AddNewWaitCount(2), then two calls leave 1 and
        /// then 0, and the second call sets hit.
        /// </summary>
        public void DecrementCount()
        {
            for (int i = 0; i < waitCountList.Count; i++)
            {
                waitCountList[i]--;
            }

            hit = false;
            if (waitCountList.Count > 0 && waitCountList[0] <= 0)
            {
                hit = true;
                if (onceHit == false)
                {
                    onceHit = true;
                }
                waitCountList.RemoveAt(0);
            }
        }   
    }
    #endregion
}
