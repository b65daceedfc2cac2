/*
 * Function object that selects everything in an edit-menu view when it runs. It keeps only the
 * document and the property name of the view manager. DoFunction looks the view up through the
 * document on every call, so it acts on whatever object is stored under that name at that moment.
 * AddLogic and CheckSetLogic accept anything and change nothing.
 */
using System;
using System.Windows.Forms;

using MExC = MEXE02CommonLib;
using StdExc = System.Exception;

namespace VT1Lib
{
    /// <summary>
    /// グリッドビューの全選択を行うファンクションクラス。
    /// </summary>
    public class GridViewAllSelectFunctionImpl : MExC.IFunction, MExC.IAddLogic, MExC.ILastError, MExC.IMemoryRelease
    {
        /// <summary>
        /// 処理中断フラグ
        /// </summary>
        protected bool breakOperation;

        /// <summary>
        /// ドキュメントオブジェクト
        /// </summary>
        protected MExC.IDocument doc;

        /// <summary>
        /// ビュー管理クラス保持回避
        /// </summary>
        protected string viewManName = "";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメントオブジェクト</param>
        public GridViewAllSelectFunctionImpl(MExC.IDocument doc, string viewManName)
        {
            this.doc = doc ;
            // Only the name is stored, not the view itself, so no reference to the view manager is
            // held between calls.
            this.viewManName = viewManName;
        }

        /// <summary>
        /// 追加のロジッククラスの登録　ボタン定義時、DoFunction直前の呼び出しで、ロジックに対する必要な記述を追加するのに使う
        /// </summary>
        /// <param name="key">ロジッククラスのキー</param>
        /// <param name="o">登録するロジッククラスオブジェクト</param>
        /// <returns>成否</returns>
        public bool AddLogic(string key, object o)
        {
            return true;
        }

        #region IFunction メンバ

        /// <summary>
        /// The flag is stored for callers; nothing in this class reads it.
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
        /// 部品で使用する内容に関するチェッククラス。初期値のままでも動くときは、トゥルーを返すようにしてください。
        /// </summary>
        /// <returns>成否</returns>
        public bool CheckSetLogic()
        {
            return true;
        }

        /// <summary>
        /// 実行
        /// </summary>
        /// <returns>成否</returns>
        public bool DoFunction()
        {
            lastError = 0;
            // The object stored under viewManName must implement IEditMenuView, and the result of
            // its SelectAll decides the return value.
            MExC.IEditMenuView editMenuView = (MExC.IEditMenuView)doc.GetProperty(viewManName);
            if (!editMenuView.SelectAll()) return false;
            return true;
        }

        // ラストエラー

        protected int lastError;
        public int LastError
        {
            get
            {
                return lastError;
            }
        }
        #endregion

        #region エラー処理

        private int GetLastError(int errorCode)
        {
            // Each code is shifted into this class's range, e.g. 290 (0x122) becomes 0x1A9F0122.
            return errorCode + 0x18000000 + 0x029f0000;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion

        /// <summary>
        /// メモリ解放
        /// </summary>
        public virtual void MemoryRelease()
        {
            // The release work is handed to MExC.MemoryRelease, which is passed this object.
            MExC.MemoryRelease release = new MExC.MemoryRelease();
            release.MemRelease(this);
        }
    }
}
