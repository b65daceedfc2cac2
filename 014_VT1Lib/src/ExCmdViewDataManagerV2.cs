/*
 * Holds one initialize table, one set table and one update table per mode, and points the base
 * class's active tables at the chosen mode. The constructor clears the active tables so nothing
 * can be registered before a mode exists. The parser calls AddMode once per mode, which creates or
 * reuses each table and leaves that mode active; ChangeMode later switches all three tables
 * together.
 */
using MEXE02CommonLib;
using VTCommonLib;
using System.Windows.Forms;
using System.Collections;

namespace VT1Lib
{
    /// <summary>
    /// ExCmdViewDataManagerV2 の概要の説明です。
    /// </summary>
    public class ExCmdViewDataManagerV2 : CmdViewDataManager2
    {
        /// <summary>
        /// モード別初期化ロジックテーブル
        /// キーに初期化ロジックのフィルター名、
        /// 値に初期化構文を持つテーブルを格納する
        /// 値のテーブルは初期化ロジックとキーにハッシュのキー(Control名）
        /// 値にImplementationオブジェクトを格納する
        /// </summary>
        protected Hashtable modeInitializeLgcTable = new Hashtable();

        /// <summary>
        /// モード別セットロジックテーブル
        /// キーにセットロジックのフィルター名、
        /// 値にセット構文を持つテーブルを格納する 
        /// 値のテーブルはセットロジックとキーにハッシュのキー(Control名）
        /// 値にImplementationオブジェクトを格納する
        /// </summary>
        protected Hashtable modeSetLgcTable = new Hashtable();

        /// <summary>
        /// モード別更新ロジックテーブル
        /// キーに更新ロジックのフィルター名、
        /// 値に更新構文を持つテーブルを格納する
        /// 値のテーぶるは更新ロジックとキーにハッシュのキー(Control名）
        /// 値にImplementationオブジェクトを格納する
        /// </summary>
        protected Hashtable modeUpdateLgcTable = new Hashtable();

        public ExCmdViewDataManagerV2(CmdDataManagerImpl dataMan)
            : base(dataMan)
        {
            // With these cleared, any registration before AddMode has no table to go into.
            initializeLgcTable = null;
            updateLgcTable = null;
            setLgcTable = null;
        }

        /// <summary>
        /// パーサーでモード数だけ呼ばれる
        /// </summary>
        /// <param name="mode">モードの数値</param>
        /// <returns>正常に動いたらtrue</returns>
        public virtual bool AddMode(int mode)
        {
            // Each of the three tables gets its mode entry independently, so a second AddMode for
            // the same mode only reselects the existing tables; the method returns true in every
            // case.
            if (!modeInitializeLgcTable.ContainsKey(mode))
            {
                modeInitializeLgcTable.Add(mode, new Hashtable());
                initializeLgcTable = (Hashtable)modeInitializeLgcTable[mode];
            }
            else
            {
                initializeLgcTable = (Hashtable)modeInitializeLgcTable[mode];
            }

            if (!modeSetLgcTable.ContainsKey(mode))
            {
                modeSetLgcTable.Add(mode, new Hashtable());
                setLgcTable = (Hashtable)modeSetLgcTable[mode];
            }
            else
            {
                setLgcTable = (Hashtable)modeSetLgcTable[mode];
            }

            if (!modeUpdateLgcTable.ContainsKey(mode))
            {
                modeUpdateLgcTable.Add(mode, new Hashtable());
                updateLgcTable = (Hashtable)modeUpdateLgcTable[mode];
            }
            else
            {
                updateLgcTable = (Hashtable)modeUpdateLgcTable[mode];
            }
            return true;
        }

        public virtual bool ChangeMode(int mode)
        {
            lastError = (int)VT100LIBRARY.NOERROR;

            //// 設定モードが追加されているか
            if (!modeInitializeLgcTable.ContainsKey(mode) ||
                !modeSetLgcTable.ContainsKey(mode) ||
                !modeUpdateLgcTable.ContainsKey(mode))
            {
                //// 追加がなければ異常処理
                this.SetLastError((int)VT100LIBRARY.ビューデータ管理モード設定済);
                return false;
            }

            //// 追加されていれば、
            initializeLgcTable = (Hashtable)modeInitializeLgcTable[mode];
            setLgcTable = (Hashtable)modeSetLgcTable[mode];
            updateLgcTable = (Hashtable)modeUpdateLgcTable[mode];

            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode | (int)VT100LIBRARY.ファンクション | (int)VT100LIBRARY.エクストラコマンドのビューデータ管理オブジェクトV2;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
