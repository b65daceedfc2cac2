/*
 * Shows a view as a floating view through the client window manager. The view manager's document
 * key arrives through the Value setter, which must run before DoFunction. DoFunction looks that
 * key up in the document, marks the view floating, and then asks the client window manager to
 * switch to it.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>自身のフォームが表示していないフォーム</summary>
    public class FloatingWindowFunctionImpl : IFunctionEx2, IMemoryRelease
    {
        // 変数宣言
        protected IDocument doc;
        protected ClientWindowManager2 clientWinMan;
        protected bool breakOperation;
        protected int lastError;
        /// <summary>
        /// This stays empty until Value is set, and DoFunction looks this key up in the document.
        /// </summary>
        protected string viewManName = "";

        /// <summary>コンストラクタ
        /// 引数：doc は ドキュメントのオブジェクト</summary>
        public FloatingWindowFunctionImpl(IDocument doc, ClientWindowManager2 clientWinMan)
        {
            this.doc = doc;
            this.clientWinMan = clientWinMan;
        }

        public virtual string ControlName
        {
            // The control name is accepted and discarded, because this function does not bind to a
            // control.
            set { }
        }

        public virtual string Value
        {
            set { this.viewManName = value; }
        }


        #region IFunction メンバ

        /// <summary>
        /// 作動中断
        /// </summary>
        public virtual bool BreakOperation
        {
            get { return breakOperation; }
            set { breakOperation = value; }
        }

        /// <summary>処理</summary>
        public virtual bool DoFunction()
        {
            lastError = 0;

            IViewManager viewMan = (IViewManager)doc.GetProperty(viewManName);
            // A null result fails with 388, giving 0x18000000 + 0x16F0000 + 0x184 = 0x196F0184.
            if (viewMan == null)
            {
                SetLastError(388);
                return false;
            }
            // The floating flag is set before ChangeView, so the view is already marked when the
            // switch happens. The flag stays set even if ChangeView fails, and in that case the
            // window manager's error is copied.
            viewMan.IsFloatingView = true;
            if (clientWinMan.ChangeView(viewManName) == false) { lastError = clientWinMan.LastError; return false; }
            return true;
        }

        #endregion

        #region IAddLogic メンバ

        /// <summary>ロジックの追加</summary>
        /// <param name="key">キー</param>
        /// <param name="o">オブジェクト</param>
        public virtual bool AddLogic(string key, object o)
        {
            // This function needs no logic, so any key and object are accepted and dropped.
            return true;
        }

        #endregion

        #region ILogicBase メンバ

        /// <summary>一通りの定義が終了した後にコールされる。最終チェックを行え</summary>
        public virtual bool CheckSetLogic()
        {
            // There is nothing to verify, so the final check always passes.
            return true;
        }

        #endregion


        #region ILastError メンバ

        /// <summary>最新のエラー番号</summary>
        public virtual int LastError
        {
            get { return lastError; }
        }

        #endregion

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x16F0000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        #region IMemoryRelease メンバ

        /// <summary>
        /// メモリの明示的解放
        /// </summary>
        public virtual void MemoryRelease()
        {
            MemoryRelease objMemRelease = new MemoryRelease();
            objMemRelease.MemRelease(this);
        }
        #endregion
    }
}
