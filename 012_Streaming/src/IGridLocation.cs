/*
 * Grid position described by a division value, a step and a steps-per-division count.
 */
namespace Streaming {
    internal interface IGridLocation
    {
        decimal Division { get; }
        int Step { get; }
        int StepsPerDivision { get; }
    }
}
