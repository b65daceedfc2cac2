/*
 * Contract for view models that receive whether the signal is inverted.
 */
namespace Streaming {
    public interface IInversionHolderViewModel
    {
        void UpdateInverted(bool isInverted);
    }
}
