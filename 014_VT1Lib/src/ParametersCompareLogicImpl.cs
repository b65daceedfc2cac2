/*
 * Compares communication parameters by running a set of ICompareParamLogic objects stored in a
 * Hashtable by call key, and combines their results. AddLogic fills the table, and CheckSetLogic
 * requires at least one entry. CompareParameters calls CompareSingleParam on each entry. It
 * gathers the messages of entries that report a mismatch into ResultMassage and stops at the first
 * entry that reports a non-zero LastError.
 */
using System;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 通信パラメーター群比較処理の定義クラス
    /// </summary>
    public class ParametersCompareLogicImpl : IAddLogic, ILastError
    {
        /// <summary>ドキュメントインスタンス</summary>
        protected IDocument doc;

        /// <summary>エラーコード</summary>
        private int lastError;

        // 通信パラメーター比較結果メッセージ
        private string resultMassage = "";

        /// <summary>
        /// 通信パラメーター比較処理ロジックテーブル
        /// </summary>
        protected Hashtable compParamsTable = new Hashtable();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメントオブジェクト</param>
        public ParametersCompareLogicImpl(IDocument doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// 通信パラメーター比較処理を行う
        /// </summary>
        /// <returns>結果(true:正常,false:異常)</returns>
        public virtual bool CompareParameters()
        {
            bool bRet = true;
            // The message text is cleared at the start of each call, so it only describes the
            // latest comparison run.
            this.resultMassage = "";

            // Hashtable does not keep insertion order. The order of the comparisons and of the
            // gathered messages may therefore differ from the order of the AddLogic calls.
            foreach (string key in this.compParamsTable.Keys)
            {
                ICompareParamLogic icomp = (ICompareParamLogic)this.compParamsTable[key];

                // 通信パラメーター比較処理
                bool ret = icomp.CompareSingleParam();

                // A non-zero LastError counts as an error rather than a mismatch. Its code is
                // copied and the loop ends, so later entries are not compared, while messages
                // already gathered stay in resultMassage.
                if (((ILastError)icomp).LastError != 0)
                {
                    this.lastError = ((ILastError)icomp).LastError;
                    bRet = false;
                    break;
                }

                if (!ret)
                {
                    bRet = false;
                    // Each mismatch adds its message between line breaks. For example, mismatches
                    // with messages A and B give "\nA\n\nB\n".
                    this.resultMassage = this.resultMassage + "\n" + ((ICompareParamLogic)this.compParamsTable[key]).ResultMassage + "\n";
                }
            }

            return bRet;
        }

        /// <summary>
        /// 通信パラメーター比較結果メッセージ取得
        /// </summary>
        /// <returns>通信パラメーター比較結果メッセージ</returns>
        public string ResultMassage
        {
            get { return this.resultMassage; }
        }

        #region IAddLogic メンバ

        /// <summary>
        /// 通信プロトコル制御処理のロジックを追加する
        /// </summary>
        /// <param name="key">呼び出しキー</param>
        /// <param name="o">追加ロジックオブジェクト</param>
        /// <returns>処理結果(true:成功,false:失敗)</returns>
        public bool AddLogic(string key, object o)
        {
            // An empty key or a null object fails with 800, which becomes 800 + 0x18000000 +
            // 0x026E0000 = 0x1A6E0320.
            if (key.Equals("") || o == null)
            {
                this.SetLastError(800);
                return false;
            }

            // テーブルに同一呼び出しキーが無く、追加ロジックは通信パラメーター比較制御クラスを実装したオブジェクトだったら追加する。
            if (!this.compParamsTable.ContainsKey(key) && o is ICompareParamLogic)
            {
                this.compParamsTable.Add(key, o);
            }
            // Returns true even when the object was not stored because its key already existed or
            // it does not implement ICompareParamLogic.
            return true;
        }

        /// <summary>
        /// ロジックセットの妥当性を判定
        /// </summary>
        /// <returns>判定結果(true:有効、false:無効)</returns>
        public bool CheckSetLogic()
        {
            // The check passes only if at least one comparison logic was stored. Otherwise code
            // 800 is set.
            if (this.compParamsTable.Count == 0)
            {
                this.SetLastError(800);
                return false;
            }
            return true;
        }

        #endregion

        #region ILastError メンバ
        /// <summary>
        /// 直近のエラーを取得
        /// </summary>
        /// <returns>エラーコード</returns>
        public virtual int LastError
        {
            get { return this.lastError; }
        }

        #endregion

        /// <summary>
        /// エラーコードを拡張エラーコードに変換する
        /// </summary>
        /// <param name="errorCode">VT1Labライブラリのエラーコード</param>
        /// <returns>拡張エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x026E0000;
        }

        /// <summary>
        /// 拡張エラーコードを設定
        /// </summary>
        /// <param name="errorCode">VT1Labライブラリのエラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
