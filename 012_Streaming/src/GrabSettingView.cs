/*
 * Builds the grab setting panel: a mode toggle (checkBox0), two bulk buttons, and a flow panel
 * that receives per-channel grab views through AddChannelControl. Clicks change no state here;
 * each one is forwarded by name through RaiseEventFired to listeners on the base control. Texts
 * and images are read once from the dynamic resource table at construction. SetViewModel
 * subscribes to the mode change and redraws immediately. In individual mode the flow panel and
 * both buttons are disabled and the toggle shows the group off image; otherwise they are enabled
 * and the toggle shows the group on image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Streaming
{
    /// <summary>
    /// グラブ設定で使用するビュー
    /// </summary>
    public partial class GrabSettingView : BasicUserControl
    {
        /// <summary>
        /// ビューモデル
        /// </summary>
        GrabSettingViewModel viewModel;

        /// <summary>
        /// ダイナミックリソース
        /// </summary>
        readonly DynamicResourceTable dynamicResource;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="grabSettingViewName"></param>
        /// <param name="dynamicResourceTable"></param>
        public GrabSettingView(string grabSettingViewName, DynamicResourceTable dynamicResourceTable)
            :base(grabSettingViewName)
        {
            InitializeComponent();
            // AutoCheck is off so a click does not flip Checked by itself; the toggle's state
            // instead follows the view model in ViewModel_IndividualModeChanged.
            checkBox0.AutoCheck = false;

            //イベント登録
            checkBox0.Click += new EventHandler(CheckBox0_Click);
            button1.Click += new EventHandler(Button1_Click);
            button2.Click += new EventHandler(Button2_Click);

            dynamicResource = dynamicResourceTable;

            // Must run after dynamicResource is assigned above, because it reads every text and
            // image from that table.
            UpdateStaticResource();
        }

        /// <summary>
        /// false時押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Button2_Click(object sender, EventArgs e)
        {
            // Only the name string is passed on, and nothing in the view changes here.
            RaiseEventFired("Button2_Click");
        }

        /// <summary>
        /// true時押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Button1_Click(object sender, EventArgs e)
        {
            // Same pattern as Button2_Click: the click is reported by name only.
            RaiseEventFired("Button1_Click");
        }

        /// <summary>
        /// モード切替
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CheckBox0_Click(object sender, EventArgs e)
        {
            // Because AutoCheck is off, the check mark stays as it is until the view model reports
            // a new mode.
            RaiseEventFired("CheckBox0_Click");
        }

        /// <summary>
        /// スタティックソースを更新
        /// </summary>
        private void UpdateStaticResource()
        {
            //データキーの取得
            string grabName = "streaming.grab.name";
            string trueName = "streaming.grab.all.name";
            string falseName = "streaming.grab.none.name";
            string trueImageName = "streaming.grab.all.image";
            string falseImageName = "streaming.grab.none.image";

            //テキストの反映
            TextDynamicResource grabText = dynamicResource.GetTextResource(grabName);
            // If a key has no resource, the lookup gives null and the designer's default text
            // stays in place instead of causing a failure.
            if (grabText != null)
            {
                groupBox.Text = grabText.GetText();
            }
            TextDynamicResource trueText = dynamicResource.GetTextResource(trueName);
            if (trueText != null)
            {
                button1.Text = trueText.GetText();
            }
            TextDynamicResource falseText = dynamicResource.GetTextResource(falseName);
            if (falseText != null)
            {
                button2.Text = falseText.GetText();
            }
            //画像の反映
            BackgroundImageDynamicResource trueImage = dynamicResource.GetImageResource(trueImageName);
            // Images follow the same rule: a missing resource leaves the button's current image
            // unchanged.
            if (trueImage != null)
            {
                button1.Image = trueImage.GetImage();
            }
            BackgroundImageDynamicResource falseImage = dynamicResource.GetImageResource(falseImageName);
            if (falseImage != null)
            {
                button2.Image = falseImage.GetImage();
            }
        }

        /// <summary>
        /// ビューモデルを設定する
        /// </summary>
        /// <param name="viewModel"></param>
        public void SetViewModel(GrabSettingViewModel viewModel)
        {
            // The handler reads this field, so it must be stored before subscribing and before the
            // direct call below.
            this.viewModel = viewModel;
            //個別モード変更
            viewModel.IndividualModeChanged += new Action(ViewModel_IndividualModeChanged);
            // Called once directly so the controls match the current mode at once; the view model
            // raises its event only when the value actually changes, so without this call the
            // initial state would never be drawn.
            ViewModel_IndividualModeChanged();
        }

        /// <summary>
        /// チェック変更
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="isChecked"></param>
        private void ChangeCheck(CheckBox cb, bool isChecked)
        {
            cb.Checked = isChecked;
        }

        /// <summary>
        /// 個別モード変更時
        /// </summary>
        private void ViewModel_IndividualModeChanged()
        {
            // With AutoCheck off, this assignment drives the toggle's check mark from the view
            // model's flag.
            checkBox0.Checked = viewModel.IsIndividualMode;
            //個別モードの場合
            if (viewModel.IsIndividualMode)
            {
                //全体操作を無効化
                flowLayoutPanel1.Enabled = false;
                button1.Enabled = false;
                button2.Enabled = false;
            }
            else
            {
                //全体操作を有効化
                flowLayoutPanel1.Enabled = true;
                button1.Enabled = true;
                button2.Enabled = true;
            }
            
            //さらに、ビューモデルの値を参考に表示を切り替える

            string imageDataKey = "";
            //個別モードの場合
            if (viewModel.IsIndividualMode)
            {
                //個別OFF画像を対象とする
                imageDataKey = "streaming.grab.group.off.image";
            }
            else
            {
                //個別ON画像を対象とする
                imageDataKey = "streaming.grab.group.on.image";
            }
            //本番画像
            BackgroundImageDynamicResource imageResource = dynamicResource.GetImageResource(imageDataKey);
            // If the image key has no resource, the toggle keeps whatever image it had before.
            if (imageResource != null)
            {
                checkBox0.Image = imageResource.GetImage();
            }
        }

        internal void AddChannelControl(ChannelGrabbableView grabCheckBox)
        {
            // Channel views are stacked top-down in the flow panel, so the mode handler enables or
            // disables them together with the panel.
            flowLayoutPanel1.Controls.Add(grabCheckBox);
        }
    }
}
