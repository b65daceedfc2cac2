using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Geometry of the waveform picture box: the wave area, the division size and the text grid
	/// that the channel, trigger, time and measure labels are placed on.
	/// </summary>
	public class WavePictureBoxManager
	{
		protected Rectangle waveRectangle;
		protected Size divSize;
		protected Point waveLocation;
		protected DrawDefaultInfo waveItem;
		protected Point textLocation;
		protected DrawDefaultInfo textItem;
		protected PictureBox pictureBox;

		public WavePictureBoxManager(Rectangle waveRectangle, Size divSize, Point waveLocation,
			DrawDefaultInfo waveItem, Point textLocation, DrawDefaultInfo textItem)
		{
			this.waveRectangle = waveRectangle;
			this.divSize = divSize;
			this.waveLocation = waveLocation;
			this.waveItem = waveItem;
			this.textLocation = textLocation;
			this.textItem = textItem;
		}

		/// <summary>
		/// Takes the view's picture box and places it at WaveLocation.
		/// </summary>
		public virtual void SetPictureBox(PictureBox pictureBox)
		{
			this.pictureBox = pictureBox;
			this.pictureBox.Location = this.waveLocation;
		}

		public virtual int DivHeight
		{
			get { return this.divSize.Height; }
		}

		public virtual int DivWidth
		{
			get { return this.divSize.Width; }
		}

		public virtual Size WavePictureBoxSize
		{
			get { return this.pictureBox.Size; }
		}

		public virtual Rectangle WaveReactangle
		{
			get { return this.waveRectangle; }
		}

		/// <summary>
		/// Top-left point of a text cell. The grid starts at TextLocation; a row is TextItem.RowPos
		/// pixels high and a column TextItem.StrCount characters of the "WaveTextFont" wide. A text
		/// of strCount characters that would run past the picture box is moved left to fit.
		/// </summary>
		public virtual Point GetTextArea(int row, int col, int strCount)
		{
			Font font = DrawingManager.GetInstance().GetFont("WaveTextFont");
			int charWidth = (int)font.Size;
			int x = this.textLocation.X + col * this.textItem.StrCount * charWidth;
			int y = this.textLocation.Y + row * this.textItem.RowPos;
			if (this.pictureBox != null && x + strCount * charWidth > this.pictureBox.Width)
			{
				x = this.pictureBox.Width - strCount * charWidth;
			}
			return new Point(x, y);
		}
	}
}
