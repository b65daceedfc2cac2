/*
 * Contract for view models that receive whether triggering is enabled.
 */
namespace Streaming {
    internal interface ITriggerEnableHolderViewModel
    {
        void UpdateTriggerEnabled(bool enable);
    }
}
