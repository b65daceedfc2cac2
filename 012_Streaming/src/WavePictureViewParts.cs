/*
 * The common contract for the drawable regions of the picture view: each part draws itself and
 * receives raw mouse events.
 */
using System.Drawing;

namespace Streaming
{
	public abstract class WavePictureViewParts
	{
		public abstract void Draw(Graphics	graphics);

		public abstract void MouseMove(int x, int y);

		public abstract void MouseDown();

		public abstract void MouseUp();

		public abstract void MouseDoubleClick();

	}
}
