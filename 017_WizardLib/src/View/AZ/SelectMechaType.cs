/*
 * Shows a wizard page where the user picks one of four mechanism kinds, either with a radio button
 * or by clicking its picture, and moves that choice between the page and the AZWizardViewManager
 * taken from the document. UpdateViewModel copies the manager's MechanicalType into vmWizardType
 * and snapshots the matching WizardMechaType entry. UpdateView checks the radio button for
 * vmWizardType. The CheckedChanged handler keeps vmWizardType and the picture highlight in step
 * with what the user picks, and SceneDecision writes the choice back to the manager. SceneLoad
 * applies the stored text resources on the first load and then runs UpdateViewModel and UpdateView
 * in that order. SceneDecision clears the manager's display-unit selection when the chosen kind
 * maps to a different WizardMechaType entry than the one in the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;

using MEXE02CommonLib;

namespace WizardLib.View.AZ
{
    public partial class SelectMechaType : UserControl, IScene, ILastError, IResourceData
    {
        protected MEXE02CommonLib.IDocument doc;
        protected VTCommonLib.IDataManager dataMan;
        protected IMechaSpecManager mechaSpecMan;
        protected AZWizardViewManager azWizardMan;

        /// <summary>
        /// View-model copy of the selected mechanism kind. UpdateViewModel and the CheckedChanged
        /// handler write it, and UpdateView and SceneDecision read it.
        /// </summary>
        WizardType vmWizardType;
        protected List<string> unitTypeIndex;
        /// <summary>
        /// Pairs each radio button with its picture, so a check change can recolour the picture and
        /// a picture click can find its button. Both handlers index this map directly, so every
        /// control wired to them must be one of its keys or values.
        /// </summary>
        protected Dictionary<RadioButton, PictureBox> cntLinkList;
        /// <summary>
        /// Maps each kind to its radio button. UpdateView indexes it with vmWizardType, so a kind
        /// other than the four added in the constructor throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<WizardType, RadioButton> unitTypes;
        protected readonly Color imageEnableBackColor;
        protected readonly Color imageDisableBackColor;
        /// <summary>
        /// Snapshot of azWizardMan.WizardMechaType at the index of the kind UpdateViewModel loaded.
        /// SceneDecision compares against it to tell whether the chosen kind's mechanism changed.
        /// </summary>
        private MEXE02CommonLib.MEC_TYPE wizardTypeMecha;

        /// <summary>
        /// Maps a control name to its resource object. AddResource fills it, and
        /// ResourceUtil.ResourceSet applies it to the controls in SceneLoad.
        /// </summary>
        protected System.Collections.Hashtable resourceTable = new System.Collections.Hashtable();
        /// <summary>
        /// Stays true until SceneLoad has applied resources once. SetDefault and SceneInitialize
        /// set it back, so the next SceneLoad applies them again.
        /// </summary>
        protected bool IsFirstLoad = true;

        // リソースデータ取得用
        System.Resources.ResourceManager rm = new System.Resources.ResourceManager("WizardLib.Properties.Resources",
            Assembly.GetExecutingAssembly());

        /**************************/
        /*  public メンバ             */
        /**************************/

        //--------------------------------
        //	SelectMechaType(MEXE02CommonLib.IDocument doc)
        //		コンストラクタ
        //	引数	: doc 編集対象
        //	返却値	: なし
        //--------------------------------
        public SelectMechaType(MEXE02CommonLib.IDocument doc)
        {
            InitializeComponent();
            LastError = 0;

            this.doc = doc;
            // The manager is read from the document's property bag once. Every scene method reads
            // and writes the selection through it, and those calls dereference it.
            azWizardMan = (AZWizardViewManager)this.doc.GetProperty("AZWizardViewManager");

            // 配列化
            cntLinkList = new Dictionary<RadioButton, PictureBox>();
            cntLinkList.Add(this.motorOnlyRadioBtn, this.picBox0);
            cntLinkList.Add(this.linearRadioBtn, this.picBox1);
            cntLinkList.Add(this.beltRadioBtn, this.picBox2);
            cntLinkList.Add(this.tableRadioBtn, this.picBox3);

            // XMLの記述順序
            unitTypes = new Dictionary<WizardType, RadioButton>();
            unitTypes.Add(WizardType.MotorOnly, this.motorOnlyRadioBtn);
            unitTypes.Add(WizardType.Linear, this.linearRadioBtn);
            unitTypes.Add(WizardType.Belt, this.beltRadioBtn);
            unitTypes.Add(WizardType.Table, this.tableRadioBtn);

            // Imageプロパティ初期化（XMLへの仕様上、ImageBackgroundの代わりにこちらで初期化）
            picBox0.Image = (Image)rm.GetObject(LabeledEnumAttribute.GetLabel((MechaImage)MechaImage.mecha_MotorOnly));
            picBox1.Image = (Image)rm.GetObject(LabeledEnumAttribute.GetLabel((MechaImage)MechaImage.mecha_BallScrew));
            picBox2.Image = (Image)rm.GetObject(LabeledEnumAttribute.GetLabel((MechaImage)MechaImage.mecha_Belt));
            picBox3.Image = (Image)rm.GetObject(LabeledEnumAttribute.GetLabel((MechaImage)MechaImage.mecha_Table));

            // Highlight shown behind the picture of the checked button. Pictures of unchecked
            // buttons get the system control colour.
            imageEnableBackColor = System.Drawing.Color.FromArgb(0xC0, 0xC0, 0xFF);
            imageDisableBackColor = SystemColors.Control;
        }

        //--------------------------------
        //	SelectMechaType_Load(object sender, System.EventArgs e)
        //		ロードイベント
        //	引数	:
        //	返却値	:
        //--------------------------------
        private void SelectMechaType_Load(object sender, EventArgs e)
        {
        }

        //--------------------------------
        //	mechaTypeRadioBtn_CheckedChanged(object sender, System.EventArgs e)
        //		選択変更イベント
        //	引数	:
        //	返却値	:
        //--------------------------------
        private void mechaTypeRadioBtn_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton btn = (RadioButton)sender;

            // Checking one button in the group box unchecks the one checked before, so this
            // handler runs twice per change: once for the old button, which restores its picture
            // colour, and once for the new one.
            if (btn.Checked)
            {
                this.cntLinkList[btn].BackColor = imageEnableBackColor;

                foreach (WizardType type in unitTypes.Keys)
                {
                    // Matches by control name, not by reference. For example, checking
                    // beltRadioBtn finds the Belt key and sets vmWizardType to WizardType.Belt.
                    if (unitTypes[type].Name == btn.Name) { vmWizardType = type; break; }
                }
            }
            else
            {
                this.cntLinkList[btn].BackColor = imageDisableBackColor;
            }
        }

        //--------------------------------
        //	picBox0_Click(object sender, EventArgs e)
        //		画像クリックイベント
        //	引数	:
        //	返却値	:
        //--------------------------------
        private void picBox0_Click(object sender, EventArgs e)
        {
            foreach (RadioButton mctBtn in cntLinkList.Keys)
            {
                // All four pictures share this handler. The clicked picture is matched to its
                // button, and checking that button raises CheckedChanged, which updates the
                // highlight and vmWizardType.
                if (cntLinkList[mctBtn] == (PictureBox)sender) mctBtn.Checked = true;
            }
        }

        //--------------------------------
        //	GetMechaTypes()
        //		機構タイプ識別子リストを出力
        //	引数	:
        //	返却値	:
        //--------------------------------
        public List<string> GetMechaTypes()
        {
            List<string> mechaTypeIndex = new List<string>();
            // Collects the Name of each radio button in the group box, in its Controls order
            // (linearRadioBtn, motorOnlyRadioBtn, tableRadioBtn, beltRadioBtn, as the designer
            // adds them). The parser requires each of these names to appear as a sectitm name.
            foreach (Control c in this.mechaTypeGrp.Controls)
            {
                if (c is RadioButton) mechaTypeIndex.Add(c.Name);
            }

            return mechaTypeIndex; // 機構タイプの識別子リスト
        }

        //--------------------------------
        //	SetMechaTypesIndex(List<string> mTypeIdx)
        //		機構タイプ識別子リストの読込
        //	引数	:
        //	返却値	:
        //--------------------------------
        public void SetMechaTypesIndex(List<string> mTypeIdx)
        {
            unitTypeIndex = mTypeIdx;
        }

        /************************************/
        /*  IText インタフェース	        */
        /************************************/
        //--------------------------------
        //  AddResource(string controlName, object resource)
        //		リソースデータの格納
        //	引数	: controlName コントロールの名前
        //			: resource    リソース
        //	返却値	: 正常：true 異常：false
        //--------------------------------
        public bool AddResource(string controlName, object resource)
        {
            // コントロール名、リソースがnullならエラー
            if (controlName == null || resource == null)
            {
                // 896 marks a null argument and 302 a name already registered. Both go through
                // SetLastError, which moves them into the shared error range, and the resource
                // table is left unchanged.
                SetLastError(896);
                return false;
            }

            // 既に登録済みならエラー
            if (resourceTable.ContainsKey(controlName))
            {
                SetLastError(302);
                return false;
            }

            // 登録
            resourceTable.Add(controlName, resource);
            return true;
        }

        /************************************/
        /*  IScene インタフェース	        */
        /************************************/
        //--------------------------------
        //  public bool IsDefaultVisible
        //      初期状態での表示・非表示設定可否
        //	返却値	: 常に表示：true
        //--------------------------------
        public bool IsDefaultVisible { get { return true; } }

        //--------------------------------
        //  public bool IsDefaultEnable
        //      初期状態での有効・無効設定可否
        //	返却値	: 常に有効：true
        //--------------------------------
        public bool IsDefaultEnable { get { return true; } }

        //--------------------------------
        //  public bool IsSkip
        //      スキップシーン設定可否
        //	返却値	: 常にスキップできない：false
        //--------------------------------
        public bool IsSkip { get { return false; } }

        //--------------------------------
        //  bool SetDefault()
        //      デフォルト値にViewを設定
        //	返却値	: 正常：true 異常：false
        //--------------------------------
        public bool SetDefault()
        {
            // 表示・非表示有効の時
            if (IsDefaultVisible && IsDefaultEnable)
            {
                // 初回フラグ許可
                IsFirstLoad = true;

                // 初回のシーンロード
                SceneLoad(false);
            }

            // IsDefaultVisible and IsDefaultEnable are both constant true, so SetDefault always
            // forces a full first-time SceneLoad and always returns true.
            return true;
        }

        //--------------------------------
        //  bool SceneInitialize()
        //      シーンの初期化
        //	引数    :
        //	返却値	: true：正常終了 false：異常終了
        //--------------------------------
        public bool SceneInitialize()
        {
            // Viewデータが未初期化状態にする
            IsFirstLoad = true;
            // Only the view model is reloaded here. Resources and controls are refreshed on the
            // next SceneLoad, which finds IsFirstLoad set.
            UpdateViewModel();  // ViewModelを初期データで更新

            return true;
        }

        //--------------------------------
        //  void SceneLoad(bool ReAllocResource = false)
        //      シーンにすべてのデータを読込
        //	引数    : ReAllocResource	: Viewへの再割り当てを行うかのフラグ
        //	返却値	: なし
        //--------------------------------
        public void SceneLoad(bool ReAllocResource = false)
        {
            // 初回ロードまたはリソース再割り当てフラグが立っていた場合
            if (IsFirstLoad || ReAllocResource)
            {
                // リソースのセットを行う
                ResourceUtil.ResourceSet(this, this.Controls.GetEnumerator(), resourceTable);

                // 初回フラグを降ろす
                if (IsFirstLoad) IsFirstLoad = false;
            }

            // 既存のViewModelにて表示値を更新
            UpdateViewModel();

            // 既存のViewにてViewModelの値を更新
            UpdateView(true);
        }

        //--------------------------------
        //  bool SceneDecision(bool isUpdateViewModel)
        //      シーンの確定
        //	引数    : isUpdateViewModel	: ViewModelの更新を行うかのフラグ
        //	返却値	: true：正常終了 false：異常終了
        //--------------------------------
        public bool SceneDecision(bool isUpdateViewModel)
        {
            // パラメータ有効ならViewModelの更新
            if (isUpdateViewModel) UpdateViewModel();

            // Viewが保持するデータをマネージャーに反映
            this.azWizardMan.MechanicalType = this.vmWizardType;

            // 機構タイプの変更前後を比較し、変更があれば表示単位を初期化
            if (this.wizardTypeMecha != this.azWizardMan.WizardMechaType[(int)this.vmWizardType])
            {
                // Runs when the chosen kind's WizardMechaType entry differs from the snapshot
                // taken at the last UpdateViewModel. SetupDisplayUnit maps 0 to radioButton1, so
                // it accepts this value.
                this.azWizardMan.SelectDisplayUnitControlName = 0;
            }

            // Always returns true. When isUpdateViewModel is true, UpdateViewModel runs first and
            // overwrites vmWizardType with the manager's MechanicalType, so that value, not the
            // last checked button, is what gets written back and compared.
            return true;
        }

        //--------------------------------
        //  bool UpdateView(bool isUpdateAll = true)
        //      viewの更新
        //	引数    : isUpdateAll	: すべて適用するかのフラグ
        //	返却値	: true：正常終了 false：異常終了
        //--------------------------------
        public bool UpdateView(bool isUpdateAll = true)
        {
            // Setting Checked raises CheckedChanged when the state actually changes. The handler
            // recolours the pictures and assigns vmWizardType the same value again.
            unitTypes[vmWizardType].Checked = true;

            return true;
        }

        //--------------------------------
        //  void UpdateViewModel()
        //      ビューモデルの更新
        //	返却値	: なし
        //--------------------------------
        public void UpdateViewModel()
        {
            // The order matters because the snapshot index comes from the kind just read. For
            // example, a MechanicalType of Linear stores WizardMechaType[(int)WizardType.Linear].
            this.vmWizardType = this.azWizardMan.MechanicalType;
            this.wizardTypeMecha = this.azWizardMan.WizardMechaType[(int)this.vmWizardType];
        }

        /************************************/
        /*  IError インタフェース	        */
        /************************************/
        //--------------------------------
        //  int LastError { get; protected set; }
        //		直近のエラーコードを返す
        //	返却値	: ILastError.Constantsに定義された値
        //--------------------------------
        public int LastError { get; protected set; }

        //--------------------------------
        //  GetLastError(int errorCode)
        //		エラー値を共通エラー値に変換
        //	引数	: errorCode 変換前エラー値
        //	返却値	: 変換後エラー値
        //--------------------------------
        static int GetLastError(int errorCode)
        {
            // Adds two fixed offsets to the local code, so 896 becomes 1209074560. The other
            // classes use the same first offset with a different second one, so equal local codes
            // stay distinct.
            return errorCode + 1207959552 + 1114112;
        }

        //--------------------------------
        //  SetLastError(int errorCode)
        //		LastErrorをセット
        //	引数	: errorCode セットする前LastError
        //	返却値	: なし
        //--------------------------------
        void SetLastError(int errorCode)
        {
            LastError = GetLastError(errorCode);
        }
    }
}
