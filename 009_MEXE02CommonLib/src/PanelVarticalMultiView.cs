/*
 * Shows two views side by side in a split container and forwards lifecycle calls to function
 * objects held by the data manager. The constructor takes the view managers stored under keys "1"
 * and "2" of the shared table, creates one view from each, and docks them into panel1 and panel2.
 * Start, PreStop, Stop and ErrorStop look up a function by key, run it and record the first
 * nonzero error code in lastError. Port errors are forwarded to the panel's own view manager.
 * UpdateView and EndEdit delegate to the managers in the table. SetClientWindowManager must be
 * called before the control receives focus, because OnEnter uses it.
 */
namespace MEXE02CommonLib
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// 複数のViewを縦置きした垂直PanelView
    /// </summary>
    public class PanelVarticalMultiView : UserControl, IUserControlEx, ISetToolTip
    {
        #region プライベート変数

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Set after a successful Stop or after any ErrorStop, so that later Stop and ErrorStop
        /// calls return at once; Start clears it.
        /// </summary>
        private bool stopflg = false;
        /// <summary>
        /// True only while Stop is running its function, so a nested Stop call made meanwhile
        /// returns without running it again.
        /// </summary>
        private bool stopDo = false;
        /// <summary>
        /// Same guard as stopDo, for ErrorStop.
        /// </summary>
        private bool errorStopDo = false;
        /// <summary>パネルに所属するビューマネージャのコレクション</summary>
        private System.Collections.Hashtable panelViewManTable = null;
        /// <summary>トップビューマネージャ</summary>
        private IViewManager topViewMan = null;
        /// <summary>ビューマネージャ</summary>
        private IViewManager viewMan = null;
        /// <summary>クライアントウィンドウマネージャ</summary>
        private ClientWindowManager clientWinMan = null;
        /// <summary>最終エラー</summary>
        private int lastError = 0;
        /// <summary>データマネージャ</summary>
        private IEditDataManager dataMan = null;
        /// <summary>
        /// Pane 2 is the fixed pane with a minimum of 290 pixels, so resizing the control changes
        /// only pane 1.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainer1;
        /// <summary>
        /// Receives the view created by the manager under key "1".
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Receives the view created by the manager under key "2"; it scrolls when smaller than
        /// 290x585.
        /// </summary>
        private System.Windows.Forms.Panel panel2;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// クラスの新しいインスタンスを初期化します
        /// </summary>
        /// <param name="topViewMan">トップビューマネージャ</param>
        /// <param name="viewMan">ビューマネージャ</param>
        /// <param name="dataMan">データマネージャ</param>
        /// <param name="panelViewManTable">所属ビューマネージャ</param>
        public PanelVarticalMultiView(IViewManager topViewMan, IViewManager viewMan, IEditDataManager dataMan, System.Collections.Hashtable panelViewManTable)
        {
            // Must run first so that panel1 and panel2 exist before InitializeView adds views to
            // them.
            InitializeComponent();

            this.topViewMan = topViewMan;
            this.viewMan = viewMan;
            this.dataMan = dataMan;
            this.panelViewManTable = panelViewManTable;

            int cnt = this.panelViewManTable.Count;


            this.InitializeView();
        }

        private void InitializeView()
        {
            UserControl userControl;

            // The table must hold an IViewManager under the string key "1"; a missing key gives
            // null from the Hashtable, and the call throws.
            userControl = ((IViewManager)panelViewManTable["1"]).CreateView();
            // Fill docking sizes the view to panel1, which itself fills pane 1.
            userControl.Dock = DockStyle.Fill;
            panel1.Controls.Add(userControl);

            userControl = ((IViewManager)panelViewManTable["2"]).CreateView();
            userControl.Dock = DockStyle.Fill;
            panel2.Controls.Add(userControl);

        }

        #endregion

        /// <summary>
		/// ビューの更新
		/// </summary>
		/// <returns>結果</returns>
		public bool UpdateView()
		{
			// 初期化
			this.lastError = 0;

            // Managers are updated in the order "1" then "2"; if "1" fails, "2" is not updated and
            // the code from "1" is kept.
            IViewManager manager = (IViewManager)this.panelViewManTable["1"];
            if (manager.UpdateView() == false)
            {
                this.lastError = manager.LastError;
                return false;
            }

            manager = (IViewManager)this.panelViewManTable["2"];
            bool result = manager.UpdateView();

            if (result == false)
            {
                this.lastError = manager.LastError;
            }

		    return result;
		}

        /// <summary>
        /// パネルが使用するDOメソッドを開始する
        /// </summary>
        /// <returns>返却値<value>true</value>:成功、<value>false</value> :失敗</returns>
        public virtual bool Start()
        {
            // Clears earlier errors so that LastError reflects only this start.
            this.lastError = 0;

            // Re-arms Stop and ErrorStop after an earlier stop.
            this.stopflg = false;

            // Passing true lets port errors from the start function reach the view manager.
            return this.LoadDoFunction("StartFunction", true);
        }

        /// <summary>
        /// プリストップ
        /// </summary>
        /// <param name="shutdown">SHUTDOWNかどうか</param>
        /// <returns>結果</returns>
        public virtual bool PreStop(bool shutdown)
        {
            this.lastError = 0;

            string functionKey = "PreStopFunction";
            if (shutdown == true)
            {
                // Shutdown uses its own function key; if the data manager has no function under
                // that key, the call succeeds and runs nothing.
                functionKey = "ShutDownPreStopFunction";
            }

            return this.LoadDoPreStopFunction(functionKey);            
        }

        /// <summary>
        /// パネルが使用するDOメソッドを停止する
        /// </summary>
        public virtual void Stop()
        {
            if (this.stopflg == true)
            {
                // すでに呼ばれている
                return;
            }

            if (this.stopDo == true)
            {
                // ストップ処理中
                return;
            }

            this.stopDo = true;

            // stopflg is set only on success, so a failed Stop can be retried; lastError is not
            // cleared, so an error from an earlier call stays in place.
            if (this.LoadDoFunction("StopFunction", true) == true)
            {
                this.stopflg = true;
            }

            this.stopDo = false;
        }

        /// <summary>
        /// パネルが使用するDOメソッドをエラー停止する
        /// </summary>
        public virtual void ErrorStop()
        {
            if (this.stopflg == true)
            {
                // すでに呼ばれている
                return;
            }

            if (this.errorStopDo == true)
            {
                // ストップ処理中
                return;
            }

            this.errorStopDo = true;

            // Passing false skips port error notification, and the result is ignored: the panel
            // counts as stopped even if the function fails.
            this.LoadDoFunction("ErrorStopFunction", false);

            this.stopflg = true;
            this.errorStopDo = false;
        }

        #region プロテクトメソッド

        /// <summary>
        /// パネルが使用する指定されたキーのDOメソッドを開始する
        /// </summary>
        /// <param name="key">ファンクションデータのキー</param>
        /// <returns>返却値<value>true</value>:成功、<value>false</value> :失敗</returns>
        protected virtual bool LoadDoFunction(string key, bool errorNotifyCheck)
        {
            // dataMan must actually be a DataManagerBaseImpl, or the cast throws; a key with no
            // function is treated as success.
            IFunction function = ((DataManagerBaseImpl)this.dataMan).GetFunction(key);

            if (function == null)
            {
                return true;
            }

            bool result = function.DoFunction();
            if (!result)
            {
                // The first error wins. If a failed Start left lastError at 5, a failing Stop with
                // code 7 still leaves 5, because Stop does not reset it.
                if (this.lastError == 0)
                {
                    this.lastError = function.LastError;
                }

                if (errorNotifyCheck == true)
                {
                    // Only codes accepted by CheckPortError are passed to this panel's
                    // viewMan.ErrorNotify.
                    if (((DataManagerBaseImpl)this.dataMan).CheckPortError(function.LastError) == true)
                    {
                        this.viewMan.ErrorNotify(function.LastError);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// パネルが使用する指定されたキーのDOメソッドを開始する
        /// </summary>
        /// <param name="key">ファンクションデータのキー</param>
        /// <returns>返却値<value>true</value>:成功、<value>false</value> :失敗</returns>
        protected virtual bool LoadDoPreStopFunction(string key)
        {
            IFunction function = ((DataManagerBaseImpl)this.dataMan).GetFunction(key);

            if (function == null)
            {
                return true;
            }

            bool result = function.DoFunction();

            // Unlike LoadDoFunction, failure is judged by function.LastError rather than the
            // return value. A true return with LastError 3 becomes false and records 3, while a
            // false return with LastError 0 stays false and records nothing.
            if (function.LastError != 0)
            {
                if (this.lastError == 0)
                {
                    this.lastError = function.LastError;
                }

                // Port errors are always checked here; there is no flag to turn notification off.
                if (((DataManagerBaseImpl)this.dataMan).CheckPortError(function.LastError) == true)
                {
                    this.viewMan.ErrorNotify(function.LastError);
                }

                result = false;
            }

            return result;
        }

        /// <summary>
        /// パネルサイズを変更する
        /// </summary>
        public void UpdateSize(int width, int height)
        {
            // Places the control at its parent's origin with the given width and height.
            this.UpdateBounds(0, 0, width, height);
        }

        /// <summary>
        /// パネルにタブストップとフォーカスを許可しない
        /// </summary>
        public void DisableTabStop()
        {
            // Turning Enabled off and back on makes the control give up focus, which it may hold
            // when TabStop is switched off.
            this.TabStop = false;
            // フォーカスを持ってるかも
            this.Enabled = false;
            this.Enabled = true;
        }

        /// <summary>
        /// パネルにタブストップとフォーカスを許可する
        /// </summary>
        public void EnableTabStop()
        {
            this.TabStop = true;
        }

        /// <summary>
        /// Delegates to the overridable EndEdit so that derived panels can change how edits are
        /// committed.
        /// </summary>
        public virtual void FinishEditing()
        {
            // 操作をする前に他タブの値をチェックする(EndEdit)
            this.EndEdit();
        }

        /// <summary>
        /// パネルのView上の編集状態を終了し、値を確定させます。
        /// </summary>
        protected virtual void EndEdit()
        {
            // Iterates every manager in the table, not only "1" and "2", in the Hashtable's
            // unspecified order; managers that are not IEditViewManager are skipped.
            foreach (IViewManager viewMan in this.panelViewManTable.Values)
            {
                if (viewMan is IEditViewManager)
                {
                    ((IEditViewManager)viewMan).FinishEditing();
                }
            }
        }

        /// <summary>
        /// クエリパネル作成に使用したクライアントウィンドウマネージャをセットする
        /// </summary>
        /// <param name="clientWinMan">クライアントウィンドウマネージャ</param>
        public void SetClientWindowManager(ClientWindowManager clientWinMan)
        {
            this.clientWinMan = clientWinMan;
        }

        private void OnEnter(object sender, EventArgs e)
        {
            // Entering the control marks its own view manager as the client window's active one;
            // clientWinMan must already be set.
            this.clientWinMan.ActiveViewManagerName = this.viewMan.ViewManagerName;
        }


        /// <summary>
        /// ツールチップをセットする
        /// </summary>
        /// <param name="toolTipController">ツールチップコントローラ</param>
        public virtual void SetToolTip(ToolTipController toolTipController)
        {
            // Only the direct children of each panel, the views added in InitializeView, receive
            // the controller, and only if they implement ISetToolTip.
            foreach (Control child in this.panel1.Controls)
            {
                if (child is ISetToolTip)
                {
                    ((ISetToolTip)child).SetToolTip(toolTipController);
                }
            }

            foreach (Control child in this.panel2.Controls)
            {
                if (child is ISetToolTip)
                {
                    ((ISetToolTip)child).SetToolTip(toolTipController);
                }
            }
        }


        /// <summary>
        /// 最終エラー
        /// </summary>
        public int LastError
        {
            get { return this.lastError; }
        }

        /// <summary>
        /// 最終のエラー番号を取得する
        /// </summary>
        /// <param name="errorCode">エラー番号</param>
        /// <returns>取得した最終のエラー番号</returns>
        private int GetLastError(int errorCode)
        {
            // Adds a fixed offset to the given code.
            return errorCode + 10551296;
        }

        /// <summary>
        /// 最終のエラー番号をセットする
        /// </summary>
        /// <param name="errorCode">エラー番号</param>
        private void SetLastError(int errorCode)
        {
            // Overwrites lastError unconditionally, unlike the first-error rule in LoadDoFunction.
            this.lastError = this.GetLastError(errorCode);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; child controls are disposed by
            // base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            this.splitContainer1.Panel2MinSize = 290;
            this.splitContainer1.Size = new System.Drawing.Size(766, 624);
            this.splitContainer1.SplitterDistance = 468;
            this.splitContainer1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(464, 620);
            this.panel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.AutoScroll = true;
            this.panel2.AutoScrollMinSize = new System.Drawing.Size(290, 585);
            this.panel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(290, 620);
            this.panel2.TabIndex = 0;
            // 
            // PanelVarticalMultiView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer1);
            this.Name = "PanelVarticalMultiView";
            this.Size = new System.Drawing.Size(766, 624);
            this.Enter += new System.EventHandler(this.OnEnter);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
