using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace WaveLib
{
	/// <summary>
	/// Trigger settings of the waveform: the trigger channel, mode, position and, per channel (the
	/// same keys as ChManager.ChItemTable), edge and level. Its label shows the trigger channel and
	/// level; the edge image is drawn after it.
	/// </summary>
	public class TriggerManager
	{
		protected DrawDefaultInfo drawInfo;
		protected Hashtable chItemTable = new Hashtable();
		protected string triggerChName = "";
		protected int modeNo = 0;
		protected TriggerPositionItem positionItem;
		protected Point textPoint;

		public TriggerManager(DrawDefaultInfo drawInfo, TriggerPositionItem positionItem)
		{
			this.drawInfo = drawInfo;
			this.positionItem = positionItem;
		}

		public virtual bool InitializeData(WavePictureBoxManager picMan, ImageList edgeImages)
		{
			this.textPoint = picMan.GetTextArea(this.drawInfo.Row, this.drawInfo.Col, this.drawInfo.StrCount);
			foreach (TriggerChItem item in this.chItemTable.Values)
			{
				if (!item.InitializeData(picMan, edgeImages))
				{
					return false;
				}
			}
			return this.positionItem.InitializeData(picMan);
		}

		protected virtual TriggerChItem SearchChItem(string chName)
		{
			foreach (TriggerChItem item in this.chItemTable.Values)
			{
				if (item.ChName == chName)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Stores the level of a channel, rounded to the decimal places of its scale.
		/// </summary>
		public virtual void SetTriggerLevel(string chName, decimal value, decimal scale)
		{
			TriggerChItem item = this.SearchChItem(chName);
			if (item != null)
			{
				int decimals = (decimal.GetBits(scale)[3] >> 16) & 0xFF;
				item.Level = Math.Round(value, decimals);
			}
		}

		public virtual void SetTriggerLevelY(string chName, int y)
		{
			TriggerChItem item = this.SearchChItem(chName);
			if (item != null)
			{
				item.LevelPosition = new Point(item.LevelPosition.X, y);
			}
		}

		public virtual decimal GetTriggerLevel(string chName)
		{
			TriggerChItem item = this.SearchChItem(chName);
			return item == null ? 0 : item.Level;
		}

		public virtual Hashtable ChItemTable
		{
			get { return this.chItemTable; }
			set { this.chItemTable = value; }
		}

		public virtual string TriggerChName
		{
			get { return this.triggerChName; }
			set { this.triggerChName = value; }
		}

		public virtual int ModeNo
		{
			get { return this.modeNo; }
			set { this.modeNo = value; }
		}

		public virtual TriggerPositionItem PositionItem
		{
			get { return this.positionItem; }
		}

		public virtual Point TextPoint
		{
			get { return this.textPoint; }
		}

		/// <summary>
		/// "TRIG=CH1 LEVEL=100 r/min"; channels without a level show the name only.
		/// </summary>
		public virtual string TextString
		{
			get
			{
				TriggerChItem item = this.SearchChItem(this.triggerChName);
				if (item == null || !item.LevelVisible)
				{
					return "TRIG=" + this.triggerChName;
				}
				return "TRIG=" + this.triggerChName + " LEVEL=" + item.Level.ToString() + " " + item.LevelUnit;
			}
		}
	}
}
