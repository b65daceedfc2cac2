/*
 * Contract for view models that hold and receive a focused flag.
 */
namespace Streaming {
    public interface IFocusableViewModel
    {
        bool IsFocused { get; }
        void UpdateFocused(bool isFocused);
    }
}
