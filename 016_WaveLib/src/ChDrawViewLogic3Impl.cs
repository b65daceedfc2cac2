/*
 * Draws one channel when it is visible, using ExWaveViewDataManager data. First come the "name ->"
 * marker at the ground position, an inverted name box when the channel is inverted, and the signal
 * name above ground for visible digital channels. Then it draws the trace. Analog points are
 * shifted by the baseline converted to pixels, doubled and clamped to 16-bit range; digital points
 * are lifted when inverted. The wave points are rewritten in the array returned by GetWaveData
 * before drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using MEXE02CommonLib;

namespace WaveLib {
    public class ChDrawViewLogic3Impl : ChDrawViewLogicImpl {
        protected Font    signalFont;
        protected SolidBrush InvBrush;
        public ChDrawViewLogic3Impl(string chName, WaveViewDataManager vdataMan, IColorManager colorManager) : base(chName, vdataMan, colorManager) {
            // The signal name font is four fifths of the text font size, e.g. 10 pt gives 8 pt.
            signalFont = new Font(textFont.Name, textFont.Size*4/5);
            InvBrush = new SolidBrush(colorManager.GetProperty(chName));
            // The channel color set just above is overwritten, so the inverted name is always
            // drawn in black.
            InvBrush.Color = Color.Black;
        }

        public override bool Draw(Graphics g) {
            lastError = 0;
            if (vdataMan.GetChVisible(chName)) {
                ExWaveViewDataManager exvdMan = (ExWaveViewDataManager)vdataMan;

                // グラウンドの表示
                Point positGnd = vdataMan.GetChGnd(chName);

                // CH名の表示
                textString = vdataMan.GetChString(chName);
                textPoint = vdataMan.GetChPoint(chName);
                SizeF size = g.MeasureString(chName, textFont);
				// CH名の表示
				size = g.MeasureString(chName, textFont);
				string strArrow = chName + " ->";
				SizeF sizeArrow= g.MeasureString(strArrow, textFont);
				sizeArrow = g.MeasureString(strArrow, textFont);
				// "name ->" ends at the ground x and is centered vertically on ground y.
				g.DrawString(strArrow, textFont, textBrush, (positGnd.X - sizeArrow.Width), (positGnd.Y - sizeArrow.Height / 2));

				bool invert = exvdMan.GetChInvert(chName);
                if(invert == true) {
                    // Fills a box the size of the channel name, less the pen width, in the text
                    // color and redraws the name in black over it, so the name part of the marker
                    // appears inverted.
                    g.FillRectangle( textBrush, (positGnd.X - sizeArrow.Width), (positGnd.Y - sizeArrow.Height/2), size.Width-pen.Width, size.Height-pen.Width);
                    g.DrawString(chName, textFont, InvBrush, (positGnd.X - sizeArrow.Width), (positGnd.Y - sizeArrow.Height / 2));
                }
                
                // The signal name is shown only for digital channels whose name is set visible,
                // starting at the wave rectangle's left edge just above ground y.
                if(exvdMan.GetChNameVisible(chName) == true && vdataMan.GetChItem(chName).Digital == true) {
                    SizeF size2 = g.MeasureString(chName, signalFont);
                    string name = vdataMan.GetChSignalName(chName);
                    g.DrawString(name, signalFont, textBrush, vdataMan.WaveReactangle.X, positGnd.Y-size2.Height);
                }
                
                // シグナルの表示

				Point[] pointArray = vdataMan.GetWaveData(chName);

                if (pointArray != null) {
                    PointF[] pa = null;
                    if (vdataMan.GetChItem(chName).Digital == false) {
                        int positY = vdataMan.GetChGndY(chName);
                        decimal baseLineValue = exvdMan.GetChBaseLineValue(chName);
                        // Converts the baseline value into pixels, e.g. baseline 1, scale 0.5 and
                        // DivHeight 50 give 100, which is added to each Y and moves the trace
                        // down.
                        decimal baseLine = exvdMan.GetChBaseLineValue(chName) / exvdMan.GetChScale(chName) * vdataMan.DivHeight;
                        pa = new PointF[pointArray.Length*2];

                        for (int i = 0; i < pointArray.Length; i++) {
                            // Computed in decimal so an out-of-range result is caught before the
                            // (int) conversion, which throws OverflowException for a decimal
                            // outside Int32.
                            decimal yDec = (decimal)(pointArray[i].Y - positY) + baseLine + positY;
                            if (yDec > (decimal)Int32.MaxValue) {
                                pointArray[i].Y = pointArray[i].Y - positY + Int32.MaxValue + positY;
                            } else if (yDec < (decimal)Int32.MinValue) {
                                pointArray[i].Y = pointArray[i].Y - positY + Int32.MinValue + positY;
                            } else {
                                pointArray[i].Y = (int)((decimal)(pointArray[i].Y - positY) + baseLine + positY);
                            }

							pa[i * 2] = (PointF)pointArray[i];
                            // Both points of each pair are clamped to -32768..32767.
                            if(pa[i*2].Y < -32768) {
                                pa[i*2].Y = -32768;
                            }
                            if(pa[i*2].Y > 32767) {
                                pa[i*2].Y = 32767;
                            }
							// Each point is followed by a copy 0.0001 to the right at the same Y,
							// as in the ChDrawViewLogic2Impl trace.
							pa[i * 2 + 1].X = pointArray[i].X + 0.0001f;
							pa[i * 2 + 1].Y = pointArray[i].Y;
                            if(pa[i*2+1].Y < -32768) {
                                pa[i*2+1].Y = -32768;
                            }
                            if(pa[i*2+1].Y > 32767) {
                                pa[i*2+1].Y = 32767;
                            }
						}
                    } else {
                        pa = new PointF[pointArray.Length ];
                        // Stays 0 for a non-inverted digital channel; when inverted, e.g.
                        // DivHeight 50 and scale 2 give 25, lifting every point 25 pixels.
                        int posOffset = 0;
                        bool isInvert = exvdMan.GetChInvert(chName);
                        if(isInvert == true) {
                            // An inverted digital trace is raised by DivHeight divided by the
                            // scale.
                            posOffset = (int)(vdataMan.DivHeight / vdataMan.GetChScale(chName));
                        }
                        for (int i = 0; i < pointArray.Length; i++) {
                            pointArray[i].Y = pointArray[i].Y - posOffset;
							pa[i] = pointArray[i];
                        }
                    }

                    try {
                        Region oldRegion = g.Clip;
                        g.SetClip(vdataMan.WaveReactangle);
                        g.DrawLines(pen, pa);
                        g.Clip = oldRegion;
                    }
                    catch(OverflowException ofe) {
                        System.Console.WriteLine( ofe.Message );
                    }
                }
            }

            return true;
        }
        private int GetLastError(int errorCode) {
            return errorCode + (1 << 28) + (6 << 20) + (15 << 16);
        }
        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
