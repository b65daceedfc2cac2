/*
 * User control that stacks two child views vertically. The view of the manager keyed "1" fills the
 * top panel, the one keyed "2" fills the lower panel, and a splitter sits between them. Start,
 * PreStop, Stop and ErrorStop call every child manager in the table and then run an optional
 * function that the data manager returns for a fixed key. lastError keeps the first error seen.
 * Errors that the data manager classes as port errors are reported through the owning view
 * manager's ErrorNotify. stopflg is set after a completed stop or any error stop and makes later
 * stops do nothing until Start clears it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// パネルビュークラス
	/// </summary>
	public class PanelView : System.Windows.Forms.UserControl
	{
		// フラグ
		private bool stopflg;

		// ストップファンクション実行中
		private bool stopDo;

		// エラーストップファンクション実行中
		private bool errorStopDo;

		private System.Windows.Forms.Panel panel1;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Child managers keyed by string. Keys "1" and "2" must both be present, because
		/// InitializeView and UpdateView look them up directly.
		/// </summary>
		private System.Collections.Hashtable panelViewManTable = null;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panel2;
		private IViewManager topViewMan;
		/// <summary>
		/// Owning view manager, used for ErrorNotify and for naming the active view when the
		/// control is entered.
		/// </summary>
		private IViewManager viewMan;
		private ClientWindowManager clientWinMan;
		private int lastError;

		private BasicDataManager dataMan;

		/// <param name= "viewMan">集約コントロールとなる画面のビューマネージャ</param>
		public PanelView(IViewManager topViewMan, IViewManager viewMan, BasicDataManager dataMan, Hashtable panelViewManTable) {
			
			InitializeComponent();

			this.topViewMan = topViewMan;
			this.viewMan = viewMan;

			this.dataMan = dataMan;

			this.panelViewManTable = panelViewManTable;

			// Viewのロード
			InitializeView();

		}
		
		private void InitializeView() {
			System.Windows.Forms.UserControl panelView;

			// IDが１のビューマネージャから情報を取得して表示する。
			IViewManager viewMan = (IViewManager)panelViewManTable["1"];
			// Requires both keys to be present and a non-null control from each CreateView. Each
			// control is docked to fill its panel.
			panelView = viewMan.CreateView();
			panelView.Dock = DockStyle.Fill;
			panel1.Controls.Add(panelView);

			// IDが２のビューマネージャから情報を取得して表示する。
			viewMan = (IViewManager)panelViewManTable["2"];
			panelView = viewMan.CreateView();
			panelView.Dock = DockStyle.Fill;
			panel2.Controls.Add(panelView);

		}

		/// <summary>
		/// クリーンアップ処理
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナサポート コード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel2 = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(304, 237);
			this.panel1.TabIndex = 0;
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 237);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(304, 1);
			this.splitter1.TabIndex = 2;
			this.splitter1.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.panel2.Location = new System.Drawing.Point(0, 238);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(304, 298);
			this.panel2.TabIndex = 1;
			// 
			// PanelView
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "PanelView";
			this.Size = new System.Drawing.Size(304, 536);
			this.Enter += new System.EventHandler(this.OnEnter);
			this.ResumeLayout(false);

		}
		#endregion

		public bool UpdateView() {

			lastError = 0;

			// IDが１のビューマネージャを更新する
			IViewManager viewMan = (IViewManager)panelViewManTable["1"];
			// The lower view is updated only when the upper one succeeds.
			if (viewMan.UpdateView() == false) {
				lastError = viewMan.LastError;
				return false;
			}

			// IDが２のビューマネージャを更新する
			viewMan = (IViewManager)panelViewManTable["2"];
			bool ret = viewMan.UpdateView();
			if (ret == false) {
				lastError = viewMan.LastError;
			}
			
			return ret;
		}
		
		public bool Start() {
			
			lastError = 0;
			// Clearing stopflg re-arms Stop and ErrorStop for this run.
			stopflg = false;

			// Hashtable enumeration order is not fixed, so children start in no set order. The
			// first failure ends the loop, and StartFunction is then not run.
			IDictionaryEnumerator iDicEnum = panelViewManTable.GetEnumerator();
			while( iDicEnum.MoveNext() ) {
				IViewManager viewMan = (IViewManager)iDicEnum.Value;

				// ビューマネージャ内の集約コントロールに属するものを、全て呼び出す。
				bool ret = viewMan.Start();

				if (ret == false) {

					lastError = viewMan.LastError;
					//オンラインエラーであれば、通知する。
					if (dataMan.CheckPortError(lastError)) {
						this.viewMan.ErrorNotify( lastError );
					}

					return false;
				}

			}

			// Start succeeds when no StartFunction is registered.
			return LoadDoFunction("StartFunction", true);

		}

		public bool PreStop( bool shutdown ) {

			lastError = 0;
			bool ret = true;
			
			IDictionaryEnumerator iDicEnum = panelViewManTable.GetEnumerator();
			while( iDicEnum.MoveNext() ) {
				IViewManager viewMan = (IViewManager)iDicEnum.Value;

				// ビューマネージャ内の集約コントロールに属するものを、全て呼び出す。
				ret = viewMan.PreStop( shutdown );
				
				//ビューマネージャの中でエラー発生時、ビューマネージャのエラーコードを
				//確認し、詰め替えを行う。
				if (viewMan.LastError != 0 && this.lastError == 0) {
					// Only the first child error is kept, even when it comes from a child that
					// returned true.
					this.lastError = viewMan.LastError;
				}

				if (ret == false) {
					return ret;
				}
			}

			//コンフィグファイルに定義されているメソッドを呼び出す。
			string key = "PreStopFunction";
			if (shutdown) {
				// A shutdown selects a separately configured function key.
				key = "ShutDownPreStopFunction";
			}

			ret = LoadDoPreStopFunction(key);
		
            return ret;
		}

		public void Stop() {

			// Returns at once when already stopped, or when called again while this stop is still
			// running.
			if (stopflg) return;
			if (stopDo) return;

			stopDo = true;

			IDictionaryEnumerator iDicEnum = panelViewManTable.GetEnumerator();
			while( iDicEnum.MoveNext() ) {
				IViewManager viewMan = (IViewManager)iDicEnum.Value;

				// ビューマネージャ内の集約コントロールに属するものを、全て呼び出す。
				viewMan.Stop();
				
				//ビューマネージャの中でエラー発生時、ビューマネージャのエラーコードを
				//確認し、詰め替えを行う。
				if (viewMan.LastError != 0) {
					if (this.lastError == 0) {
						this.lastError = viewMan.LastError;
					}

					// A port error ends the stop early, without running StopFunction or setting
					// stopflg, so a later Stop can run again.
					if (dataMan.CheckPortError(viewMan.LastError)) {
						stopDo = false;
						return;
					}
					
				}
			}
	
			
			// stopflg is set only when StopFunction succeeds or is absent; otherwise a later Stop
			// runs again.
			if (LoadDoFunction("StopFunction", true)) {
				stopflg = true;
			}

			stopDo = false;
		}

		public void ErrorStop() {

			if (stopflg) return;
			if (errorStopDo) return;
			errorStopDo = true;
			
			//フレーム内の各ビューマネージャに停止通知する。
			IDictionaryEnumerator iDicEnum = panelViewManTable.GetEnumerator();
			while( iDicEnum.MoveNext() ) {
				IViewManager viewMan = (IViewManager)iDicEnum.Value;

				// ビューマネージャ内の集約コントロールに属するものを、全て呼び出す。
				viewMan.ErrorStop();

			}

			// The result is ignored, no port error notification is made, and the view is marked
			// stopped either way.
			LoadDoFunction("ErrorStopFunction", false);

			stopflg = true;
			errorStopDo = false;
		}
		
		/// <summary>
		/// Returns true when no function is registered under key. On failure it keeps the first
		/// error and, when errorNotifyCheck is set and the error is a port error, notifies the
		/// owning view manager.
		/// </summary>
		private bool LoadDoFunction(string key, bool errorNotifyCheck) {

			IFunction func = dataMan.GetFunction(key);
			if (func == null) {
				return true;
			}
			
			bool ret = func.DoFunction();
			if (ret == false) {
				if (this.lastError == 0) {
					this.lastError = func.LastError;
				}
				if (errorNotifyCheck) {
					if (dataMan.CheckPortError(func.LastError)) {
						this.viewMan.ErrorNotify( func.LastError );
					}
				}
			}

			return ret;
		}
		
		private bool LoadDoPreStopFunction(string key) {

			IFunction func = dataMan.GetFunction(key);
			if (func == null) {
				return true;
			}
			
			bool ret = func.DoFunction();
			// Success here is judged by LastError. A nonzero error forces false even if DoFunction
			// returned true.
			if (func.LastError != 0) {
				if (this.lastError == 0) {
					this.lastError = func.LastError;
				}
				if (dataMan.CheckPortError(func.LastError)) {
					this.viewMan.ErrorNotify( func.LastError );
				}
				ret = false;
			}
			
			return ret;
		}

		public void SetClientWindowManager(ClientWindowManager clientWinMan) {
			this.clientWinMan = clientWinMan;
		}

		private void OnEnter(object sender, System.EventArgs e) {
			// Records the owning manager's name as active. SetClientWindowManager must have been
			// called before the control is entered.
			clientWinMan.ActiveViewManagerName = viewMan.ViewManagerName;
		}
		
		//最後に発生したエラーコードを返す処理
		public int LastError {
			get {
				return lastError;
			}		
		}		
		
	}
}
