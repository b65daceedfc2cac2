/*
 * Fills an MSFlexGrid with history values and code messages, using the entry tables inherited from
 * AlarmHistoryViewLogic. For each history entry it reads the value by key from dataMan, copies it
 * into the selectable buffer's table at that row and column, converts it to display text and
 * writes the cell. For each code-message entry it looks the value up in codeMan, records the item
 * with vdataMan and writes its message. Initialize and Update walk the same two tables, but Update
 * also checks the data manager type and the result of storing each value, and rebuilds the grid
 * selection at the end. Both stop at the first failing entry and leave later cells unwritten.
 */
using System.Windows.Forms;

using AxMSFlexGridLib;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib {
    /// <summary>
    /// アラーム履歴画面ロジック実装クラス
    /// </summary>
    public class AlarmHistoryViewLogic2 : AlarmHistoryViewLogic {
        /// <summary>
        /// ヒストリビューデータマネージャオブジェクト
        /// </summary>
        protected HistoryViewDataManager historyViewDataManager;

        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        /// <param name="dataMan">CMDデータマネージャオブジェクト</param>
        /// <param name="codeMan">コードマネージャオブジェクト</param>
        /// <param name="historyViewDataManager">ヒストリビューデータマネージャオブジェクト</param>
        public AlarmHistoryViewLogic2(CmdDataManagerImpl dataMan, CodeManager codeMan, HistoryViewDataManager historyViewDataManager) : base(dataMan, codeMan, historyViewDataManager) {
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="ctrl">コントロールオブジェクト</param>
        public virtual bool Initialize(Control ctrl) {
            // The check after each ConvertToViewData call reads lastError, so lastError has to
            // start at 0 for every pass.
            lastError = 0;
            // ヒストリ情報表示をセットする
            foreach (string keyname in historyTbl.Keys) {
                // 表示位置セット
                int row = ((RowColInfo)historyTbl[keyname]).row;
                int col = ((RowColInfo)historyTbl[keyname]).col;
                int decimalplaces = ((RowColInfo)historyTbl[keyname]).decimalplaces;
                string format = ((RowColInfo)historyTbl[keyname]).format;
                string type = ((RowColInfo)historyTbl[keyname]).type;
                // データ取得
                int val = dataMan.GetValue(keyname);
                // GetValue signals failure through dataMan.LastError rather than through its
                // return value, so that field is checked after every read.
                if (dataMan.LastError != 0) {
                    lastError = dataMan.LastError;
                    return false;
                }
                // バッファの値をテーブルへ格納
                ((CmdDataManager2WithSelectableBufferImpl)dataMan).SetTableValue(row, col, val);

                // ヒストリ情報表示編集
                string result = ConvertToViewData(val, decimalplaces, format, type);
                // lastError was zero when the loop began, and every earlier check returns on its
                // own error, so a non-zero value here can only have come from ConvertToViewData.
                if (lastError != 0) {
                    return false;
                }
                // ヒストリコントロールの編集
                ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, result);
            }

            // コードメッセージをセットする
            foreach (string keyname in codeMessageTbl.Keys) {
                // 表示位置セット
                int row = ((RowColInfo)codeMessageTbl[keyname]).row;
                int col = ((RowColInfo)codeMessageTbl[keyname]).col;
                // データ取得
                int val = dataMan.GetValue(keyname);
                if (dataMan.LastError != 0) {
                    lastError = dataMan.LastError;
                    return false;
                }
                // メッセージ取得
                MEXE02CommonLib.CodeItem item = codeMan.GetCodeItem(val);
                // ヒストリメッセージコントロールの編集
                vdataMan.AddHistoryCodeItem(row, item);
                // The item is recorded with vdataMan even when the code has no entry (null). In
                // that case the cell is blanked, so a message from an earlier pass does not stay
                // visible.
                if (item != null) {
                    ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, item.Message);
                } else {
                    ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, "");
                }
            }
            return true;
        }

        /// <summary>
        /// 更新ロジック実装
        /// </summary>
        /// <param name="ctrl">コントロールオブジェクト</param>
        public override bool Update(object ctrl) {
            // Walks the same tables as Initialize, with two extra checks for each history entry.
            lastError = 0;
            // ヒストリ情報表示をセットする
            foreach (string keyname in historyTbl.Keys) {
                // 表示位置セット
                int row = ((RowColInfo)historyTbl[keyname]).row;
                int col = ((RowColInfo)historyTbl[keyname]).col;
                int decimalplaces = ((RowColInfo)historyTbl[keyname]).decimalplaces;
                string format = ((RowColInfo)historyTbl[keyname]).format;
                string type = ((RowColInfo)historyTbl[keyname]).type;
                // データ取得
                int val = dataMan.GetValue(keyname);
                if (dataMan.LastError != 0) {
                    lastError = dataMan.LastError;
                    return false;
                }
                CmdDataManager2WithSelectableBufferImpl dataManV2 = null;
                // The type check sits inside the loop, so with an empty history table it never
                // runs and the code-message loop still proceeds. Error 2562 here becomes
                // 456591874.
                if (!(dataMan is CmdDataManager2WithSelectableBufferImpl)) {
                    SetLastError(2562);
                    return false;
                }
                dataManV2 = (CmdDataManager2WithSelectableBufferImpl)dataMan;

                // バッファの値をテーブルへ格納
                bool ret = dataManV2.SetTableValue(row, col, val);
                // When SetTableValue returns false, the data manager's LastError is copied and the
                // method stops before the cell is written.
                if (!ret) {
                    lastError = ((DataManagerBaseImpl)dataManV2).LastError;
                    return ret;
                }

                // ヒストリ情報表示編集
                string result = ConvertToViewData(val, decimalplaces, format, type);
                if (lastError != 0) {
                    return false;
                }
                // ヒストリコントロールの編集
                ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, result);
            }

            // コードメッセージをセットする
            foreach (string keyname in codeMessageTbl.Keys) {
                // 表示位置セット
                int row = ((RowColInfo)codeMessageTbl[keyname]).row;
                int col = ((RowColInfo)codeMessageTbl[keyname]).col;
                // データ取得
                int val = dataMan.GetValue(keyname);
                if (dataMan.LastError != 0) {
                    lastError = dataMan.LastError;
                    return false;
                }
                // メッセージ取得
                MEXE02CommonLib.CodeItem item = codeMan.GetCodeItem(val);
                // ヒストリメッセージコントロールの編集
                vdataMan.AddHistoryCodeItem(row, item);
                if (item != null) {
                    ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, item.Message);
                } else {
                    ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, "");
                }
            }
            int oldRow = ((AxMSFlexGrid)ctrl).Row;
            ((AxMSFlexGrid)ctrl).Redraw = false;
            // With Redraw off, a current row of 1 is set to 2 and back to 1 so that the row is
            // assigned again; any other row is left where it is. ColSel is then set to the last
            // column, so the selection spans from the current cell to the right edge, and Redraw
            // is switched on to paint the result once.
            if (oldRow == 1) {
                ((AxMSFlexGrid)ctrl).Row = 2;
                ((AxMSFlexGrid)ctrl).Row = 1;
            }
            ((AxMSFlexGrid)ctrl).ColSel = ((AxMSFlexGrid)ctrl).Cols - 1;
            ((AxMSFlexGrid)ctrl).Redraw = true;
            return true;
        }

        /// <summary>
        /// エラーコードを取得する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private int GetLastError(int errorCode) {
            // Uses the same scheme as the parser's error codes but a different constant, so the
            // same local code gives a different value in each class: 2562 here gives 456591874.
            return 402653184 + 53936128 + errorCode;
        }
        /// <summary>
        /// ラストエラーをセットする
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
