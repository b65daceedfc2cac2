/*
 * Wraps a flex grid so that batches of changes can run with redraw turned off and a wait cursor
 * shown. SuspendLayout and ResumeLayout nest through suspendCount. Only the outermost suspend
 * saves the current cell and selection, when asked, and stops redraw. Only the matching final
 * resume puts them back and redraws. Calls are meant to pair, but an extra resume at zero is
 * ignored.
 */
using System.Windows.Forms;
using MEXE02CommonLib;
using AxMSFlexGridLib;

namespace VT1Lib
{
	//----------------------------------------------------------------
	//	編集テーブルビューのモデルクラス
	//----------------------------------------------------------------
	public class GridEditViewController : ILastError
	{
		//	処理対象のグリッドビューコントロールのオブジェクト
		protected AxMSFlexGrid	axMSFlexGrid;	

		//	二重に呼ばれても、描画処理として残すのは、最初と最後のみに対応するカウンタ
		protected int	suspendCount;

		/// <summary>
		/// Saved by the outermost SuspendLayout when isCurrent is true, and written back by the
		/// last ResumeLayout.
		/// </summary>
		protected int	currentCol;
		protected int	currentRow;
		/// <summary>
		/// The other corner of the selection, saved only when isCurrentRange is true.
		/// </summary>
		protected int	currentColSel;
		protected int	currentRowSel;
		/// <summary>
		/// Set only by the outermost SuspendLayout; the arguments of nested calls have no effect.
		/// </summary>
		protected bool	IsCurrent;
		protected bool	IsCurrentRange;


		protected int	lastError;

		//----------------------------------------------------------------
		//	コンストラクタ
		//----------------------------------------------------------------
		public GridEditViewController(AxMSFlexGrid axMSFlexGrid)
		{
			this.axMSFlexGrid = axMSFlexGrid;
			suspendCount = 0;
		}

		//----------------------------------------------------------------
		//	メンバの読み出し
		//----------------------------------------------------------------
		public virtual int LastError { get { return lastError; } }

		//--------------------------------------------------------------------
		//		描画処理を一時停止
		//--------------------------------------------------------------------
		public virtual void SuspendLayout(bool isCurrent=false, bool isCurrentRange = false)
		{
			// このGridでは、Textの設定と、現在位置の変更が重なることになる。
			// Col,Row変更時にSelの処理が実行される上に、Text設定後に
			// Col,Rowが古い現在位置で設定されるので、カレントはここで保存しておく
			if (suspendCount == 0)
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				// Redraw stays off until the count returns to zero, so text set in between does
				// not repaint cell by cell.
				axMSFlexGrid.Redraw = false;

				IsCurrent = isCurrent;
				if (isCurrent)
				{
					currentCol = axMSFlexGrid.Col;
					currentRow = axMSFlexGrid.Row;
				}
				IsCurrentRange = isCurrentRange;
				if (isCurrentRange)
				{
					currentColSel = axMSFlexGrid.ColSel;
					currentRowSel = axMSFlexGrid.RowSel;
				}
			}

			// Suspend(true) then Suspend(false) gives a count of 2; the position is still
			// restored, but only by the second Resume.
			suspendCount++;
		}

		//--------------------------------------------------------------------
		//		描画処理を再開
		//--------------------------------------------------------------------
		public virtual void ResumeLayout()
		{
			//	関数外部での Suspend/Resume の対応関係を
			//	前提にしても、Resume は多数回呼ばれます。
			if (suspendCount == 0)
                return;

			suspendCount--;

            if (suspendCount == 0)
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

				if (IsCurrent)
				{
					// Col and Row are restored before ColSel and RowSel, because changing Col or
					// Row resets the selection and would undo a range restored earlier.
					axMSFlexGrid.Col = currentCol;
					axMSFlexGrid.Row = currentRow;
				}

				if (IsCurrentRange)
				{
					axMSFlexGrid.ColSel = currentColSel;
					axMSFlexGrid.RowSel = currentRowSel;
				}

				// Turned back on last, so the restored position and every text change appear in a
				// single repaint.
				axMSFlexGrid.Redraw = true;
			}
		}

	}	//	 public class GridEditViewController : ILastError ...
}
