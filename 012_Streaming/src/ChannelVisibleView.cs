/*
 * Shows one channel's visibility as a checkbox labelled from a text resource keyed by the channel
 * number. Clicks don't toggle the box; they pass the name "CheckBox1_Click" to RaiseEventFired.
 * The box's state follows the view model's IsVisible, so SetViewModel must run before it changes.
 */
using System;
using System.Windows.Forms;

namespace Streaming
{
    public partial class ChannelVisibleView : BasicUserControl
    {
        ChannelVisibleViewModel viewModel;
        readonly int channelNumber;
        readonly DynamicResourceTable dynamicResourceTable;
        /// <summary>
        /// カスタムコントロール　インスタンス
        /// </summary>
        /// <param name="customControlKey"></param>
        public ChannelVisibleView(string customControlKey, int channelNumber, DynamicResourceTable dynamicResourceTable) : base(customControlKey)
        {
            InitializeComponent();

            // With AutoCheck off, a click leaves Checked as it is; only the view model changes it.
            this.checkBox1.AutoCheck = false;
            this.checkBox1.Click += new EventHandler(this.CheckBox1_Click);

            this.channelNumber = channelNumber;
            this.dynamicResourceTable = dynamicResourceTable;

            this.UpdateStaticResource();
        }

        private void UpdateStaticResource()
        {
            // For channel 2 the key is "streaming.ch2.name".
            string key = string.Format("streaming.ch{0}.name", this.channelNumber);

            TextDynamicResource textResource = this.dynamicResourceTable.GetTextResource(key);

            // With no resource for the key, the designer text "checkBox1" stays.
            if (textResource != null)
            {
                this.checkBox1.Text = textResource.GetText();
            }
        }

        /// <summary>
        /// デザインビュー表示用　インスタンス
        /// </summary>
        protected ChannelVisibleView()
        {
            InitializeComponent();
        }

        private void CheckBox1_Click(object sender, EventArgs e)
        {
            this.RaiseEventFired("CheckBox1_Click");
        }

        internal void SetViewModel(ChannelVisibleViewModel chVisibleVM)
        {
            this.viewModel = chVisibleVM;

            chVisibleVM.VisibleChanged += this.ChVisibleVM_VisibleChanged;
     
            // Sync once now, since the handler runs only on later changes.
            this.ChVisibleVM_VisibleChanged();
        }

        private void ChVisibleVM_VisibleChanged()
        {
            this.checkBox1.Checked = this.viewModel.IsVisible;
        }
    }//クラス宣言終了
}
