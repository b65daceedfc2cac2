/*
 * Modal dialog that lists, one row per axis, what a search found on that axis and returns the axis
 * number the user chose. The caller adds the header columns with AddCol, fills the rows with
 * SetAxisTable, shows the form and then reads GetAxis. GetAxis stays -1 unless OK was pressed with
 * a row selected. OK is enabled only while a row is selected, so the click handler can always read
 * the first selected item's Tag.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Lets the user pick one axis when a system search found drives on several axes. Each row
    /// is an axis with what was found on it (series, system and, for SearchSystemItem2, the
    /// actuator); the column headers come from the listcol tags.
    /// </summary>
    public class SelectAxisDialogDoc : Form
    {
        protected ListView axisListView;
        protected Button okButton;
        protected Button cancelButton;
        protected ArrayList colList = new ArrayList();
        /// <summary>
        /// Stays -1 until OK is clicked and is reset by SetAxisTable, so a cancelled dialog reports
        /// -1.
        /// </summary>
        protected int selectedAxis = -1;

        public SelectAxisDialogDoc()
        {
            axisListView = new ListView();
            axisListView.Name = "axisListView";
            axisListView.View = View.Details;
            axisListView.FullRowSelect = true;
            axisListView.HideSelection = false;
            axisListView.MultiSelect = false;
            axisListView.SetBounds(8, 8, 376, 180);
            // A double-click acts as OK only when a row is selected; PerformClick runs the Click
            // handler below, and the button's DialogResult then closes the form.
            axisListView.DoubleClick += (s, e) => { if (okButton.Enabled) okButton.PerformClick(); };
            axisListView.SelectedIndexChanged += (s, e) => okButton.Enabled = axisListView.SelectedItems.Count > 0;

            okButton = new Button();
            okButton.Name = "okButton";
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Enabled = false;
            okButton.SetBounds(216, 196, 80, 24);
            // Runs before the form closes with DialogResult.OK; Tag holds the boxed axis number
            // set in SetAxisTable.
            okButton.Click += (s, e) => selectedAxis = (int)axisListView.SelectedItems[0].Tag;

            cancelButton = new Button();
            cancelButton.Name = "cancelButton";
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(304, 196, 80, 24);

            Controls.AddRange(new Control[] { axisListView, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(392, 228);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        public void AddCol(string colName)
        {
            colList.Add(colName);
            // Columns must be added in the order of each row's cells: axis, series, system, then
            // actuator. Each column is 120 pixels wide.
            axisListView.Columns.Add(colName, 120);
        }

        /// <summary>
        /// axis number -> SearchSystemItem found on it (null: nothing found there).
        /// </summary>
        public void SetAxisTable(Hashtable axisTable)
        {
            selectedAxis = -1;
            okButton.Enabled = false;
            axisListView.Items.Clear();
            // The keys are copied and sorted so rows appear in ascending axis order; e.g. keys 3,
            // 1, 2 give rows 1, 2, 3. Every key must be an int, or the loop cast fails.
            ArrayList axes = new ArrayList(axisTable.Keys);
            axes.Sort();
            foreach (int axis in axes)
            {
                SearchSystemItem item = axisTable[axis] as SearchSystemItem;
                // Axes with nothing found get no row, so the list can hold fewer rows than the
                // table has entries.
                if (item == null)
                {
                    continue;
                }
                ListViewItem row = new ListViewItem(axis.ToString());
                row.Tag = axis;
                row.SubItems.Add(item.SeriesName);
                row.SubItems.Add(item.SystemName);
                // Only the extended item has an actuator cell; other rows have one cell fewer.
                if (item is SearchSystemItem2)
                {
                    row.SubItems.Add(((SearchSystemItem2)item).ActuatorName);
                }
                axisListView.Items.Add(row);
            }
        }

        public int GetAxis()
        {
            return selectedAxis;
        }
    }
}
