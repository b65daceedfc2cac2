/*
 * Contract for view models that receive whether signal names are visible.
 */
namespace Streaming {
    internal interface ISignalNameVisibleHolderViewModel
    {
        void UpdateSignalNameVisibility(bool visible);
    }
}
