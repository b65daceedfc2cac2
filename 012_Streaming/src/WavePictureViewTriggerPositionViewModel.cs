/*
 * Holds the trigger marker's location, focus flag and drag state for
 * WavePictureViewTriggerPositionParts, and converts a dragged x value into a WaveDistance exposed
 * as MoveAmount.
 */
namespace Streaming
{
    class WavePictureViewTriggerPositionViewModel: ITriggerPositionHolderViewModel, IMoveAmountHolderViewModel, IFocusableViewModel
    {
        public WaveLocation TriggerPosition { get; private set; }

        public bool IsMouseDown { get; internal set; }

        public bool IsFocused { get; internal set; }

        public void UpdateTriggerPosition(WaveLocation location)
        {
            this.TriggerPosition = location;
        }   

        internal void MouseDown()
        {
            IsMouseDown = true;
        }

        internal void MouseLeave()
        {
            IsMouseDown = false;
        }

        internal void MouseUp()
        {
            IsMouseDown = false;
        }

        public WaveDistance MoveAmount { get; private set; }

        internal void UpdateMouseMoveAmount(decimal xLoc)
        {
            // The current position's MaxStep serves as steps per division. For example, 2.5 with
            // 10 steps gives 2 divisions and 5 steps, since (int)2.5 is 2 and 0.5 × 10 is 5.
            var stepsPerDivision = this.TriggerPosition.MaxStep;
            this.MoveAmount = new WaveDistance((int)xLoc,
                (int)(xLoc % decimal.One * stepsPerDivision), stepsPerDivision);
        }

        public void UpdateFocused(bool isFocused)
        {
            IsFocused = isFocused;
        }
    }
}
