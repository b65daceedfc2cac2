/*
 * Refreshes every view registered with a document and stops at the first view manager that is null
 * or fails to update.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CommuFunctionUtil : ILastError
    {
        #region メンバ変数
        /// <summary>
        /// 最終エラー
        /// </summary>
        protected int lastError = 0;

        /// <summary>
        /// ドキュメント
        /// </summary>
        protected IDocument doc = null;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc"></param>
        public CommuFunctionUtil(IDocument doc)
        {
            this.doc = doc;
        }
        #endregion コンストラクタ

        #region ILastError メンバ
        /// <summary>
        /// LastError
        /// </summary>
        public int LastError
        {
            get { return this.lastError; }
        }
        #endregion ILastError メンバ

        #region パブリックメソッド
        /// <summary>
        /// 全ビューの更新
        /// </summary>
        /// <returns></returns>
        public virtual bool UpdateAllView()
        {
            // The managers come from the values of a Hashtable, so their order is not defined.
            // Views visited before a failure stay updated.
            foreach(IViewManager vm in ((Hashtable)doc.GetViewManager()).Values)
            {
                if(vm == null)
                {
                    // A null entry gives error 5394 with this class's offsets, i.e. 5394 +
                    // 402653184 + 11665408 = 414323986.
                    this.SetLastError(5394);
                    return false;
                }
                if(!vm.UpdateView())
                {
                    // The failing manager must implement ILastError or the cast throws. Its code
                    // is copied as is, without this class's offsets.
                    this.lastError = ((ILastError)vm).LastError;
                    return false;
                }
            }
            return true;
        }
        #endregion パブリックメソッド

        #region メソッド
        /// <summary>
        /// LastErrorの取得
        /// </summary>
        /// <param name="errorCode">エラー番号</param>
        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 11665408;
        }

        /// <summary>
        /// LastError をセットする
        /// </summary>
        /// <param name="errorCode">LastError</param>        
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion メソッド
    }
}
