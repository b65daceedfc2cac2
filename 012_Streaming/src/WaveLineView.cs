/*
 * Turns the samples of a WaveLineViewModel into screen points inside a grid rectangle, then draws
 * the wave, the transition bars and a focus marker. Draw builds digital or analog points, as
 * chosen by the constructor flag, and stores the sample points in wavePoints. MouseMove hit-tests
 * against those points, so it does nothing until a Draw has passed its visibility and data checks.
 * SetViewModel must come before Draw or any mouse method, because the view model is used without a
 * null check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Streaming
{
    class WaveLineView : IViewEvent
    {
        /// <summary>
        /// The arguments are the control name given to the constructor and one of MouseHover, Drag,
        /// FocusPointChanged, MouseDown or MouseUp.
        /// </summary>
        public event Action<string,string> EventFired;
        private WaveLineViewModel viewModel;
        private readonly string customControlName;
        private readonly int gridTop;
        private readonly int gridBottom;
        private readonly int gridRight;
        private readonly int gridLeft;
        private readonly Font font;
        private readonly bool isDigital;
        /// <summary>
        /// Sample points from the last Draw; index i is sample i, so a hit index can serve as the
        /// focused index.
        /// </summary>
        private PointF[] wavePoints;
        private PointF focusPoint;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WaveLineView(string customControlName, int gridLeft, int gridTop, int gridBottom, int gridRight,Font font,bool isDigital)
        {
            this.customControlName = customControlName;
            this.gridTop = gridTop;
            this.gridBottom = gridBottom;
            this.gridRight = gridRight;
            this.gridLeft = gridLeft;
            this.font = font;
            this.isDigital = isDigital;
        }

        /// <summary>
        /// デジタル系信号のポイントを取得する
        /// </summary>
        public Tuple<IEnumerable<PointF>,IEnumerable<PointF>, IEnumerable<RectangleF>> GetDigitalWavePoint(Func<IGridLocation,int> convertToY, Func<decimal,int> convertToY2)
        {
            var maxWaveDataNumber = 256;
            var waveDatas = viewModel.WaveDatas;
            var dataNumber = waveDatas.Count();
            var ysc = viewModel.YScale;
            var hsc = viewModel.HScale;
            WaveLocation baseLine = viewModel.BaseLine;
            var baseValY = convertToY(baseLine);
            var inverted = viewModel.IsInverted;

            //データの格納
            var numSubst = maxWaveDataNumber - dataNumber;
            // The grid width is split into 256 fixed slots and the samples are right-aligned. With
            // gridLeft 0, gridRight 512 and 200 samples, each slot is 2 pixels and baseX starts at
            // 112. The first point then lands at 114 and the last at 512. More than 256 samples
            // start left of gridLeft.
            var waveWidth = ((gridRight - gridLeft)) / ((decimal)maxWaveDataNumber);
            var baseX = (decimal)gridLeft + waveWidth * ((decimal)numSubst);

            Queue<RectangleF> rectList = new Queue<RectangleF>();
            Queue<PointF> retList = new Queue<PointF>();
            Queue<PointF> focusList = new Queue<PointF>();

            // trigY is the pixel height of the value 0.5 and sets the height of the transition
            // bars.
            var trigValDiv = ysc.ConvertToDivision((decimal).5);
            var trigY = convertToY2(trigValDiv);
            PointF? preP = null;
            foreach (var data in waveDatas)
            {
                float x = (float)(baseX = baseX + waveWidth);
                var wval = data.Value;
                if (inverted)
                {
                    // Inversion only swaps 0 and 1; any other value is drawn unchanged.
                    if (wval == 0) { wval = 1; }
                    else if (wval == 1) { wval = 0; }
                }
                //VOSの電位は画面下方向がマイナスなので、反転させる
                var vosDiv = ysc.ConvertToDivision(wval);
                var ydist = gridBottom - (baseValY + convertToY2(vosDiv));
                PointF p = new PointF((int)x, ydist);
                if (preP != null)
                {
                    // When the level changes, a corner point at the new X with the old Y is added
                    // first, so the line draws a vertical edge instead of a slope.
                    if (preP.Value.Y != p.Y)
                    {
                        var y = preP.Value.Y;
                        retList.Enqueue( new PointF( p.X, y));
                    }
                }
                retList.Enqueue(p);
                // focusList receives only real samples, which keeps it index-aligned with the data
                // while retList also holds corner points.
                focusList.Enqueue(p);
                if ((preP != null) && (data.AnyTransition))
                {
                    var px = preP.Value.X;
                    // A sample flagged with a transition gets a bar from the previous X to this X,
                    // between the baseline and trigY beyond it. The first sample never gets one
                    // because it has no previous X.
                    rectList.Enqueue(new RectangleF(px, (float)(gridBottom - (baseValY + trigY)), (int)(x - px), (int)(trigY)));
                }

                preP = p;
            }
            return new Tuple<IEnumerable<PointF>, IEnumerable<PointF>, IEnumerable<RectangleF>>(retList, focusList, rectList);
        }

        /// <summary>
        /// アナログ系信号のポイントを取得する
        /// </summary>
        public Tuple<IEnumerable<PointF>, IEnumerable<PointF>, IEnumerable<RectangleF>> GetAnalogWavePoint(Func<IGridLocation, int> convertToY, Func<decimal, int> convertToY2)
        {
            var maxWaveDataNumber = 256;
            var waveDatas = viewModel.WaveDatas;
            var dataNumber = waveDatas.Count();
            var ysc = viewModel.YScale;
            var hsc = viewModel.HScale;
            WaveLocation baseLine = viewModel.BaseLine;
            var baseValY = convertToY(baseLine);
            var inverted = viewModel.IsInverted;

            //データの格納
            var numSubst = maxWaveDataNumber - dataNumber;
            var offPos = viewModel.Offset;
            var waveWidth = ((gridRight - gridLeft)) / ((decimal)maxWaveDataNumber);
            var baseX = (decimal)gridLeft + waveWidth * ((decimal)numSubst);

            Queue<RectangleF> rectList = new Queue<RectangleF>();
            Queue<PointF> retList = new Queue<PointF>();

            Func<int, int, int> baseYLoc;
            if (inverted)
            {
                // An inverted line subtracts the value's pixel height from the baseline instead of
                // adding it, which mirrors the wave about the baseline.
                baseYLoc = new Func<int, int, int>((b, v) => { return (int)(((decimal)b) - v); });
            }
            else
            {
                baseYLoc = new Func<int, int, int>((b, v) => { return (int)(((decimal)b) + v); });
            }

            foreach (var data in waveDatas)
            {
                float x = (float)(baseX = baseX + waveWidth);

              // The view model's Offset is subtracted from each sample before the sample is
              // converted to divisions and pixels.
              var wValueOffset = data.Value - offPos;
                var valDivision= ysc.ConvertToDivision(wValueOffset);
                int ypos = (int)(gridBottom - baseYLoc(baseValY, convertToY2(valDivision)));

                PointF p = new PointF((int)x, ypos);
                retList.Enqueue(p);
            }
            // Analog lines have no transition bars. The same queue serves as both the drawn points
            // and the focus points, so focus indices match sample indices.
            return new Tuple<IEnumerable<PointF>, IEnumerable<PointF>, IEnumerable<RectangleF>>(retList, retList, rectList);
        }
        /// <summary>
        /// Draw：表示する
        /// </summary>
        public void Draw(Func<IGridLocation, int> convertToY, Func<decimal,int> convertToY2, System.Drawing.Graphics graphics)
        {
            // An invisible line or absent data draws nothing and leaves wavePoints from the
            // previous Draw in place.
            if (!(viewModel.IsVisible)){ return; }
            if (viewModel.WaveDatas == null) { return; }

            Tuple<IEnumerable<PointF>, IEnumerable<PointF>, IEnumerable<RectangleF>> wp=null;

            if (isDigital)
            {
                wp = GetDigitalWavePoint(convertToY,convertToY2);
            }
            else
            {
                wp = GetAnalogWavePoint(convertToY, convertToY2);
            }
            var ps = wp.Item1;
            var fs = wp.Item2;
            var vrs = wp.Item3;
            var waveColor = viewModel.WaveColor;
            Pen pen = new Pen(waveColor, 1.0F);
            var pli = ps.ToArray();
            wavePoints = fs.ToArray();
            // wavePoints is already stored at this point. Graphics.DrawLines needs at least two
            // points, so a one-sample line returns here with no bars or marker, yet it can still
            // be hit by MouseMove.
            if (pli.Length < 2) { return; }
            graphics.DrawLines(pen, pli);

            
            if (vrs.Count() > 0) { graphics.FillRectangles(new SolidBrush(waveColor), vrs.ToArray()); }//trig部分

            if (viewModel.IsFocused)
            {
                var index = viewModel.FocusedIndex;
                // A focused index past the points of this Draw is ignored.
                if (wavePoints.Length > index)
                {
                    var p = wavePoints[index];
                    int w = 8; int h = 8;
                    // Draws an 8-by-8 circle centred on the point, with the value and unit text as
                    // in 1.5 [unit] placed 20 pixels above it.
                    graphics.DrawEllipse(pen, new RectangleF(p.X - w / 2, p.Y - h / 2, w, h));
                    var fStr = string.Format("{0} [{1}]", viewModel.FocusedValue, viewModel.FocusedUnit);
                    graphics.DrawString(fStr, font, new SolidBrush(pen.Color), new PointF(p.X, p.Y - 20));
                }
            }
        }

        /// <summary>
        /// モデル
        /// </summary>
        public void SetViewModel(WaveLineViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public void MouseMove(int x, int y, Func<IGridLocation,int> convertToY, Func<int,decimal> convertToYLocation)
        {
            if (wavePoints == null) { return; }

            // A sample counts as hit when the cursor lies strictly within 10 pixels of it on both
            // axes. The first hit in sample order wins.
            int hitRange = 10;
            PointF prevFocusPoint = focusPoint;
            bool foundFocus=false;
            int idx = 0;

            foreach (var p in wavePoints)
            {
                if (x < p.X + hitRange &&
                    x > p.X - hitRange &&
                    y < p.Y + hitRange &&
                    y > p.Y - hitRange)
                {
                    foundFocus=true;
                    focusPoint = p;
                    break;
                }
                idx++;
            }

            // Without a hit, the focus point and the view model stay unchanged.
            if (foundFocus)
            {
                // The focused index is updated before IsFocused is read, so the hover-or-drag
                // choice sees the state after this call.
                viewModel.ChangeFocusedIndex(idx);
                if (!(viewModel.IsFocused))
                {
                    if (EventFired != null) EventFired.Invoke(customControlName, "MouseHover");
                }
                else
                {
                    if (viewModel.IsMouseDown)
                    {
                        // Passes the pixel distance from the cursor to the point: a point at Y 200
                        // with the cursor at 195 gives 5, and a cursor below the point gives a
                        // negative amount.
                        decimal value = convertToYLocation( (int)(focusPoint.Y - y));
                        viewModel.UpdateMouseMoveAmount(value);
                        if (EventFired != null) EventFired.Invoke(customControlName, "Drag");
                    }
                }
                // FocusPointChanged fires only when the hit point differs from the previous one,
                // after any hover or drag event.
                if ((prevFocusPoint.X != focusPoint.X) || (prevFocusPoint.Y != focusPoint.Y))
                {
                    if (EventFired != null) EventFired.Invoke(customControlName, "FocusPointChanged");
                }
            }
        }

        internal void MouseDown()
        {
            // Presses and releases count only while the line is focused. Otherwise they are
            // ignored and no event fires.
            if (viewModel.IsFocused)
            {
                viewModel.MouseDown();
                if (EventFired != null) EventFired.Invoke(customControlName, "MouseDown");
            }
        }
        internal void MouseUp()
        {
            if (viewModel.IsFocused)
            {
                viewModel.MouseUp();
                if (EventFired != null) EventFired.Invoke(customControlName, "MouseUp");
            }
        }

        internal void MouseDoubleClick()
        {
        }
    }
}
