using System.Collections;
using System.Drawing;

namespace WaveLib
{
	/// <summary>
	/// The two time (vertical line) measure cursors "T1" and "T2".
	/// </summary>
	public class TMeasureManagerImpl
	{
		protected Hashtable tmItemTable = new Hashtable();
		protected bool visible = false;

		public TMeasureManagerImpl(DrawDefaultInfo t1Info, DrawDefaultInfo t2Info)
		{
			this.tmItemTable.Add("T1", new TMeasureItem(t1Info));
			this.tmItemTable.Add("T2", new TMeasureItem(t2Info));
		}

		public virtual bool InitializeData(WavePictureBoxManager picMan)
		{
			foreach (TMeasureItem item in this.tmItemTable.Values)
			{
				if (!item.InitializeData(picMan))
				{
					return false;
				}
			}
			return true;
		}

		public virtual Hashtable TmItemTable
		{
			get { return this.tmItemTable; }
		}

		public virtual bool Visible
		{
			get { return this.visible; }
			set { this.visible = value; }
		}
	}

	/// <summary>
	/// One time cursor: its X, its label point and the band around it that catches the mouse.
	/// </summary>
	public class TMeasureItem
	{
		protected DrawDefaultInfo drawInfo;
		protected int x;
		protected Point textPoint;
		protected Rectangle pointCatch;
		protected Rectangle waveRect;

		public TMeasureItem(DrawDefaultInfo drawInfo)
		{
			this.drawInfo = drawInfo;
		}

		/// <summary>
		/// The cursor starts RowPos divisions right of the wave area's left edge.
		/// </summary>
		public virtual bool InitializeData(WavePictureBoxManager picMan)
		{
			this.waveRect = picMan.WaveReactangle;
			this.textPoint = picMan.GetTextArea(this.drawInfo.Row, this.drawInfo.Col, this.drawInfo.StrCount);
			this.X = this.waveRect.Left + this.drawInfo.RowPos * picMan.DivWidth;
			return true;
		}

		public virtual int X
		{
			get { return this.x; }
			set
			{
				this.x = value;
				int margin = this.drawInfo.CatchMargin;
				this.pointCatch = new Rectangle(this.x - margin, this.waveRect.Top, margin * 2 + 1, this.waveRect.Height + 1);
			}
		}

		public virtual Point TextPoint
		{
			get { return this.textPoint; }
		}

		public virtual Rectangle PointCatch
		{
			get { return this.pointCatch; }
		}
	}
}
