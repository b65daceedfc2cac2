/*
 * Contract for view models that receive the currently selected Signal.
 */
namespace Streaming {
    public interface ISignalHolderViewModel
    {
        void UpdateSelectedSignal(Signal signal);
    }
}
