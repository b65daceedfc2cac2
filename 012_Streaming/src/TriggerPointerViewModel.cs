/*
 * Holds what TriggerPointerView needs to draw and hit-test the trigger pointer: visibility,
 * enablement, colour, level location, base line, offset, scale and inversion, plus mouse state.
 * Presenters push values in through the Update and Change methods. Most setters raise a matching
 * event only when the value differs, using Same for scale and base line and Equals for the label.
 * Focus, colour, mouse-down state and move amount change without raising any event.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace Streaming
{
	internal class TriggerPointerViewModel
		: IFocusableViewModel, IMovableViewModel, ITriggerEnableHolderViewModel, IVisibleHolderViewModel, IOffsetHolderViewModel, IScaleHolderViewModel, IInversionHolderViewModel, IBaseLineHolderViewModel
	{
		/// <summary>
		/// Visible by default, but TriggerEnabled starts false, so nothing is drawn until a
		/// presenter enables it.
		/// </summary>
		bool isVisible = true;
		Color color;
		string label;
		bool isFocused;
		bool triggerEnabled;
		WaveDistance waveLocation;
		WaveLocation baseLine;
		decimal offset;
		ScaleItem scale;
		bool isInverted;

		public event Action LabelUpdated;
		public event Action TriggerEnabledChanged;
		public event Action OffsetChanged;
		public event Action ScaleChanged;
		public event Action InvertChanged;
		public event Action VisibleChanged;
		public event Action WaveLocationChanged;
		public event Action BaseLineChanged;

		public TriggerPointerViewModel(Color color)
		{
			this.color = color;
		}

		public bool IsInverted
		{
			get { return isInverted; }
			private set
			{
				if (isInverted != value)
				{
					isInverted = value;
					if (InvertChanged != null) InvertChanged();
				}
			}
		}

		public ScaleItem SelectedScale
		{
			get { return scale; }
			private set
			{
				// A null current scale always counts as a change, so the first assignment raises
				// ScaleChanged.
				if (scale == null || !scale.Same(value))
				{
					scale = value;
					if (ScaleChanged != null) ScaleChanged();
				}
			}
		}

		public decimal Offset
		{
			get { return offset; }
			private set
			{
				if (offset != value)
				{
					offset = value;
					if (OffsetChanged != null) OffsetChanged();
				}
			}
		}

		public bool TriggerEnabled
		{
			get { return triggerEnabled; }
			private set
			{
				if (triggerEnabled != value)
				{
					triggerEnabled = value;
					if (TriggerEnabledChanged != null) TriggerEnabledChanged();
				}
			}
		}

		public string Label
		{
			get { return label; }
			private set
			{
				// While the label is null, every assignment raises LabelUpdated, including
				// assigning null again.
				if (label == null || !label.Equals(value))
				{
					label = value;
					if (LabelUpdated != null) LabelUpdated();
				}
			}
		}

		public bool IsFocused
		{
			get { return isFocused; }
			private set
			{
				// No event is raised here; the view reads IsFocused when drawing and when handling
				// mouse input.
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
					if (VisibleChanged != null) VisibleChanged();
				}
			}
		}

		public WaveLocation BaseLine
		{
			get { return baseLine; }
			private set
			{
				if (baseLine == null || !baseLine.Same(value))
				{
					baseLine = value;
					if (BaseLineChanged != null) BaseLineChanged();
				}
				
			}
		}

		public WaveDistance Location
		{
			get { return waveLocation; }
			private set
			{
				if (waveLocation != value)
				{
					waveLocation = value;
					if (WaveLocationChanged != null) WaveLocationChanged();
				}
			}
		}

		public Color Color
		{
			get { return color; }
			// Assigned only by the constructor, and raises no change event.
			private set { color = value; }
		}

		/// <summary>
		/// Set by the view's MouseDown and cleared by MouseUp and MouseLeave, without raising any
		/// event.
		/// </summary>
		public bool IsMouseDown
		{
			get;
			internal set;
		}

		/// <summary>
		/// Holds the last drag amount from the view, already converted to a location; each move
		/// replaces it rather than adding to it.
		/// </summary>
		public decimal MoveAmountY
		{
			get;
			private set;
		}

		#region IVisibleReceivable implement
		public void UpdateVisible(bool isVisible)
		{
			IsVisible = isVisible;
		}

		#endregion

		#region ILabelReceivable implement

		public void UpdateLabel(string label)
		{
			Label = label;
		}

		#endregion

		#region IFocusReceivable implement
		public void UpdateFocused(bool isFocused)
		{
			IsFocused = isFocused;
		}
		#endregion


		internal void UpdateMouseMoveAmount(decimal yLoc)
		{
			MoveAmountY = yLoc;
		}

		/// <summary>
		/// Only ends a press; focus is not changed.
		/// </summary>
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

		public void UpdateLocation(WaveDistance location)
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


		public void UpdateOffset(decimal offset)
		{
			Offset = offset;
		}

		public void ChangeSelectedScale(ScaleItem scaleItem)
		{
			SelectedScale = scaleItem;
		}

		public void UpdateScaleList(IEnumerable<ScaleItem> scaleList)
		{
		}


		public void UpdateInverted(bool isInverted)
		{
			IsInverted = isInverted;
		}

		public void UpdateBaseLine(WaveLocation baseLine)
		{
			BaseLine = baseLine;
		}
	}
}
