/*
 * Draws the load text at a fixed point and ignores all mouse input. The text comes from a
 * LoadTextViewModel each time that view model reports an update.
 */
using System.Drawing;

namespace Streaming
{
	public class WavePictureLoadView : WavePictureViewParts
	{
		private LoadTextViewModel viewModel;
		private string text;

		private readonly Font font;
		private readonly Brush brush;
		private readonly Point p;

		public WavePictureLoadView(Font font, Brush brush, Point p)
		{
			this.font = font;
			this.brush = brush;
			this.p = p;
		}

		public void SetViewModel(LoadTextViewModel viewModel)
		{
			this.viewModel = viewModel;
			viewModel.LoadTextUpdated += ViewModel_LoadTextUpdated;
		}

		private void ViewModel_LoadTextUpdated()
		{
			// The text is cached here so Draw reads a field instead of the view model; it stays
			// null until the first update.
			text = viewModel.Text;
		}

		public override void Draw(Graphics graphics)
		{
			graphics.DrawString(text, font, brush, p);
		}

		public override void MouseMove(int x, int y)
		{
		}

		public override void MouseDown()
		{
		}

		public override void MouseUp()
		{
		}

		public override void MouseDoubleClick()
		{
		}
	}
}
