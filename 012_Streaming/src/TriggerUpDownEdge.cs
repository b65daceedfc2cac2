/*
 * Analog edge rules. Each rule gets the trigger level, the previous sample and the current sample,
 * and reports a catch. The up and down rules need a crossing between the two samples. The over and
 * lower rules look only at the current sample.
 */
namespace Streaming
{
    internal class TriggerUpEdge : IEdge
    {        
        public bool CheckIsCatched(decimal triggerLevel, decimal presentVal, decimal currentVal)
        {
            // The previous value must be strictly below the level and the current one at or above
            // it. Example at level 5: 4 then 5 catches, but 5 then 6 does not.
            if (presentVal < triggerLevel && triggerLevel <= currentVal)
            {
                return true;
            }

            return false;
        }
    }

    internal class TriggerDownEdge : IEdge
    {
        public bool CheckIsCatched(decimal triggerLevel, decimal presentVal, decimal currentVal)
        {
            // Mirror of the up rule: the previous value must be strictly above the level and the
            // current one at or below it.
            if (currentVal <= triggerLevel && triggerLevel < presentVal)
            {
                return true;
            }

            return false;
        }
    }

    internal class TriggerOverLevelEdge : IEdge
    {
        public bool CheckIsCatched(decimal triggerLevel, decimal presentVal, decimal currentVal)
        {
            // Ignores the previous sample, so it catches on every sample above the level, not just
            // the first.
            return triggerLevel < currentVal;
        }
    }

    internal class TriggerLowerLevelEdge : IEdge
    {
        public bool CheckIsCatched(decimal triggerLevel, decimal presentVal, decimal currentVal)
        {
            return triggerLevel > currentVal;
        }
    }

    internal class TriggerUpDownEdge : IEdge
    {
        private TriggerUpEdge upEdge = new TriggerUpEdge();
        private TriggerDownEdge downEdge = new TriggerDownEdge();

        public bool CheckIsCatched(decimal triggerLevel, decimal presentVal, decimal currentVal)
        {
            // Up and down cannot both hold at once, since one needs the previous value below the
            // level and the other needs it above.
            return upEdge.CheckIsCatched(triggerLevel, presentVal, currentVal) || downEdge.CheckIsCatched(triggerLevel, presentVal, currentVal);
        }
    }
}
