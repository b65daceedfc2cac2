/*
 * Digital edge rules that ignore the trigger level: any nonzero value is on and zero is off. The
 * edge rules need a change between the previous and current samples. The level rules catch on
 * every sample in the given state.
 */
namespace Streaming
{
    internal class TriggerUpEdgeDigital : IEdge
    {
        public bool CheckIsCatched(decimal triggerLevel, decimal presentVal, decimal currentVal)
        {
            // Example: 0 then 2 catches, but 1 then 2 does not, because the previous value was
            // already on.
            if (presentVal == 0 && currentVal != 0)
            {
                return true;
            }

            return false;
        }
    }

    internal class TriggerDownEdgeDigital : IEdge
    {
        public bool CheckIsCatched(decimal triggerLevel, decimal presentVal, decimal currentVal)
        {
            if (presentVal != 0 && currentVal == 0)
            {
                return true;
            }

            return false;
        }
    }

    internal class TriggerUpDownEdgeDigital : IEdge
    {
        private TriggerUpEdgeDigital up = new TriggerUpEdgeDigital();
        private TriggerDownEdgeDigital down = new TriggerDownEdgeDigital();

        public bool CheckIsCatched(decimal triggerLevel, decimal presentVal, decimal currentVal)
        {
            return up.CheckIsCatched(triggerLevel, presentVal, currentVal) || down.CheckIsCatched(triggerLevel, presentVal, currentVal);
        }
    }

    internal class TriggerLevelOnDigital : IEdge
    {
        public bool CheckIsCatched(decimal triggerLevel, decimal presentVal, decimal currentVal)
        {
            // Catches on every nonzero sample, whatever the previous one was.
            return currentVal!=0;
        }
    }

    internal class TriggerLevelOffDigital : IEdge
    {
        public bool CheckIsCatched(decimal triggerLevel, decimal presentVal, decimal currentVal)
        {
            return currentVal == 0;
        }
    }
}
