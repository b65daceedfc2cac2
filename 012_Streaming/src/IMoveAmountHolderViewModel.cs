/*
 * Contract exposing a move amount expressed as a WaveDistance.
 */
namespace Streaming {
    internal interface IMoveAmountHolderViewModel
    {
        WaveDistance MoveAmount { get; }
    }
}
