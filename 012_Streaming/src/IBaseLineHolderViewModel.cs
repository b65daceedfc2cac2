/*
 * Contract for view models that receive a new baseline location.
 */
namespace Streaming {
    internal interface IBaseLineHolderViewModel
    {
        void UpdateBaseLine(WaveLocation baseLine);
    }
}
