using System;
using System.Drawing;
using System.Windows.Forms;
using AxMSFlexGridLib;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Gain tuning view: the waveform with its channel panel, and below it the parameter grid
	/// ("axMSFlexGrid1") whose cells are edited in place (double click, or a key on the cell) and
	/// offer copy, paste, select all and initialize values from the context menu.
	/// </summary>
	public class ExGainTuningView : ExWaveView2
	{
		protected AxMSFlexGrid axMSFlexGrid1;
		protected ContextMenu gridMenu;
		protected GridEditViewController viewController;
		// The cell being edited, ended by OnEndEditCell.
		protected CellInfo editCell;

		public ExGainTuningView(string viewManagerName, IViewManager viewMan, ResourceManager resMan, ExGainTuningViewDataManager vdataMan, BasicDataManager dataMan)
			: base(viewManagerName, viewMan, resMan, vdataMan, dataMan)
		{
		}

		protected override void AddSubViews()
		{
			base.AddSubViews();
			this.axMSFlexGrid1 = new AxMSFlexGrid();
			((System.ComponentModel.ISupportInitialize)(this.axMSFlexGrid1)).BeginInit();
			this.axMSFlexGrid1.Name = "axMSFlexGrid1";
			this.axMSFlexGrid1.Location = new Point(0, this.Height + 4);
			this.axMSFlexGrid1.Size = new Size(this.Width, 200);
			this.axMSFlexGrid1.DblClick += new EventHandler(this.OnGridDblClick);
			this.axMSFlexGrid1.KeyDownEvent += new DMSFlexGridEvents_KeyDownEventHandler(this.OnGridKeyDown);
			((System.ComponentModel.ISupportInitialize)(this.axMSFlexGrid1)).EndInit();
			this.gridMenu = new ContextMenu(new MenuItem[] {
				new MenuItem("Copy", new EventHandler(this.OnCopy)),
				new MenuItem("Paste", new EventHandler(this.OnPaste)),
				new MenuItem("Select all", new EventHandler(this.OnSelectAll)),
				new MenuItem("Initialize values", new EventHandler(this.OnInitializeValues)) });
			this.axMSFlexGrid1.ContextMenu = this.gridMenu;
			// The grid's headings: a row of column headings over a column of row headings.
			GridEditViewResourceManager gridRes = this.resMan as GridEditViewResourceManager;
			if (gridRes != null)
			{
				this.axMSFlexGrid1.Rows = gridRes.GetFixedRows().Count + 1;
				this.axMSFlexGrid1.Cols = gridRes.GetFixedCols().Count + 1;
				this.axMSFlexGrid1.FixedRows = 1;
				this.axMSFlexGrid1.FixedCols = 1;
				int width = 0;
				for (int r = 1; r < this.axMSFlexGrid1.Rows; r++)
				{
					this.axMSFlexGrid1.set_TextMatrix(r, 0, gridRes.GetFixedRow(r - 1));
					width = Math.Max(width, TextRenderer.MeasureText(gridRes.GetFixedRow(r - 1), this.axMSFlexGrid1.Font).Width);
				}
				// Column widths are in twips (15 a pixel).
				this.axMSFlexGrid1.set_ColWidth(0, (width + 8) * 15);
				for (int c = 1; c < this.axMSFlexGrid1.Cols; c++)
				{
					this.axMSFlexGrid1.set_TextMatrix(0, c, gridRes.GetFixedCol(c - 1));
				}
			}
			this.Controls.Add(this.axMSFlexGrid1);
			this.Size = new Size(this.Width, this.axMSFlexGrid1.Bottom);
			this.viewController = new GridEditViewController(this.axMSFlexGrid1);
		}

		protected ExGainTuningViewDataManager GainDataMan
		{
			get { return (ExGainTuningViewDataManager)this.vdataMan; }
		}

		/// <summary>
		/// Writes every cell's current value into the grid.
		/// </summary>
		public virtual bool UpdateView()
		{
			this.lastError = 0;
			if (!this.GainDataMan.UpdateAllCell(this.axMSFlexGrid1, this.viewController))
			{
				this.lastError = this.GainDataMan.LastError;
				return false;
			}
			return true;
		}

		protected virtual void BeginEdit(Keys key)
		{
			CellInfo cell = this.GainDataMan.GetCellObject(this.axMSFlexGrid1.Col - this.axMSFlexGrid1.FixedCols,
				this.axMSFlexGrid1.Row - this.axMSFlexGrid1.FixedRows) as CellInfo;
			if (cell != null)
			{
				// The edit control's font follows the grid's (as EditLib's grid views set it).
				cell.ControlFont = this.axMSFlexGrid1.Font;
				cell.ViewController = this.viewController;
			}
			if (cell != null && !cell.BeginEdit(this.axMSFlexGrid1, key, new EndEditCell(this.OnEndEditCell)))
			{
				this.lastError = cell.LastError;
				return;
			}
			this.editCell = cell;
		}

		/// <summary>
		/// Ends the cell's edit (its value goes to the data manager unless cancelled); the leave that
		/// follows an Enter or Escape finds no cell left to end.
		/// </summary>
		protected virtual void OnEndEditCell(CellInfoResult result)
		{
			CellInfo cell = this.editCell;
			this.editCell = null;
			if (cell == null)
			{
				return;
			}
			if (!cell.EndEdit() && cell.LastError != 0)
			{
				this.lastError = cell.LastError;
				this.ShowError(false);
			}
			this.axMSFlexGrid1.Focus();
			if (result != CellInfoResult.Cancel)
			{
				this.ShowError(this.UpdateView());
			}
		}

		private void OnGridDblClick(object sender, EventArgs e)
		{
			this.BeginEdit(Keys.None);
		}

		private void OnGridKeyDown(object sender, DMSFlexGridEvents_KeyDownEvent e)
		{
			Keys key = (Keys)e.keyCode;
			if ((key >= Keys.D0 && key <= Keys.D9) || (key >= Keys.NumPad0 && key <= Keys.NumPad9)
				|| key == Keys.OemMinus || key == Keys.Subtract || key == Keys.Return)
			{
				this.BeginEdit(key);
			}
		}

		private void OnCopy(object sender, EventArgs e)
		{
			this.GainDataMan.Copy(this.axMSFlexGrid1);
		}

		private void OnPaste(object sender, EventArgs e)
		{
			if (!this.GainDataMan.Paste(this.axMSFlexGrid1))
			{
				this.lastError = this.GainDataMan.LastError;
				this.ShowError(false);
				return;
			}
			this.ShowError(this.UpdateView());
		}

		private void OnSelectAll(object sender, EventArgs e)
		{
			this.GainDataMan.SelectAll(this.axMSFlexGrid1);
		}

		private void OnInitializeValues(object sender, EventArgs e)
		{
			this.GainDataMan.InitializeParts(this.axMSFlexGrid1);
			this.ShowError(this.UpdateView());
		}

		private void ShowError(bool ok)
		{
			if (!ok && this.lastError != 0)
			{
				ErrorMessageManager.GetErrorMessageManager().SetError(this.lastError, MessageBoxButtons.OK);
			}
		}

		protected override int GetLastError(int errorCode)
		{
			return errorCode + 268435456 + 14548992;
		}
	}
}
