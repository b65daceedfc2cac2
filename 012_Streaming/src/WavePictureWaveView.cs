/*
 * Builds the whole wave area. It draws the grid first, then channel pointers, trigger pointers,
 * scale columns and the trigger position marker on top, and sends every mouse event to the same
 * parts in that order. Vertical parts get the grid's y conversions and the trigger position marker
 * gets the x conversions, so all parts share the grid's division geometry. SetTriggerPointerVIew
 * must be called before any Draw or mouse event, because those use the trigger position view
 * without a null check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Streaming
{
	class WavePictureWaveView : WavePictureViewParts
	{
		readonly Font font;
		private WavePictureGridView gridView;
		private readonly int top;
		private readonly int left;
		private readonly int right;
		private readonly int bottom;

		private WavePictureViewTriggerPositionParts trPositionView;
		private List<ChannelPointerView> pointerViews = new List<ChannelPointerView>();
		private List<TriggerPointerView> trgPointerViews = new List<TriggerPointerView>();
		private List<WavePictureViewScaleParts> scaleViews = new List<WavePictureViewScaleParts>();

		private int gridLeft, gridRight, gridTop, gridBottom;

		public WavePictureWaveView(Font font, WavePictureGridView gridView,int top, int left, int right, int bottom)
		{
			this.font = font;
			this.gridView = gridView;
			this.top = top;
			this.left = left;
			this.right = right;
			this.bottom = bottom;
			// The grid edges are copied once here. They match the grid view's edges, which are
			// readonly there.
			gridLeft = gridView.Left;
			gridRight = gridView.Right;
			gridTop = gridView.Top;
			gridBottom = gridView.Bottom;
		}

		public void AddPointerView(ChannelPointerView pointerView)
		{
			pointerViews.Add(pointerView);
		}

		public void AddPointerView(TriggerPointerView pointerView)
		{
			trgPointerViews.Add(pointerView);
		}

		public void AddScaleView(WavePictureViewScaleParts parts)
		{
			if (scaleViews.Count < 2)
			{
				int count = scaleViews.Count;

				int width2 = scaleViews.LastOrDefault() == null ? 0 :
					scaleViews.LastOrDefault().Width;
				// The first two scales go on the left: the first at left, the second at left plus
				// the first one's width. Example: left 0 and a 40-pixel first scale put the second
				// at 40.
				parts.SetPosition(gridTop, left + width2 * count);

			}
			else
			{
				// Later scales go on the right. The third gets count 2 and sits at right - 2 *
				// width; the fourth gets count 1 and sits at right - width. A fifth would get
				// count 0 and sit at right itself.
				int count = 2 - (scaleViews.Count - 2);
				int width = parts.Width;
				parts.SetPosition(gridTop, right - width * count);
			}
			scaleViews.Add(parts);
		}

		public void SetViewModel()
		{

		}


		public override void Draw(Graphics graphics)
		{
			// The grid draws first, so its lines and traces sit under the pointer and scale parts.
			gridView.Draw(graphics);

			foreach (var i in pointerViews)
			{
				i.Draw(graphics, gridView.ConvertToYPoint);
			}
			foreach (var i in trgPointerViews)
			{
				// Both method groups bind to ConvertToYPoint, and the parameter delegate types
				// select the decimal and IGridLocation overloads.
				i.Draw(graphics, gridView.ConvertToYPoint, gridView.ConvertToYPoint);
			}
			foreach (var i in scaleViews)
			{
				i.Draw(graphics, gridView.ConvertToYPoint);
			}
			trPositionView.Draw(graphics, gridView.ConvertToX);
		}

		public override void MouseMove(int x, int y)
		{
			// The grid applies its own bounds check, but the other parts receive every move
			// wherever the pointer is.
			gridView.MouseMove(x, y);

			foreach (var i in pointerViews)
			{
				i.MouseMove(x, y, gridView.ConvertToYPoint, gridView.ConvertToYLocation);
			}
			foreach (var i in trgPointerViews)
			{
				i.MouseMove(x, y, gridView.ConvertToYPoint, gridView.ConvertToYLocation);
			}
			foreach (var i in scaleViews)
			{
				i.MouseMove(x, y, gridView.ConvertToYPoint, gridView.ConvertToYLocation);
			}

			trPositionView.MouseMove(x, y, gridView.ConvertToX, gridView.ConvertToXLocation);
		}

		public override void MouseDown()
		{
			gridView.MouseDown();
			foreach (var i in pointerViews)
			{
				i.MouseDown();
			}
			foreach (var i in trgPointerViews)
			{
				i.MouseDown();
			}
			foreach (var i in scaleViews)
			{
				i.MouseDown();
			}
			trPositionView.MouseDown();
		}

		public override void MouseUp()
		{
			gridView.MouseUp();
			foreach (var i in pointerViews)
			{
				i.MouseUp();
			}
			foreach (var i in trgPointerViews)
			{
				i.MouseUp();
			}
			foreach (var i in scaleViews)
			{
				i.MouseUp();
			}
			trPositionView.MouseUp();
		}

		public override void MouseDoubleClick()
		{
			gridView.MouseDoubleClick();
			foreach (var i in pointerViews)
			{
				i.MouseDoubleClick();
			}
			foreach (var i in trgPointerViews)
			{
				i.MouseDoubleClick();
			}
			foreach (var i in scaleViews)
			{
				i.MouseDoubleClick();
			}
			trPositionView.MouseDoubleClick();
		}

		internal void SetTriggerPointerVIew(WavePictureViewTriggerPositionParts trPosPointerParts)
		{
			trPositionView = trPosPointerParts;
		}
	}
}
