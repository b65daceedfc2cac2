/*
 * Shows a wizard page with three radio buttons, each tied to a unit code, and keeps the selected
 * code in step with AZWizardViewManager.SelectDisplayUnitControlName. UpdateViewModel loads the
 * manager's code and falls back to the first mapped code when that code is not mapped. UpdateView
 * checks the matching button, enables only the codes MechaSpecViewManager reports as configurable
 * for the current mechanism, and fills each label from a resource template. SceneDecision writes
 * the code back to the manager. SceneLoad applies resources on the first load and then runs
 * UpdateViewModel and UpdateView in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;

using MEXE02CommonLib;

namespace WizardLib.View.AZ
{
    public partial class SetupDisplayUnit : UserControl, IScene, ILastError, IResourceData
    {
        protected MEXE02CommonLib.IDocument doc;
        protected AZWizardViewManager azWizardMan;
        protected IMechaSpecManager mechaSpecMan;

        /// <summary>
        /// Code of the selected button. Once UpdateViewModel has run, it always holds one of the
        /// values in cnrMechaIndex, because both writers take it only from that map.
        /// </summary>
        int vmDisplayUnit;
        /// <summary>
        /// Maps a radio-button name to its unit code. A button missing from this map is ignored by
        /// the handler and left untouched by UpdateView.
        /// </summary>
        protected Dictionary<string, int> cnrMechaIndex;
        /// <summary>
        /// Maps a placeholder token in the label template to the MEC_CALC value whose text replaces
        /// it.
        /// </summary>
        protected Dictionary<string, MEC_CALC> convText;

        protected System.Collections.Hashtable resourceTable = new System.Collections.Hashtable();
        protected bool IsFirstLoad = true;

        /**************************/
        /*  public メンバ             */
        /**************************/

        //--------------------------------
        //	SetupDisplayUnit(MEXE02CommonLib.IDocument doc)
        //		コンストラクタ
        //	引数	: doc 編集対象
        //	返却値	: なし
        //--------------------------------
        public SetupDisplayUnit(MEXE02CommonLib.IDocument doc)
        {
            InitializeComponent();
            LastError = 0;

            this.doc = doc;
            // The manager comes from the document's property bag and is dereferenced by every
            // scene method.
            azWizardMan = (AZWizardViewManager)this.doc.GetProperty("AZWizardViewManager");

            // RadioButtonの名前とXMLの機構識別子の結合
            convText = new Dictionary<string, MEC_CALC> { { "$_pos_$", MEC_CALC.POS }, { "$_spd_$", MEC_CALC.VEL } };
            // No button has code 1, so a manager value of 1 fails the ContainsValue test in
            // UpdateViewModel and is replaced by the first entry's code.
            cnrMechaIndex = new Dictionary<string, int> { { "radioButton1", 0 }, { "radioButton2", 2 }, { "radioButton3", 3 } };
        }

        //--------------------------------
        //	SetupDisplayUnit_Load(object sender, System.EventArgs e)
        //		ロードイベント
        //	引数	:
        //	返却値	:
        //--------------------------------
        private void SetupDisplayUnit_Load(object sender, EventArgs e)
        {
        }

        //--------------------------------
        //	radioButton1_CheckedChanged(object sender, System.EventArgs e)
        //		選択変更イベント
        //	引数	:
        //	返却値	:
        //--------------------------------
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton btn = (RadioButton)sender;

            // The name check keeps buttons not in cnrMechaIndex from raising KeyNotFoundException.
            // An uncheck event changes nothing, because the newly checked button's own event sets
            // the code.
            if (btn.Checked && cnrMechaIndex.ContainsKey(btn.Name))
            {
                this.vmDisplayUnit = cnrMechaIndex[btn.Name];
            }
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
                // 896 marks a null argument and 302 a name already registered. Both are shifted by
                // SetLastError, and the table stays unchanged.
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

            // Both flags are constant true, so a full first-time SceneLoad always runs and the
            // result is always true.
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
            // Only the view model is reloaded here. Resources are applied again on the next
            // SceneLoad because IsFirstLoad is set.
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
            this.azWizardMan.SelectDisplayUnitControlName = this.vmDisplayUnit;

            // Always returns true. SelectMechaType's SceneDecision may later overwrite this value
            // with 0 when the mechanism changes.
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
            // Picks the mechanism entry for the kind chosen on the mechanism page; the
            // configurable units below depend on it.
            MEC_TYPE calcUnit = this.azWizardMan.WizardMechaType[(int)this.azWizardMan.MechanicalType];

            // Codes the spec manager allows for that mechanism; a button whose code is not in this
            // list is disabled. The manager is looked up again on every call.
            List<int> enbMecType = ((IMechaSpecViewManager)this.doc.GetProperty("MechaSpecViewManager")).GetConfigurableUnits(calcUnit).ToList();

            // 割り当て型（単体機構、複数機構）にあわせて、コントロールを再表示する
            this.azWizardMan.EnumerationControls(this.Controls, (ctr) =>
                {
                    // Only registered radio buttons are changed; any other control passed to the
                    // callback is left as it is.
                    if (ctr is RadioButton && cnrMechaIndex.ContainsKey(((RadioButton)ctr).Name))    // ラジオボタンかつ登録識別子内
                    {
                        // 識別子から選択肢の機構識別子を取得してレイアウト設定
                        int mCode = cnrMechaIndex[((RadioButton)ctr).Name];
                        // Only the matching button is checked, and the group box clears the
                        // others. A checked button can still be disabled on the next line when its
                        // code is not configurable.
                        if (mCode == vmDisplayUnit) ((RadioButton)ctr).Checked = true;
                        ((RadioButton)ctr).Enabled = enbMecType.Contains(mCode);

                        // ラジオボタン横のテキストを生成
                        String dynaText = resourceTable["sctbacetxtrdb"].ToString();
                        // The template stored under sctbacetxtrdb must have been added through
                        // AddResource: a Hashtable returns null for a missing key, and ToString
                        // then throws. For radioButton2, '$_pos_$' becomes GetMechaType(2,
                        // MEC_CALC.POS) and '$_spd_$' becomes GetMechaType(2, MEC_CALC.VEL).
                        foreach (String target in convText.Keys)
                        {
                            dynaText = dynaText.Replace(target, this.azWizardMan.GetMechaType(cnrMechaIndex[ctr.Name], convText[target]));
                        }
                        // The label is rebuilt from the original template on every call, so
                        // replacements never pile up across calls.
                        ctr.Text = dynaText;
                    }
                }
            );

            // Always returns true.
            return true;
        }

        //--------------------------------
        //  void UpdateViewModel()
        //      ビューモデルの更新
        //	返却値	: なし
        //--------------------------------
        public void UpdateViewModel()
        {
            // 登録済みのコントロール名称（の機構）を保有？
            if (cnrMechaIndex.ContainsValue(azWizardMan.SelectDisplayUnitControlName))
            {
                // 保有の場合は設定を読み込む
                this.vmDisplayUnit = azWizardMan.SelectDisplayUnitControlName;
            }
            else
            {
                // 未保有の場合は最初の設定を読み込む
                this.vmDisplayUnit = cnrMechaIndex.First().Value;
            }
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
            // Uses the same first offset as the other classes with its own second one, so 302
            // becomes 1209205038.
            return errorCode + 1207959552 + 1245184;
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
