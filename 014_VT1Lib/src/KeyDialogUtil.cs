/*
 * Static helpers that lay out the key dialogs at fixed pixel positions: AddKeyRow places a label
 * and a named text box at a given top offset and returns the box so the caller can read the key
 * later, and AddButtons adds OK and Cancel buttons wired as the form's accept and cancel buttons.
 */
using System.Drawing;
using System.Windows.Forms;

namespace VT1Lib
{
    /// <summary>
    /// Builds the rows of the backup / restore key dialogs: a labelled key box and OK / Cancel.
    /// </summary>
    internal static class KeyDialogUtil
    {
        internal static TextBox AddKeyRow(Form form, string name, string label, int top)
        {
            Label lbl = new Label();
            lbl.Text = label;
            // The label sits 3 pixels lower than the box so their texts line up; a row at top 40
            // puts the label at y 43.
            lbl.Location = new Point(12, top + 3);
            lbl.Size = new Size(90, 20);
            TextBox box = new TextBox();
            box.Name = name;
            box.Location = new Point(110, top);
            box.Size = new Size(175, 20);
            // Keys longer than ten characters cannot be typed into the box.
            box.MaxLength = 10;
            form.Controls.Add(lbl);
            form.Controls.Add(box);
            return box;
        }

        internal static void AddButtons(Form form, int top)
        {
            Button ok = new Button();
            ok.Name = "okButton";
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Location = new Point(125, top);
            Button cancel = new Button();
            cancel.Name = "cancelButton";
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Location = new Point(210, top);
            form.Controls.Add(ok);
            form.Controls.Add(cancel);
            // Enter closes the form with OK and Escape with Cancel, through the DialogResult set
            // on each button.
            form.AcceptButton = ok;
            form.CancelButton = cancel;
        }
    }
}
