using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using AxMSFlexGridLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Electronic-damper information dialog: the grid "gridInformation" (the grid logics are
	/// keyed by this name and "row-col" of its data area), and the buttons buttonRead, buttonWrite
	/// (each runs the document function its event is mapped to: "ReadClick", "WriteClick"),
	/// buttonPaste (clipboard into the selected cells) and buttonClose.
	/// </summary>
	public class ElectroDamperInformationDialog : Form, ILastError
	{
		protected ResourceManager resMan;
		protected ElectroDamperInformationDialogViewDataManagerImpl vdataMan;
		protected IDocument doc;
		protected ViewWaitTimer viewWait;
		protected int lastError;

		private GridPart gridInformation;
		private Button buttonRead;
		private Button buttonWrite;
		private Button buttonPaste;
		private Button buttonClose;

		public ElectroDamperInformationDialog(ResourceManager resMan, ElectroDamperInformationDialogViewDataManagerImpl vdataMan, IDocument doc)
		{
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.doc = doc;
			viewWait = new ViewWaitTimer(new Action(OnViewSteady));
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			gridInformation = new GridPart();
			buttonRead = new Button();
			buttonWrite = new Button();
			buttonPaste = new Button();
			buttonClose = new Button();
			SuspendLayout();

			gridInformation.Name = "gridInformation";
			gridInformation.Location = new Point(12, 12);
			gridInformation.Size = new Size(560, 300);
			buttonRead.Name = "buttonRead";
			buttonRead.Text = "Read";
			buttonRead.Location = new Point(12, 322);
			buttonRead.Size = new Size(80, 25);
			buttonRead.Click += delegate { RunFunction("ReadClick"); };
			buttonWrite.Name = "buttonWrite";
			buttonWrite.Text = "Write";
			buttonWrite.Location = new Point(98, 322);
			buttonWrite.Size = new Size(80, 25);
			buttonWrite.Click += delegate { RunFunction("WriteClick"); };
			buttonPaste.Name = "buttonPaste";
			buttonPaste.Text = "Paste";
			buttonPaste.Location = new Point(184, 322);
			buttonPaste.Size = new Size(80, 25);
			buttonPaste.Click += new EventHandler(OnPaste);
			gridInformation.Grid.DblClick += new EventHandler(OnEditCell);
			buttonClose.Name = "buttonClose";
			buttonClose.Text = "Close";
			buttonClose.DialogResult = DialogResult.OK;
			buttonClose.Location = new Point(492, 322);
			buttonClose.Size = new Size(80, 25);

			Name = "ElectroDamperInformationDialog";
			ClientSize = new Size(584, 359);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			CancelButton = buttonClose;
			Controls.AddRange(new Control[] { gridInformation, buttonRead, buttonWrite, buttonPaste, buttonClose });
			Shown += new EventHandler(OnShown);
			FormClosed += delegate { viewWait.Stop(); };
			ResumeLayout(false);
		}

		/// <summary>Texts from the resource table; grid headings from the grid resource (gridres).</summary>
		public virtual void InitializeResource()
		{
			ResourceUtil.ResourceSet(this, Controls.GetEnumerator(), resMan.ResourceTable);
			GridEditViewResourceManagerWithIPartsView2 gridRes = resMan as GridEditViewResourceManagerWithIPartsView2;
			if (gridRes != null)
			{
				gridInformation.SetHeadings(gridRes.GetFixedCols(), gridRes.GetFixedRows());
			}
		}

		public bool SetViewWaitParameter(int cycle, int cnt, int margin, int maxcnt)
		{
			return viewWait.SetParameter(cycle, cnt, margin, maxcnt);
		}

		private void OnShown(object sender, EventArgs e)
		{
			vdataMan.SetView(this);
			if (!vdataMan.InitializeView())
			{
				ShowError(vdataMan.LastError);
				return;
			}
			viewWait.Start();
		}

		private void OnViewSteady()
		{
			if (!UpdateView())
			{
				ShowError(lastError);
			}
		}

		public virtual bool UpdateView()
		{
			lastError = 0;
			if (!vdataMan.UpdateView())
			{
				lastError = vdataMan.LastError;
				return false;
			}
			return true;
		}

		/// <summary>Runs the document function mapped to a button event, then shows the new values.</summary>
		private void RunFunction(string eventName)
		{
			IFunction func = doc.GetFunction(vdataMan.GetFunctionName(eventName));
			if (func == null)
			{
				return;
			}
			if (!func.DoFunction())
			{
				lastError = func.LastError;
			}
			UpdateView();
		}

		private void OnPaste(object sender, EventArgs e)
		{
			// The pasted (or restored) values show at once; a refused paste is reported after.
			bool pasted = vdataMan.Paste(gridInformation.Grid, gridInformation.Name);
			int error = vdataMan.LastError;
			UpdateView();
			if (!pasted)
			{
				ShowError(error);
			}
		}

		/// <summary>
		/// A double click on an editable cell opens a text box over it; Enter sets the text typed as the
		/// cell's value, leaving the box drops it.
		/// </summary>
		private void OnEditCell(object sender, EventArgs e)
		{
			AxMSFlexGrid grid = gridInformation.Grid;
			int row = grid.Row - grid.FixedRows;
			int col = grid.Col - grid.FixedCols;
			if (!vdataMan.IsGridEditable(gridInformation, row, col))
			{
				return;
			}
			TextBox box = new TextBox();
			box.Bounds = new Rectangle(grid.CellLeft / 15, grid.CellTop / 15, grid.CellWidth / 15, grid.CellHeight / 15);
			box.Text = grid.get_TextMatrix(grid.Row, grid.Col);
			box.LostFocus += delegate { grid.Controls.Remove(box); };
			box.KeyDown += delegate(object s, KeyEventArgs k)
			{
				if (k.KeyCode != Keys.Enter)
				{
					return;
				}
				string text = box.Text;
				grid.Controls.Remove(box);
				if (!vdataMan.SetValue(gridInformation.Name, row + "-" + col, text))
				{
					ShowError(vdataMan.LastError);
				}
			};
			grid.Controls.Add(box);
			box.Focus();
		}

		private void ShowError(int code)
		{
			lastError = code;
			ErrorMessageManager.GetErrorMessageManager().SetError(code, MessageBoxButtons.OK);
		}

		public int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// The grid of the dialog: an AxMSFlexGrid with one heading row and column; the grid logics
		/// address the cells below and right of the headings from 0.
		/// </summary>
		private class GridPart : UserControl, IGridView
		{
			private AxMSFlexGrid grid = new AxMSFlexGrid();

			public GridPart()
			{
				grid.Name = "grid";
				grid.Dock = DockStyle.Fill;
				Controls.Add(grid);
			}

			public AxMSFlexGrid Grid
			{
				get { return grid; }
			}

			public void SetHeadings(ArrayList cols, ArrayList rows)
			{
				grid.FixedRows = 0;
				grid.FixedCols = 0;
				grid.Cols = cols.Count + 1;
				grid.Rows = rows.Count + 1;
				grid.FixedRows = 1;
				grid.FixedCols = 1;
				for (int c = 0; c < cols.Count; c++)
				{
					grid.set_TextMatrix(0, c + 1, (string)cols[c]);
				}
				int width = 0;
				for (int r = 0; r < rows.Count; r++)
				{
					grid.set_TextMatrix(r + 1, 0, (string)rows[r]);
					width = Math.Max(width, TextRenderer.MeasureText((string)rows[r], Font).Width + 8);
				}
				// the heading column fits its longest heading (twips, 15 a pixel)
				grid.set_ColWidth(0, width * 15);
			}

			public bool SetFixedTextMatrix(int row, int col, string text)
			{
				if (row >= grid.Rows || col >= grid.Cols)
				{
					return false;
				}
				grid.set_TextMatrix(row, col, text);
				return true;
			}

			public bool SetTextMatrix(int row, int col, string text)
			{
				return SetFixedTextMatrix(row + grid.FixedRows, col + grid.FixedCols, text);
			}
		}
	}
}
