/*
 * Holds the display state that the vertical scale drawer reads: signal name and unit, selected
 * scale, baseline, offset, inversion, visibility, focus and mouse-drag state. Presenters push
 * values in through the Update and Change methods of the implemented holder interfaces.
 * WavePictureViewScaleParts reads the properties when drawing, and while the user drags it calls
 * MouseDown, MouseUp, MouseLeave and SetMouseMoveAmount. The resulting MoveAmountY is exposed
 * through IMovableViewModel. Among the setters, only SelectedScale raises an event (ScaleChanged);
 * the others just store the value.
 */
using System.Collections.Generic;

namespace Streaming {
    class WavePicturViewScaleViewModel:ISignalHolderViewModel, IBaseLineHolderViewModel, IScaleHolderViewModel, IMovableViewModel,IFocusableViewModel, IInversionHolderViewModel
        , IVisibleHolderViewModel, IOffsetHolderViewModel {
        private string signalName;
        private string unitName;
        private decimal valuePerDivision;
        private ScaleItem selectedScale;
        private bool isInverted;
        private bool isVisible;
        private decimal offset;

        public event System.Action ScaleChanged;
        public event System.Action ScaleListChanged;

        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
            private set
            {
                if (this.isVisible != value)
                {
                    this.isVisible = value;
                }
            }
        }

        public decimal Offset
        {
            get { return this.offset; }
            set { if(this.offset != value) this.offset = value; }
        }
        public bool IsInverted
        {
            get
            {
                return this.isInverted;
            }
            private set
            { 
                if(this.isInverted != value)
                    this.isInverted = value;
            }
        }
        
        public string SignalName
        {
            get
            {
                return this.signalName;
            }
            set
            {
                // A null current name always accepts the new value; otherwise the value is
                // replaced only when Equals reports a difference.
                if (this.signalName == null || !this.signalName.Equals(value))
                { 
                    this.signalName = value;
                }
            }
        }
        
        public string UnitName
        {
            get
            {
                return this.unitName;
            }
            set
            {
                if (this.unitName == null || !this.unitName.Equals(value))
                {
                    this.unitName = value;
                }
            }
        }
        
        public decimal ScaleValue
        {
            get
            {
                return this.valuePerDivision;
            }
            set
            {
                if (this.valuePerDivision != value)
                {
                    this.valuePerDivision = value;
                }
            }
        }

        public ScaleItem SelectedScale {
            get { return this.selectedScale; }
            set {
                // The event fires when no scale was selected yet or when Same reports a different
                // item, so the first assignment always raises ScaleChanged, even when value is
                // null.
                if (this.selectedScale == null || !this.selectedScale.Same(value)) {
                    this.selectedScale = value; 
                    if (ScaleChanged != null)
                    {
                        ScaleChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Baseline location read by the drawer both to place ticks and labels and, through a
        /// converter, to turn pointer positions into drag amounts.
        /// </summary>
        public WaveLocation BaseLine { get; internal set; }

        public void UpdateInverted(bool isInverted)
        {
            IsInverted = isInverted;
        }
        
        /// <summary>
        /// Both signal and signal.Unit are dereferenced, so a null for either throws before
        /// anything is stored.
        /// </summary>
        public void UpdateSelectedSignal(Signal signal)
        {
            this.SignalName = signal.Name;
            this.UnitName = signal.Unit.Unit;
        }

        public void UpdateBaseLine(WaveLocation location)
        {
            this.BaseLine = location;
        }

        public void UpdateUnitName(string name)
        {
            this.UnitName = name;
        }

        public void ChangeSelectedScale(ScaleItem scaleItem)
        {
            this.SelectedScale = scaleItem;
        }

        /// <summary>
        /// True between MouseDown and either MouseUp or MouseLeave; the drawer turns pointer moves
        /// into a move amount only while it is set.
        /// </summary>
        public bool IsMouseDown { get; private set; }
        public decimal MoveAmountY { get; private set; }

        public bool IsFocused {get;private set;}

        /// <summary>
        /// Receives the drag amount in value units, computed by the drawer from the pointer's
        /// distance above the baseline.
        /// </summary>
        public void SetMouseMoveAmount(decimal yLoc)
        {
            this.MoveAmountY = yLoc;
        }

        public void MouseDown()
        {
            this.IsMouseDown = true;
        }

        public void MouseUp()
        {
            this.IsMouseDown = false;
        }

        /// <summary>
        /// Leaving the hot zone ends a drag in the same way as releasing the button.
        /// </summary>
        public void MouseLeave()
        {
            this.IsMouseDown = false;
        }

        public void UpdateScaleList(IEnumerable<ScaleItem> scaleList)
        {
        }

        public void UpdateOffset(decimal offset)
        {
            this.Offset = offset;
        }

        public void UpdateFocused(bool isFocused)
        {
            this.IsFocused = isFocused;
        }

        public void UpdateVisible(bool visible)
        {
            this.IsVisible = visible;
        }
    }
}
