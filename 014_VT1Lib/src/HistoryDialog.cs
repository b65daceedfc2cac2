/*
 * Alarm-history dialog driven by a HistoryDialogDataManager. When the form is shown, it registers
 * itself with the data manager and starts a ViewWaitTimer. The timer's callback, OnViewSteady,
 * reads the code and the history and shows any failure through the ErrorMessageManager. Selecting
 * a data row asks the data manager to redraw the detail texts. InitializeResource must run before
 * showing so that control texts and grid headings are in place. Closing the form stops the timer.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using AxMSFlexGridLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Alarm-history dialog: the current code (labelCode), the history grid (gridHistory, one
	/// column per gridcol resource) and the cause and countermeasure of the selected history row
	/// (textCause, textMeasures). The XML keynames of the view logics are these control names.
	/// </summary>
	public class HistoryDialog : Form, ILastError
	{
		protected ResourceManager resMan;
		protected HistoryDialogDataManager vdataMan;
		protected ViewWaitTimer viewWait;
		protected int lastError;

		private Label labelCode;
		private AxMSFlexGrid gridHistory;
		private TextBox textCause;
		private TextBox textMeasures;
		private Label labelCause;
		private Label labelMeasures;
		private Button buttonClose;

		public HistoryDialog(ResourceManager resMan, HistoryDialogDataManager vdataMan)
		{
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			viewWait = new ViewWaitTimer(new Action(OnViewSteady));
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			labelCode = new Label();
			gridHistory = new AxMSFlexGrid();
			labelCause = new Label();
			textCause = new TextBox();
			labelMeasures = new Label();
			textMeasures = new TextBox();
			buttonClose = new Button();
			SuspendLayout();

			labelCode.Name = "labelCode";
			labelCode.Location = new Point(12, 9);
			labelCode.Size = new Size(460, 20);
			gridHistory.Name = "gridHistory";
			gridHistory.Location = new Point(12, 32);
			gridHistory.Size = new Size(460, 200);
			gridHistory.RowColChange += new EventHandler(OnRowColChange);
			labelCause.Name = "labelCause";
			labelCause.Text = "Cause";
			labelCause.Location = new Point(12, 238);
			labelCause.Size = new Size(460, 16);
			textCause.Name = "textCause";
			textCause.Multiline = true;
			textCause.ReadOnly = true;
			textCause.Location = new Point(12, 256);
			textCause.Size = new Size(460, 52);
			labelMeasures.Name = "labelMeasures";
			labelMeasures.Text = "Countermeasure";
			labelMeasures.Location = new Point(12, 312);
			labelMeasures.Size = new Size(460, 16);
			textMeasures.Name = "textMeasures";
			textMeasures.Multiline = true;
			textMeasures.ReadOnly = true;
			textMeasures.Location = new Point(12, 330);
			textMeasures.Size = new Size(460, 52);
			buttonClose.Name = "buttonClose";
			buttonClose.Text = "Close";
			buttonClose.DialogResult = DialogResult.OK;
			buttonClose.Location = new Point(397, 390);
			buttonClose.Size = new Size(75, 25);

			Name = "HistoryDialog";
			ClientSize = new Size(484, 427);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			CancelButton = buttonClose;
			Controls.AddRange(new Control[] { labelCode, gridHistory, labelCause, textCause, labelMeasures, textMeasures, buttonClose });
			Shown += new EventHandler(OnShown);
			FormClosed += new FormClosedEventHandler(OnClosed);
			ResumeLayout(false);
		}

		/// <summary>Texts from the resource table; grid headings from gridcol/gridrow.</summary>
		public virtual void InitializeResource()
		{
			Hashtable table = resMan.ResourceTable;
			ResourceUtil.ResourceSet(this, Controls.GetEnumerator(), table);
			HistoryDialogResourceManager histRes = resMan as HistoryDialogResourceManager;
			if (histRes == null)
			{
				return;
			}
			ArrayList cols = histRes.GetColResource();
			ArrayList rows = histRes.GetRowResource();
			// The fixed counts go to zero before Rows and Cols are resized, so a smaller grid
			// never clashes with them. They are set to one again afterwards.
			gridHistory.FixedRows = 0;
			gridHistory.FixedCols = 0;
			// One extra column and one extra row hold the headings. Three gridcol entries give
			// four columns, with headings in columns 1 to 3 of row 0.
			gridHistory.Cols = cols.Count + 1;
			gridHistory.Rows = rows.Count + 1;
			gridHistory.FixedRows = 1;
			gridHistory.FixedCols = 1;
			for (int c = 0; c < cols.Count; c++)
			{
				gridHistory.set_TextMatrix(0, c + 1, (string)cols[c]);
			}
			for (int r = 0; r < rows.Count; r++)
			{
				gridHistory.set_TextMatrix(r + 1, 0, (string)rows[r]);
			}
		}

		public bool SetViewWaitParameter(int cycle, int cnt, int margin, int maxcnt)
		{
			// The values go straight to the ViewWaitTimer. Set them before the dialog is shown,
			// because OnShown starts the timer.
			return viewWait.SetParameter(cycle, cnt, margin, maxcnt);
		}

		private void OnShown(object sender, EventArgs e)
		{
			vdataMan.SetView(this);
			viewWait.Start();
		}

		private void OnViewSteady()
		{
			if (!UpdateView())
			{
				ErrorMessageManager.GetErrorMessageManager().SetError(lastError, MessageBoxButtons.OK);
			}
		}

		private void OnClosed(object sender, FormClosedEventArgs e)
		{
			viewWait.Stop();
		}

		/// <summary>Reads the code and the history into the dialog, then shows the first row's details.</summary>
		public virtual bool UpdateView()
		{
			lastError = 0;
			// InitializeView runs only after UpdateView succeeds. Either failure takes the data
			// manager's error.
			if (!vdataMan.UpdateView() || !vdataMan.InitializeView())
			{
				lastError = vdataMan.LastError;
				return false;
			}
			return true;
		}

		private void OnRowColChange(object sender, EventArgs e)
		{
			// Selections in the heading row are ignored. A failure here is only recorded in
			// lastError and is not shown.
			if (gridHistory.Row >= gridHistory.FixedRows && !vdataMan.InitializeView())
			{
				lastError = vdataMan.LastError;
			}
		}

		public int LastError
		{
			get { return lastError; }
		}
	}
}
