/*
 * Models where the trigger sits on the waveform, as a WaveLocation measured in divisions and
 * steps, together with a focus flag. Moves of the location are forwarded as TriggerPositionMoved.
 * The public move methods hand off to WaveLocation, which raises the event. Initialize resets the
 * location but leaves focus untouched, so IsFocused throws InvalidOperationException until FocusOn
 * or FocusOff has been called.
 */
using System;
using System.Collections.Generic;

namespace Streaming
{
    internal class TriggerPosition : IInitializableModel, IFocusableModel
    {
        private WaveLocation triggerPosition;
        private bool? isFocused;

        public TriggerPosition(int defaultStep, int defaultDivision, int maxStep, int maxDivision)
        {
            // WaveLocation takes division before step, the reverse of this constructor's parameter
            // order, while both maxima are passed step first.
            triggerPosition = new WaveLocation(defaultDivision, defaultStep, maxStep, maxDivision);
            triggerPosition.Moved += new Action(triggerPosition_Moved);
        }

        public event Action TriggerPositionMoved;
        public event Action FocusToggled;

        List<int> waitTimerList = new List<int>();


        private void triggerPosition_Moved()
        {
            if (TriggerPositionMoved != null)
            {
                TriggerPositionMoved();
            }
        }

        #region IInitializableModel メンバ

        public bool IsInitializing
        {
            get;
            private set;
        }

        public void Initialize()
        {
            IsInitializing = true;

            triggerPosition.Initialize();

            IsInitializing = false;
        }

        #endregion

        #region IFocusableModel メンバ

        public bool IsFocused
        {
            get
            {
                if (isFocused == null)
                {
                    throw new InvalidOperationException();
                }
                return (bool)isFocused;
            }
            private set
            {
                if (isFocused == null || isFocused != value)
                {
                    isFocused = value;
                    if (FocusToggled != null)
                    {
                        FocusToggled();
                    }
                }
            }
        }

        public void FocusOn()
        {
            IsFocused = true;
        }

        public void FocusOff()
        {
            IsFocused = false;
        }

        #endregion

        public WaveLocation Position
        {
            get { return triggerPosition; }
        }

        /// <summary>
        /// Applies the offset first and then rounds the result, so the stored position is the
        /// rounded sum rather than a rounded distance.
        /// </summary>
        public void ChangeTriggerPosition(WaveDistance distance)
        {
            triggerPosition.ValueOffset(distance);
            triggerPosition.Round();
        }

        public void MoveToNextDivision()
        {
            triggerPosition.GoToNearestNextDivision();
        }

        public void MoveToPreviousDivision()
        {
            triggerPosition.GoToNearestPreviousDivision();
        }

        public void MoveToNextStep()
        {
            triggerPosition.GoStep();
        }

        public void MoveToPreviousStep()
        {
            triggerPosition.BackStep();
        }
    }
}
