using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ドッキングウィンドウ設定機能クラス
	/// </summary>
	public class DockingWindowFunctionImpl : IFunctionEx2, IAddLogic, ILastError, IMemoryRelease
	{
		/// <summary>MX2ドキュメント</summary>
		protected IDocument doc;
		/// <summary>クライアントウインドウマネージャ</summary>
		protected ClientWindowManager2 clientWinMan;
		/// <summary>最終エラー値</summary>
		protected int lastError;
		/// <summary>中断フラグ</summary>
		protected bool breakOperation;
		/// <summary>ビューアマネージャ名</summary>
		protected string viewManName = "";

		/// <summary>
		/// ドッキングウィンドウ設定を実行するコンストラクタ
		/// </summary>
		/// <param name="doc">MX2ドキュメント</param>
		/// <param name="clientWinMan">クライアントウインドウマネージャ</param>
		public DockingWindowFunctionImpl(IDocument doc, ClientWindowManager2 clientWinMan)
		{
			this.doc = doc;
			this.clientWinMan = clientWinMan;
		}
		/// <summary> 動作を行うキー名を表示</summary>
		/// <remarks>書込専用プロパティ</remarks>
		public virtual string ControlName
		{
			set
			{
			}
		}

		/// <summary>名称表示</summary>
		public virtual string Value
		{
			set { viewManName = value;; }
		}

		/// <summary> 中断フラグプロパティ </summary>
		public virtual bool BreakOperation
		{
			get
			{
				return breakOperation;
			}
			set
			{
				breakOperation = value;
			}
		}


		/// <summary>
		/// ドッキング設定処理を行う
		/// </summary>
		/// <returns></returns>
		public virtual bool DoFunction()
		{
			lastError = 0;

			// viewManName comes from the Value setter; until it is set, the lookup uses an empty
			// name.
			IViewManager viewMan = (IViewManager)doc.GetProperty(viewManName);
			if (viewMan == null)
			{
				SetLastError(388);
				return false;
			}
			// The view is marked non-floating before ChangeView, so it is docked even if the
			// change then fails.
			viewMan.IsFloatingView = false;
			bool ret = clientWinMan.ChangeView(viewManName);
			if (!ret )
			{
				lastError = clientWinMan.LastError;
			}
			return ret;
		}

		/// <summary>
		/// 機能に追加するロジックを格納する
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="o">追加するロジック</param>
		/// <returns></returns>
		public virtual bool AddLogic(string key, object o)
		{
			// Accepts and ignores any logic; this function needs none, so CheckSetLogic also
			// always passes.
			return true;
		}

		/// <summary>
		/// 機能にロジックがセットされているかのチェック
		/// </summary>
		/// <returns></returns>
		public virtual bool CheckSetLogic()
		{
			return true;
		}

		/// <summary>
		/// 最終エラー番号取得
		/// </summary>
		/// <returns>最終エラー番号</returns>
		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}

		/// <summary>
		/// エラーコード取得
		/// </summary>
		/// <param name="errorCode">元のエラーコード</param>
		/// <returns>実際のエラーコード</returns>
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 23920640;
		}

		/// <summary>
		/// エラーコード設定
		/// </summary>
		/// <param name="errorCode">元のエラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		/// <summary>メモリ解放</summary>
		public virtual void MemoryRelease()
		{
			MemoryRelease memRel = new MemoryRelease();
			memRel.MemRelease(this);
		}
	}
}
