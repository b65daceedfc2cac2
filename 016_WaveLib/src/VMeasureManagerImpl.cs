using System.Collections;
using System.Drawing;

namespace WaveLib
{
	/// <summary>
	/// The two level (horizontal line) measure cursors "V1" and "V2" of one channel.
	/// </summary>
	public class VMeasureManagerImpl
	{
		protected Hashtable vmItemTable = new Hashtable();
		protected bool visible = false;
		protected string chName;

		public VMeasureManagerImpl(string chName, DrawDefaultInfo v1Info, DrawDefaultInfo v2Info)
		{
			this.chName = chName;
			this.vmItemTable.Add("V1", new VMeasureItem(v1Info));
			this.vmItemTable.Add("V2", new VMeasureItem(v2Info));
		}

		public virtual bool InitializeData(WavePictureBoxManager picMan)
		{
			foreach (VMeasureItem item in this.vmItemTable.Values)
			{
				if (!item.InitializeData(picMan))
				{
					return false;
				}
			}
			return true;
		}

		public virtual Hashtable VmItemTable
		{
			get { return this.vmItemTable; }
		}

		public virtual bool Visible
		{
			get { return this.visible; }
			set { this.visible = value; }
		}

		public virtual string ChName
		{
			get { return this.chName; }
			set { this.chName = value; }
		}
	}

	/// <summary>
	/// One level cursor: its Y, its label point and the band around it that catches the mouse.
	/// </summary>
	public class VMeasureItem
	{
		protected DrawDefaultInfo drawInfo;
		protected int y;
		protected Point textPoint;
		protected Rectangle pointCatch;
		protected Rectangle waveRect;

		public VMeasureItem(DrawDefaultInfo drawInfo)
		{
			this.drawInfo = drawInfo;
		}

		/// <summary>
		/// The cursor starts RowPos divisions below the wave area's top edge.
		/// </summary>
		public virtual bool InitializeData(WavePictureBoxManager picMan)
		{
			this.waveRect = picMan.WaveReactangle;
			this.textPoint = picMan.GetTextArea(this.drawInfo.Row, this.drawInfo.Col, this.drawInfo.StrCount);
			this.Y = this.waveRect.Top + this.drawInfo.RowPos * picMan.DivHeight;
			return true;
		}

		public virtual int Y
		{
			get { return this.y; }
			set
			{
				this.y = value;
				int margin = this.drawInfo.CatchMargin;
				this.pointCatch = new Rectangle(this.waveRect.Left, this.y - margin, this.waveRect.Width + 1, margin * 2 + 1);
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
