using System.Windows.Forms;
using AxMSFlexGridLib;
using MEXE02CommonLib;

namespace GUIParts1Lib
{
	/// <summary>
	/// A grid (Grid, named after the part's basename) for the history, information and grid monitor
	/// views: the history views set its headings and cells by its name; the grid monitor logics
	/// address the cells below and right of the headings from 0 (IGridView).
	/// </summary>
	public class GridParts : PartsViewBase, IGridView
	{
		private AxMSFlexGrid Grid = new AxMSFlexGrid();

		public GridParts()
		{
			SuspendLayout();
			Grid.Name = "Grid";
			Grid.Dock = DockStyle.Fill;
			Name = "";
			Size = new System.Drawing.Size( 320, 200 );
			Controls.Add( Grid );
			ResumeLayout( false );
		}

		public virtual bool SetFixedTextMatrix( int row, int col, string text )
		{
			if ( row >= Grid.Rows || col >= Grid.Cols )
			{
				return false;
			}
			Grid.set_TextMatrix( row, col, text );
			return true;
		}

		public virtual bool SetTextMatrix( int row, int col, string text )
		{
			return SetFixedTextMatrix( row + Grid.FixedRows, col + Grid.FixedCols, text );
		}
	}
}
