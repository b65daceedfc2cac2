/*
 * Fills a flex grid with code-history rows taken from three groups of command keys. Keys are first
 * registered per group through AddCmdKey. Update then reads each key's value from the command data
 * manager and looks up a CodeItem for each value in group "0". It writes the hex code and message
 * of each found item into columns 1 and 2, and writes the raw values of groups "1" and "2" into
 * columns 3 and 4 on the rows matched to the group "0" keys. The found items are also handed to
 * the history data manager in grid-row order.
 */
using System;
using System.Collections;
using System.Text;
using MEXE02CommonLib;
using AxMSFlexGridLib;

namespace VT1Lib
{
    /// <summary>
    /// cmdKeyTable maps a group number string to an ArrayList of command keys, kept in
    /// first-registration order. Update uses the lists for groups "0", "1" and "2" without a null
    /// check, so all three groups must be registered before Update is called.
    /// </summary>
    public class CodeHistoryViewLogic3Impl : IUpdateLogic, ILastError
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
        CodeManager codeMan;

        /// <summary>
        /// 一般コマンドのデータマネージャ
        /// </summary>
        CmdDataManagerImpl dataMan;

        /// <summary>
        /// 履歴用データマネージャ
        /// </summary>
        HistoryDialogDataManager vdataMan;

        /// <summary>
        /// コマンド・キーの管理テーブル
        /// </summary>
        Hashtable cmdKeyTable = new Hashtable();
        #endregion

        #region コンストラクタ
        /****************************************************************************************************/
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataMan">一般コマンドのデータマネージャ</param>
        /// <param name="vdataMan">履歴用データマネージャ</param>
        /// <param name="codeMan">コードマネージャ</param>
        public CodeHistoryViewLogic3Impl(CmdDataManagerImpl dataMan, HistoryDialogDataManager vdataMan, CodeManager codeMan)
        {
            this.dataMan = dataMan;
            this.vdataMan = vdataMan;
            this.codeMan = codeMan;
        }
        #endregion

        #region IUpdateLogic
        /****************************************************************************************************/
        /// <summary>
        /// IUpdateLogic.Update
        /// </summary>
        /// <param name="ctrl">更新対象のコントロール</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool Update(object ctrl)
        {
            lastError = 0;

            ArrayList tmp = (ArrayList)cmdKeyTable["0"];
            CodeItem cd;
            ArrayList handles = new ArrayList();
            ArrayList rows = new ArrayList();
            foreach(string key in tmp)
            {
                // Only the first byte of the int value selects the code. BitConverter.GetBytes
                // uses the machine's byte order, so on a little-endian machine buf[0] is the
                // low-order byte; a value of 0x0123 looks up code 0x23.
                byte[] buf = BitConverter.GetBytes(dataMan.GetValue(key));
                cd = codeMan.GetCodeItem(buf[0]);
                if(cd != null) 
                {
                    handles.Add(cd);
                    // For each group "0" key in order, rows keeps the 1-based grid row its code
                    // goes to, which is the count of handles after the add, or 0 when no code item
                    // exists. For keys A, B, C where only B has no code, rows becomes 1, 0, 2.
                    rows.Add(handles.Count);
                }
                else
                {
                    rows.Add(0);
                }
            }
            // The list is passed in the same order as the rows are written, so grid row j shows
            // handles[j - 1].
            vdataMan.SetHistoryCodeItemList(handles);
            if(handles.Count > 0)
            {
                // Writing starts at row 1. Column 1 gets item.Code as at least two uppercase hex
                // digits, so 10 becomes "0A", and column 2 gets the message. ctrl must be an
                // AxMSFlexGrid or the casts throw.
                int j = 1;
                foreach(CodeItem item in handles)
                {
                    ((AxMSFlexGrid)ctrl).set_TextMatrix(j, 1, item.Code.ToString("X2"));
                    ((AxMSFlexGrid)ctrl).set_TextMatrix(j, 2, item.Message);
                    j++;
                }
            }

            // Columns 3 and 4 follow the rows that the codes above were written to. Values whose
            // code was skipped are not shown.
            int skipped = rows.Count - handles.Count;
            tmp = (ArrayList)cmdKeyTable["1"];
            for(int row = 1; row <= tmp.Count; row++)
            {
                // An entry within the length of rows takes the row recorded for the matching group
                // "0" key, and 0 skips it. Later entries are moved up by the number of skipped
                // codes. With rows 1, 0, 2 and skipped 1, entries 1 to 4 go to rows 1, none, 2 and
                // 3.
                int target = row <= rows.Count ? (int)rows[row - 1] : row - skipped;
                if(target == 0) continue;
                int obj = dataMan.GetValue((string)tmp[row - 1]);
                ((AxMSFlexGrid)ctrl).set_TextMatrix(target, 3, obj.ToString());
            }
            tmp = (ArrayList)cmdKeyTable["2"];
            for(int row = 1; row <= tmp.Count; row++)
            {
                // Column 4 uses the same mapping as column 3, so both stay aligned with the group
                // "0" rows.
                int target = row <= rows.Count ? (int)rows[row - 1] : row - skipped;
                if(target == 0) continue;
                int obj = dataMan.GetValue((string)tmp[row - 1]);
                ((AxMSFlexGrid)ctrl).set_TextMatrix(target, 4, obj.ToString());
            }

            ((AxMSFlexGrid)ctrl).Row = ((AxMSFlexGrid)ctrl).FixedRows;
            ((AxMSFlexGrid)ctrl).RowSel = ((AxMSFlexGrid)ctrl).FixedRows;
            ((AxMSFlexGrid)ctrl).Col = ((AxMSFlexGrid)ctrl).FixedCols;
            ((AxMSFlexGrid)ctrl).ColSel = ((AxMSFlexGrid)ctrl).Cols - ((AxMSFlexGrid)ctrl).FixedCols;
            
            // By this point the current cell is the first non-fixed row and column, and the
            // selection reaches column Cols - FixedCols; with five columns and one fixed column
            // that is columns 1 to 4.
            return true;
        }
        #endregion

        #region ILastError
        /****************************************************************************************************/
        /// <summary>
        /// LastError
        /// </summary>
        public int LastError
        {
            get 
            {
                return lastError;
            }
        }
        #endregion ILastError

        #region パブリックメソッド
        /// <summary>
        /// グループ毎にコマンド・キーを登録する
        /// </summary>
        /// <param name="groupno"></param>
        /// <param name="commandky"></param>
        public void AddCmdKey(string groupno, string commandky)
        {
            ArrayList list;
            // A group is created on its first key, so CommandArrayCount counts distinct group
            // numbers, not keys.
            if(!cmdKeyTable.ContainsKey(groupno))
            {
                list = new ArrayList();
                cmdKeyTable.Add(groupno, list);
            }
            else
            {
                list = (ArrayList)cmdKeyTable[groupno];
            }
            // A duplicate key within one group is ignored and keeps its first position; the same
            // key may still appear in different groups.
            if(!list.Contains(commandky))
            {
                list.Add(commandky);
            }
        }

        /// <summary>
        /// 登録されているグループ数
        /// </summary>
        public int CommandArrayCount
        {
            get
            {
                return cmdKeyTable.Count;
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
            // Adds two fixed offsets to the local code, e.g. 5 becomes 5 + 402653184 + 20447232 =
            // 423100421.
            return errorCode + 402653184 + 20447232;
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
