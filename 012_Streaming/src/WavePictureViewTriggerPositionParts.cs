/*
 * Draws the trigger position marker, a five-point pointer at the trigger's x position along a
 * horizontal strip, and turns mouse input on it into named EventFired notifications. The position
 * comes from the WavePictureViewTriggerPositionViewModel given to SetViewModel, which must be set
 * before Draw or any mouse method. The caller supplies the converters between WaveLocation values
 * and pixels. The marker is filled when the view model is focused and outlined otherwise. Dragging
 * stores a move amount in the view model through UpdateMouseMoveAmount and then raises Drag.
 */
using System;
using System.Drawing;
using System.Linq;

namespace Streaming {
    class WavePictureViewTriggerPositionParts:IViewEvent
    {
        private WavePictureViewTriggerPositionViewModel viewModel;
        private readonly string customControlName;
        private readonly Font font;
        private readonly int top, left, bottom, right;
        private int width, height;
        
        public event System.Action<string, string> EventFired;

        public WavePictureViewTriggerPositionParts(string customControlName, Font font, int top, int left, int width, int height)
        {
            this.customControlName = customControlName;
            this.font = font;
            this.top = top;
            this.left = left;
            this.width = width;
            this.height = height;
            this.bottom = top + height;
            this.right = left + width;
        }

        public int Height => height;

        public void SetViewModel(WavePictureViewTriggerPositionViewModel viewModel)
        {
            this.viewModel = viewModel;
        }
        internal void MouseDoubleClick()
        {
            if (viewModel.IsFocused && EventFired != null)
            {
                EventFired(customControlName, "MouseDoubleClick");
            }
        }

        internal void MouseUp()
        {
            if (viewModel.IsFocused)
            {
                viewModel.MouseUp();
                if (EventFired != null)
                {
                    EventFired(customControlName, "MouseUp");
                }
            }
        }

        internal void MouseDown()
        {
            if (viewModel.IsFocused)
            {
                viewModel.MouseDown();
                if (EventFired != null)
                {
                    EventFired(customControlName, "MouseDown");
                }
            }
        }

        internal void MouseMove(int x, int y, Func<WaveLocation, int> convertToX, Func<int, decimal> convertToXLocation)
        {
            // Only moves strictly inside the strip's rectangle are handled; all others are
            // ignored.
            if (top < y && y < bottom &&
                left < x && x < right) {
                WaveLocation triggerGridLocation = viewModel.TriggerPosition;
                var baseline = convertToX(triggerGridLocation);
                // The hit shape is square, two pixels shorter than the strip and starting one
                // pixel below its top, whereas Draw uses the full height and a fixed 10-pixel
                // width. For example, height 20 gives an 18 by 18 hit shape.
                int triangleHeight = height - 2;
                int triangleWidth = triangleHeight;
                const int triangleY = 1;
                System.Drawing.Point[] polygon = this.MakePolygon(triangleHeight, triangleWidth,left +  baseline, top + triangleY);
                
                // The hit test uses the polygon's bounding box rather than its outline, with
                // strict comparisons on all sides.
                int minY = polygon.Min(p => p.Y);
                int maxY = polygon.Max(p => p.Y);
                int minX = polygon.Min(p => p.X);
                int maxX = polygon.Max(p => p.X);

                if (minY < y && y < maxY &&
                    minX < x && x < maxX) {
                    
                    // During a drag, the pointer's offset from the marker is measured relative to
                    // the strip's left edge, converted to a location and stored. For example, left
                    // 50, baseline 100 and x 170 give 20 pixels.
                    if (viewModel.IsMouseDown)
                    {
                        x -= left;
                        decimal calculatedXLoc = convertToXLocation(x - baseline);
                        this.viewModel.UpdateMouseMoveAmount(calculatedXLoc);
                        
                        if (EventFired != null)
                        {
                            EventFired(customControlName, "Drag");
                        }
                    }
                    
                    // MouseHover is raised on every move over the marker, after Drag when a drag
                    // is in progress.
                    if (EventFired != null)
                    {
                        EventFired(customControlName, "MouseHover");
                    }
                    return;
                }

                // Moving off the marker but staying within the strip ends a focused drag.
                if (viewModel.IsFocused)
                {
                    viewModel.MouseLeave();
                    if (EventFired != null)
                    {
                        EventFired(customControlName, "MouseLeave");
                    }
                }
            }
        }

        internal void Draw(Graphics graphics, Func<WaveLocation, int> convertToX)
        {
            var focused = viewModel.IsFocused;

            WaveLocation triggerGridLocation = viewModel.TriggerPosition;
            var baseline = convertToX(triggerGridLocation);
            System.Drawing.Point[] polygon = this.MakePolygon(this.height, 10, this.left + baseline, this.top);
            
            if (focused)
            {
                SolidBrush brush = new SolidBrush(Color.White);
                graphics.FillPolygon(brush, polygon);
            }
            else
            {
                Pen pen = new Pen(Color.White);
                graphics.DrawPolygon(pen, polygon);
            }
        }
        
        /// <summary>
        /// The points run from the tip at (left, top), to the right side at half height, to the
        /// bottom-right and bottom-left corners, and back to the left side at half height. This
        /// gives a marker whose tip at the top marks the position. For example, height 20 and width
        /// 10 at (100, 0) give (100,0), (105,10), (105,20), (95,20), (95,10).
        /// </summary>
        private System.Drawing.Point[] MakePolygon(int height, int width, int left, int top)
        {
            return new[] {
                new System.Drawing.Point (left, top),
                new System.Drawing.Point(left + width / 2, top + height / 2),
                new System.Drawing.Point (left + width / 2, top + height),
                new System.Drawing.Point(left - width / 2, top + height),
                new System.Drawing.Point (left - width / 2, top + height / 2),
            };
        }
    }
}
