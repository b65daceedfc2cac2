/*
 * Contract for view models that receive whether trigger level changes are enabled.
 */
namespace Streaming {
    internal interface ITriggerLevelChangeableHolderViewModel
    {
        void UpdateTriggerLevelChangeEnabled(bool enable);
    }
}
