/*
 * Holds the display state of one channel's waveform: its plot buffer, label text, ground point,
 * and the rectangle around the ground mark used for hit testing. The y buffer is sized once from
 * the sampling cycle and then reused. Each setter that changes the label rebuilds it through
 * EditTextString, and each change of the ground point recomputes the catch rectangle.
 * InitializeData must run once layout is known, since it takes the text position and the ground
 * point from the picture box manager.
 */
using System.Drawing;
using MEXE02CommonLib;

namespace WaveLib
{
    /// <summary>
    /// ChItem の概要の説明です。
    /// </summary>
    public class ChItem
    {
        protected DrawDefaultInfo drawInfo;

        // 表示のタイトル
        protected Point textPoint;
        protected string textString;

        // データ
        protected int[] yPoints;
        /// <summary>
        /// Allocated once in the constructor and never replaced; yPoints either refers to this same
        /// array or is null.
        /// </summary>
        protected int[] yPointsBuffer = null;

        // デフォルトポイントのキャッチマージン 
        protected Rectangle catchRectangle = new Rectangle();

        protected string chName;
        protected Point gndPoint;
        protected string signalType;
        protected int signalId;

        // スケールの初期値は 1000;
        protected decimal scale = 1000;
		protected string scaleForView = "";
        protected string signalName = "";
        protected string signalUnit = "";
        protected string signalLevelUnit = "";
        protected bool visible = true;
		protected bool digital = false;

        public ChItem(string chName, string signalType, DrawDefaultInfo drawInfo, int samplingCycle)
        {
            this.chName = chName;
            this.signalType = signalType;

            this.drawInfo = drawInfo;

			// A negative sampling cycle makes this allocation throw OverflowException. The buffer
			// length caps how many samples the update logic can store.
			this.yPointsBuffer = new int[samplingCycle];
        }

		public virtual void CreatePlotDatas()
		{
			// Assigns the array reference, not a copy, so writes through GetWaveDataY land in the
			// constructor's buffer.
			this.yPoints = this.yPointsBuffer;
		}

		public virtual string ChName
		{
			get
			{
				return this.chName;
			}
		}

        public virtual void ClearWaveData()
        {
            // Only drops the reference; the buffer keeps its old samples, and the next
            // CreatePlotDatas returns the same array.
            this.yPoints = null;
        }

		public virtual int[] GetWaveDataY()
		{
			return this.yPoints;
		}

        public virtual Point GndPoint
        {
            get { return this.gndPoint; }
            set
            {
                this.gndPoint = value;
                // Keeps the catch rectangle aligned with the new ground point.
                this.CalculateCatchMargin();
            }
        }

        /// <summary>
        /// 波形のキャッチRectangleを取得する
        /// </summary>
        /// <returns>波形のキャッチRectangle</returns>
        public virtual Rectangle GndPointCatch
        {
            get { return this.catchRectangle; }
        }

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <returns>初期化の正否</returns>
        public virtual bool InitializeData(WavePictureBoxManager picMan)
        {
            this.textPoint = picMan.GetTextArea(this.drawInfo.Row, this.drawInfo.Col, this.drawInfo.StrCount);
            this.EditTextString();

            int baseX = picMan.WaveReactangle.Left;
            // Ground sits at the left edge of the wave area, RowPos divisions below its top; for
            // Top 20, RowPos 3 and DivHeight 50 the ground Y is 170.
            int baseY = picMan.WaveReactangle.Top + this.drawInfo.RowPos * picMan.DivHeight;
            this.gndPoint = new Point(baseX, baseY);
            this.CalculateCatchMargin();

            return true;
        }

        /// <summary>
        /// スケールを設定する
        /// </summary>
        public virtual decimal Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                this.scale = value;
                this.EditTextString();
            }
        }

		/// <summary>
		/// 表示用スケールを設定する
		/// </summary>
		public virtual string ScaleForView
		{
			get
			{
				return this.scaleForView;
			}
			set
			{
				// ScaleForView, like SignalType, SignalLevelUnit and Digital, does not rebuild the
				// label text.
				this.scaleForView = value;
			}
		}

        public virtual int SignalId
        {
            get
            {
                return this.signalId;
            }
            set
            {
                this.signalId = value;
                this.EditTextString();
            }
        }

        /// <summary>
        /// 信号名を設定する
        /// </summary>
        public virtual string SignalName
        {
            get
            {
                return this.signalName;
            }
            set
            {
                this.signalName = value;
                this.EditTextString();
            }
        }

        /// <summary>
        /// 信号タイプを設定する
        /// </summary>
        public virtual string SignalType
        {
            get
            {
                return this.signalType;
            }
            set
            {
                this.signalType = value;
            }
        }

        /// <summary>
        /// 信号の単位を設定する
        /// </summary>
        public virtual string SignalUnit
        {
            get
            {
                return this.signalUnit;
            }
            set
            {
                this.signalUnit = value;
                this.EditTextString();
            }
        }

        /// <summary>
        /// 信号の単位を設定する
        /// </summary>
        public virtual string SignalLevelUnit
        {
            get
            {
                return this.signalLevelUnit;
            }
            set
            {
                this.signalLevelUnit = value;
            }
        }

        /// <summary>
        /// 文字列レイアウトの座標を取得する
        /// </summary>
        /// <returns>文字列レイアウトの座標</returns>
        public virtual Point TextPoint
        {
            get { return this.textPoint; }
        }

        /// <summary>
        /// 表示文字列を取得する
        /// </summary>
        /// <returns>文字列</returns>
        public virtual string TextString
        {
            get { return this.textString; }
        }

        public virtual bool Visible
		{
			get { return this.visible; }
			set{ this.visible = value;
				this.EditTextString(); }
		}

		public virtual bool Digital
		{
			get { return this.digital; }
			set{ this.digital = value; }
		}

        /// <summary>
        /// 表示文字列を編集する
        /// </summary>
        protected virtual void EditTextString()
        {
            // Only CH1 and CH2 show scale and unit, as in CH1=Sig SCALE=1000 V; other channels
            // show just name and signal, as in CH5=Sig.
            if (this.chName == "CH1" || this.chName == "CH2")
            {
                this.textString = this.chName + "=" + this.signalName +
                    " SCALE=" + this.scale.ToString() + " " + this.signalUnit;
            }
            else
            {
                this.textString = this.chName + "=" + this.signalName;
            }
        }

        /// <summary>
        /// 波形のキャッチマージンを計算する
        /// </summary>
        protected virtual void CalculateCatchMargin()
        {
            Font font = DrawingManager.GetInstance().GetFont("WaveTextFont");
            this.catchRectangle = new Rectangle(this.gndPoint.X, this.gndPoint.Y, 1, 1);

            // The 1x1 box at the ground point is moved left by the name length times the font size
            // and up by one font size. It is then grown by those amounts plus twice the margin, so
            // the margin extends only right and down. For gnd (40,170), CH1, font size 9 and
            // margin 2, the box is X 13, Y 161, width 32, height 14.
            this.catchRectangle.X -= (int)(this.chName.Length * font.Size);
            this.catchRectangle.Y -= (int)(font.Size);
            this.catchRectangle.Height += (int)(font.Size) + this.drawInfo.CatchMargin * 2;
            this.catchRectangle.Width += ((int)(this.chName.Length * font.Size)) + this.drawInfo.CatchMargin * 2;
        }
    }
}
