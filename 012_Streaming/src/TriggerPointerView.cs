/*
 * Draws the trigger-level pointer, an arrow labelled T at the right edge of a plot area, and turns
 * mouse input on it into named string events. Draw and MouseMove read their state from a
 * TriggerPointerViewModel set through SetViewModel, so it must be set before either is called. The
 * view writes back only mouse-down state and drag amounts. Focus is set on the view model
 * elsewhere, and the click methods act only while it is focused.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace Streaming
{
	internal class TriggerPointerView
		: IViewEvent
	{
		private TriggerPointerViewModel viewModel;

		public event Action<string, string> EventFired;

		private readonly string customControlName;

		private readonly Font font;

		private readonly int top, left, right, bottom;

		public TriggerPointerView(string customControlName, Font font, int top, int left, int right, int bottom)
		{
			this.customControlName = customControlName;
			// Only the given font's family is kept, at size 7; its size and style are dropped.
			this.font = new Font(font.FontFamily, 7);
			this.top = top;
			this.left = left;
			this.right = right;
			this.bottom = bottom;
		}

		public void SetViewModel(TriggerPointerViewModel viewModel)
		{
			this.viewModel = viewModel;
		}

		public void Draw(Graphics graphics, Func<IGridLocation, int> convertToY, Func<decimal, int> convertToY2)
		{
			if (!viewModel.IsVisible) return;
			if (!viewModel.TriggerEnabled) return;

			var offset = viewModel.Offset;
			var scale = viewModel.SelectedScale;
			var invert = viewModel.IsInverted;
			var f = viewModel.IsFocused;
			var cr = viewModel.Color;

			var isUpperOver = false;
			var isLowerOver = false;

			var label = "T";
			var selectedFont = font;
			var textBrush = new SolidBrush(Color.Black);

			var baseLine = viewModel.BaseLine;
			var baseLineLocation = convertToY.Invoke(baseLine);
			var location = viewModel.Location;
			var loc = convertToY.Invoke(location);
			// The offset is converted to divisions by the selected scale, then to pixels, and is
			// subtracted from the level's pixel position.
			var verticalShift = scale.ConvertToDivision(offset);
			var shiftVal = convertToY2.Invoke(verticalShift);
			var linepoint = loc - shiftVal;
			var locateY = bottom;
			// Worked example: with bottom 400, base line at 200, level at 50 and shift 10,
			// linepoint is 40. A normal trace then gives 400-(200+40)=160, and an inverted one
			// gives 400-(200-40)=240.
			if (invert)
			{
				locateY -= (baseLineLocation - linepoint);
			}
			else
			{
				locateY -= (baseLineLocation + linepoint);
			}

			// A level outside the range is pinned to the edge, gets an arrow character in its
			// label, has its text drawn in the channel colour and gets no pointer polygon. Focus
			// styling applies only in range.
			if (locateY < top)
			{
				label += " ↑";
				isUpperOver = true;
				textBrush.Color = cr;
				locateY = top;
			}
			else if (locateY > bottom)
			{
				label += " ↓";
				isLowerOver = true;
				textBrush.Color = cr;
				locateY = bottom;
			}
			else if (f)
			{
				cr = MakeHoverColor(cr);
				selectedFont = new Font(font, FontStyle.Bold | FontStyle.Underline);
			}

			var textSize = TextRenderer.MeasureText(label, selectedFont);
			if (!isUpperOver && !isLowerOver)
			{
				var pointerColor = new SolidBrush(cr);
				var pointerPoints = PointerPoints(right, locateY);
				graphics.FillPolygon(pointerColor, pointerPoints);
				graphics.DrawPolygon(new Pen(Color.Black), pointerPoints);
			}
			// The label's right edge sits 8 px left of the right bound, and the label is
			// vertically centred on the pointer's y.
			graphics.DrawString(label, selectedFont, textBrush, new Point(right - textSize.Width - 8, locateY - textSize.Height / 2));
		}

		/// <summary>
		/// A five-point arrow 24 px wide and 12 px tall, pointing right, with its tip at the right
		/// edge at right and the given y.
		/// </summary>
		private Point[] PointerPoints(int right, int baseLine)
		{
			return new Point[]
			{
				new Point(right-24, baseLine+6),
				new Point(right-8, baseLine+6),
				new Point(right, baseLine),
				new Point(right-8, baseLine-6),
				new Point(right-24, baseLine-6),
			};
		}

		private Color MakeHoverColor(Color c)
		{
			// Adds 20 divided by each Rec. 601 luma weight, so blue gains the most: about 66 for
			// red, 34 for green and 175 for blue, each capped at 255. For example, (100,100,100)
			// becomes (166,134,255), and the result is opaque.
			const double R = 0.299, G = 0.587, B = 0.114;
			const int adder = 20;
			var radder = adder / R;
			var gadder = adder / G;
			var badder = adder / B;
			var r = Math.Min(255, (int)(radder + c.R));
			var g = Math.Min(255, (int)(gadder + c.G));
			var b = Math.Min(255, (int)(badder + c.B));
			return Color.FromArgb(r, g, b);
		}

		public void MouseMove(int x, int y, Func<IGridLocation, int> convertToY, Func<int, decimal> convertToYLocation)
		{
			// The bounds are strict, so moves exactly on the border lines raise no event.
			if (top < y && y < bottom && left < x && x < right)
			{
				if (!viewModel.IsVisible) return;
				if (!viewModel.TriggerEnabled) return;
				var distance = viewModel.Location;
				// The hit position is bottom minus the converted Location alone; the base line,
				// offset and inversion that Draw uses do not enter here.
				var cur = bottom - convertToY.Invoke(distance);

				var pointerPoints = PointerPoints(right, cur);
				var vminy = pointerPoints.Min(p => p.Y);
				var vminx = pointerPoints.Min(p => p.X);
				var vmaxy = pointerPoints.Max(p => p.Y);
				// The hit test uses the arrow's 24 by 12 px bounding box rather than the polygon
				// itself.
				if (vminy <= y && y <= vmaxy && vminx <= x && x <= right)
				{
					if (viewModel.IsMouseDown)
					{
						// The drag amount is the pixel distance from the pointer to the cursor,
						// converted to a location and stored on the view model. Drag is then
						// followed by MouseHover.
						var yLoc = convertToYLocation(cur - y);
						viewModel.UpdateMouseMoveAmount(yLoc);

						if (EventFired != null) EventFired(customControlName, "Drag");
					}

					if (EventFired != null) EventFired(customControlName, "MouseHover");
				}
				else if (viewModel.IsFocused)
				{
					viewModel.MouseLeave();
					if (EventFired != null) EventFired(customControlName, "MouseLeave");
				}
			}
		}

		public void MouseDoubleClick()
		{
			// Double click, mouse down and mouse up are reported only while focused, and MouseMove
			// never sets focus.
			if (viewModel.IsFocused && EventFired != null) EventFired(customControlName, "MouseDoubleClick");
		}

		public void MouseDown()
		{
			if (viewModel.IsFocused)
			{
				viewModel.MouseDown();
				if (EventFired != null) EventFired(customControlName, "MouseDown");
			}
		}

		public void MouseUp()
		{
			if (viewModel.IsFocused)
			{
				viewModel.MouseUp();
				if (EventFired != null) EventFired(customControlName, "MouseUp");
			}
		}
	}
}
