/*
 * A fixed-layout modal dialog that lists verify differences, one row per VerifyResultItem with its
 * name, PC value and drive value. SetResultList fills the rows and stores each item in its row's
 * Tag. Jump or a double click passes the selected item to the owning VerifyResultFunctionImpl, and
 * the dialog closes only when that jump succeeds. SetResource replaces the built-in English texts
 * by control or column name, and failures are kept in lastError for the caller.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Lists the parameters whose PC value differs from the drive value after a verify.
    /// "Jump" (or a double click) shows the cell of the selected parameter in its view.
    /// Texts come from the function's resources, keyed by control name ("$this" = title).
    /// </summary>
    public class VerifyResultDialog : Form, ILastError
    {
        protected VerifyResultFunctionImpl verifyResultFunc;
        protected ListView resultListView;
        protected Label messageLabel;
        protected Button jumpButton;
        protected Button closeButton;
        protected int lastError;

        public VerifyResultDialog(VerifyResultFunctionImpl verifyResultFunc)
        {
            this.verifyResultFunc = verifyResultFunc;

            messageLabel = new Label();
            messageLabel.Name = "messageLabel";
            messageLabel.Text = "The following parameters differ between the PC and the drive.";
            messageLabel.SetBounds(12, 10, 456, 20);

            resultListView = new ListView();
            resultListView.Name = "resultListView";
            resultListView.View = View.Details;
            resultListView.FullRowSelect = true;
            // Keeps the selected row highlighted while focus is on a button; single selection
            // matches TagJump, which reads only the first selected item.
            resultListView.HideSelection = false;
            resultListView.MultiSelect = false;
            resultListView.SetBounds(12, 34, 456, 220);
            AddColumn("paramColumnHeader", "Parameter", 220);
            AddColumn("pcValueColumnHeader", "PC", 110);
            AddColumn("driverValueColumnHeader", "Drive", 110);
            resultListView.DoubleClick += (s, e) => TagJump();

            jumpButton = new Button();
            jumpButton.Name = "jumpButton";
            jumpButton.Text = "Jump";
            jumpButton.SetBounds(300, 264, 80, 24);
            jumpButton.Click += (s, e) => TagJump();

            closeButton = new Button();
            closeButton.Name = "closeButton";
            closeButton.Text = "Close";
            // Close is both AcceptButton and CancelButton, so Enter and Esc also close the dialog
            // with OK.
            closeButton.DialogResult = DialogResult.OK;
            closeButton.SetBounds(388, 264, 80, 24);

            Controls.AddRange(new Control[] { messageLabel, resultListView, jumpButton, closeButton });
            AcceptButton = closeButton;
            CancelButton = closeButton;
            ClientSize = new Size(480, 298);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Verify result";
        }

        protected void AddColumn(string name, string text, int width)
        {
            ColumnHeader header = new ColumnHeader();
            header.Name = name;
            header.Text = text;
            header.Width = width;
            resultListView.Columns.Add(header);
        }

        /// <summary>
        /// Column headers are not controls, so their names are matched before Controls.Find, which
        /// searches child controls recursively. The first name that matches nothing stops the loop
        /// with false. Because Hashtable order is unspecified, which other entries were already
        /// applied is not fixed.
        /// </summary>
        public bool SetResource(Hashtable resourceTable)
        {
            lastError = 0;
            foreach (DictionaryEntry entry in resourceTable)
            {
                string name = (string)entry.Key;
                string text = entry.Value.ToString();
                if (name == "$this")
                {
                    Text = text;
                    continue;
                }
                if (resultListView.Columns.ContainsKey(name))
                {
                    resultListView.Columns[name].Text = text;
                    continue;
                }
                Control[] found = Controls.Find(name, true);
                if (found.Length == 0)
                {
                    SetLastError(2562);
                    return false;
                }
                found[0].Text = text;
            }
            return true;
        }

        public void SetResultList(ArrayList resultList)
        {
            resultListView.Items.Clear();
            // Clearing first lets the same dialog be refilled for each list; a null list would
            // throw in the foreach.
            foreach (VerifyResultItem item in resultList)
            {
                ListViewItem row = new ListViewItem(item.ParamName);
                row.SubItems.Add(item.PcValueStr);
                row.SubItems.Add(item.DriverValueStr);
                row.Tag = item;
                resultListView.Items.Add(row);
            }
            // The first row is preselected so Jump works at once; with no rows Jump is disabled
            // and only Close is left.
            if (resultListView.Items.Count > 0)
            {
                resultListView.Items[0].Selected = true;
            }
            jumpButton.Enabled = resultListView.Items.Count > 0;
        }

        public void SetContextMenuManager(ContextMenuManager contextMenuMan)
        {
            // A null manager removes any context menu from the list.
            resultListView.ContextMenu = contextMenuMan == null ? null : contextMenuMan.GetContextMenu();
        }

        protected virtual void TagJump()
        {
            // Shared by the Jump button and double click. A failed jump keeps the dialog open with
            // the function's error in lastError; only success sets DialogResult, which closes the
            // modal dialog.
            if (resultListView.SelectedItems.Count == 0)
            {
                return;
            }
            VerifyResultItem item = (VerifyResultItem)resultListView.SelectedItems[0].Tag;
            if (!verifyResultFunc.TagJump(item))
            {
                lastError = verifyResultFunc.LastError;
                return;
            }
            DialogResult = DialogResult.OK;
        }

        public int LastError
        {
            get { return lastError; }
        }

        private void SetLastError(int errorCode)
        {
            // 402653184 + 9895936 is 0x18000000 + 0x00970000, so 2562 (0xA02) becomes 0x18970A02.
            lastError = errorCode + 402653184 + 9895936;
        }
    }
}
