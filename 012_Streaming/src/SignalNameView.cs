using System;
using System.Drawing;

namespace Streaming
{
    /// <summary>
    /// Draws a digital channel's signal name just above its base line, at the grid's left edge.
    /// </summary>
    internal class SignalNameView
    {
        private readonly Color color;
        private readonly Font font;
        private readonly int top, left, width, height;
        private SignalNameViewModel viewModel;

        public SignalNameView(Color color, Font font, int top, int left, int width, int height)
        {
            this.color = color;
            this.font = font;
            this.top = top;
            this.left = left;
            this.width = width;
            this.height = height;
        }

        public void SetViewModel(SignalNameViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public void Draw(Func<IGridLocation, int> convertToX, Func<IGridLocation, int> convertToY, Graphics graphics)
        {
            if (!viewModel.IsVisible || !viewModel.IsSignalNameVisible || viewModel.BaseLine == null || viewModel.SignalName == null)
            {
                return;
            }
            // convertToY gives the height above the grid bottom.
            int y = top + height - convertToY(viewModel.BaseLine) - font.Height;
            using (Brush brush = new SolidBrush(color))
            {
                graphics.DrawString(viewModel.SignalName, font, brush, new PointF(left + 2, y));
            }
        }
    }
}
