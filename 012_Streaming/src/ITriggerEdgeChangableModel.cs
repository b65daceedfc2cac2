/*
 * Model contract reporting whether the trigger edge may currently be changed.
 */
namespace Streaming {
    internal interface ITriggerEdgeChangableModel
    {
        bool IsTriggerEdgeChangeEnabled { get; }
    }
}
