/*
 * Starts communication and leaves the port open and the session logged in on success. DoFunction
 * sets the status bar online, opens the port, logs in, checks the connected system, logs out,
 * checks data synchronisation and logs in again. The four logics it needs are injected by key
 * through AddLogic and verified by CheckSetLogic. The status text comes from the StatusBarTxt
 * resource and the status error code from ErrorMessageCode. Responses from the login and
 * synchronisation logics arrive through OnErrorResponse, which stores the code and notifies the
 * view manager.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Fields are protected so a derived function such as CommuStartFunction2Impl can replace
    /// DoFunction and CheckSetLogic while sharing the registered logics, resources and lastError.
    /// </summary>
    public class CommuStartFunctionImpl : IFunction, IAddLogic, ILastError, IErrorMessageCode, IResourceData
    {
        #region メンバ変数
        /// <summary>
        /// 処理終了の判定
        /// </summary>
        private bool breakOperation = false;

        /// <summary>
        /// 最終エラー
        /// </summary>
        protected int lastError = 0;

        /// <summary>
        /// ステータスバーマネージャ
        /// </summary>
        protected StatusBarManager statusBarMan = null;

        /// <summary>
        /// データ同期ロジック
        /// </summary>
        protected SynchroLogic synchroLgc = null;

        /// <summary>
        /// 基本データマネージャ
        /// </summary>
        protected BasicDataManager dataMan = null;

        /// <summary>
        /// 送受信ポートロジック
        /// </summary>
        protected PortLogic portLgc = null;

        /// <summary>
        /// 標準ログイン・ログアウトロジック
        /// </summary>
        protected LoginLogoutLogic loginoutLgc = null;

        /// <summary>
        /// 標準システムチェックロジック
        /// </summary>
        protected CheckSystemLogic chkSysLgc = null;

        /// <summary>
        /// エラーメッセージコード
        /// </summary>
        protected int errorMessageCode = 0;

        /// <summary>
        /// ロジック登録用デリゲート
        /// </summary>
        protected delegate void SetLogic(object o);

        /// <summary>
        /// ロジック登録用テーブル
        /// </summary>
        protected Hashtable LgcTbl = new Hashtable();

        /// <summary>
        /// リソース辞書
        /// </summary>
        protected Hashtable resourceTbl = new Hashtable();
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataMan">データマネージャ</param>
		public CommuStartFunctionImpl(BasicDataManager dataMan)
		{
			this.dataMan = dataMan;
			// LgcTbl maps each accepted key to a setter that casts and stores the object. AddLogic
			// ignores keys that are not listed here.
			LgcTbl.Add("PortLogic", new SetLogic(this.SetPortLgc));
			LgcTbl.Add("LoginLogoutLogic", new SetLogic(this.SetLoginoutLgc));
			LgcTbl.Add("CheckSystemLogic", new SetLogic(this.SetChkSysLgc));
			LgcTbl.Add("SynchroLogic", new SetLogic(this.SetSyncLgc));
		}
        #endregion

        #region IAddLogic メンバ
        /// <summary>
        /// IAddLogic.AddLogic()
        /// </summary>
        /// <inheritdoc cref="MEXE02CommonLib.IAddLogic.AddLogic">
        /// <version>1.2.0</version>
        /// <date>2006.05.30</date>
        /// <version>1.2.1</version>
        /// <date>2006.06.08</date>
        /// </inheritdoc>
        public bool AddLogic(string key, object o)
        {
            // Null is refused with error 800 before the key is looked up. An unknown key still
            // returns true, and a repeated key replaces the earlier logic.
            if(o == null)
            {
                //このインスタンスは登録できません
                this.SetLastError(800);
                return false;
            }
            ((SetLogic)this.LgcTbl[key])?.Invoke(o);
            return true;
        }
        #endregion IAddLogic メンバ

        #region IFunction メンバ
        /// <summary>
        /// IFunction.BreakOperation
        /// </summary>
        /// <inheritdoc cref="MEXE02CommonLib.IFunction.BreakOperation">
        /// <version>1.2.0</version>
        /// <date>2006.05.30</date>
        /// <version>1.2.1</version>
        /// <date>2006.06.08</date>
        /// </inheritdoc>
        public bool BreakOperation
        {
            get { return breakOperation; }
            set { breakOperation = value; }
        }

        /// <summary>
        /// IFunction.CheckSetLogic()
        /// </summary>
        /// <inheritdoc cref="MEXE02CommonLib.IFunction.CheckSetLogic">
        /// <version>1.2.0</version>
        /// <date>2006.05.30</date>
        /// <version>1.2.1</version>
        /// <date>2006.06.08</date>
        /// </inheritdoc>
        public virtual bool CheckSetLogic()
        {
            bool ret = true;
            // All four logics are required. DoFunction calls them without null checks, so it
            // relies on this check having passed.
            if(portLgc == null || loginoutLgc == null || chkSysLgc == null || synchroLgc == null)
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
        public virtual bool DoFunction()
        {
            // lastError is reset at the start, and each failure path below overwrites it with the
            // failing component's code.
            lastError = 0;

            // ステータスバーマネージャはシングルトンである	
            statusBarMan = StatusBarManager.GetStatusBarManager();
			// str is null if StatusBarTxt was never added.
			string str = (string)resourceTbl["StatusBarTxt"];
			if(!statusBarMan.SetOnline(str, errorMessageCode))
			{
				lastError = statusBarMan.LastError;
				return false;
			}
            
            if(!portLgc.Open())
			{
				lastError = portLgc.LastError;
				// Only the status bar is reverted here, because nothing is logged in yet.
				statusBarMan.SetOffline();
				return false;
			}
			//ロジックにコールバックメソッドを登録する
			CommandRequestResponseHandler handler = new CommandRequestResponseHandler(OnErrorResponse);

			// ログイン チェック
			if(!loginoutLgc.Login(handler))
			{
				// From this login onward, failures go through CommErrorProcess, so the session is
				// logged out, the port closed and the status bar set offline.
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

			// データ同期
			if(!synchroLgc.CheckSynchro(handler))
			{
				// The session was already logged out above, so a synchronisation failure only
				// closes the port and sets the status bar offline.
				lastError = synchroLgc.LastError;
				portLgc.Close();
				statusBarMan.SetOffline();
				return false;
			}
			// ログイン
			if(!loginoutLgc.Login(handler))
			{
				// The final login reuses the handler created for the first one.
				lastError = loginoutLgc.LastError;
				this.CommErrorProcess();
				return false;
			}
			
	
			
			return true;
        }
        #endregion IFunction メンバ

        #region ILastError メンバ
        /// <summary>
        /// LastError
        /// </summary>
        public int LastError
        {
            get { return this.lastError; }
        }
        #endregion ILastError メンバ

        #region IErrorMessageCode メンバ
        /// <summary>
        /// エラーメッセージコードの設定
        /// </summary>
        /// <inheritdoc cref="MEXE02CommonLib.IErrorMessageCode.ErrorMessageCode">
        /// <version>1.2.0</version>
        /// <date>2006.05.30</date>
        /// <version>1.2.1</version>
        /// <date>2006.06.08</date>
        /// </inheritdoc>
        public int ErrorMessageCode
        {
            // The value is stored with this class's offsets, e.g. 10 becomes 10 + 402653184 +
            // 2097152 = 404750346. The property is write-only, and the stored value is passed to
            // SetOnline.
            set { this.errorMessageCode = this.GetLastError(value); }
        }
        #endregion IErrorMessageCode メンバ

        #region IResourceData メンバ
        /// <summary>
        /// リソースの登録
        /// </summary>
        public bool AddResource(string key, object o)
        {
            this.lastError = 0;
            // Keys are unique: a second add with the same key fails with error 801 and leaves the
            // first value in place.
            if(resourceTbl.ContainsKey(key))
            {
                this.SetLastError(801);
                return false;
            }
            resourceTbl.Add(key, o);
            return true;
        }
        #endregion IResourceData メンバ

        #region パブリックメソッド
        /// <summary>
        /// エラー処理
        /// </summary>
        protected void CommErrorProcess()
        {
            // Logout receives the current lastError and runs before the port is closed; the status
            // bar goes offline last.
            loginoutLgc.Logout(lastError);
            portLgc.Close();
            statusBarMan.SetOffline();
        }

        /// <summary>
        /// エラーレスポンスを受けて処理する
        /// </summary>
        /// <param name="result"></param>
		public void OnErrorResponse(int result)
		{
			// The result is stored as is, without offsets, and replaces whatever lastError held.
			// dataMan must be a DataManagerBaseImpl, or the cast throws.
			lastError = result;
			((DataManagerBaseImpl)dataMan).ViewManager.ErrorNotify(lastError);
		}
        #endregion パブリックメソッド

        #region プレイベートメソッド
        /// <summary>
        /// ロジックの登録
        /// </summary>
        /// <param name="o">オブジェクト</param>
        private void SetPortLgc(object o)
        {
            // An object of the wrong type makes AddLogic throw InvalidCastException.
            portLgc = (PortLogic)o;
        }

        /// <summary>
        /// ロジックの登録
        /// </summary>
        /// <param name="o">オブジェクト</param>
        private void SetLoginoutLgc(object o)
        {
            this.loginoutLgc = (LoginLogoutLogic)o;
        }

        /// <summary>
        /// ロジックの登録
        /// </summary>
        /// <param name="o">オブジェクト</param>
        private void SetChkSysLgc(object o)
        {
            chkSysLgc = (CheckSystemLogic)o;
        }

        /// <summary>
        /// ロジックの登録
        /// </summary>
        /// <param name="o">オブジェクト</param>
        private void SetSyncLgc(object o)
        {
            synchroLgc = (SynchroLogic)o;
        }
        #endregion

        #region メソッド
        /// <summary>
        /// LastError の取得
        /// </summary>
        /// <param name="errorCode">エラー番号</param>
        private int GetLastError(int errorCode)
        {
            // Adds two fixed offsets, e.g. 800 becomes 800 + 402653184 + 2097152 = 404751136.
            return errorCode + 402653184 + 2097152;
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
