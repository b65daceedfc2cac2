/*
 * User control for record settings: it shows the save directory as a link and the file name header
 * in a label, and lets the user pick a new directory or type a new header. Choices are written
 * into the view model's Changing properties and announced with named events. View model events
 * update the labels and button states, marshalled onto the UI thread when raised from another
 * thread.
 */
using System;
using System.Windows.Forms;


namespace Streaming
{
    public partial class RecordSettingView : BasicUserControl
    {
        private RecordSettingViewModel recSettingViewModel;
        private readonly DynamicResourceTable resourceTable;

        /// <summary>
        /// Label and button texts come from the resource table; the view model is attached later
        /// through SetViewModel.
        /// </summary>
        public RecordSettingView(string recordSettingViewName, DynamicResourceTable resourceTable) : base(recordSettingViewName)
        {
            this.InitializeComponent();

            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel1_LinkClicked);

            this.resourceTable = resourceTable;
            this.label1.Text = resourceTable.GetTextResource("streaming.record.directory").GetText();
            this.label2.Text = resourceTable.GetTextResource("streaming.record.nameheader").GetText();
            this.button1.Text = resourceTable.GetTextResource("streaming.record.change.directory").GetText();
            this.button2.Text = resourceTable.GetTextResource("streaming.record.change.nameheader").GetText();
        }
        private void LinkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            this.linkLabel1.LinkVisited = true;

            // The link text is the save directory path, so starting it opens that folder through
            // the shell.
            System.Diagnostics.Process.Start(this.linkLabel1.Text);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            // The dialog opens at the current save directory; on cancel nothing is stored or
            // raised.
            fbd.SelectedPath = recSettingViewModel.SaveDirectoryName;


            if (fbd.ShowDialog() == DialogResult.OK)
            {

                string changedPath = fbd.SelectedPath;
                recSettingViewModel.ChangingSaveDirectoryName = changedPath;
                // The view only records the chosen path in the view model and raises
                // Directory_Selected; it does not change the directory itself.
                this.RaiseEventFired("Directory_Selected");
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            InputBox2 inputBox = new InputBox2(resourceTable);
            // The input box is prefilled with the current header; only OK stores the typed text
            // and raises NameHeader_Changed.
            inputBox.SetPreviousText(this.recSettingViewModel.SaveNameHeader);
            if (inputBox.ShowDialog() == DialogResult.OK)
            {
                string changedNameHeader = inputBox.Input;
                recSettingViewModel.ChangingSaveNameHeader = changedNameHeader;
                this.RaiseEventFired("NameHeader_Changed");
            }


        }



        /// <summary>
        /// Must be called before either button is clicked, since the click handlers read from this
        /// view model.
        /// </summary>
        internal void SetViewModel(RecordSettingViewModel recSettingViewModel)
        {
            this.recSettingViewModel = recSettingViewModel;

            this.recSettingViewModel.SaveDirectoryNameUpdated += new System.Action(RecSettingViewModel_SaveDirectoryUpdated);
            this.recSettingViewModel.SaveNameHeaderUpdated += new System.Action(RecSettingViewModel_SaveNameHeaderUpdated);
            this.recSettingViewModel.SaveDirectoryNameStateUpdated += new System.Action(RecSettingViewModel_SaveDirectoryNameStateUpdated);
            this.recSettingViewModel.SaveNameHeaderStateUpdated += new Action(RecSettingViewModel_SaveNameHeaderStateUpdated);
        }

        void RecSettingViewModel_SaveNameHeaderStateUpdated()
        {
            // The flag is read on the calling thread, and only the Enabled assignment is
            // marshalled with Invoke when required.
            bool enable = this.recSettingViewModel.SaveNameHeaderChangeable;

            Action func = () => { this.button2.Enabled = enable; };
            if (this.button2.InvokeRequired)
            {
                this.button2.Invoke(func);
            }
            else
            {
                func();
            }
        }

        void RecSettingViewModel_SaveDirectoryNameStateUpdated()
        {
            bool enable = this.recSettingViewModel.SaveDirectoryNameChangeable;

            Action func = () => { this.button1.Enabled = enable; };
            if (this.button1.InvokeRequired)
            {
                this.button1.Invoke(func);
            }
            else
            {
                func();
            }

        }

        void RecSettingViewModel_SaveNameHeaderUpdated()
        {
            Action func = () => 
            { 
                // The label is reset to the localized prefix before appending, so repeated updates
                // do not pile up text; header "data" shows the prefix followed by data.
                this.label2.Text = resourceTable.GetTextResource("streaming.record.nameheader").GetText();
                this.label2.Text += this.recSettingViewModel.SaveNameHeader; 
            };
            if (this.label2.InvokeRequired)
            {
                this.label2.Invoke(func);
            }
            else
            {
                func();
            }
        }

        void RecSettingViewModel_SaveDirectoryUpdated()
        {
            // The link text is the full save directory path, which LinkLabel1_LinkClicked later
            // opens.
            Action func = () => { this.linkLabel1.Text = this.recSettingViewModel.SaveDirectoryName; };
            if (this.linkLabel1.InvokeRequired)
            {
                this.linkLabel1.Invoke(func);
            }
            else
            {
                func();
            }
        }

    }
}
