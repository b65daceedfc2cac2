/*
 * Contract for view models that receive a new decimal offset value.
 */
namespace Streaming {
    internal interface IOffsetHolderViewModel
    {
        void UpdateOffset(decimal offset);
    }
}
