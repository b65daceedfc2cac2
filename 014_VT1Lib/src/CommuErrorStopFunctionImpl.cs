/*
 * Stops communication after an error. DoFunction clears pending send data through the login/logout
 * logic, closes the port and sets the status bar offline. The port and login/logout logics are
 * injected by key through AddLogic, which looks up a setter delegate in LgcTbl. CheckSetLogic
 * confirms both were supplied, and DoFunction relies on that because it calls both without null
 * checks.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CommuErrorStopFunctionImpl : IFunction, IAddLogic, ILastError
    {
        #region メンバ変数
        /// <summary>
        /// 処理終了の判定
        /// </summary>
        private bool breakOperation = false;

        /// <summary>
        /// 最終エラー
        /// </summary>
        private int lastError = 0;

        /// <summary>
        /// ステータスバーマネージャ
        /// </summary>
        private StatusBarManager statusBarMan = null;

        /// <summary>
        /// 基本データマネージャ
        /// </summary>
        private BasicDataManager dataMan = null;

        /// <summary>
        /// 送受信ポートロジック
        /// </summary>
        private PortLogic portLgc = null;

        /// <summary>
        /// 標準ログイン・ログアウトロジック
        /// </summary>
        private LoginLogoutLogic loginoutLgc = null;

        /// <summary>
        /// ロジック登録用デリゲート
        /// </summary>
        private delegate void SetLogic(object o);

        /// <summary>
        /// ロジック登録用テーブル
        /// </summary>
        private Hashtable LgcTbl = new Hashtable();
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataMan">データマネージャ</param>
        public CommuErrorStopFunctionImpl(BasicDataManager dataMan)
        {
            this.dataMan = dataMan;
            // Only these two keys are recognised. Each one maps to the setter that casts the
            // object and stores it in the matching field.
            LgcTbl.Add("PortLogic", new SetLogic(SetPortLgc));
            LgcTbl.Add("LoginLogoutLogic", new SetLogic(SetLoginoutLgc));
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
            // A null object is refused with error 800 before the key is looked up.
            if(o == null)
            {
                //このインスタンスは登録できません
                this.SetLastError(800);
                return false;
            }
            ((SetLogic)this.LgcTbl[key])?.Invoke(o);
            // An unknown key finds no delegate, so nothing is stored but true is still returned.
            // Registering the same key twice keeps the later object.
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
        public bool CheckSetLogic()
        {
            bool ret = true;
            // Both logics are required; if either is missing, the result is error 800 and false.
            if(portLgc == null || loginoutLgc == null)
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
        public bool DoFunction()
        {
            this.lastError = 0;
            // Pending send data is cleared before the port is closed.
            loginoutLgc.ClearSendData();
            if(!portLgc.Close())
            {
                // A failed Close is recorded in lastError but does not stop the rest. The status
                // bar still goes offline and true is returned, so callers must read LastError to
                // see the failure.
                this.lastError = portLgc.LastError;
            }
            
            statusBarMan = StatusBarManager.GetStatusBarManager();
            statusBarMan.SetOffline();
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
        #endregion

        #region メソッド
        /// <summary>
        /// LastErrorの取得
        /// </summary>
        /// <param name="errorCode">エラー番号</param>
        private int GetLastError(int errorCode)
        {
            // Adds two fixed offsets, e.g. 800 becomes 800 + 402653184 + 1835008 = 404488992.
            return errorCode + 402653184 + 1835008;
        }

        /// <summary>
        /// LastErrorをセットする
        /// </summary>
        /// <param name="errorCode">エラー番号</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
        #endregion メソッド
    }
}
