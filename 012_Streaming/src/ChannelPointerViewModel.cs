/*
 * Holds the display state of one channel pointer for ChannelPointerView: label, colour, base line
 * location, visibility, inversion, trigger flag, focus and mouse-drag data. Values are written
 * through the Update methods. Their private setters store the value and raise the matching event
 * only when it changes, so repeated updates with the same value stay silent. Focus, colour and the
 * mouse fields change without any event. The view sets IsMouseDown through MouseDown, MouseUp and
 * MouseLeave, and records the drag distance with UpdateMouseMoveAmount.
 */
using System;
using System.Drawing;

namespace Streaming
{
    class ChannelPointerViewModel : IFocusableViewModel,
        IMovableViewModel, ITriggerEnableHolderViewModel,
        IBaseLineHolderViewModel, IChannelLabelHolderViewModel,
        IInversionHolderViewModel
    {
        /// <summary>
        /// ラベル更新イベント。
        /// </summary>
        public event Action LabelUpdated;

        /// <summary>
        /// トリガ有効変更イベント
        /// </summary>
        public event Action TriggerEnabledChanged;

        /// <summary>
        /// チャネルの可視状態が変化した時のイベントです。
        /// </summary>
        #region IVisibleHolderViewModel
#pragma warning disable 

        public event Action VisibleChanged;
#pragma warning restore
        #endregion

        /// <summary>
        /// 反転が変化した時のイベント
        /// </summary>
        #region IInversionHolderViewModel
#pragma warning disable 

        public event Action InversionChanged;
#pragma warning restore
        #endregion

        public event Action WaveLocationChanged;

        /// <summary>
        /// チャネルの色
        /// </summary>
        private Color color;

        private string label;

        /// <summary>
        /// Pointers start visible. The other flags start false, and the label and location start
        /// null.
        /// </summary>
        private bool isVisible = true;

        private bool isInverted;

        private bool isFocused;

        private bool triggerEnabled;

        private WaveLocation waveLocation;

        public ChannelPointerViewModel(Color color)
        {
            this.color = color;
        }

        public bool TriggerEnabled
        {
            get { return triggerEnabled; }
            private set
            {
                if (triggerEnabled != value)
                {
                    triggerEnabled = value;
                    if (TriggerEnabledChanged != null)
                    {
                        TriggerEnabledChanged();
                    }
                }
            }
        }

        public bool IsInverted
        {
            get { return isInverted; }
            private set
            {
                if (isInverted != value)
                {
                    isInverted = value;

                    if (InversionChanged != null)
                    {
                        InversionChanged();
                    }
                }
            }
        }

        public string Label
        {
            get { return label; }
            private set
            {
                // While label is still null, any value, even null, is stored and LabelUpdated is
                // raised. After that, only a different string raises it.
                if (label == null || !label.Equals(value))
                {
                    label = value;
                    if (LabelUpdated != null)
                    {
                        LabelUpdated();
                    }
                }
            }
        }

        public bool IsFocused
        {
            get { return isFocused; }
            private set
            {
                // Focus changes raise no event; the view reads IsFocused directly on each draw and
                // mouse call.
                if (isFocused != value)
                {
                    isFocused = value;

                }
            }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            private set
            {
                if (isVisible != value)
                {
                    isVisible = value;

                    if (VisibleChanged != null) { VisibleChanged(); }
                }
            }
        }

        public WaveLocation Location
        {
            get { return waveLocation; }
            private set
            {
                // Equality uses WaveLocation.Same rather than reference identity. The first
                // assignment always raises WaveLocationChanged because the field starts null.
                if (waveLocation == null || !waveLocation.Same(value))
                {
                    waveLocation = value;

                    if (WaveLocationChanged != null) { WaveLocationChanged(); }
                }
            }
        }

        public Color Color
        {
            get { return color; }
            private set { color = value; }
        }

        /// <summary>
        /// Set true by MouseDown and false by MouseUp or MouseLeave; ChannelPointerView reports
        /// Drag only while it is true.
        /// </summary>
        public bool IsMouseDown { get; internal set; }

        /// <summary>
        /// The last drag distance from the base line, converted from pixels by the view. Each drag
        /// move overwrites it rather than adding to it.
        /// </summary>
        public decimal MoveAmountY { get; private set; }

        internal void UpdateVisible(bool isVisible)
        {
            IsVisible = isVisible;
        }

        public void UpdateLabel(string label)
        {
            Label = label;
        }

        public void UpdateFocused(bool isFocused)
        {
            IsFocused = isFocused;
        }

        internal void UpdateMouseMoveAmount(decimal yLoc)
        {
            this.MoveAmountY = yLoc;
        }

        internal void MouseLeave()
        {
            IsMouseDown = false;
        }

        /// <summary>
        /// Goes through the property, so TriggerEnabledChanged is raised when the value changes.
        /// </summary>
        public void UpdateTriggerEnabled(bool enabled)
        {
            TriggerEnabled = enabled;
        }

        public void UpdateBaseLine(WaveLocation location)
        {
            Location = location;
        }

        internal void MouseDown()
        {
            IsMouseDown = true;
        }

        internal void MouseUp()
        {
            IsMouseDown = false;
        }

        public void UpdateInverted(bool isInverted)
        {
            IsInverted = isInverted;
        }
    }
}
