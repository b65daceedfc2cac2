using System.Drawing;
using System.Windows.Forms;

namespace VT1Lib
{
    /// <summary>
    /// Asked when the drive and the document differ on going online: bring them in step by
    /// upload (drive to PC) or download (PC to drive), the download either of all data or only
    /// of the changed data. CheckSelectFunc names the SynchroLogic step, CheckSelectRange is the
    /// range number (below 5 all data, from 5 up only changed data).
    /// </summary>
    public class SynchroSelectDialog : Form
    {
        protected const int RANGE_ALL = 0;
        protected const int RANGE_DIFFERENCE = 5;

        protected RadioButton uploadRadioButton;
        protected RadioButton downloadRadioButton;
        protected RadioButton allDataRadioButton;
        protected RadioButton differenceDataRadioButton;
        protected Button okButton;
        protected Button cancelButton;

        public SynchroSelectDialog()
        {
            Label message = new Label();
            message.Name = "messageLabel";
            message.Text = "The data in the drive differ from the data on the PC.";
            message.SetBounds(12, 10, 360, 20);

            GroupBox funcGroup = new GroupBox();
            funcGroup.Name = "functionGroupBox";
            funcGroup.SetBounds(12, 36, 176, 76);
            uploadRadioButton = NewRadioButton("uploadRadioButton", "Upload (drive to PC)", 20);
            downloadRadioButton = NewRadioButton("downloadRadioButton", "Download (PC to drive)", 44);
            uploadRadioButton.Checked = true;
            funcGroup.Controls.AddRange(new Control[] { uploadRadioButton, downloadRadioButton });

            GroupBox rangeGroup = new GroupBox();
            rangeGroup.Name = "rangeGroupBox";
            rangeGroup.SetBounds(196, 36, 176, 76);
            allDataRadioButton = NewRadioButton("allDataRadioButton", "All data", 20);
            differenceDataRadioButton = NewRadioButton("differenceDataRadioButton", "Changed data only", 44);
            allDataRadioButton.Checked = true;
            rangeGroup.Controls.AddRange(new Control[] { allDataRadioButton, differenceDataRadioButton });

            // The range applies to the download only
            downloadRadioButton.CheckedChanged += (s, e) => UpdateRangeEnabled();
            rangeGroup.Enabled = false;

            okButton = new Button();
            okButton.Name = "okButton";
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.SetBounds(204, 122, 80, 24);

            cancelButton = new Button();
            cancelButton.Name = "cancelButton";
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(292, 122, 80, 24);

            Controls.AddRange(new Control[] { message, funcGroup, rangeGroup, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(384, 156);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Synchronize";
        }

        protected static RadioButton NewRadioButton(string name, string text, int top)
        {
            RadioButton button = new RadioButton();
            button.Name = name;
            button.Text = text;
            button.SetBounds(10, top, 160, 20);
            return button;
        }

        protected void UpdateRangeEnabled()
        {
            differenceDataRadioButton.Parent.Enabled = downloadRadioButton.Checked;
        }

        /// <summary>
        /// Whether "changed data only" may be chosen (the document holds changes not yet
        /// downloaded to this drive).
        /// </summary>
        public bool DifferenceDataButtonEnabled
        {
            set
            {
                differenceDataRadioButton.Enabled = value;
                if (!value)
                {
                    allDataRadioButton.Checked = true;
                }
            }
        }

        public string CheckSelectFunc
        {
            get { return downloadRadioButton.Checked ? "SynchroDownload" : "SynchroUpload"; }
        }

        public int CheckSelectRange
        {
            get
            {
                return downloadRadioButton.Checked && differenceDataRadioButton.Checked
                    ? RANGE_DIFFERENCE : RANGE_ALL;
            }
        }
    }
}
