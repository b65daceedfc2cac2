using System.Collections;
using System.Windows.Forms;
using AxMSFlexGridLib;
using MEXE02CommonLib;

namespace GUIParts1Lib
{
	/// <summary>
	/// A grid (Grid, named after the part's basename) for the grid monitor and history views. The
	/// grid monitor logics address the cells below and right of the headings from 0 (IGridView);
	/// the headings come from the init resource named after the grid: keys "C&lt;n&gt;" (column n
	/// from 1) and "R&lt;n&gt;" (row n from 1), 0 for the corner.
	/// </summary>
	public class GridParts : PartsViewBase, IPartsView2, IGridView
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

		public virtual void InitResource( IInitResourceData resMan )
		{
			Hashtable headings = resMan.GetInitResource( Grid.Name );
			if ( headings == null )
			{
				return;
			}
			int cols = 1;
			int rows = 1;
			foreach ( string key in headings.Keys )
			{
				int n = int.Parse( key.Substring( 1 ) ) + 1;
				if ( key[0] == 'C' )
				{
					cols = System.Math.Max( cols, n );
				}
				else
				{
					rows = System.Math.Max( rows, n );
				}
			}
			Grid.FixedRows = 0;
			Grid.FixedCols = 0;
			Grid.Cols = cols;
			Grid.Rows = rows;
			Grid.FixedRows = rows > 1 ? 1 : 0;
			Grid.FixedCols = cols > 1 ? 1 : 0;
			foreach ( DictionaryEntry e in headings )
			{
				string key = ( string )e.Key;
				int n = int.Parse( key.Substring( 1 ) );
				if ( key[0] == 'C' )
				{
					Grid.set_TextMatrix( 0, n, ( string )e.Value );
				}
				else
				{
					Grid.set_TextMatrix( n, 0, ( string )e.Value );
				}
			}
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
