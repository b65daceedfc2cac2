/*
 * Binds the dialog's controls to per-control logic tables and runs those logics to initialize
 * controls, refresh them, accept entered values and paste clipboard text into an MSFlexGrid.
 * setLgcTable, initializeLgcTable and updateLgcTable map a control name either to one logic or to
 * a Hashtable keyed by location. The Add*Logic methods here always create the Hashtable form, and
 * grid cells use "row-col" keys counted from the first non-fixed row and column. InitializeView
 * and UpdateView walk the control tree recursively, and SetValue redraws the view through
 * UpdateViewCore after each write. Paste runs CreatePasteDataFromClipboard, SetPasteData,
 * CreatePasteData and CheckPasteRange in turn, then writes the cells and restores their old text
 * if any cell is refused.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using System.Drawing;
using MEXE02CommonLib;
using AxMSFlexGridLib;

namespace VT1Lib
{
    /// <summary>
    /// ViewDataManagerインターフェース実装クラス
    /// </summary>
    public class ElectroDamperInformationDialogViewDataManagerImpl : CmdViewDataManager2, IViewDataManager, ILastError, IViewDataManager2, IViewDataManagerForIPartsView2
    {
        #region クリップボードAPI
        [DllImport("user32.dll")]
        private static extern bool OpenClipboard(int hWndNewOwner);
        [DllImport("user32.dll")]
        private static extern bool EmptyClipboard();
        [DllImport("user32.dll")]
        private static extern bool CloseClipboard();
        #endregion

        /// <summary>Hashtable 定数 DefaultColWidth のキー値</summary>
        protected const string CELLKEY_ROW = "ROW";
        /// <summary>Hashtable 定数 DefaultColWidth のキー値</summary>
        protected const string CELLKEY_COL = "COL";

        /// <summary>initializeView済フラグ</summary>
        protected bool initFlag;

        /// <summary>列幅の初期値テーブル</summary>
        protected Hashtable defColWidthTable = new Hashtable();

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="dataMan"></param>
        public ElectroDamperInformationDialogViewDataManagerImpl(CmdDataManagerImpl dataMan)
            : base(dataMan)
        {
        }

        #region IViewDataManager メンバ

        /// <summary>
        /// 参照先Viewを設定します。<para></para>
        /// MEXEではパース時に呼ばれます。<para></para>
        /// MEXE独自のクラスインスタンス(CmdWaitView等)を使用する場合は、標準のコンテナ(Form、Panel)はNGです。<para></para>
        /// 独自クラスで提供するインタフェースを使用する必要がありますので、ご注意ください。<para></para>
        /// </summary>
        /// <param name="view">参照先View</param>
        public override void SetView(ContainerControl view)
        {
            // ダイアログ表示用View
            if (view is ElectroDamperInformationDialog)
            {
                // Only a view of the dialog type is stored; views of other types are not kept.
                this.view = view;
            }

            System.Collections.IEnumerator enu = this.view.Controls.GetEnumerator();
            while (enu.MoveNext())
            {
                Control ctrl = (Control)enu.Current;
            }
        }
        
        /// <summary>
        /// ビューの初期化を行います。
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool InitializeView()
        {
            // The error is cleared first so that it stays zero when the walk succeeds; the walk
            // starts at the stored view with the initialize table.
            lastError = 0;
            return InitializeViewCore(view, initializeLgcTable);
        }

        /// <summary>
        /// コントロールの初期化を行います。
        /// </summary>
        /// <param name="paretCtrl">親コントロール</param>
        /// <param name="lgcTbl">ロジックテーブル</param>
        /// <returns>処理結果</returns>
        protected override bool InitializeViewCore(Control paretCtrl, Hashtable lgcTbl)
        {
            // Starts true, so a parent with no children, or whose children have no logic and no
            // descendants, succeeds.
            bool chkResult = true;

            System.Collections.IEnumerator enu = paretCtrl.Controls.GetEnumerator();
            while (enu.MoveNext()) // 全コントロールで繰り返し
            {
                Control ctrl = (Control)enu.Current;

                // A Hashtable entry comes from AddInitializeLogic and holds one logic per
                // location, and all of them run on the same control; a control that has an entry
                // is not descended into.
                if (lgcTbl[ctrl.Name] is Hashtable) // ロジックが与えた個数あるコントロール
                {
                    System.Collections.IEnumerator enuCtrlLocationLogic = ((Hashtable)lgcTbl[ctrl.Name]).Values.GetEnumerator();
                    while (enuCtrlLocationLogic.MoveNext()) // 全ロジックで繰り返し
                    {
                        IInitializeLogic ctrlLocationLogic = (IInitializeLogic)enuCtrlLocationLogic.Current;
                        chkResult = ctrlLocationLogic.Initialize(ctrl);
                        if (chkResult == false)
                        {
                            lastError = ctrlLocationLogic.LastError;
                            break;
                        }
                    }
                    // Passes the inner break outward, so the first failing logic stops the whole
                    // walk and leaves that logic's error in lastError.
                    if (chkResult == false)
                    {
                        break;
                    }
                }
                else // ロジックが一つのコントロール
                {
                    // The Hashtable indexer returns null for a name with no entry, which sends the
                    // control to the recursion below.
                    IInitializeLogic ctrlLogic = (IInitializeLogic)lgcTbl[ctrl.Name];

                    if (ctrlLogic != null)
                    {
                        chkResult = ctrlLogic.Initialize(ctrl);
                        if (chkResult == false)
                        {
                            lastError = ctrlLogic.LastError;
                            break;
                        }
                    }
                    else
                    {
                        if (ctrl.Controls.Count > 0) // コントロールが開いている子コントロールをチェックしていく
                        {
                            // Recursing into containers finds logics registered for nested
                            // controls by name, e.g. a grid inside a panel; a failure deeper down
                            // also stops this level.
                            chkResult = InitializeViewCore(ctrl, lgcTbl);
                            if (chkResult == false)
                            {
                                break; // 処理中止
                            }
                        }
                    }
                }
            }

            return chkResult;
        }

        /// <summary>
        /// 指定ビュー内のコントロールの値を指定の値を取得値を設定します。
        /// </summary>
        /// <param name="ctrlName">コントロール名</param>
        /// <param name="location">場所(ＩＰAＲＴＳの場合は行-列</param>
        /// <param name="val">設定値</param>
        /// <returns>処理結果</returns>
        public virtual bool SetValue(string ctrlName, string location, string val)
        {
            // Looks up by control name: a single ISetLogic ignores location, while a Hashtable
            // entry needs the exact location key, e.g. "2-3" for a grid cell.
            object objLocationLogic = setLgcTable[ctrlName];
            ISetLogic locationSetLogic = null;

            if (objLocationLogic is ISetLogic) // コントロールが１つのロジックを持っている
            {
                locationSetLogic = (ISetLogic)setLgcTable[ctrlName];
            }
            else if (objLocationLogic is Hashtable) // コントロールが複数のロジックを持っている
            {
                Hashtable tempHashtable = ((Hashtable)objLocationLogic);

                if (!tempHashtable.ContainsKey(location))
                {
                    // An unknown location, like an unknown control below, gives code 2 with the
                    // class offset added.
                    this.SetLastError(2);
                    return false;
                }

                locationSetLogic = (ISetLogic)tempHashtable[location];
            }
            else
            {
                this.SetLastError(2);
                return false;
            }

            // The value is upper-cased before the logic sees it, e.g. "ab1f" arrives as "AB1F".
            bool chkResult = locationSetLogic.SetValue(val.ToUpper());
            if (!chkResult)
            {
                lastError = locationSetLogic.LastError;
            }
            // The whole view is refreshed whether or not the set succeeded; a refresh failure
            // overwrites lastError but does not change the returned result.
            this.UpdateViewCore(this.view, updateLgcTable); // 画面を強制書き換え

            return chkResult;
        }

        #endregion

        #region IViewDataManager2 メンバ

        #region ビュー更新

        /// <summary>
        /// データ更新イベント時に実行するフォーム上コントロールの初期化を行います。
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool UpdateView()
        {
            this.lastError = 0;
            bool result = UpdateViewCore(view, updateLgcTable);

            // Set after the first refresh even when that refresh failed.
            this.initFlag = true;

            return result;
        }

        /// <summary>
        /// コントロールの更新を行います。
        /// </summary>
        /// <returns>処理結果</returns>
        /// <param name="paretCtrl">親コントロール</param>
        /// <param name="lgcTbl">ロジックテーブル</param>
        protected override bool UpdateViewCore(Control paretCtrl, Hashtable lgcTbl)
        {
            // Works like InitializeViewCore but calls IUpdateLogic.Update: entries run their
            // logics, unregistered containers are walked, and the first false ends the walk.
            bool chkResult = true;

            System.Collections.IEnumerator enu = paretCtrl.Controls.GetEnumerator();
            while (enu.MoveNext()) // 全コントロールで繰り返し
            {
                Control ctrl = (Control)enu.Current;

                if (lgcTbl[ctrl.Name] is Hashtable) // ロジックが与えた個数あるコントロール
                {
                    System.Collections.IEnumerator enuCtrlLocationLogic = ((Hashtable)lgcTbl[ctrl.Name]).Values.GetEnumerator();
                    while (enuCtrlLocationLogic.MoveNext()) // 全ロジックで繰り返し
                    {
                        IUpdateLogic ctrlLocationLogic = (IUpdateLogic)enuCtrlLocationLogic.Current;
                        chkResult = ctrlLocationLogic.Update(ctrl);
                        if (chkResult == false)
                        {
                            lastError = ctrlLocationLogic.LastError;
                            break;
                        }
                    }
                    if (chkResult == false)
                    {
                        break;
                    }
                }
                else // ロジックが一つのコントロール
                {
                    IUpdateLogic ctrlLogic = (IUpdateLogic)lgcTbl[ctrl.Name];

                    if (ctrlLogic != null)
                    {
                        chkResult = ctrlLogic.Update(ctrl);
                        if (chkResult == false)
                        {
                            lastError = ctrlLogic.LastError;
                            break;
                        }
                    }
                    else
                    {
                        if (ctrl.Controls.Count > 0) // コントロールが開いている子コントロールをチェックしていく
                        {
                            chkResult = this.UpdateViewCore(ctrl, lgcTbl);
                            if (chkResult == false)
                            {
                                break; // 処理中止
                            }
                        }
                    }
                }
            }

            return chkResult;
        }
        #endregion

        #region セットロジック関連
        /// <summary>
        /// セットロジックを追加する<para></para>
        /// セットロジックはユーザ操作時にデータマネージャへのデータ入力として使用します。<para></para>
        /// 各アイテムから入力されたデータが正当であるかの判別ロジックです。<para></para>
        /// </summary>
        /// <param name="ctrlName">コントロール名</param>
        /// <param name="location">コントロール内の場所</param>
        /// <param name="setLogic">セットロジック</param>
        /// <returns>処理成否</returns>
        public virtual bool AddSetLogic(string ctrlName, string location, ISetLogic setLogic)
        {
            // Empty names or locations and a null logic are refused with 480; a null ctrlName or
            // location throws on Equals before the check completes.
            if (ctrlName.Equals("") || location.Equals("") || setLogic == null)
            {
                SetLastError(480);
                return false;
            }

            Hashtable ctrlLocationTable = null;

            // ロケーションテーブル取得
            if (!setLgcTable.ContainsKey(ctrlName))
            {
                ctrlLocationTable = new Hashtable();
                setLgcTable.Add(ctrlName, ctrlLocationTable);
            }
            else
            {
                // Assumes the existing entry is a Hashtable; an entry stored as a single logic
                // would make this cast throw.
                ctrlLocationTable = (Hashtable)setLgcTable[ctrlName];
            }

            // キーが存在するかチェック
            if (ctrlLocationTable.ContainsKey(location))
            {
                // Registering the same location twice fails with 480 and keeps the first logic.
                SetLastError(480);
                return false;
            }

            // ロジックを追加
            ctrlLocationTable.Add(location, setLogic);
            return true;
        }
 
        #endregion

        #region 操作ボタン⇔ファンクションキー制御関連

        /// <summary>
        /// イベント名とファンクションキー名の対応テーブルに追加します。<para></para>
        /// </summary>
        /// <param name="eventName">イベント名</param>
        /// <param name="funcKeyName">制御対象ファンクションキー名</param>
        public override bool AddEventNameToFunctionKeyNameTable(string eventName, string funcKeyName)
        {
            // The first mapping for an event name wins; later mappings are ignored and still
            // report success.
            if (!eventNameToFuncNameTable.ContainsKey(eventName))
            {
                eventNameToFuncNameTable.Add(eventName, funcKeyName);
            }
            return true;
        }

        /// <summary>
        /// 関数名を取得し返します。
        /// </summary>
        /// <param name="eventName">機能名</param>
        public override string GetFunctionName(string eventName)
        {
            // 設定ファイルに記載しているイベント名を取得
            if (eventNameToFuncNameTable.ContainsKey(eventName))
            {
                // An unmapped name is returned unchanged, so the caller always gets a name back.
                eventName = (string)eventNameToFuncNameTable[eventName];
            }

            return eventName;
        }

        #endregion
        #endregion

        #region IViewDataManagerForIPartsView2 メンバ

        #region 初期化・更新 ビュー初期化
        /// <summary>
        /// 指定コントロールの初期化を行います。<para></para>
        /// </summary>
        /// <param name="ctrl">対象コントロール</param>
        /// <returns>処理成否true:成功,false:失敗</returns>
        public override bool InitializeView(Control ctrl)
        {
            this.lastError = 0;
            // AddInitializeLogic stores a Hashtable of location logics per control; all of them
            // run, as in InitializeViewCore. Any other entry is a single logic.
            if (this.initializeLgcTable[ctrl.Name] is Hashtable)
            {
                foreach (IInitializeLogic locationLogic in ((Hashtable)this.initializeLgcTable[ctrl.Name]).Values)
                {
                    if (!locationLogic.Initialize(ctrl))
                    {
                        this.lastError = locationLogic.LastError;
                        return false;
                    }
                }
                return true;
            }
            // Reached for single-logic entries and for names with no entry; a name with no entry
            // fails with 486.
            IInitializeLogic initLogic = (IInitializeLogic)this.initializeLgcTable[ctrl.Name];
            if (initLogic == null)
            {
                SetLastError(486);
                return false;
            }
            if (!initLogic.Initialize(ctrl))
            {
                this.lastError = initLogic.LastError;
                return false;
            }
            return true;
        }
        #endregion

        #region 初期化・更新 初期化ロジック
        /// <summary>
        /// コントロール初期化用ロジックを追加します。<para></para>
        /// </summary>
        /// <param name="ctrlName">コントロール名</param>
        /// <param name="location">コントロール内の場所</param>
        /// <param name="initializeLgc">初期化用ロジック</param>
        /// <returns>処理成否true:成功,false:失敗</returns>
        public virtual bool AddInitializeLogic(string ctrlName, string location, IInitializeLogic initializeLgc)
        {
            // Follows the same rules as AddSetLogic: empty or null arguments and a duplicate
            // location fail with 480.
            if (ctrlName.Equals("") || location.Equals("") || initializeLgc == null)
            {
                SetLastError(480);
                return false;
            }

            Hashtable ctrlLocationTable = null;

            // ロケーションテーブル取得
            if (!this.initializeLgcTable.ContainsKey(ctrlName))
            {
                ctrlLocationTable = new Hashtable();
                this.initializeLgcTable.Add(ctrlName, ctrlLocationTable);
            }
            else
            {
                ctrlLocationTable = (Hashtable)this.initializeLgcTable[ctrlName];
            }

            // キーが存在するかチェック
            if (ctrlLocationTable.ContainsKey(location))
            {
                SetLastError(480);
                return false;
            }

            // ロジックを登録
            ctrlLocationTable.Add(location, initializeLgc);

            return true;
        }

        /// <summary>
        /// コントロール更新用ロジックを追加します。<para></para>
        /// </summary>
        /// <param name="ctrlName">コントロール名</param>
        /// <param name="location">コントロール内の場所</param>
        /// <param name="updateLgc">更新用ロジック</param>
        /// <returns>処理成否true:成功,false:失敗</returns>
        public virtual bool AddUpdateLogic(string ctrlName, string location, IUpdateLogic updateLgc)
        {
            // Follows the same rules for the update table that refreshes use.
            if (ctrlName.Equals("") || location.Equals("") || updateLgc == null)
            {
                SetLastError(480);
                return false;
            }

            Hashtable ctrlLocationTable = null;

            // ロケーションテーブル取得
            if (!this.updateLgcTable.ContainsKey(ctrlName))
            {
                ctrlLocationTable = new Hashtable();
                this.updateLgcTable.Add(ctrlName, ctrlLocationTable);
            }
            else
            {
                ctrlLocationTable = (Hashtable)this.updateLgcTable[ctrlName];
            }

            // キーが存在するかチェック
            if (ctrlLocationTable.ContainsKey(location))
            {
                SetLastError(480);
                return false;
            }

            // ロジックを登録
            ctrlLocationTable.Add(location, updateLgc);

            return true;
        }
        #endregion

        #region MSFlexGrid コントロール
        #region ペーストの動作確認用関数
        /// <summary>
        /// 機能仕様IPartsView/v3.5/機能仕様_テーブル形データ編集コントロール.doc<para></para>
        /// pastの動作を確認するための代替メソッド(リボンは初期化されていないため、メンバのみ初期化を行います。)<para></para>
        /// </summary>
        /// <param name="axMsFlexGrid">対処となるMSFlexGridContorol</param>
        /// <returns>代替メソッドの処理結果</returns>
        public virtual bool InitializeParts(AxMSFlexGrid axMsFlexGrid)
        {
            bool chkResult = true;
            ArrayList tKeyList = new ArrayList();

            // Selection bounds are made relative to the first non-fixed column and row to match
            // the "row-col" keys; e.g. Col 4 with 1 fixed column gives 3.
            int colFrom = axMsFlexGrid.Col - axMsFlexGrid.FixedCols;
            int colTo = axMsFlexGrid.ColSel - axMsFlexGrid.FixedCols;
            int rowFrom = axMsFlexGrid.Row - axMsFlexGrid.FixedRows;
            int rowTo = axMsFlexGrid.RowSel - axMsFlexGrid.FixedRows;

            // Col and Row are the anchor and ColSel and RowSel the other corner, so the pair is
            // swapped when the selection was made leftward or upward.
            if (colFrom > colTo)
            {
                colFrom = axMsFlexGrid.ColSel - axMsFlexGrid.FixedCols;
                colTo = axMsFlexGrid.Col - axMsFlexGrid.FixedCols;
            }

            if (rowFrom > rowTo)
            {
                rowFrom = axMsFlexGrid.RowSel - axMsFlexGrid.FixedRows;
                rowTo = axMsFlexGrid.Row - axMsFlexGrid.FixedRows;
            }

            for (int cols = colFrom; cols <= colTo; cols++)
            {
                for (int rows = rowFrom; rows <= rowTo; rows++)
                {
                    // Logics are looked up under the grid's parent control name, not under the
                    // grid's own name.
                    if (setLgcTable.ContainsKey(axMsFlexGrid.Parent.Name)
                        && setLgcTable[axMsFlexGrid.Parent.Name] is Hashtable)
                    {
                        Hashtable logicHt = (Hashtable)setLgcTable[axMsFlexGrid.Parent.Name];
                        // Cells without a registered logic are skipped; the returned value stays
                        // true whatever Initialize returns.
                        if (logicHt.ContainsKey(rows + "-" + cols))
                        {
                            ((IInitializeLogic)logicHt[rows + "-" + cols]).Initialize(axMsFlexGrid);
                        }
                    }
                }
            }

            return chkResult;
        }
        #endregion

        #region 貼り付け機能
        /// <summary>
        /// コントロールにデータを貼り付けます。
        /// </summary>
        /// <param name="axMsFlexGrid">対象のＭＳＦｌｅｘＧｒｉｄＣｏｎｔｒｏｌ</param>
        /// <param name="ControlName">対処となるコントロールの名前</param>
        /// <returns>処理結果</returns>
        public virtual bool Paste(AxMSFlexGrid axMsFlexGrid, string ControlName)
        {
            bool chkResult = true;
            String[][] pastData = null;
            ArrayList tKeyList = new ArrayList();

            // クリップボードから貼り付けるデータを生成
            chkResult = CreatePasteDataFromClipboard(axMsFlexGrid, ref pastData);
            // Any failure while building the paste data is reported here as 5824, which replaces a
            // clipboard-specific code set further down.
            if (!chkResult)
            {
                SetLastError(5824);
                return false;
            }

            // The target control must have per-location set logics; a single logic or no entry
            // refuses the paste.
            if (!setLgcTable.ContainsKey(ControlName) || !(setLgcTable[ControlName] is Hashtable))
            {
                lastError = 2562;
                return false;
            }
            Hashtable logicHash = (Hashtable)setLgcTable[ControlName];
            // Holds each touched cell's previous grid text under its key so that a failed paste
            // can be undone.
            Hashtable checkBackOld = new Hashtable();
            // Math.Min takes the top-left corner whichever way the selection was dragged; e.g. Row
            // 5 with RowSel 3 gives 3.
            int fromRow = Math.Min(axMsFlexGrid.Row, axMsFlexGrid.RowSel);
            int fromCol = Math.Min(axMsFlexGrid.Col, axMsFlexGrid.ColSel);

            // pastData is indexed [col][row], so every column is written, starting at the selection's
            // upper row and left column, whichever way it was dragged. A refused cell ends both loops.
            for (int cols = 0; chkResult && cols < pastData.Length; cols++)
            {
                for (int rows = 0; rows < pastData[0].Length; rows++)
                {
                    // Keys are relative to the fixed area: with 1 fixed row and 1 fixed column,
                    // grid cell row 3, column 2 gets the key "2-1".
                    string keyVal = ((fromRow - axMsFlexGrid.FixedRows) + rows) + "-" +
                                    ((fromCol - axMsFlexGrid.FixedCols) + cols);

                    // Cells without a set logic are skipped, keep their text and are not saved for
                    // rollback.
                    if (logicHash[keyVal] != null && logicHash[keyVal] is ISetLogic)
                    {
                        // The old text is saved before SetValue, so the refused cell itself is
                        // also restored.
                        checkBackOld.Add(keyVal, axMsFlexGrid.get_TextMatrix(fromRow + rows, fromCol + cols));

                        string keyData = pastData[cols][rows];
                        chkResult = ((ISetLogic)logicHash[keyVal]).SetValue(keyData);
                        if (!chkResult)
                        {
                            SetLastError(5826);
                            break;
                        }
                    }
                }
            }
            if (!chkResult)
            {
                // Rollback writes the saved texts back through the same set logics; their results
                // are ignored and chkResult stays false.
                foreach (String key in checkBackOld.Keys)
                {
                    if (logicHash[key] != null && logicHash[key] is ISetLogic)
                    {
                        ((ISetLogic)logicHash[key]).SetValue((string)checkBackOld[key]);
                    }
                }
            }
            return chkResult;
        }

        /// <summary>
        /// クリップボードから貼り付けのためのデータ生成
        /// </summary>
        /// <param name="axMsFlexGrid">対象のＭＳＦｌｅｘＧｒｉｄＣｏｎｔｒｏｌ</param>
        /// <param name="pasteDataList">貼り付けるデータ</param>
        /// <returns></returns>
        protected virtual bool CreatePasteDataFromClipboard(AxMSFlexGrid axMsFlexGrid, ref String[][] pasteDataList)
        {
            // Starts false, so clipboard content without a text format returns false with no error
            // code set here; Paste then records 5824.
            bool chkResult = false;
            int fromCol = axMsFlexGrid.Col;
            int fromRow = axMsFlexGrid.Row;
            int toCol = axMsFlexGrid.ColSel;
            int toRow = axMsFlexGrid.RowSel;

            if (fromCol > toCol)
            {
                fromCol = axMsFlexGrid.ColSel;
                toCol = axMsFlexGrid.Col;
            }
            if (fromRow > toRow)
            {
                fromRow = axMsFlexGrid.RowSel;
                toRow = axMsFlexGrid.Row;
            }

            // Only Width and Height are used later; e.g. Col 2, ColSel 4, Row 1, RowSel 1 gives an
            // area 3 wide and 1 high.
            Rectangle pasteRect = new Rectangle(fromCol, fromRow, toCol - fromCol + 1, toRow - fromRow + 1);
            IDataObject tIdataObj;
            try
            {
                // Clipboard access throws ExternalException when the clipboard cannot be opened
                // and ThreadStateException when the thread is not STA; each case maps to its own
                // code.
                tIdataObj = Clipboard.GetDataObject();
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                SetLastError(3073);
                return false;
            }
            catch (System.Threading.ThreadStateException)
            {
                SetLastError(3074);
                return false;
            }
            catch (System.Exception)
            {
                SetLastError(3075);
                return false;
            }

            object objPasteData = tIdataObj.GetData(DataFormats.Text);
            string copyStrData = "";
            if (objPasteData != null)
            {
                string[][] copyDataList = null;

                copyStrData = objPasteData.ToString();
                chkResult = SetPasteData(copyStrData, ref copyDataList);
                if (chkResult)
                {
                    // The steps are chained so each one runs only after the previous one succeeds;
                    // the first failure's code stays in lastError.
                    chkResult = CreatePasteData(pasteRect, copyDataList, ref pasteDataList);
                    if (chkResult)
                    {
                        chkResult = CheckPasteRange(axMsFlexGrid, pasteDataList);
                    }
                }
            }
            return chkResult;
        }

        /// <summary>
        /// 中間形式の貼り付け用データ文字列生成
        /// </summary>
        /// <param name="textData">クリップボードから获得した元データ</param>
        /// <param name="dataList">中間形式の表現へ変換されたデータ</param>
        /// <returns></returns>
        protected virtual bool SetPasteData(string textData, ref string[][] dataList)
        {
            string[] textDataRow = null;
            string[] textDataCol = null;
            int commonNum;
            int rowNum;

            ConvertUtil.SplitLineData(textData, ref textDataRow);
            // Empty clipboard text gives no lines and is refused before textDataCol.Length is read.
            if (textDataRow.Length != 0)
            {
                ConvertUtil.SplitSeparateData(textDataRow[0], ref textDataCol);
            }
            else
            {
                SetLastError(5824);
                return false;
            }
            // The first line fixes the column count, and every line must have exactly that many
            // fields or the whole text is refused with 5824.
            commonNum = textDataCol.Length;
            rowNum = textDataRow.Length;
            // The result is column-major, dataList[col][row]; e.g. text with 2 lines of 3 fields
            // gives 3 arrays of length 2.
            dataList = new string[commonNum][];
            for (int cols = 0; cols < commonNum; cols++)
            {
                dataList[cols] = new string[rowNum];
            }
            for (int rows = 0; rows < rowNum; rows++)
            {
                ConvertUtil.SplitSeparateData(textDataRow[rows], ref textDataCol);
                if (textDataCol.Length == commonNum)
                {
                    for (int cols = 0; cols < commonNum; cols++)
                    {
                        dataList[cols][rows] = textDataCol[cols];
                    }
                }
                else
                {
                    SetLastError(5824);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ペースト用のデータ生成
        /// </summary>
        /// <param name="pasteRect">貼り付け範囲</param>
        /// <param name="baseData">貼り付け用元データ</param>
        /// <param name="pasteData">貼り付け用データ</param>
        /// <returns></returns>
        protected virtual bool CreatePasteData(Rectangle pasteRect, string[][] baseData, ref string[][] pasteData)
        {
            bool chkResult = false;
            int baseCol = baseData.Length;
            // baseData[0] gives the row count because every column has the same length.
            int baseRow = baseData[0].Length;
            int pasteCol = pasteRect.Width;
            int pasteRow = pasteRect.Height;
            int col;
            int row;

            // A selection one cell wide or high takes the clipboard block's size in that
            // direction, so a paste into a single cell writes the whole block.
            if (pasteCol == 1)
            {
                pasteCol = baseCol;
            }
            if (pasteRow == 1)
            {
                pasteRow = baseRow;
            }
            // Otherwise the selection must be a whole multiple of the block; e.g. a 4 by 2
            // selection with a 2 by 1 block repeats it twice across and twice down, while 3
            // selected columns with 2 copied fail with 5824.
            if (pasteCol >= baseCol
                && pasteRow >= baseRow
                && pasteCol % baseCol == 0
                && pasteRow % baseRow == 0)
            {
                pasteData = new string[pasteCol][];
                // The outer loops step by the block size and the inner loops copy one block, so
                // each target cell gets the block value at its position modulo the block size.
                for (int paste_cols = 0; paste_cols < pasteCol; paste_cols += baseCol)
                {
                    for (col = 0; col < baseCol; col++)
                    {
                        pasteData[col + paste_cols] = new string[pasteRow];
                        for (int paste_rows = 0; paste_rows < pasteRow; paste_rows += baseRow)
                        {
                            for (row = 0; row < baseRow; row++)
                            {
                                pasteData[col + paste_cols][row + paste_rows] = baseData[col][row];
                            }
                        }
                    }
                }
                chkResult = true;
            }
            if (!chkResult)
            {
                SetLastError(5824);
            }

            return chkResult;
        }

        /// <summary>
        /// グリッドの範囲内かどうかをチェックします。
        /// </summary>
        /// <param name="axMSFlexGrid"></param>
        /// <param name="pasteDataList"></param>
        /// <returns></returns>
        protected virtual bool CheckPasteRange(AxMSFlexGrid axMSFlexGrid, string[][] pasteDataList)
        {
            bool chkResult = true;
            // Uses absolute grid indexes, fixed rows and columns included, because Cols and Rows
            // count those too.
            int fromCol = axMSFlexGrid.Col;
            int fromRow = axMSFlexGrid.Row;

            if (fromCol > axMSFlexGrid.ColSel)
            {
                fromCol = axMSFlexGrid.ColSel;
            }
            if (fromRow > axMSFlexGrid.RowSel)
            {
                fromRow = axMSFlexGrid.RowSel;
            }

            // The last written column is fromCol + width - 1 and must not pass Cols - 1; e.g. Cols
            // 5, fromCol 3 and 3 columns reach 5 and fail.
            if (pasteDataList.Length + fromCol - 1> axMSFlexGrid.Cols - 1)
            {
                chkResult = false;
            }

            // Applies the same bound to rows, using the inner length of the column-major list as
            // the row count.
            if (pasteDataList[0].Length + fromRow - 1 > axMSFlexGrid.Rows - 1)
            {
                chkResult = false;
            }

            if (!chkResult)
            {
                SetLastError(5824);
            }
            return chkResult;
        }
        #endregion

        /// <summary>
        /// 指定のコントロールが編集可能なコントロールかを調べます<para></para>
        /// </summary>
        /// <param name="ctrl">対象コントロール</param>
        /// <param name="row">対象の行位置</param>
        /// <param name="col">対象の列位置</param>
        public virtual bool IsGridEditable(Control ctrl, int row, int col)
        {
            // A cell is editable only when its "row-col" key is registered in the control's
            // per-location set table; a single-logic entry gives false.
            return (setLgcTable.ContainsKey(ctrl.Name) &&
                    setLgcTable[ctrl.Name] is Hashtable &&
                    ((Hashtable)setLgcTable[ctrl.Name]).ContainsKey(row + "-" + col));
        }
        #endregion

        #endregion

        #region ILastError メンバ

        private int GetLastError(int errorCode)
        {
            // Adds this class's fixed offsets, e.g. 480 becomes 480 + 0x18000000 + 0x02960000.
            return errorCode + 0x18000000 + 0x02960000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        #endregion
    }
}
