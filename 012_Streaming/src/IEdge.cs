/*
 * Contract that decides, from a trigger level and two values, whether the edge is caught.
 */
namespace Streaming {
    interface IEdge {
        bool CheckIsCatched(decimal triggerLevel, decimal presentVal, decimal currentVal);
    }
}
