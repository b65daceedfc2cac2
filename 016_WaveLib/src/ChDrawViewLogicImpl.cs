/*
 * Draws one channel's waveform and its labels onto a Graphics. The constructor takes the channel
 * colour from the colour manager for both the text brush and a 2-pixel pen. Draw reads the points,
 * visibility, label text and ground position for that channel from the view data manager on every
 * call, so nothing about the wave is cached here.
 */
using MEXE02CommonLib;
using System.Windows.Forms;
using System.Drawing;

namespace WaveLib
{
    /// <summary>
    /// ChDrawViewLogicImpl のサマリの説明です。
    /// </summary>
    public class ChDrawViewLogicImpl : WaveDrawBase , IDrawLogic , ILastError
	{
		protected string chName;
        protected Pen pen;

		public ChDrawViewLogicImpl(string chName , WaveViewDataManager vdataMan , 
			IColorManager colorManager ) : base(vdataMan , colorManager )
		{
			this.chName = chName;
			this.vdataMan = vdataMan;

            this.textBrush = new SolidBrush(colorManager.GetProperty(chName) );
            this.pen = new Pen(colorManager.GetProperty(chName) , 2.0f );
		}

        /// <summary>
        /// Releases the pen when the object is collected, and nulls it so a second pass does
        /// nothing.
        /// </summary>
        ~ChDrawViewLogicImpl()
        {
            if (pen != null)
            {
                pen.Dispose();
                pen = null;
            }
        }

        public virtual bool Draw(Graphics g  )
        {
            lastError = 0;
			

			if(vdataMan.GetChVisible(chName) )
			{

				Point[] points = vdataMan.GetWaveData(chName);

				// 波形の表示
				if(points != null )
				{
					PointF[] drawPoints = null;

                    // For CH1 and CH2 every sample is followed by a copy shifted 0.0001 along X,
                    // so n points become 2n: (10,50),(11,60) becomes
                    // (10,50),(10.0001,50),(11,60),(11.0001,60).
                    if (chName == "CH1" || chName == "CH2")
                    {
                        drawPoints = new PointF[points.Length * 2];
                        for (int i = 0; i < points.Length; i++)
                        {
                            drawPoints[i * 2] = (PointF)points[i];
                            drawPoints[i * 2 + 1].X = points[i].X + 0.0001f;
                            drawPoints[i * 2 + 1].Y = (float)points[i].Y;
                        }
                    }
                    else
                    {
                        drawPoints = new PointF[points.Length];
                        for (int i = 0; i < points.Length; i++)
                        {
                            drawPoints[i] = (PointF)points[i];
                        }
                    }

                    // The old clip is saved and restored, so the wave is cut to the wave rectangle
                    // but the labels drawn afterwards are not.
                    Region oldRegion = g.Clip;
					g.SetClip(vdataMan.WaveReactangle);
                    // DrawLines needs at least two points; the doubled CH1 and CH2 array has two
                    // even for a single sample.
                    g.DrawLines(pen, drawPoints);
                    g.Clip = oldRegion;
				}

				Point chGnd = vdataMan.GetChGnd(chName);

				// テキストの表示
				// 一行目
				textString = vdataMan.GetChString(chName);
				textPoint = vdataMan.GetChPoint(chName);
				g.DrawString(textString , textFont , textBrush , textPoint );

                // GND矢印の文字
                SizeF strSize = g.MeasureString(chName, textFont);
                // The channel name is right-aligned to the ground X and set a quarter line below
                // it; the arrow is right-aligned the same way and centred on the ground Y.
                g.DrawString(chName, textFont, textBrush, chGnd.X - strSize.Width, chGnd.Y + strSize.Height / 4);

                // GND矢印の表示
                string str = "->";
                strSize = g.MeasureString(str, textFont);
                g.DrawString(str, textFont, textBrush, chGnd.X - strSize.Width, chGnd.Y - strSize.Height / 2);
            }

			// Always returns true; a hidden channel simply draws nothing.
			return true;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 268435456 + 131072;
		}

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
