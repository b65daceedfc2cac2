/*
 * Runs a search from a control: it finds a ListView among that control's siblings by name, then
 * selects and scrolls to the first item whose text starts with the control's text. The list view
 * name comes from SetOutputListViewName, which the parser calls. The found ListView is cached in
 * the listView field after the first successful lookup, and errors are shown through the shared
 * ErrorMessageManager. The parameterless DoFunction, AddLogic and CheckSetLogic return fixed
 * values and take no part in the search.
 */
using System;
using MEXE02CommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    /// <summary>
    /// リストビュー検索ファンクションクラス
    /// </summary>
    public class SearchTextFromListViewFunctionImpl : IFunctionPrm, IFunction, IAddLogic, ILastError
    {
        /// <summary>
        /// 処理中断フラグ
        /// </summary>
        protected bool breakOperation;
        /// <summary>
        /// 最終エラー
        /// </summary>
        protected int lastError;
        /// <summary>
        /// リストビュー定義体
        /// </summary>
        protected ListView listView;
        /// <summary>
        /// 親データマネージャ
        /// </summary>
        protected IEditViewManager editViewMan;
        /// <summary>
        /// ドキュメント定義タ
        /// </summary>
        protected IDocument doc;
        /// <summary>
        /// 関連ファンクション
        /// </summary>
        protected IFunction relFunction;
        /// <summary>
        /// リストビュー名
        /// </summary>
        protected string listViewName = "";

        /// <summary>
        /// エラーメッセージマネージャ
        /// </summary>
        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメント定義</param>
        /// <param name="viewMan">ビューマネージャ定義</param>
        public SearchTextFromListViewFunctionImpl(IDocument doc, IViewManager viewMan)
        {
            this.doc = doc;
            // This is a direct cast, so a view manager that is not an IEditViewManager throws
            // here.
            this.editViewMan = (IEditViewManager)viewMan;
        }
        /// <summary>
        /// ファンクションを実行する
        /// </summary>
        /// <param name="ctl">コントロール定義</param>
        /// <returns>True:成功,False:失敗</returns>
        public virtual bool DoFunction(System.Windows.Forms.Control ctl)
        {
            ControlOperationUtil util = new ControlOperationUtil();
            lastError = 0;
            // The lookup repeats on every call until it succeeds: after a failure listView stays
            // null, and the next call searches again.
            if (listView == null)
            {
                // Searches the sibling controls of ctl by listViewName, so ctl must have a parent.
                object obj = util.SearchControl(ctl.Parent.Controls, ctl, listViewName);
                if (obj == null || !(obj is ListView))
                {
                    // A missing control, or a control that is not a ListView, gives local code
                    // 396, which becomes 396 + 402653184 + 50331648 = 452985228.
                    SetLastError(396);
                }
                else
                {
                    listView = (ListView)obj;
                }
            }
            if (lastError == 0)
            {
                // Searches item text only, not subitems, starting at index 0 with prefix matching,
                // so "Ax" matches an item "Axis1". When nothing matches, the selection is left
                // unchanged.
                ListViewItem item = listView.FindItemWithText(ctl.Text, false, 0, true);
                if (item != null)
                {
                    listView.Items[item.Index].Selected = true;
                    // Making the item the TopItem scrolls it to the first visible row.
                    listView.TopItem = item;
                }
            }
            if (lastError != 0)
            {
                // Reports through the message manager with this class's code for 5856 together
                // with the underlying lastError, then returns false.
                errMesManager.SetError(GetLastError(5856), lastError,
                    System.Windows.Forms.MessageBoxButtons.OK);
                return false;
            }
            return true;
        }
        /// <summary>
        /// ロジックを追加する
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="o">ロジック</param>
        /// <returns>bol値</returns>
        public bool AddLogic(string key, object o)
        {
            // Ignores its arguments, so no logic can be added.
            return false;
        }
        /// <summary>
        /// 中断フラグプロパティ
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
        /// ロジックを設定する
        /// </summary>
        /// <returns>bol値</returns>
        public bool CheckSetLogic()
        {
            // Always reports false.
            return false;
        }
        /// <summary>
        /// ファンクションを実行する
        /// </summary>
        /// <returns>bol値{}True:成功,False:失敗</returns>
        public bool DoFunction()
        {
            // Does nothing and reports success; the search only runs through the overload that
            // takes a control.
            return true;
        }
        /// <summary>
        /// 最終エラー
        /// </summary>
        public int LastError
        {
            get { return lastError; }
        }
        /// <summary>
        /// 出力リストビュー名を設定する
        /// </summary>
        /// <param name="listViewName">リストビュー名</param>
        public virtual void SetOutputListViewName(string listViewName)
        {
            this.listViewName = listViewName;
        }
        /// <summary>
        /// 最終エラー取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>最終エラー</returns>
        private int GetLastError(int errorCode)
        {
            // Both codes are offset the same way: 5856 becomes 5856 + 402653184 + 50331648 =
            // 452990688.
            return errorCode + 402653184 + 50331648;
        }
        /// <summary>
        /// 最終エラー設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
