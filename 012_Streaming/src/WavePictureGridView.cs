/*
 * Draws the dotted grid inside a fixed rectangle, then the wave traces and signal names clipped to
 * that rectangle. It also converts between division units and pixel offsets for the other view
 * parts. Row and column counts come from a GridViewModel and are refreshed by its change events.
 * SetViewModel must run before any conversion or Draw: until then rows and columns are 0, and the
 * decimal conversions throw DivideByZeroException. Mouse moves inside the rectangle, and all
 * button events, are passed to each trace.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Streaming
{
	/// <summary>
	/// 波形を表示するエリア (グリッド線部)
	/// </summary>
	class WavePictureGridView : WavePictureViewParts
	{
		private readonly Point topLeft;
		private readonly int width;
		private readonly int height;
		private readonly int top;
		private readonly int left;
		private readonly int right;
		private readonly int bottom;
		private GridViewModel viewModel;
		private List<WaveLineView> waveLines = new List<WaveLineView>();
		private List<SignalNameView> signalNames = new List<SignalNameView>();
		private int rows;
		private int columns;
		/// <summary>
		/// グリッドを表示するビューのコンストラクタ
		/// </summary>
		/// <param name="topLeft"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public WavePictureGridView(Point topLeft, int width, int height)
		{
			this.topLeft = topLeft;
			this.width = width;
			this.height = height;
			left = topLeft.X;
			right = topLeft.X + width;
			top = topLeft.Y;
			// Right and Bottom are exclusive-style edges computed once. With topLeft (100, 20) and
			// size 560×400, they are 660 and 420.
			bottom = topLeft.Y + height;
		}


		public int Left { get { return left; } }
		public int Right { get { return right; } }
		public int Top { get { return top; } }
		public int Bottom { get { return bottom; } }
		public int Width { get { return width; }  }
		public int Height { get { return height; } }

		/// <summary>
		/// ビューモデルのセッタ
		/// </summary>
		/// <param name="viewModel"></param>
		public void SetViewModel(GridViewModel viewModel)
		{
			this.viewModel = viewModel;
			rows = viewModel.VerticalDivisions;
			columns = viewModel.HorizontalDivisions;
			viewModel.HDivisionsChanged += ViewModel_HDivisionsChanged;
			viewModel.VDivisionsChanged += ViewModel_VDivisionsChanged;
		}

		/// <summary>
		/// 波系トレース部のセッタ
		/// </summary>
		/// <param name="waveLineView"></param>
		public void AddWaveLine(WaveLineView waveLineView)
		{
			waveLines.Add(waveLineView);
		}

		public void AddSignalName(SignalNameView signalNameView)
		{
			signalNames.Add(signalNameView);
		}

		private void ViewModel_VDivisionsChanged()
		{
			rows = viewModel.VerticalDivisions;
		}

		private void ViewModel_HDivisionsChanged()
		{
			columns = viewModel.HorizontalDivisions;
		}

		public int ConvertToYPoint(decimal divVal)
		{
			// Returns an offset from the grid top, not an absolute y. With height 400 and 8 rows,
			// 2.5 divisions gives 2.5 * 400 / 8 = 125 pixels.
			int ret = (int)((divVal * height) / rows);
			return ret;
		}

		public int ConvertToYPoint(IGridLocation loc)
		{
			decimal division = (decimal)height / rows;
		
			// A step is a fraction of one division. With height 400, 8 rows and 10 steps per
			// division, division 2 step 5 gives 2 * 50 + 5 * 5 = 105.
			decimal steps = division / loc.StepsPerDivision;

			int ret = (int)((loc.Division * division) +( loc.Step * steps));
			return ret;
		}

		public decimal ConvertToYLocation(int y)
		{
			decimal division = (decimal)height / rows;
			// The inverse of ConvertToYPoint(decimal): with height 400 and 8 rows, 125 pixels maps
			// back to 2.5 divisions.
			return y / division;
		}

		public decimal ConvertToXLocation(int x)
		{
			decimal division = (decimal)width / columns;
			return x  / division;
		}

		public int ConvertToX(IGridLocation loc)
		{
			// Same arithmetic as the IGridLocation y conversion, but over width and columns. With
			// width 600 and 10 columns, division 3 step 0 is 180.
			decimal division = (decimal)width / columns;

			decimal steps = division / loc.StepsPerDivision;

			int ret = (int)((loc.Division * division) + (loc.Step * steps));
			return ret;
		}

		/// <summary>
		/// 描画処理。
		/// </summary>
		/// <param name="graphics"></param>
		public override void Draw(Graphics graphics)
		{
			Pen thinLinePen = new Pen(Brushes.White);

			Graphics g = graphics;
			// Float division spreads the lines evenly when the size does not divide exactly. The
			// rows + 1 and columns + 1 lines include both edges.
			float ColWidth = width / (float)columns;
			float RowHeight = (float)height / rows;

			thinLinePen.DashStyle = DashStyle.Dot;
			for (int i = 0; i < rows + 1; i++)
			{
				g.DrawLine(thinLinePen, Left, Top + i * RowHeight, Right, Top + i * RowHeight);
			}

			for (int i = 0; i < columns + 1; i++)
			{
				g.DrawLine(thinLinePen, Left + (i * ColWidth), Top, (Left + (i * ColWidth)), Bottom);
			}

			// The clip is saved and restored so parts drawn after the grid can draw outside its
			// rectangle.
			Region oldClipRegion = graphics.Clip;

			graphics.Clip = new Region(new Rectangle(topLeft, new Size(width, height)));

			foreach (var i in waveLines)
			{
				// Both method-group arguments bind to ConvertToYPoint. Overload resolution picks
				// the decimal or the IGridLocation version from each parameter's delegate type.
				i.Draw(ConvertToYPoint, ConvertToYPoint, graphics);
			}

			foreach (var i in signalNames)
			{
				i.Draw(ConvertToX, ConvertToYPoint, graphics);
			}

			graphics.Clip = oldClipRegion;
		}


		public override void MouseMove(int x, int y)
		{
			// The bounds test is inclusive on all four sides. Moves outside the rectangle reach no
			// trace.
			if (right >= x && x >= left &&
				bottom >= y && y >= top)
			{
				foreach (var tr in waveLines)
				{
					tr.MouseMove(x, y,ConvertToYPoint, ConvertToYLocation);
				}
			}
		}

		public override void MouseDown()
		{
			foreach (var tr in waveLines)
			{
				tr.MouseDown();
			}
		}

		public override void MouseUp()
		{
			foreach (var tr in waveLines)
			{
				tr.MouseUp();
			}
		}

		public override void MouseDoubleClick()
		{
			foreach (var tr in waveLines)
			{
				tr.MouseDoubleClick();
			}
		}

	}
}
