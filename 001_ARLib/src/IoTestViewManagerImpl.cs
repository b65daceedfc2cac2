using System.Windows.Forms;
using MEXE02CommonLib;
using VT1Lib;

namespace ARLib
{
	/// <summary>
	/// IoTestViewManagerImpl の概要の説明です。
	/// </summary>
	public class IoTestViewManagerImpl : IModeViewManager, IViewManager, IDocumentSetter, ILastError
	{
		/// <summary>
		/// ビュー
		/// </summary>
		protected IoTestView view = null;

		/// <summary>
		/// ドキュメント
		/// </summary>
		protected IDocument doc = null;

		/// <summary>
		/// 上位のビューマネージャ
		/// </summary>
		protected IViewManager topViewMan = null;

		/// <summary>
		/// DEF要素管理リソースマネージャ
		/// </summary>
		protected ResourceManager resMan = null;

		/// <summary>
		/// データビュー管理部
		/// </summary>
		protected CmdViewDataManager vdataMan = null;

		/// <summary>
		/// データ管理部
		/// </summary>
		protected CmdDataManagerImpl dataMan = null;

		/// <summary>
		/// オンラインモードマネージャ
		/// </summary>
		protected IOnlineModeManager onlineModeMan = null;

		/// <summary>
		/// モデルビューマネージャ名
		/// </summary>
		protected string viewManagerName = "";

		/// <summary>
		/// カレントビューフラグ
		/// </summary>
		protected bool isCurrent = false;

		/// <summary>
		/// 更新フラグ
		/// </summary>
		protected bool isUpdate = false;

		/// <summary>
		/// ビュー作成中フラグ
		/// </summary>
		protected bool isCreateView = false;

		/// <summary>
		/// フローティングウィンドウフラグ
		/// </summary>
		protected bool isFloationgView = false;

		/// <summary>
		/// エラー通知中フラグ
		/// </summary>
		protected bool isErrorNotify = false;

		/// <summary>
		/// 最終エラーコード
		/// </summary>
		protected int lastError = 0;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="viewManagerName">モデルビューマネージャ名</param>
		/// <param name="topViewMan">上位のビューマネージャ</param>
		/// <param name="resMan">DEF要素管理リソースマネージャ</param>
		/// <param name="vdataMan">データビュー管理部</param>
		/// <param name="dataMan">データ管理部</param>
		public IoTestViewManagerImpl(string viewManagerName, IViewManager topViewMan, 
			ResourceManager resMan, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
		{
			this.viewManagerName = viewManagerName;
			this.topViewMan = topViewMan;
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
		}

		/// <summary>
		/// モードを変更する
		/// </summary>
		/// <param name="mode">モード</param>
		/// <returns>true：成功、false：失敗</returns>
		public virtual bool ChangeMode(int mode)
		{
            // Clears any earlier code so LastError reflects only this call; it is set again only
            // when a step fails.
            lastError = 0;
			bool ret = true;
			// The resource manager switches first so the view reloads resources for the new mode
			// before the data view manager and the top view are updated; a failure here stops
			// before any later step runs.
			if(resMan is ExResourceManager)
			{
				ret = ((ExResourceManager)resMan).ChangeMode(mode);
				if(!ret)
				{
					lastError = resMan.LastError;
					return ret;
				}
				if(view != null)
				{
					view.UpdateResource();
				}
			}
			// Only the extended data view manager knows about modes; a plain one is skipped and
			// the call still succeeds.
			if(vdataMan is ExCmdViewDataManager)
			{
				ret = ((ExCmdViewDataManager)vdataMan).ChangeMode(mode);
				if(!ret)
				{
					lastError = vdataMan.LastError;
					return ret;
				}
			}
			// The top view is refreshed only after both managers have switched, so it never
			// redraws with a half-changed mode.
			if(topViewMan != null)
			{
				topViewMan.UpdateView();
			}
			return ret;
		}

		/// <summary>
		/// ドキュメント登録
		/// </summary>
		/// <param name="doc">ドキュメント</param>
		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		/// <summary>
		/// モデルビューマネージャ名
		/// </summary>
		public virtual string ViewManagerName
		{
			get
			{
				return viewManagerName;
			}
		}

		/// <summary>
		/// モデルビュー名
		/// </summary>
		public virtual string ViewName
		{
			get
			{
				// A missing or non-string entry yields an empty name rather than null.
				object name = resMan.ResourceTable["ViewName"];
				if(name is string)
				{
					return (string)name;
				}
				else
				{
					return "";
				}
			}
		}

		/// <summary>
		/// イメージリストインデックス
		/// </summary>
		public virtual string ImageIndex
		{
			get
			{
				// Falls back to "0" when the table has no string entry, so callers always get a
				// parseable index.
				object idx = resMan.ResourceTable["ImageIndex"];
				if(idx is string)
				{
					return (string)idx;
				}
				else
				{
					return "0";
				}
			}
		}

		/// <summary>
		/// ビュー作成
		/// </summary>
		/// <returns>ビュー</returns>
		public virtual UserControl CreateView()
		{
			// The view is built lazily and only while this screen is current; otherwise the
			// existing view, possibly null, is returned.
			if(isCurrent)
			{
				InitView();
			}
			return view;
		}

		/// <summary>
		/// ビュー終了処理
		/// </summary>
		public virtual void CloseView()
		{
		}

		/// <summary>
		/// ビュー削除
		/// </summary>
		public virtual void DeleteView()
		{
			// The current view is kept alive so the visible screen is never torn down.
			if(!isCurrent)
			{
				view = null;
			}
		}

		/// <summary>
		/// カレントビューか判断する
		/// </summary>
		public virtual bool IsCurrentView
		{
			get
			{
				return isCurrent;
			}
			set
			{
				isCurrent = value;
			}
		}

		/// <summary>
		/// ビューを更新する
		/// </summary>
		/// <returns>true：成功、false：失敗</returns>
		public virtual bool UpdateView()
		{
			// The flag is set even when not current, so the next InitView after becoming current
			// applies the pending update.
			isUpdate = true;

			if(isCurrent)
			{
				return InitView();
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// 処理開始
		/// </summary>
		/// <returns>true：成功、false：失敗</returns>
		public virtual bool Start()
		{
            lastError = 0;
			// Requires CreateView to have built the view first; a null view throws here.
			bool ret = view.Start();
			if(!ret)
			{
				lastError = view.LastError;
			}
			return ret;
		}

		/// <summary>
		/// 停止前処理
		/// </summary>
		/// <returns>true：成功、false：失敗</returns>
		public virtual bool PreStop(bool shutdown)
		{
            lastError = 0;
            bool ret = view.PreStop(shutdown);
            // Unlike Start, the view's code is copied even on success, so a warning from PreStop
            // is kept.
            lastError = view.LastError;
            return ret;
        }

		/// <summary>
		/// 停止
		/// </summary>
		public virtual void Stop()
		{
            view.Stop();
            // Keeps a code left by PreStop instead of overwriting it with the stop result.
            if (lastError == 0) {
                lastError = view.LastError;
            }
        }

		/// <summary>
		/// エラー停止
		/// </summary>
		public virtual void ErrorStop()
		{
			view.ErrorStop();
		}

		/// <summary>
		/// エラー通知
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		public virtual void ErrorNotify(int errorCode)
		{
			// The flag blocks re-entry: if the top manager or online mode manager calls back into
			// this method, the nested call is ignored instead of looping.
			if(topViewMan != null && !isErrorNotify)
			{
				isErrorNotify = true;
				topViewMan.ErrorNotify(errorCode);
				if(onlineModeMan != null)
				{
					onlineModeMan.ErrorNotify(errorCode);
				}
				isErrorNotify = false;
			}
		}

		/// <summary>
		/// ビュー作成中判断処理
		/// </summary>
		public virtual bool IsCreateView
		{
			get
			{
				return isCreateView;
			}
		}

		/// <summary>
		/// フローティングウィンドウ判断
		/// </summary>
		public virtual bool IsFloatingView
		{
			get
			{
				return isFloationgView;
			}
			set
			{
				isFloationgView = value;
			}
		}

		/// <summary>
		/// 最終エラーコードを取得する。
		/// </summary>
		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}

		/// <summary>
		/// オンラインモードマネージャ設定処理
		/// </summary>
		/// <param name="onlineModeMan">オンラインモードマネージャ</param>
		public virtual void SetOnlineModeManager(IOnlineModeManager onlineModeMan)
		{
			this.onlineModeMan = onlineModeMan;
		}

		/// <summary>
		/// ビューを初期化する
		/// </summary>
		/// <returns>true：成功、false：失敗</returns>
		protected virtual bool InitView()
		{
            lastError = 0;
 			if(view == null)
			{
				// Marks creation in progress so IsCreateView can report it while the view and its
				// window manager are wired up.
				isCreateView		= true;
				view = new IoTestView(this, resMan, vdataMan, dataMan);
				// Requires SetDocument to have been called; the document supplies the window
				// manager.
				ClientWindowManager wplMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				view.SetClientWindowManager(wplMan);
				isCreateView		= false;
			}
			else if(isUpdate)
			{
				// A freshly created view needs no update, so UpdateView runs only for an existing
				// view with a pending change.
				if(!view.UpdateView())
				{
					lastError = view.LastError;
					return false;
				}
			}
			// Cleared only on success, so a failed update is retried on the next call.
			isUpdate = false;
			return true;
		}
        /// <summary>
        /// Offsets a local code into this class's range, e.g. 10 becomes 10 + 536870912 + 393216 =
        /// 537264138.
        /// </summary>
        private int GetLastError(int errorCode) {
            // IoTestViewManagerImplのlastError
            return errorCode + 536870912 + 393216;
        }
        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
   }
}
