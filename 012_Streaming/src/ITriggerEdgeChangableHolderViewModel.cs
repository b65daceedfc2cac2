/*
 * Contract for view models that receive whether trigger edge changes are enabled.
 */
namespace Streaming {
    internal interface ITriggerEdgeChangableHolderViewModel
    {
        void UpdateTriggerEdgeChangeEnabled(bool enable);
    }
}
