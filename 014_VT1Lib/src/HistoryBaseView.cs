/*
 * Provides an abstract Windows Forms base for history screens. InitializeView clears lastError,
 * applies resource texts, binds and initializes the view data manager, then calls UpdateView.
 * UpdateResource applies the resource table to every control in controlList and then walks the
 * control tree. During that walk, derived classes set up each MSFlexGrid through the abstract
 * InitializeMsFlexGrid, and context menu items are relabelled. UpdateViewHistory hands the history
 * refresh to the data manager, and lastError keeps the first error reported.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using AxMSFlexGridLib;
using NS=MEXE02CommonLib;
using VT1Lib;

namespace VT1Lib
{
	/// <summary>
	/// 画面操作のベースクラス
	/// </summary>
	public abstract class HistoryBaseView : BaseView
	{
        //-------------------------------------------------------------------
        #region メンバ変数
        //-------------------------------------------------------------------
        /// <summary>
		/// 変数宣言
		/// </summary>
		private System.ComponentModel.IContainer components;

        #endregion
        //-------------------------------------------------------------------
        #region protected 抽象メソッド
        //-------------------------------------------------------------------

        // デザイナで貼り付けた MSFlexGrid の初期化
	    protected abstract void InitializeMsFlexGrid(AxMSFlexGrid ctl);

        #endregion
        //-------------------------------------------------------------------
        #region public メソッド
        //-------------------------------------------------------------------
        /// <summary>
		/// コンストラクタ
		/// </summary>
		public HistoryBaseView(NS.IViewManager viewMan, NS.ResourceManager resMan, CmdViewDataManager vdataMan, 
            CmdDataManagerImpl dataMan) : base(viewMan, resMan, vdataMan, dataMan)
		{
			//
			// Windows フォーム デザイナ サポートに必要です
			//
			InitializeComponent();
		}

        /// <summary>
        /// 画面の初期化．派生クラスでオーバライドすることは想定していない
        /// </summary>
        public override void InitializeView()
        {
			// Cleared first, so any error seen afterwards comes from this initialization.
			lastError = 0;
            UpdateResource();
            // The manager receives this view before its own InitializeView runs; if that fails,
            // its LastError is copied and UpdateView is skipped.
            vdataMan.SetView(this);
			if(!vdataMan.InitializeView()){
				lastError = vdataMan.LastError;
				return;
			}
            UpdateView();
        }

        /// <summary>
        /// 画面の更新（履歴）
        /// 派生クラスで必要に応じてオーバライドする
        /// </summary>
        public virtual bool UpdateViewHistory()
        {
            bool ret = true;

            // Off the UI thread, UpdateViewCore is queued with BeginInvoke, and true is returned
            // at once without waiting for its outcome.
            if(this.InvokeRequired){
                UpdateViewDelegate cb = new UpdateViewDelegate(UpdateViewCore);
                this.BeginInvoke(cb);
            }else{
                // vdataMan must actually be a HistoryViewDataManager, or this cast throws.
                ret = ((HistoryViewDataManager)vdataMan).UpdateViewHistory();
				// The manager's error is copied only when none is recorded yet, so an earlier
				// error is kept.
				if(!ret && lastError == 0){
					lastError = vdataMan.LastError;
				}
			}
            return ret;
        }

        public override bool UpdateResource()
        {
			// With no resource manager, nothing is changed, but true is still returned.
			if(resMan!=null){
				this.SuspendLayout();
				IEnumerator enumCtl = controlList.GetEnumerator();
				Hashtable table = resMan.ResourceTable;
				NS.ResourceUtil.ResourceSet(null, enumCtl, table);
				NS.ResourceUtil.SetImage(this.Controls, table);
				// A new enumerator is taken because the first pass left the previous one at its
				// end.
				enumCtl = controlList.GetEnumerator();
				UpdateMsFlexGrid(null, enumCtl, table);
				this.ResumeLayout();
			}
			return true;
        }

        #endregion
        #region  protected メソッド
        /// <summary>
        /// Walks the control tree depth first, calling itself on each child collection; a non-null
        /// parent has layout suspended while its children are handled.
        /// </summary>
        protected virtual void UpdateMsFlexGrid(Control parent_ctl, IEnumerator enumCtl, Hashtable resourceTable)
        {
            if (parent_ctl != null)
            {
                parent_ctl.SuspendLayout();
                // Only a string entry keyed by the control's Name replaces its Text; a missing or
                // non-string entry leaves it as it is.
                object obj = resourceTable[parent_ctl.Name];
                if ((obj is string))
                {
                    parent_ctl.Text = (string)obj;
                }
            }
            while (enumCtl.MoveNext())
            {
                Control ctl = (Control)enumCtl.Current;
                if ((ctl is AxMSFlexGrid))
                {
                    InitializeMsFlexGrid((AxMSFlexGrid)ctl);
                }
                if (ctl.Controls != null)
                {
                    IEnumerator en = ctl.Controls.GetEnumerator();
                    UpdateMsFlexGrid(ctl, en, resourceTable);
                }
                if (ctl is NS.IPartsView3)
                {
                    this.InitializeContextMenu((NS.IPartsView3)ctl);
                }
            }

            if (parent_ctl != null)
            {
                parent_ctl.ResumeLayout(true);
            }
        }

        protected void InitializeContextMenu(NS.IPartsView3 ctrl)
        {
            // resMan must be a HistoryResourceManager; a null table leaves every menu item
            // unchanged.
            Hashtable table = ((NS.HistoryResourceManager)(this.resMan)).GetContextInfo();
            if (table != null)
            {
                IEnumerator enumMenu = ctrl.ContextMenu.Items.GetEnumerator();
                while (enumMenu.MoveNext())
                {
                    ToolStripItem menu = (ToolStripItem)enumMenu.Current;
                    // The item's current text is the lookup key, so a second pass would look up
                    // the already replaced text.
                    string key = menu.Text;
                    string resText = (string)table[key];
                    if (resText != null)
                        menu.Text = resText;
                }
            }
        }

		#endregion
		#region private メソッド
		/// <summary>
		/// プリンタ関連のエラーコードをシステムエラーに変換
		/// </summary>
		/// <param name="errorCode">プリンタ関連のエラーコード</param>
		/// <returns>システムエラー</returns>
		private int GetLastError(int errorCode)
		{
			// The two offsets add up to 0x19ED0000, so an errorCode of 5 gives 0x19ED0005.
			return (errorCode + 0x18000000 + 0x01ED0000);
		}

		/// <summary>
		/// プリンタ関連のエラーコードをシステムエラーに変換してセット
		/// </summary>
		/// <param name="errorCode">プリンタ関連のエラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
        #endregion

        #region ユーザ作成ディポーズ
        /// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The owned components are disposed only on an explicit Dispose, but the base class is
			// always called.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion


        #region Form デザイナで生成されたコード 
        /// <summary>
        /// Creates the components container that Dispose later releases and makes the form scale by
        /// font.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
		#endregion
	}
}
