using MEXE02CommonLib;
using VT1Lib;

namespace ARLib
{
	/// <summary>
	/// テストドライブ画面用の画面マネージャクラスCSVファイル用行要素
	/// </summary>
	public class TestDriveViewManagerImpl : IViewManager, IDocumentSetter, ILastError, IViewManagerEx, IReleaseObject
	{
		#region プロパティ

		/// <summary>
		/// 画面
		/// </summary>
		protected TestDriveView view;

		/// <summary>
		/// ドキュメントインターフェース
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// 上位の画面マネージャ
		/// </summary>
		protected IViewManager topViewMan;

		/// <summary>
		/// リソースマネージャ
		/// </summary>
		protected ResourceManager resMan;

		/// <summary>
		/// コマンド用画面データマネージャ
		/// </summary>
		protected CmdViewDataManager vdataMan;

		/// <summary>
		/// コマンド用データマネージャ
		/// </summary>
		protected CmdDataManagerImpl dataMan;

		/// <summary>
		/// 現在画面か？
		/// </summary>
		protected bool isCurrent;

		/// <summary>
		/// 更新時の画面処理を行っているか？
		/// </summary>
		protected bool isUpdate;

		/// <summary>
		/// 画面の生成中か？
		/// </summary>
		protected bool isCreateView;

		/// <summary>
		/// フローティング画面か？
		/// </summary>
		protected bool isFloationgView;

		/// <summary>
		/// オンライン用のモード管理インターフェース
		/// </summary>
		protected IOnlineModeManager onlineModeMan;
		
		/// <summary>
		/// エラー処理を行っているか？
		/// </summary>
		protected bool isErrorNotify;

		/// <summary>
		/// 最終エラーコード
		/// </summary>
		protected int lastError;
		
		#endregion //プロパティ

		#region コンストラクタ・デストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="viewManagerName">画面マネージャ名</param>
		/// <param name="topViewMan">上位の画面マネージャ</param>
		/// <param name="resMan">リソースマネージャ</param>
		/// <param name="vdataMan">コマンド用画面データマネージャ</param>
		/// <param name="dataMan">コマンド用データマネージャ</param>
		public TestDriveViewManagerImpl(
			string						viewManagerName,
			IViewManager				topViewMan,
			ResourceManager				resMan,
			CmdViewDataManager			vdataMan,
			CmdDataManagerImpl			dataMan)
		{
			this.viewManagerName	= viewManagerName;
			this.topViewMan			= topViewMan;
			this.resMan				= resMan;
			this.vdataMan			= vdataMan;
			this.dataMan			= dataMan;
			// viewManagerName is declared below with a "" default; this assignment replaces it, so
			// a null argument leaves ViewManagerName null.
			return;
		}

		#endregion //コンストラクタ・デストラクタ

		#region IDocumentSetter メンバ

		/// <summary>
		/// ドキュメントインターフェースをセットする
		/// </summary>
		/// <param name="doc">ドキュメントインターフェース</param>
		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		#endregion //IDocumentSetter メンバ

		#region IViewManager メンバ

		/// <summary>
		/// 画面マネージャ名
		/// </summary>
		protected string viewManagerName = "";

		/// <summary>
		/// 画面マネージャ名
		/// </summary>
		public virtual string ViewManagerName
		{
			get
			{
				return viewManagerName;
			}
		}
		
		/// <summary>
		/// 画面名
		/// </summary>
		public virtual string ViewName
		{
			get
			{
				// A missing key or a non-string value falls back to an empty name rather than
				// throwing.
				object	obj	= resMan.ResourceTable["ViewName"];
				if ((obj != null) && (obj is string))
				{
					return (string)obj;
				}
				return "";
			}
		}
		
		/// <summary>
		/// 画像インデックス
		/// </summary>
		public virtual string ImageIndex
		{
			get
			{
				// Falls back to "0" so callers always get a parseable index even when the resource
				// is absent.
				object	obj	= resMan.ResourceTable["ImageIndex"];
				if ((obj != null) && (obj is string))
				{
					return (string)obj;
				}
				return "0";
			}
		}
		
		/// <summary>
		/// 画面を作成する
		/// </summary>
		/// <returns>画面</returns>
		public virtual System.Windows.Forms.UserControl CreateView()
		{
			//現在画面の時のみ、画面を初期化する
			if (isCurrent)
			{
				//画面初期化
				InitView();
			}

			// When not current this returns whatever view already exists, which is null before the
			// first InitView.
			return view;
		}
		
		/// <summary>
		/// 画面を閉じる
		/// </summary>
		public virtual void CloseView()
		{
			view.CloseView();
		}
		
		/// <summary>
		/// 画面を削除する
		/// </summary>
		public virtual void DeleteView()
		{
			// The current view is kept so it survives being hidden; only a non-current manager
			// drops its view.
			if (!isCurrent)
			{
				//クラスを削除
				view	= null;
			}
		}

		/// <summary>
		/// 現在画面か？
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
		/// 画面の更新処理を行う(現在画面になった時に画面処理をする)
		/// </summary>
		/// <returns>true:成功, false:失敗</returns>
		public virtual bool UpdateView()
		{
			// The flag is set even when not current, so the deferred refresh runs on the next
			// InitView after this becomes current.
			isUpdate = true;

			//現在画面の時のみ、処理する
			if (isCurrent)
			{
				// InitView clears isUpdate only on success, so a failed refresh is retried on the
				// next call.
				if (!InitView())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 画面処理開始(モード開始)
		/// </summary>
		/// <returns>true:成功, false:失敗</returns>
		public virtual bool Start()
		{
			lastError = 0;
			// Start, PreStop, Stop and ErrorStop all dereference view without a check; they need
			// InitView to have run first.
			bool	ret	= view.Start();
			if (!ret)
			{
				lastError	= view.LastError;
			}

			return ret;
		}

		/// <summary>
		/// 画面処理停止前処理(モード停止前処理)
		/// </summary>
		/// <param name="shutdown">シャットダウンか？(true:シャットダウン,false:終了)</param>
		/// <returns>true:成功, false:失敗</returns>
		public virtual bool PreStop(bool shutdown)
		{
			lastError = 0;
			bool ret = view.PreStop(shutdown);
			// Unlike Start, the view's code is copied even on success, so a nonzero code can come
			// back with true.
			lastError	= view.LastError;

			return ret;
		}
		

		/// <summary>
		/// 画面処理停止(モード停止)
		/// </summary>
		public virtual void Stop()
		{
			view.Stop();
			// Keeps the first error of the stop sequence: a code set by PreStop is not overwritten
			// by Stop.
			if (lastError == 0)
			{
				lastError = view.LastError;
			}
		}
		
		/// <summary>
		/// 画面処理コマンド送信エラー停止(モード送信エラー停止)
		/// </summary>
		public virtual void ErrorStop()
		{
			view.ErrorStop();
		}
		/// <summary>
		/// エラー通知<br/>
		/// エラーコードに応じたモード変更や表示を行う
		/// </summary>
		/// <param name="errorCode">送信エラーコード</param>
		public virtual void ErrorNotify(int errorCode)
		{
			// The isErrorNotify guard blocks re-entry, so a notification that loops back through
			// topViewMan is dropped instead of recursing.
			if ((topViewMan != null) && (!isErrorNotify))
			{
				//エラー処理中
				isErrorNotify	= true;

				topViewMan.ErrorNotify(errorCode);

				// The online mode manager is optional; it is notified only after the parent
				// manager.
				if (onlineModeMan	!= null)
				{
					onlineModeMan.ErrorNotify(errorCode);
				}

				//エラー解除
				isErrorNotify	= false;
			}
		}
		#endregion IViewManager メンバ

		#region IViewManagerEx メンバ
		/// <summary>
		/// 画面の生成中か？
		/// </summary>
		public virtual bool IsCreateView
		{
			get
			{
				return isCreateView;
			}
		}

		/// <summary>
		/// フローティング画面か？
		/// </summary>
		public virtual bool IsFloatingView
		{
			get
			{
				return isFloationgView;
			}
			set
			{
				isFloationgView	= value;
			}
		}

		#endregion // IViewManagerEx メンバ

		#region ILastError メンバ

		/// <summary>
		/// 最後に起こったエラーコードを得る
		/// </summary>
		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}

		#endregion // ILastError メンバ

		#region IReleaseObject メンバ

		/// <summary>
		/// 解放処理
		/// </summary>
		public virtual void ReleaseObject()
		{
			if (view != null)
			{
				((IReleaseObject)view).ReleaseObject();
			}
		}

		#endregion //IReleaseObject メンバ

		#region 振動試験用

		/// <summary>
		/// 振動試験エラー停止(モード送信エラー停止)
		/// </summary>
		/// <param name="code">エラーコード</param>
		public virtual void ErrorStop(int code)
		{
			view.ErrorStop(code);
		}

		#endregion // 振動試験用

		#region 機能実行状態用

		/// <summary>
		/// オンラインモードマネージャをセット
		/// </summary>
		/// <param name="onlineModeMan">オンラインモードマネージャ</param>
		public virtual void SetOnlineModeManager(IOnlineModeManager onlineModeMan)
		{
			this.onlineModeMan	= onlineModeMan;
		}

		#endregion // 機能実行状態用

		#region 操作
		
		/// <summary>
		/// 画面を初期化する
		/// </summary>
		/// <returns>true:成功, false:失敗</returns>
		protected virtual bool InitView()
		{
			lastError = 0;
			//画面がなかったら、新規作成
			if (view == null)
			{
				//生成中にする
				isCreateView = true;

				//画面を生成
				view = new TestDriveView (this, resMan, vdataMan, dataMan);

				//Documentから、クライアントマネージャを得る
				ClientWindowManager	cmanMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				// doc must have been set through SetDocument before the first InitView, otherwise
				// this line throws.
				view.SetClientWindowManager(cmanMan);

				//生成中を解除
				isCreateView = false;
			}
			else if (isUpdate)
			{
				//更新処理を行う
				if (!view.UpdateView())
				{
					lastError = view.LastError;
					return false;
				}
			}
			// A freshly created view counts as up to date, so the pending update flag is cleared
			// on creation too.
			isUpdate = false;
			return true;
		}

		#endregion //操作
		#region その他

		/// <summary>
		/// エラーコードを機能エラーコードに変換する
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns>機能エラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Library, class and local codes occupy separate bit ranges, e.g. local 5 gives
			// 0x20000000 + 0x000B0000 + 5 = 0x200B0005.
			return (errorCode + (int)LibraryCode.ARLIB_DLL + (int)ClassCode.TESTDRIVEVIEWMANAGERIMPL);
		}
		
		/// <summary>
		/// 機能エラーコードをセットする
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			//エラーコードを機能エラーコードに変換して、セットする
			lastError = GetLastError(errorCode);
		}
		#endregion //その他
	}
}
