/*
 * An IMode that ignores wait counts and resets: every pull asks for an update and none ever asks
 * to stop.
 */
namespace Streaming
{
    internal class AutoMode : IMode
    {
         #region IMode メンバ

        public void Reset()
        {
        }

        public void AddNewWaitCount(int waitCount)
        {
        }

        public bool PullUpdateRequired()
        {
            return true;
        }

        public bool PullStopRequired()
        {
            return false;
        }

        public void DecrementCount()
        {
        }

        #endregion
   }
}
