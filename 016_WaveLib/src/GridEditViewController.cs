/*
 * Wraps an MSFlexGrid so that nested bulk edits suspend redrawing only once, with an optional save
 * and restore of the current cell and selection around the outermost suspend.
 */
using System.Windows.Forms;

using MEXE02CommonLib;
using AxMSFlexGridLib;

namespace WaveLib
{
	public class GridEditViewController : ILastError
	{
		protected AxMSFlexGrid axMSFlexGrid = null;
		protected int suspendCount = 0;
		protected int currentCol;
		protected int currentRow;
		protected int currentColSel;
		protected int currentRowSel;
		protected bool IsCurrent = false;
		protected bool IsCurrentRange = false;
		protected int lastError = 0;

		public GridEditViewController(AxMSFlexGrid axMSFlexGrid)
		{
			this.axMSFlexGrid = axMSFlexGrid;
			suspendCount = 0;
		}

		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}

		/// <summary>
		/// Only the outermost call shows the wait cursor, turns off redraw and records the cell or
		/// selection; inner calls only raise the nesting count.
		/// </summary>
		public virtual void SuspendLayout(bool isCurrent=false, bool isCurrentRange=false)
		{
			if(suspendCount == 0)
			{
				Cursor.Current = Cursors.WaitCursor;
				
				this.axMSFlexGrid.Redraw = false;
				
				this.IsCurrent = isCurrent;
				if(isCurrent)
				{
					currentCol = this.axMSFlexGrid.Col;
					currentRow = this.axMSFlexGrid.Row;
				}
				this.IsCurrentRange = isCurrentRange;
				if(isCurrentRange)
				{
					currentColSel = this.axMSFlexGrid.ColSel;
					currentRowSel = this.axMSFlexGrid.RowSel;
				}
				
			}
			suspendCount++;
		}

		/// <summary>
		/// An unmatched call is ignored. When the count returns to zero, the saved position and
		/// selection are put back before redraw is turned on.
		/// </summary>
		public virtual void ResumeLayout()
		{
			if(suspendCount == 0)
			{
				return;
			}
			
			suspendCount--;

			if(suspendCount == 0)
			{
				Cursor.Current = Cursors.Default;

				if(IsCurrent)
				{
					this.axMSFlexGrid.Col = currentCol;
					this.axMSFlexGrid.Row = currentRow;
				}
				if(IsCurrentRange)
				{
					this.axMSFlexGrid.ColSel = currentColSel;
					this.axMSFlexGrid.RowSel = currentRowSel;
				}
				
				this.axMSFlexGrid.Redraw = true;
			}
		}
		
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0xE50000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
