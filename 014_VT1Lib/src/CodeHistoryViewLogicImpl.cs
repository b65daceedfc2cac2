/*
 * Shows the code items behind a set of command keys in a flex grid. AddCmdKey adds each key once.
 * Update reads each key's value from the command data manager and looks up a CodeItem with the
 * full int value. It passes the found items to the history data manager and writes code and
 * message for each into consecutive grid rows, starting at row 1.
 */
using System;
using System.Collections;
using MEXE02CommonLib;
using AxMSFlexGridLib;

namespace VT1Lib
{
    /// <summary>
    /// cmdKeyList keeps keys in first-added order, which is the order their rows appear in the
    /// grid. Keys whose value has no code item are left out, and later items move up a row.
    /// </summary>
    public class CodeHistoryViewLogicImpl : IUpdateLogic, ILastError
    {
        #region メンバ変数
        /****************************************************************************************************/
        /// <summary>
        /// 最終エラー
        /// </summary>
        protected int lastError = 0;

        /// <summary>
        /// コードマネージャ
        /// </summary>
        private CodeManager codeMan;

        /// <summary>
        /// 一般コマンドのデータマネージャ
        /// </summary>
        private CmdDataManagerImpl dataMan;

        /// <summary>
        /// 履歴用データマネージャ
        /// </summary>
        private HistoryDialogDataManager vdataMan;

        /// <summary>
        /// コマンド・キーのリスト
        /// </summary>
        private ArrayList cmdKeyList = new ArrayList();
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataMan">一般コマンドのデータマネージャ</param>
        /// <param name="vdataMan">履歴用データマネージャ</param>
        /// <param name="codeMan">コードマネージャ</param>
        public CodeHistoryViewLogicImpl(CmdDataManagerImpl dataMan, HistoryDialogDataManager vdataMan, CodeManager codeMan)
        {
            this.dataMan = dataMan;
            this.vdataMan = vdataMan;
            this.codeMan = codeMan;
        }
        #endregion

        #region IUpdateLogic メンバ
        /// <summary>
        /// IUpdateLogic.Update()
        /// </summary>
        /// <inheritdoc cref="MEXE02CommonLib.IUpdateLogic.Update">
        /// <version>1.2.0</version>
        /// <date>2006.05.30</date>
        /// <version>1.2.1</version>
        /// <date>2006.06.08</date>
        /// </inheritdoc>
        /// <history>
        /// Ver    Date         Update         Asset
        /// 1.0.0  2005.12.06                 新規作成
        /// 1.2.2  2006-10-16                 コード取り出し処理に不備があったので修正
        /// 1.2.4  2007-01-12                 コードが見つからない場合に例外が発生するのを修正
        ///                                   null対策処理の追加
        /// </history>
        public bool Update(object ctrl)
        {
            // lastError is reset on each call; every path that reaches the end returns true.
            lastError = 0;

            //リストに保持しているコマンド・キーの値からコードを取り出す
            CodeItem cd;
            ArrayList handles = new ArrayList();

            foreach(string key in cmdKeyList)
            {
                int value = dataMan.GetValue(key);
                // Unlike CodeHistoryViewLogic3Impl, the whole value is passed to GetCodeItem, not
                // just its first byte.
                cd = codeMan.GetCodeItem(value);
                // A null result skips the key, so with keys A, B, C where B has no code, rows 1
                // and 2 show A and C.
                if(cd != null) 
                {
                    handles.Add(cd);
                }
            }

            // The list is passed in grid-row order, so row j matches handles[j - 1].
            vdataMan.SetHistoryCodeItemList(handles);
            if(handles.Count > 0)
            {
                // Column 1 gets the code as at least two uppercase hex digits, so 10 becomes "0A",
                // and column 2 gets the message. ctrl must be an AxMSFlexGrid or the casts throw.
                int j = 1;
                foreach(CodeItem item in handles)
                {
                    ((AxMSFlexGrid)ctrl).set_TextMatrix(j, 1, item.Code.ToString("X2"));
                    ((AxMSFlexGrid)ctrl).set_TextMatrix(j, 2, item.Message);
                    j++;
                }
            }

            ((AxMSFlexGrid)ctrl).Row = ((AxMSFlexGrid)ctrl).FixedRows;
            ((AxMSFlexGrid)ctrl).RowSel = ((AxMSFlexGrid)ctrl).FixedRows;
            ((AxMSFlexGrid)ctrl).Col = ((AxMSFlexGrid)ctrl).FixedCols;
            ((AxMSFlexGrid)ctrl).ColSel = ((AxMSFlexGrid)ctrl).Cols - ((AxMSFlexGrid)ctrl).FixedCols;
            
            
            // Before returning, the current cell was moved to the first non-fixed row and column,
            // and the selection was stretched to column Cols - FixedCols; with five columns and
            // one fixed column that is columns 1 to 4.
            return true;
        }
        #endregion IUpdateLogic メンバ

        #region ILastError メンバ
        /// <summary>
        /// LastError プロパティの公開
        /// </summary>
        /// <inheritdoc cref="MEXE02CommonLib.ILastError.LastError">
        /// </inheritdoc>
        /// <history>
        /// Ver    Date         Update         Asset
        /// 1.0.0  2005.12.06                 新規作成
        /// </history>
        public int LastError
        {
            get 
            {
                return lastError;
            }
        }
        #endregion ILastError メンバ

        #region パブリックメソッド
        /// <summary>
        /// コマンド・キーをリストに加える
        /// </summary>
        /// <param name="commandky"></param>
        public void AddCmdKey(string commandky)
        {
            // A key already in the list is ignored, so each key produces at most one grid row.
            if(!cmdKeyList.Contains(commandky))
            {
                cmdKeyList.Add(commandky);
            }
        }

        #endregion

        #region メソッド
        /// <summary>
        /// LastErrorプロパティの取得用
        /// </summary>
        /// <param name="errorCode">
        /// エラーコード
        /// </param>        
        private int GetLastError(int errorCode)
        {
            // Adds two fixed offsets, e.g. 5 becomes 5 + 402653184 + 1507328 = 404160517.
            return errorCode + 402653184 + 1507328;
        }

        /// <summary>
        /// LastError をセットする。
        /// </summary>
        /// <param name="errorCode">LastError</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
