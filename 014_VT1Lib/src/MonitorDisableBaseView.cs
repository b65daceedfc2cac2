using System;
using System.Drawing;
using System.Windows.Forms;

using AxMSFlexGridLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Monitor view whose parts, grid columns and grid rows are greyed out for axes that are not
	/// communication targets (MonitorDisableLogic). Controls are found by name.
	/// </summary>
	public class MonitorDisableBaseView : BaseView
	{
		public MonitorDisableBaseView(IViewManager viewMan, ResourceManager resMan, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
			: base(viewMan, resMan, vdataMan, dataMan)
		{
		}

		public virtual void MonitorEnableDisable(string ctrlName, bool enable)
		{
			Control ctrl = SearchControl(this, ctrlName);
			if (ctrl != null)
			{
				ctrl.Enabled = enable;
			}
		}

		/// <summary>Greys out (or restores) the given columns of a grid, below its fixed rows.</summary>
		public virtual void MonitorColumnsEnableDisable(string ctrlName, int[] col, bool enable)
		{
			AxMSFlexGrid grid = SearchControl(this, ctrlName) as AxMSFlexGrid;
			if (grid == null)
			{
				MonitorEnableDisable(ctrlName, enable);
				return;
			}
			foreach (int c in col)
			{
				for (int r = grid.FixedRows; r < grid.Rows; r++)
				{
					SetCellColor(grid, r, c, enable);
				}
			}
		}

		/// <summary>Greys out (or restores) the given rows of a grid, right of its fixed columns.</summary>
		public virtual void MonitorRowEnableDisable(string ctrlName, int[] row, bool enable)
		{
			AxMSFlexGrid grid = SearchControl(this, ctrlName) as AxMSFlexGrid;
			if (grid == null)
			{
				MonitorEnableDisable(ctrlName, enable);
				return;
			}
			foreach (int r in row)
			{
				for (int c = grid.FixedCols; c < grid.Cols; c++)
				{
					SetCellColor(grid, r, c, enable);
				}
			}
		}

		private static void SetCellColor(AxMSFlexGrid grid, int row, int col, bool enable)
		{
			if (row >= grid.Rows || col >= grid.Cols)
			{
				return;
			}
			int saveRow = grid.Row;
			int saveCol = grid.Col;
			grid.Row = row;
			grid.Col = col;
			grid.CellForeColor = enable ? SystemColors.WindowText : SystemColors.GrayText;
			grid.Row = saveRow;
			grid.Col = saveCol;
		}
	}
}
