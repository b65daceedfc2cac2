/*
 * Contract for view models that receive a visibility flag.
 */
namespace Streaming {
    internal interface IVisibleHolderViewModel
    {
        void UpdateVisible(bool visible);
    }
}
