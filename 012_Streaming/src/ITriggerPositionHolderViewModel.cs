/*
 * Contract for view models that receive a new trigger position location.
 */
namespace Streaming {
    internal interface ITriggerPositionHolderViewModel
    {
        void UpdateTriggerPosition(WaveLocation position);
    }
}
