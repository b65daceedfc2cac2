/*
 * Variant of the communication start function that does not need the synchronisation logic. It
 * reuses the base fields and the logic registration table. DoFunction runs the same status bar,
 * port, login and system-check steps as the base. In place of the data synchronisation step, it
 * logs out and then logs in again with a fresh callback.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CommuStartFunction2Impl : CommuStartFunctionImpl
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataMan">データマネージャ</param>
        public CommuStartFunction2Impl(BasicDataManager dataMan)
            : base(dataMan)
        {
        }
        #endregion

        #region IFunction メンバ
        /// <summary>
        /// IFunction.CheckSetLogic()
        /// </summary>
        /// <inheritdoc cref="MEXE02CommonLib.IFunction.CheckSetLogic">
        /// <version>1.2.0</version>
        /// <date>2006.05.30</date>
        /// <version>1.2.1</version>
        /// <date>2006.06.08</date>
        /// </inheritdoc>
        public override bool CheckSetLogic()
        {
            // SetLastError here is this class's own private method, so 800, 5648 and 5649 get this
            // class's offset; 800 becomes 421135136. Errors set by inherited members such as
            // AddLogic still use the base offset.
            bool ret = true;
            // SynchroLogic is not required here, so a configuration without it passes the check.
            if(portLgc == null || loginoutLgc == null || chkSysLgc == null)
            {
                //必要なロジックが登録されていません
                this.SetLastError(800);
                ret = false;
            }
            return ret;
        }
        
        /// <summary>
        /// IFunction.DoFunction()
        /// </summary>
        /// <inheritdoc cref="MEXE02CommonLib.IFunction.DoFunction">
        /// <version>1.2.0</version>
        /// <date>2006.05.30</date>
        /// <version>1.2.1</version>
        /// <date>2006.06.08</date>
        /// </inheritdoc>
        public override bool DoFunction()
        {
            lastError = 0;

            // ステータスバーマネージャはシングルトンである	
            statusBarMan = StatusBarManager.GetStatusBarManager();
            // The text is null if StatusBarTxt was never added as a resource. errorMessageCode is
            // the value set through ErrorMessageCode.
            string str = (string)resourceTbl["StatusBarTxt"];
            if(!statusBarMan.SetOnline(str, errorMessageCode))
            {
                lastError = statusBarMan.LastError;
				return false;
            }

			if(!portLgc.Open())
			{
				// A port failure only turns the status bar offline, since no login has happened
				// yet.
				lastError = portLgc.LastError;
				statusBarMan.SetOffline();
				return false;
			}

			//ロジックにコールバックメソッドを登録する
            CommandRequestResponseHandler handler = new CommandRequestResponseHandler(OnErrorResponse);
			// ログイン チェック
			if(!loginoutLgc.Login(handler))
			{
				// From the login onward, failures go through CommErrorProcess, which logs out,
				// closes the port and sets the status bar offline.
				lastError = loginoutLgc.LastError;
				this.CommErrorProcess();
				return false;
			}

			bool ok;	
			bool sys;	
			// システムチェック
			if(!chkSysLgc.CheckSystem(out sys, out ok))
			{
				lastError = chkSysLgc.LastError;
				this.CommErrorProcess();
				return false;
			}
			// A successful check can still report sys false, giving error 5648, or ok false,
			// giving error 5649; sys is tested first.
			if(!sys)
			{
				// 通信不可能なMDです
                this.SetLastError(5648);
				this.CommErrorProcess();
				return false;
			}
			if(!ok)
			{
				// 計測値が正しくありません
                this.SetLastError(5649);
				this.CommErrorProcess();
				return false;
			}
			// ログアウト
			loginoutLgc.Logout(lastError);
            
            //ロジックにコールバックメソッドを登録する
            handler = new CommandRequestResponseHandler(OnErrorResponse);
			// ログイン
			if(!loginoutLgc.Login(handler))
			{
				// The second login binds a new handler to the same OnErrorResponse. On success the
				// function returns with the port open and the session logged in.
				lastError = loginoutLgc.LastError;
				this.CommErrorProcess();
				return false;
			}
	
			return true;
        }
        #endregion

        #region プレイベートメソッド
        #endregion

        #region メソッド
        /// <summary>
        /// LastError の取得
        /// </summary>
        /// <param name="errorCode">エラー番号</param>
        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 18481152;
        }

        /// <summary>
        /// LastError をセットする　
        /// </summary>
        /// <param name="errorCode">LastError</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
