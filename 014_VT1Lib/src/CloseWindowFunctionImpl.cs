/*
 * A function object that closes the window named by Value through ClientWindowManager2. It then
 * fetches the view manager stored in the document under that same name and clears its
 * floating-view flag. Value is the only setting it keeps: ControlName accepts and drops its value,
 * and AddLogic and CheckSetLogic succeed without storing anything. Failures are reported through
 * LastError, using codes offset by this class's library id.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ビュー定義ウィンドウクローズ用ファンクションインターフェースを実現したクラスです。
	/// </summary>
	public class CloseWindowFunctionImpl : IFunctionEx2, IFunction, IAddLogic, ILastError, IMemoryRelease
	{

		protected IDocument doc;
		protected ClientWindowManager2 clientWinMan;
		/// <summary>
		/// Set through Value, this name is used both as the window name and as the document
		/// property key in DoFunction. It stays empty until Value is assigned.
		/// </summary>
		protected string viewManName = "";
		protected bool breakOperation = false;

		/// <summary>
		/// 最終エラー番号を格納します。
		/// </summary>
		protected int lastError;


		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public CloseWindowFunctionImpl(IDocument doc,ClientWindowManager2 clientWinMan)
		{
			this.doc = doc;
			this.clientWinMan = clientWinMan;
		}
		
		/// <summary>
		/// 呼出し対象のメソッドが存在するオブジェクト名称を設定します。
		/// </summary>
		public virtual string ControlName
		{
			// The setter ignores its value, so a control name has no effect on this class.
			set{}
		}
	

		/// <summary>
		/// フラグ名称を設定します。
		/// </summary>
		public virtual string Value
		{
			set 
			{
				viewManName = value;
			}
		}

		/// <summary>
		///ファンクション処理の中断
		/// </summary>
		public virtual bool BreakOperation
		{
			get {return breakOperation;}
			set {breakOperation = value;}
		}

		/// <summary>
		/// ファンクション処理の実施を行います。
		/// </summary>
		/// <returns>処理の結果 成功，失敗，中断</returns>
		public virtual bool DoFunction()
		{
			// Cleared first, so a success after an earlier failure reports no error.
			lastError = 0;

			// The window is closed before the view manager lookup. A false return below still
			// leaves it closed.
			clientWinMan.CloseWindow(viewManName);
						
			//ウィンドウ定義をしているビューマネージャの参照を文書オブジェクトから入手する
			IViewManager windowDefVMan = (IViewManager)doc.GetProperty(viewManName);
			if(windowDefVMan == null)
			{
				// GetLastError turns 388 into 0x196B0184.
				SetLastError(388);
				//クローズウィンドウ関数−ビューマネージャマネージャの参照を取得できませんでした
				return false;
			}

			//次の画面はOVERVIEW画面。フローティング画面を閉じる
			windowDefVMan.IsFloatingView = false;
		
			return true;

		}

		/// <summary>
		/// 未使用のメソッドです。
		/// </summary>
		/// <param name="key">キー名称</param>
		/// <param name="o">ロジック</param>
		/// <returns>操作の成否</returns>
		public virtual bool AddLogic(string key, object o)
		{
			return true;
		}

		/// <summary>
		/// 未使用のメソッドです。
		/// </summary>
		/// <returns>操作の成否</returns>
		public virtual bool CheckSetLogic()
		{
			return true;
		}

		/// <summary>
		/// 操作時に発生した異常の情報を返します。
		/// </summary>
		public virtual int LastError
		{
			get {return lastError;}
		}
		

		//指定したエトラエラーコードより、ライブラリ専用のエラーコードを生成する。
		private int GetLastError(int errorCode)
		{
			int myLibId = 0x16B;
			// 0x16B is wider than one byte, so the sum carries into the top byte: 0x18000000 +
			// 0x016B0000 = 0x196B0000 before the code is added.
			return errorCode + (0x18<<24) + (myLibId << 16);
		}

		//指定したエトラエラーコードを、各ライブラリ専用のエラーNOの範囲に変換し、最終エラーNOとしてセットする
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		public virtual void MemoryRelease()
		{
			//メモリの開放を行います。
			MemoryRelease releaseLogic = new MemoryRelease();
			releaseLogic.MemRelease(this);
		}

	}
}
