/*
 * Holds the display state of one channel's trace: color, samples, base line, offset, focus,
 * inversion, visibility, mouse state and selected scale. Presenters and views push values in
 * through the Update, Change and Mouse methods, each of which goes through a private setter. Most
 * setters compare before storing. No event is raised, so the comparison only skips the assignment.
 * For WaveDatas and BaseLine, an equal new value leaves the old instance in place. Readers poll
 * the public getters when drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
namespace Streaming
{
	/// <summary>
	/// 波系とりビューモデル
	/// </summary>
	class WaveLineViewModel : IFocusableViewModel,
		IMovableViewModel,
	    IBaseLineHolderViewModel,
		IInversionHolderViewModel,
		IScaleHolderViewModel,
		IOffsetHolderViewModel
	{
		private string channelKey;
		private Color waveColor;
		private IEnumerable<WaveData> waveDatas;
	
		private bool isFocused;
		private decimal focusedValue;
		private decimal offset;
		private int focusedIndex;
		private string focusedUnit;
		private string waveLabel;
		private bool isVisible;
		private bool isInverted;
		private bool isMouseDown;
		private WaveLocation waveBaseLine;

		public WaveLineViewModel(string channelKey, Color color)
		{
			waveColor = color;
			this.channelKey = channelKey;
		}

		public Color WaveColor
		{
			get
			{
				return waveColor;
			}
			private set
			{
				waveColor = value;
			}
		}

		public ScaleItem YScale { get; private set; }
		public ScaleItem HScale { get; private set; }

		public IEnumerable<WaveData> WaveDatas
		{
			get
			{
				return waveDatas;
			}
			private set
			{
				// SequenceEqual compares WaveData items with default equality, which is reference
				// equality because WaveData does not override Equals. Equal-valued new instances
				// therefore count as different. A null value replacing non-null data throws
				// ArgumentNullException.
				if (waveDatas == null || !waveDatas.SequenceEqual(value))
				{
					waveDatas = value;
				}
			}
		}

		public WaveLocation BaseLine
		{
			get
			{
				return waveBaseLine;
			}
			private set
			{
				// Uses WaveLocation.Same rather than reference equality, so a new but equal
				// location keeps the stored instance.
				if (waveBaseLine == null || !this.waveBaseLine.Same(value))
				{
					waveBaseLine = value;
				}
			}
		}


		public decimal Offset
		{
			get
			{
				return offset;
			}
			private set
			{
				if (offset != value)
				{
					offset = value;
				}
			}
		}

		public bool IsVisible
		{
			get
			{
				return isVisible;
			}

			private set
			{
				if (isVisible != value)
				{
					isVisible = value;
				}
			}
		}

		public bool IsInverted
		{
			get
			{
				return isInverted;
			}

			private set
			{
				if (isInverted != value)
				{
					isInverted = value;
				}
			}
		}

		public decimal MouseYLocation
		{
			get;
			private set;
		}

		public decimal FocusedValue
		{
			get
			{
				return focusedValue;
			}

			private set
			{
				if (focusedValue != value)
				{
					focusedValue = value;
				}
			}
		}

		public string FocusedUnit
		{
			get
			{
				return focusedUnit;
			}

			private set
			{
				// While the stored unit is null, any new value is taken. After that, Equals
				// decides, and a null value replaces a set unit.
				if (focusedUnit == null || !focusedUnit.Equals(value))
				{
					focusedUnit = value;
				}
			}
		}

		public bool IsFocused
		{
			get
			{
				return isFocused;
			}

			private set
			{
				if (isFocused != value)
				{
					isFocused = value;
				}
			}
		}

		public int FocusedIndex
		{
			get
			{
				return focusedIndex;
			}

			private set
			{
				if (focusedIndex != value)
				{
					focusedIndex = value;
				}
			}
		}

		public bool IsMouseDown
		{
			get
			{
				return isMouseDown;
			}

			private set
			{
				if(isMouseDown != value)
				{
					isMouseDown = value;
				}
			}
		}

		public decimal MoveAmountY
		{
			get;
			private set;
		}

		/// <summary>
		/// Reflects whatever ChangeSelectedScale last stored in YScale; it is null until then.
		/// </summary>
		public ScaleItem SelectedScale { get { return YScale; } }

		public void UpdateFocused(bool isFocused)
		{
			IsFocused = isFocused;
		}

		public void UpdateFocusedValue(decimal focusedValue)
		{
			FocusedValue = focusedValue;
		}

		public void UpdateFocusedUnit(string unit)
		{
			FocusedUnit = unit;
		}

		public void ChangeFocusedIndex(int index)
		{
			FocusedIndex = index;
		}

		public void UpdateLabel(string name)
		{
			this.waveLabel = name;
		}


		public void UpdateInverted(bool isInverted)
		{
			IsInverted = isInverted;
		}

		public void UpdateBaseLine(WaveLocation baseLine)
		{
			BaseLine = baseLine;
		}

		public void UpdateWaveData(IEnumerable<WaveData> datas)
		{
			WaveDatas = datas;
		}

		/// <summary>
		/// Stores the vertical move amount as given; it is not added up or clamped here.
		/// </summary>
		internal void UpdateMouseMoveAmount(decimal yLoc)
		{
			MoveAmountY = yLoc;
		}

		/// <summary>
		/// Leaving the area clears the pressed state the same way MouseUp does.
		/// </summary>
		internal void MouseLeave()
		{
			IsMouseDown = false;
		}

		internal void UpdateMousePointLocation(decimal yLoc)
		{
			MouseYLocation = yLoc;
		}

		public void UpdateVisible(bool isVisible)
		{
			IsVisible = isVisible;
		}

		internal void MouseDown()
		{
			IsMouseDown = true;
		}

		internal void MouseUp()
		{
			IsMouseDown = false;
		}

		public void ChangeSelectedScale(ScaleItem scaleItem)
		{
			YScale = scaleItem;
		}

		public void UpdateScaleList(IEnumerable<ScaleItem> scaleList)
		{
		}

		public void UpdateOffset(decimal offset)
		{
			this.Offset = offset;
		}


	}
}
