using System.Drawing;
using System.Windows.Forms;

namespace WaveLib
{
	/// <summary>
	/// Trigger settings of one channel: edge, level (value and screen Y) and the level mark.
	/// </summary>
	public class TriggerChItem
	{
		protected string chName;
		protected DrawDefaultInfo drawInfo;
		protected int edgeNo = 0;
		protected decimal level = 0;
		protected Point levelPosition;
		protected bool levelVisible;
		protected string levelUnit = "";
		protected Point[] markPolygon = new Point[0];
		protected Rectangle pointCatch;
		protected Rectangle waveRect;
		protected ImageList edgeImages;

		public TriggerChItem(string chName, bool levelVisible, DrawDefaultInfo drawInfo)
		{
			this.chName = chName;
			this.levelVisible = levelVisible;
			this.drawInfo = drawInfo;
		}

		/// <summary>
		/// The level mark starts RowPos divisions below the wave area's top edge; the edge image
		/// comes from the image list by EdgeNo.
		/// </summary>
		public virtual bool InitializeData(WavePictureBoxManager picMan, ImageList edgeImages)
		{
			this.waveRect = picMan.WaveReactangle;
			this.edgeImages = edgeImages;
			this.LevelPosition = new Point(this.waveRect.Right, this.waveRect.Top + this.drawInfo.RowPos * picMan.DivHeight);
			return true;
		}

		public virtual string ChName
		{
			get { return this.chName; }
		}

		public virtual int EdgeNo
		{
			get { return this.edgeNo; }
			set { this.edgeNo = value; }
		}

		public virtual Image EdgeImage
		{
			get { return this.edgeImages.Images[this.edgeNo]; }
		}

		public virtual decimal Level
		{
			get { return this.level; }
			set { this.level = value; }
		}

		/// <summary>
		/// Moving the level also moves its mark (a triangle on the right edge pointing into the
		/// wave area) and the band that catches the mouse.
		/// </summary>
		public virtual Point LevelPosition
		{
			get { return this.levelPosition; }
			set
			{
				this.levelPosition = value;
				int m = this.drawInfo.CatchMargin;
				int y = this.levelPosition.Y;
				this.markPolygon = new Point[] {
					new Point(this.waveRect.Right, y),
					new Point(this.waveRect.Right + m, y - m),
					new Point(this.waveRect.Right + m, y + m) };
				this.pointCatch = new Rectangle(this.waveRect.Left, y - m, this.waveRect.Width + m + 1, m * 2 + 1);
			}
		}

		public virtual bool LevelVisible
		{
			get { return this.levelVisible; }
		}

		public virtual string LevelUnit
		{
			get { return this.levelUnit; }
			set { this.levelUnit = value; }
		}

		public virtual Point[] MarkPolygon
		{
			get { return this.markPolygon; }
		}

		public virtual Rectangle PointCatch
		{
			get { return this.pointCatch; }
		}
	}

	/// <summary>
	/// Trigger position: pixels from the wave area's left edge, with its mark above the top edge.
	/// </summary>
	public class TriggerPositionItem
	{
		protected DrawDefaultInfo drawInfo;
		protected short positionValue = 0;
		protected Point[] markPolygon = new Point[0];
		protected Rectangle pointCatch;
		protected Rectangle waveRect;

		public TriggerPositionItem(DrawDefaultInfo drawInfo)
		{
			this.drawInfo = drawInfo;
		}

		/// <summary>
		/// The position starts RowPos divisions from the left edge.
		/// </summary>
		public virtual bool InitializeData(WavePictureBoxManager picMan)
		{
			this.waveRect = picMan.WaveReactangle;
			this.PositionValue = (short)(this.drawInfo.RowPos * picMan.DivWidth);
			return true;
		}

		public virtual short PositionValue
		{
			get { return this.positionValue; }
			set
			{
				this.positionValue = value;
				int m = this.drawInfo.CatchMargin;
				int x = this.waveRect.Left + this.positionValue;
				int top = this.waveRect.Top;
				this.markPolygon = new Point[] {
					new Point(x, top),
					new Point(x - m, top - m),
					new Point(x + m, top - m) };
				this.pointCatch = new Rectangle(x - m, top - m, m * 2 + 1, m * 2 + 1);
			}
		}

		public virtual Point[] MarkPolygon
		{
			get { return this.markPolygon; }
		}

		public virtual Rectangle PointCatch
		{
			get { return this.pointCatch; }
		}
	}
}
