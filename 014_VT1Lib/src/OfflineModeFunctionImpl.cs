/*
 * Function that asks an online-mode manager to switch to offline mode. DoFunction calls
 * RequestOffline(false) and copies the manager's LastError when the call fails. AddLogic and
 * CheckSetLogic always return true, so nothing beyond the constructor's manager is needed.
 * MemoryRelease passes the object to MEXE02CommonLib.MemoryRelease.
 */
using System.Windows.Forms;

using MEXE02CommonLib;


namespace VT1Lib
{
	/// <summary>
	/// オフライン切り替え機能の実装クラス
	/// </summary>
	public class OfflineModeFunctionImpl : IFunction, IMemoryRelease
	{
		protected bool breakOperation = false;	// 処理中断フラグ
		protected int  lastError = 0;			// 最後に発生した処理結果（エラーを含む）
		/// <summary>
		/// The manager is supplied once through the constructor and used by every DoFunction call.
		/// </summary>
		protected IOnlineModeManager onlineModeMan = null;

		public OfflineModeFunctionImpl(IOnlineModeManager onlineModeMan)
		{
			this.onlineModeMan = onlineModeMan;
		}

		#region IFunction メンバ

		public bool BreakOperation
		{
			get { return breakOperation; }
			set { breakOperation = value; }
		}

		public bool DoFunction()
		{
			bool ret = onlineModeMan.RequestOffline(false);
			if (!ret)
			{
				// The manager's code is copied as is, without this class's offset.
				lastError = onlineModeMan.LastError;
			}
			return ret;
		}

		#endregion

		#region 互換性

		/// <summary>
		/// 機能生成後に呼ばれます
		/// </summary>
		/// <param name="key">キー（ここで設定したものが引数として戻ってきます）</param>
		/// <param name="o">任意のオブジェクト（設定する側がキャストを行う）</param> 
		/// <returns>結果</returns>
		public bool AddLogic(string key, object o)
		{
			// Accepts any key and object without storing them.
			return true;
		}

		/// <summary>
		/// 各種ロジックの設定がセットされているかのチェック
		/// </summary>
		/// <returns>true:チェックOK</returns>
		public bool CheckSetLogic()
		{
			return true;
		}

		/// <summary>
		/// 最後に発生した処理結果（エラーを含む）
		/// </summary>
		public int LastError
		{
			get
			{
				return lastError;
			}
		}	

		#endregion

		#region エラー番号

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x18000000 + 0x01890000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion エラー番号

		#region インターフェース

		/// <summary>
		/// メモリを解放する
		/// </summary>
		public virtual void MemoryRelease()
		{
			MEXE02CommonLib.MemoryRelease mem = new MEXE02CommonLib.MemoryRelease();
			// The object passes itself to the library's release helper.
			mem.MemRelease(this);
		}

		#endregion
    }
}
