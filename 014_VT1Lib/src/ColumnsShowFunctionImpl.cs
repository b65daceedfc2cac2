/*
 * A function that switches the displayed column set to a value fixed at construction. DoFunction
 * stores that value in the columns-show manager, updates toolbar and menu state through the
 * display-info manager, and then redraws the edit grid views. SetColumnsShowMan must be called
 * before DoFunction, because colShowMan is set only there. The display-info manager is looked up
 * in the document on the first run and kept for later runs.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib {
    /// <summary>
    /// 表示列表示切替を実行するクラス。
    /// </summary>
    /// <seealso cref="IFunction"/>
    /// <seealso cref="IAddLogic"/>
    /// <seealso cref="ILastError"/>
    /// <seealso cref="ISetColumnsShowMan"/>
    public class ColumnsShowFunctionImpl : IFunction, IAddLogic, ILastError, ISetColumnsShowMan {
        /// <summary>
        /// ドキュメント。
        /// </summary>
        protected IDocument doc;
        private bool breakOperation;
        protected int lastError;
        /// <summary>
        /// columnsshow属性の値
        /// </summary>
        protected int columnsShow;
        protected ColumnsShowManagerImpl colShowMan;

        protected ColumnsShowDisplayInfoManagerImpl colShowDispMan;

        /// <summary>
        /// columnsShow is the value this function applies each time it runs, taken from the
        /// columnsshow attribute.
        /// </summary>
        public ColumnsShowFunctionImpl(IDocument doc, int columnsShow) {
            this.doc = doc;
            this.columnsShow = columnsShow;
        }

        public virtual int LastError {
            get { return lastError; }
        }

        /// <summary>
        /// Accepts no extra logic, so every AddLogic call returns false.
        /// </summary>
        public virtual bool AddLogic(string key, object o) {
            return false;
        }

        /// <summary>
        /// Nothing is required to be added, so the parser's final check always passes.
        /// </summary>
        public virtual bool CheckSetLogic() {
            return true;
        }

        public virtual bool BreakOperation {
            get { return breakOperation; }
            set { breakOperation = value; }
        }


        public virtual bool DoFunction() {
            lastError = 0;
            // 資源IDの決定
            // ツールバーの更新処理
            colShowMan.ColShow = columnsShow;
            // The "as" cast binds tighter than "??", so the document lookup happens only while the
            // field is still null.
            colShowDispMan = colShowDispMan ?? doc.GetProperty("ColumnsShowDisplayInfoManager") as ColumnsShowDisplayInfoManagerImpl;
            if(!colShowDispMan.UpdateAllResource(columnsShow)) {
                lastError = colShowDispMan.LastError;
                return false;
            }
            // エディット用GridのUpdateView
            foreach(IViewManager vm in ((Hashtable)doc.GetViewManager()).Values) {
                if(vm is IGridEditViewMan) {
                    vm.UpdateView();
                }
            }
            return true;
        }


        public virtual int ColumnsShow {
            get { return columnsShow; }
            set { columnsShow = value; }
        }

        public virtual void SetColumnsShowMan(ColumnsShowManagerImpl colShowMan) {
            this.colShowMan = colShowMan;
        }
        private int GetLastError(int errorCode) {
            // Maps a local error code into this class's range by adding two fixed constants.
            return errorCode + 402653184 + 56885248;
        }
        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
