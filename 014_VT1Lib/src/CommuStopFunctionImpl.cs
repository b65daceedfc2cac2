/*
 * Stops communication. A parser creates the object with a data manager, and AddLogic supplies the
 * port logic and the login/logout logic by name. CheckSetLogic confirms that both were supplied.
 * DoFunction then logs out, closes the port and switches the status bar to offline, in that order.
 * Each logic object is stored through a table, filled in the constructor, that maps a key to the
 * setter for that key.
 */
using System.Collections;

using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// 通信終了処理を行うクラスです。
	/// </summary>
	public class CommuStopFunctionImpl : IFunction, IAddLogic, ILastError
	{
		private		bool					breakOperation;
		private		int						lastError;
		private		StatusBarManager		statusBarMan;
		private		BasicDataManager		dataMan;
		private		PortLogic				portLgc;
		private		LoginLogoutLogic		loginoutLgc;
		/// <summary>
		/// Maps each accepted logic name to the private setter that stores it. AddLogic looks its
		/// key up here.
		/// </summary>
		private		Hashtable				LgcTbl		= new Hashtable();
		/// <summary>
		/// データマネージャをセットして生成します。
		/// </summary>
		/// <param name="dataMan"></param>
		public CommuStopFunctionImpl( BasicDataManager dataMan )
		{
			this.dataMan = dataMan;
			LgcTbl.Add( "PortLogic", new SetLogic( SetPortLgc ) );
			LgcTbl.Add( "LoginLogoutLogic", new SetLogic( SetLoginoutLgc ) );
		}
		/// <summary>
		/// 使用ロジックを追加します。
		/// </summary>
		/// <param name="key">ロジック名称</param>
		/// <param name="o">オブジェクト</param>
		/// <returns>
		/// true:正常
		/// false:異常(エラーコードはLastErrorに設定)
		/// </returns>
		public bool AddLogic( string key, object o ) 
		{
			// A null object fails with code 800 whatever the key. A non-null object under a key
			// missing from LgcTbl yields a null delegate, so the ?. call is skipped and true is
			// still returned.
			if ( o == null )
			{
				// オブジェクトが取得できませんでした。
				this.SetLastError( 800 );
				return false;
			}
			((SetLogic)LgcTbl[key])?.Invoke( o );
			return true;
		}
		/// <summary>
		/// 処理の中止を行うか取得もしくは設定します。
		/// </summary>
		public bool BreakOperation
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
		/// 使用ロジックについてチェックします。
		/// </summary>
		/// <returns>
		/// true:正常
		/// false:異常(エラーコードはLastErrorに設定)
		/// </returns>
		public bool CheckSetLogic()
		{
			bool ret	= true;
			// ロジックの設定がない場合
			if ( this.portLgc == null || loginoutLgc == null )
			{
				// オブジェクトが取得できませんでした。
				this.SetLastError( 800 );
				ret	= false;
			}
			return ret;
		}
		/// <summary>
		/// 実行されるメソッドです。終了処理を行います。
		/// </summary>
		/// <returns>
		/// true:正常
		/// false:異常(エラーコードはLastErrorに設定)</returns>
		public bool DoFunction() 
		{
			lastError = 0;
			// The status bar manager is fetched again on every run, not kept from construction.
			statusBarMan	= StatusBarManager.GetStatusBarManager();

			//ログアウト
			loginoutLgc.Logout( lastError );

			// ポートのクローズ
			portLgc.Close();

			// ステータスバーにオフライン表示
			statusBarMan.SetOffline();

			return true;
		}
		/// <summary>
		/// 最終エラーを取得します。
		/// </summary>
		public int LastError
		{
			get
			{
				return lastError;
			}
		}
		private delegate void SetLogic( object o );
		/// <summary>
		/// The cast throws InvalidCastException if AddLogic passes another type under the PortLogic
		/// key.
		/// </summary>
		private void SetPortLgc( object o )
		{
			portLgc = (PortLogic)o;
		}
		private void SetLoginoutLgc( object o )
		{
			loginoutLgc	= (LoginLogoutLogic)o;
		}
		private int GetLastError( int errorCode )
		{
			return errorCode + 402653184 + 2228224;
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
