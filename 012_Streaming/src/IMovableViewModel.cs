/*
 * Contract exposing a vertical move amount as a decimal value.
 */
namespace Streaming {
    public interface IMovableViewModel
    {
        decimal MoveAmountY { get; }
    }
}
