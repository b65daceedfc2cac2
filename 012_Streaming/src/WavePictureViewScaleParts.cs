/*
 * Draws a vertical scale bar for one signal and turns mouse input over it into named events. Draw
 * and every mouse method read the WavePicturViewScaleViewModel given to SetViewModel, so that call
 * must come first; SetPosition fixes the bar's top-left corner. The bar has a vertical line with
 * end caps, a rotated "name[unit]" title, tick marks aligned to the baseline, and value labels
 * every second division above and below the baseline. The mouse methods update the view model's
 * drag state and raise EventFired with the control name and an event name such as "MouseDown" or
 * "Drag", mostly only when the view model is focused.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace Streaming
{
    class WavePictureViewScaleParts:IViewEvent
    {
        /// <summary>
        /// Passed as the first argument of every EventFired call, so listeners can tell which
        /// control raised the event.
        /// </summary>
        private readonly string customControlName;
        private int top, left, width, height;
        private readonly GridViewModel grid;
        private readonly Color color;
        private readonly Font font;
        private WavePicturViewScaleViewModel viewModel;
        public event System.Action<string, string> EventFired;

        public WavePictureViewScaleParts(string customControlName, GridViewModel grid, Color color, Font font, int width, int height)
        {
            this.customControlName = customControlName;
            this.grid = grid;
            this.color = color;
            // Only the font family is kept; labels are always drawn at size 10, whatever size the
            // caller's font has.
            this.font = new Font(font.FontFamily, 10);
            this.width = width;
            this.height = height;
        }
        public void SetPosition(int top, int left)
        { 
            this.top = top;
            this.left = left;
        }

        public int Width => width;

        public void SetViewModel(WavePicturViewScaleViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        /// <summary>
        /// Brightens a colour for the focused state by adding 20 divided by each channel's luma
        /// weight: red gains about 66, green about 34 and blue about 175, each capped at 255. For
        /// example, (100, 100, 100) becomes (166, 134, 255). The result is fully opaque whatever
        /// the input alpha.
        /// </summary>
        private Color MakeHoverColor(Color c)
        {
            const double r = 0.299;
            const double g = 0.587;
            const double b = 0.114;

            const int targetBrightness = 20;

            var rIncrease = targetBrightness/r;
            var gIncrease = targetBrightness/g;
            var bIncrease = targetBrightness/b;
            
            var newRed = Math.Min(255, (int)(rIncrease + c.R));
            var newGreen = Math.Min(255, (int)(gIncrease + c.G));
            var newBlue = Math.Min(255, (int)(bIncrease + c.B));

            return Color.FromArgb(newRed, newGreen, newBlue);
        }

        public  void Draw(Graphics graphics, Func<decimal, int> ConvertToYPoint)
        {
            // Nothing is drawn, not even the bar, while the view model reports the scale hidden.
            if (!viewModel.IsVisible)
            {
                return; 
            }
            
            // The baseline as a decimal division value: its fractional part shifts the tick grid,
            // and its full value places the labels.
            decimal yLoc = viewModel.BaseLine.ToValue();
            // Value per division; each label shows it multiplied by the label's division distance
            // from the baseline.
            decimal scaleValue = viewModel.SelectedScale.InnerValue;
            decimal offset = viewModel.Offset;
            
            Color drawingColor = color;

            if (viewModel.IsFocused)
            {
                drawingColor = this.MakeHoverColor(color);
            }
            
            // title1 and title2 are the top and bottom ends of the vertical bar, centred
            // horizontally in the part's width.
            Point title1 = new Point(this.left + this.width / 2, this.top);
            Point title2 = new Point(this.left + this.width / 2, this.top+this.height);
            
            graphics.DrawLine(new Pen(drawingColor, 2), title1, title2);
            
            // This local width hides the field: it is the 10-pixel length of the end caps, while
            // lineWidth is the 6-pixel tick length.
            const int width = 10;
            const int lineWidth = 6;
            graphics.DrawLine(new Pen(drawingColor, 3), title1.X - width / 2, this.top, title1.X + width / 2, this.top);
            graphics.DrawLine(new Pen(drawingColor, 3), title1.X - width / 2, this.top+this.height, title1.X + width / 2, this.top + this.height);
            
            
            //draw scale labels
            var divisionCount = grid.VerticalDivisions;
            // Integer division: with height 400 and 10 divisions, each division is 40 pixels, and
            // any remainder pixels are dropped.
            var divisionWidth = this.height / divisionCount;
            
            // Moves the origin to the bar's bottom-left and rotates by -90 degrees so the title
            // runs bottom-to-top. The two calls after DrawString undo this in reverse order, so
            // later drawing uses page coordinates again.
            graphics.TranslateTransform(this.left, this.top+this.height);
            graphics.RotateTransform(-90);
            string title = viewModel.SignalName;
            string unit = viewModel.UnitName;

            string titleText = title + string.Format("[{0}]", unit);

            var size = TextRenderer.MeasureText(titleText, font);
            
            // In the rotated frame the y argument pushes the text right, to start 3 pixels past
            // the bar's centre line.
            graphics.DrawString(titleText, this.font, new SolidBrush(drawingColor), 0, lineWidth / 2 + this.width/2);
            
            graphics.RotateTransform(90);
            graphics.TranslateTransform(-this.left, -(this.top + this.height));
            
            // The distance from the baseline up to the next whole division. For example, yLoc 2.25
            // gives 0.75, so the first tick is 0.75 division (as converted by ConvertToYPoint)
            // below the top and the others follow every divisionWidth pixels, keeping the baseline
            // on the tick grid.
            decimal bottomRemainder = decimal.One - (yLoc) % decimal.One;
            var ypoint = ConvertToYPoint(bottomRemainder);

            int intialYPoint = this.top + ypoint;
            
            for (int i = 0; i <= divisionCount; i++)
            {
                int yLine1 = intialYPoint + i * divisionWidth;
                
                int x2 = title1.X - lineWidth / 2;
                // The strict comparisons skip ticks that fall on or beyond the bar's ends, keeping
                // them off the end caps.
                if (title1.Y < yLine1 && yLine1 < title2.Y) {
                    graphics.DrawLine(new Pen(drawingColor, 3), x2, yLine1, x2 + lineWidth, yLine1);
                }
            }

            // Pixel height of the baseline above the bar's bottom; label positions are measured
            // from it, and the baseline label shows the plain offset.
            int initialInnerScalePoint = (int)ConvertToYPoint(yLoc);
            bool isInverted = viewModel.IsInverted;
            // Walks upward from the baseline one division per step with no fixed bound, labelling
            // only even steps (every second division), and stops at the first even step at or
            // above the bar's top. Each label reads offset + i × scaleValue, with the product
            // negated when inverted; scale 0.5, offset 1 and i = 4 give 3.
            for (int i = 0;; i++)
            {
                int yInnerScaleLine = title2.Y - initialInnerScalePoint - i * divisionWidth;
                int x3 = title1.X - lineWidth / 2;
                if (i % 2 == 0)
                {
                    if (yInnerScaleLine <= title1.Y) {
                        break;
                    }

                    // Each label is drawn rotated -90 degrees about the tick's left end, so it
                    // runs upward, is centred on the tick and sits to its left; the transform is
                    // then restored.
                    graphics.TranslateTransform(x3, yInnerScaleLine);
                    graphics.RotateTransform(-90);
                    var text = ((isInverted ? -1 : 1) * scaleValue * i + offset).ToString();
                    var dimension = TextRenderer.MeasureText(text, font);
                    graphics.DrawString(text, this.font, new SolidBrush(drawingColor),
                        -dimension.Width / 2, -dimension.Height);
                    graphics.RotateTransform(90);
                    graphics.TranslateTransform(-x3, -yInnerScaleLine);
                }
            }
            
            // Mirrors the loop above, going downward from the baseline and labelling only even
            // steps. Values read offset - i × scaleValue unless inverted, and the loop stops at
            // the first even step at or below the bar's bottom.
            for (int i = 1;; i++)
            {
                int yInnerScaleLine = title2.Y - initialInnerScalePoint + i * divisionWidth;
                int x3 = title1.X - lineWidth / 2;
                if (i % 2 == 0)
                {
                    if (yInnerScaleLine >= title2.Y) {
                        break;
                    }

                    graphics.TranslateTransform(x3, yInnerScaleLine);
                    graphics.RotateTransform(-90);
                    var text = ((isInverted ? 1 : -1) * scaleValue * i + offset).ToString();
                    var dimension = TextRenderer.MeasureText(text, font);
                    graphics.DrawString(text, this.font, new SolidBrush(drawingColor),
                        -dimension.Width / 2, -dimension.Height);
                    graphics.RotateTransform(90);
                    graphics.TranslateTransform(-x3, -yInnerScaleLine);
                }
            }
        }

        /// <summary>
        /// Only a focused scale reports double clicks.
        /// </summary>
        public void MouseDoubleClick()
        {
            if (viewModel.IsFocused && EventFired != null)
            {
                EventFired(customControlName, "MouseDoubleClick"); 
            }
        }

        public void MouseDown()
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
        public void MouseMove(int x, int y, Func<WaveLocation, int> convertToY, Func<int, decimal> convertToYLocation)
        {
            // Moves are handled only strictly inside the part's rectangle.
            if (left < x && x < left + width && top < y && y < top + height)
            {
                // The inner hot zone runs from 10 to 20 pixels right of the left edge (left +
                // width - (width - 20)), and from 10 pixels below the top to 20 pixels above the
                // bottom. For example, left 0 and width 60 give x strictly between 10 and 20.
                int rightRange = width - 20;
                int bottomRang = height - 20;
                if (left + 10 < x && x < left + width - rightRange &&
                    top + 10 < y && y < top + bottomRang)
                {
                    // While unfocused, a move in the hot zone only raises MouseHover and returns,
                    // so drag handling needs the view model to report focus first.
                    if (!viewModel.IsFocused)
                    {
                        if (EventFired != null)
                        {
                            EventFired(customControlName, "MouseHover");
                        }
                        return;
                    }

                    if (viewModel.IsMouseDown)
                    {
                        WaveLocation baselineLocation = viewModel.BaseLine;
                        // Baseline pixel y in control coordinates, measured up from the bar's
                        // bottom. The pointer's pixel distance above it is converted back to a
                        // value and stored. For example, top 0, height 400, baseline 100 px and
                        // pointer y 250 give baseline 300 and an input of 50 pixels.
                        var baseline = top + height - convertToY(baselineLocation);
                        decimal calculatedYLoc = convertToYLocation(baseline - y);
                        this.viewModel.SetMouseMoveAmount(calculatedYLoc);
                        
                        if (EventFired != null)
                        {
                            EventFired(customControlName, "Drag");
                        }
                    }
                }
                else
                {
                    // Leaving the hot zone while still inside the rectangle ends a focused drag;
                    // moves outside the rectangle change nothing.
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
        }

        public void MouseUp()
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
    }
}
