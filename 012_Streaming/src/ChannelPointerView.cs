/*
 * Draws one channel's pointer label at the right edge of the wave picture, vertically centred on
 * the channel's base line, and turns mouse input over that label into named events. Every drawn
 * value comes from ChannelPointerViewModel, so SetViewModel must be called before Draw or any
 * mouse method. The picture edges given to the constructor bound the hit testing. convertToY maps
 * a WaveLocation to a pixel height above the bottom edge. Events are reported through EventFired
 * as the control name plus an event name such as MouseHover, Drag or MouseDown.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace Streaming
{
    class ChannelPointerView : IViewEvent
    {
        ChannelPointerViewModel viewModel;

        /// <summary>
        /// カスタムビューにコントロール名が登録された場合にコントロール名を引数にして
        /// イベントを実行する。
        /// </summary>
        /// <returns>それぞれのイベント名(MouseHover)</returns>
        public event Action<string, string> EventFired;

        /// <summary>
        /// イベントコントロールの対応コントロール名。
        /// </summary>
        private readonly string customControlName;

        /// <summary>
        /// 表示するフォント
        /// </summary>
        private readonly Font font;

        /// <summary>
        /// ピクチャオブジェクトの描画上の端からの位置
        /// </summary>
        private readonly int top, left, right, bottom;

        public ChannelPointerView(
            string customControlName, Font font, int top, int left, int right, int bottom)
        {
            this.customControlName = customControlName;
            this.font = font;
            this.top = top;
            this.left = left;
            this.right = right;
            this.bottom = bottom;
        }

        public void SetViewModel(ChannelPointerViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        /// <summary>
        /// Example: label CH1 with the trigger enabled becomes CH1(T)-&gt;, and without the trigger
        /// it becomes CH1-&gt;.
        /// </summary>
        private string MakeLabel()
        {
            string label = viewModel.Label;
            if (viewModel.TriggerEnabled)
            {
                label += "(T)";
            }
            label += "->";
            return label;
        }

        public void Draw(Graphics graphics, Func<WaveLocation, int> convertToY)
        {
            //グラフィックスオブジェクト、データのY軸変換用の関数を引数で受け取る。

            if (!viewModel.IsVisible)
            {
                return;
            }

            bool focus = viewModel.IsFocused;
            bool trigger = viewModel.TriggerEnabled;
            bool inverted = viewModel.IsInverted;
            Color color = viewModel.Color;
            string label = MakeLabel();
            WaveLocation loc = viewModel.Location;
            Font myfont = font;
            // A focused pointer is drawn in a brightened colour with a bold, underlined copy of
            // the font.
            if (focus)
            {
                color = MakeHoverColor(color);
                myfont = new Font(font, FontStyle.Bold | FontStyle.Underline);
            }
            // The label is measured after the font is chosen, so the bold font sets the box size
            // when the pointer is focused.
            Size size = TextRenderer.MeasureText(label, myfont);
            // Example: bottom 300 and convertToY returning 100 give lineY 200. With right 500, a
            // 40 by 14 label then spans x 460 to 500 and y 193 to 207.
            int lineY = bottom - convertToY(loc);
            Color textColor = color;
            // An inverted pointer gets a box filled with the channel colour and black text on top,
            // instead of coloured text on the background.
            if (inverted)
            {
                graphics.FillRectangle(
                    new SolidBrush(color),
                    new Rectangle(new Point(right - size.Width, lineY - size.Height / 2),
                    size));
                textColor = Color.Black;
            }
            graphics.DrawString(
                label,
                myfont,
                new SolidBrush(textColor),
                new Point(right - size.Width, lineY - size.Height / 2));
        }

        /// <summary>
        /// Adds to each component an offset whose luma weight times the offset is 20, so each
        /// component raises perceived brightness by about the same amount before clamping at 255.
        /// Example: 20/0.299 is about 66.9, 20/0.587 about 34.1 and 20/0.114 about 175.4, so (100,
        /// 100, 100) becomes (166, 134, 255). FromArgb with three values returns an opaque colour.
        /// </summary>
        private Color MakeHoverColor(Color c)
        {
            const double Rf = 0.299;
            const double Gf = 0.587;
            const double Bf = 0.114;
            const int ColorBrightness = 20;
            double Rc = ColorBrightness / Rf;
            double Gc = ColorBrightness / Gf;
            double Bc = ColorBrightness / Bf;
            int R = Math.Min(255, (int)(Rc + c.R));
            int G = Math.Min(255, (int)(Gc + c.G));
            int B = Math.Min(255, (int)(Bc + c.B));
            return Color.FromArgb(R, G, B);
        }

        /// <summary>
        /// Hit testing has two stages. The point must lie strictly inside the picture edges, and
        /// then inclusively inside the label box, which is built from the label size and base line
        /// as in Draw. Points outside the picture are ignored completely, so moving straight out of
        /// the picture raises no MouseLeave.
        /// </summary>
        public void MouseMove(
            int x, int y, Func<WaveLocation, int> convertToY, Func<int, decimal> convertToYLocation)
        {
            if (top < y && y < bottom && left < x && x < right)
            {
                if (!viewModel.IsVisible)
                {
                    return;
                }

                WaveLocation loc = viewModel.Location;
                Size size = TextRenderer.MeasureText(MakeLabel(), font);
                int lineY = bottom - convertToY(loc);
                int t = lineY - size.Height / 2;
                int l = right - size.Width;
                int b = lineY + size.Height / 2;
                int r = right;

                if (t <= y && y <= b && l <= x && x <= r)
                {
                    if (viewModel.IsMouseDown)
                    {
                        // lineY - y is the pixel distance from the line up to the cursor and is
                        // positive when the cursor is above it. For example, lineY 200 and y 190
                        // pass 10 to convertToYLocation.
                        decimal change = convertToYLocation(lineY - y);
                        viewModel.UpdateMouseMoveAmount(change);
                        if (EventFired != null)
                        {
                            EventFired(customControlName, "Drag");
                        }
                    }

                    // MouseHover fires on every move over the label, including during a drag, and
                    // comes after any Drag event.
                    if (EventFired != null)
                    {
                        EventFired(customControlName, "MouseHover");
                    }
                    return;
                }
                else
                {
                    // Leaving the label resets the mouse-down state and reports MouseLeave only
                    // when the pointer was focused. Focus itself is not cleared here.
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

        /// <summary>
        /// Double click, mouse down and mouse up are acted on only while the view model is focused;
        /// otherwise they are ignored and raise no event.
        /// </summary>
        public void MouseDoubleClick()
        {
            if (viewModel.IsFocused && EventFired != null)
            {
                EventFired(customControlName, "MouseDoubleClick");
            }
        }

        /// <summary>
        /// Setting IsMouseDown here is what lets MouseMove report Drag and record the drag
        /// distance.
        /// </summary>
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
