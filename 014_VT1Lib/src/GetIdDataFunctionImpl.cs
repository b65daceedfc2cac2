/*
 * Delegates the work to one GetIdDataLogicBaseImpl logic. AddLogic stores the logic and
 * CheckSetLogic requires it to be present. DoFunction(Control) runs the logic's Update on the
 * given control and copies the logic's error on failure. The parameterless DoFunction does no work
 * and reports failure.
 */
using System;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>数値から画面情報を取得する　この個体は何もしない 実装はロジックに書いた</summary>
    public class GetIdDataFunctionImpl : IFunctionPrm
    {
        // 変数宣言
        protected int lastError;
        private bool breakOperation;
        /// <summary>
        /// This is set only through AddLogic. A later call replaces an earlier logic, and the key
        /// is ignored.
        /// </summary>
        private GetIdDataLogicBaseImpl lgc;

        public GetIdDataFunctionImpl(IViewManager viewMan) { }

        #region IFunction メンバ

        /// <summary>処理</summary>
        public bool DoFunction(Control ctl)
        {
            // AddLogic must have run first. The logic's LastError is copied so callers can read it
            // from this function.
            if (lgc.Update(ctl) == false) { lastError = lgc.LastError; return false; }
            return true;
        }

        #endregion


        #region IAddLogic メンバ

        /// <summary>ロジックの追加</summary>
        public bool AddLogic(string key, Object o)
        {
            // The cast throws InvalidCastException for any object that is not a
            // GetIdDataLogicBaseImpl.
            lgc = (GetIdDataLogicBaseImpl)o;
            return true;
        }

        #endregion

        #region IFunction メンバ

        /// <summary>
        /// 作動中断
        /// </summary>
        public bool BreakOperation
        {
            get { return breakOperation; }
            set { breakOperation = value; }
        }

        #endregion

        #region ILogicBase メンバ

        /// <summary>一通りの定義が終了した後にコールされる。最終チェックを行え</summary>
        public bool CheckSetLogic()
        {
            bool flag = true;
            // A missing logic fails with 800: 0x18000000 + 0xE80000 + 0x320 = 0x18E80320.
            if (lgc == null) { SetLastError(800);  flag = false; }
            return flag;
        }

        #endregion


        #region IFunction メンバ

        /// <summary>処理</summary>
        public bool DoFunction()
        {
            // This overload has no control to work on, so it always returns false.
            return false;
        }

        #endregion


        #region ILastError メンバ

        /// <summary>最新のエラー番号</summary>
        public int LastError
        {
            get { return lastError; }
        }

        #endregion

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0xE80000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
