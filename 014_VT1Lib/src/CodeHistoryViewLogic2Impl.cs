/*
 * Fills a flex grid with the codes read from a list of data keys. Update reads each key added by
 * AddCmdKey from the data manager and turns the low byte of its value into a CodeItem through the
 * code manager. It hands the resulting list to the history view data manager, writes each item's
 * code and message into the grid rows, and then moves the grid selection back to the first data
 * row.
 */
using System.Collections;
using System.Windows.Forms;
using AxMSFlexGridLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CodeHistoryViewLogic2Impl : IUpdateLogic, ILastError
    {
        protected int lastError;
        private CodeManager codeMan;
        private CmdDataManagerImpl dataMan;
        private HistoryDialogDataManager vdataMan;
        /// <summary>
        /// Keys in insertion order without duplicates; this order sets the row order in the grid.
        /// </summary>
        private ArrayList cmdKeyList = new ArrayList();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataMan">データマネージャ</param>
        /// <param name="vdataMan">ビューデータマネージャ</param>
        /// <param name="codeMan">コードマネージャ</param>
        public CodeHistoryViewLogic2Impl( CmdDataManagerImpl dataMan, HistoryDialogDataManager vdataMan, CodeManager codeMan )
        {
            // データマネージャ設定
            this.dataMan = dataMan;

            // ビューデータマネージャ設定
            this.vdataMan = vdataMan;

            this.codeMan = codeMan;
        }

        #region IViewLogic メンバ

        /// <summary>
        /// リソースに設定された内容を更新する。
        /// </summary>
        /// <param name="ctrl">リソースコントロール</param>
        /// <returns>処理結果 true:成功　false:失敗</returns>
        public bool Update( object ctrl )
        {
            lastError = 0;
            CodeItem item = null;
            ArrayList list = new ArrayList();
            foreach ( string key in cmdKeyList )
            {
                // Only byte 0 of the value is used; BitConverter follows the machine byte order,
                // so on little-endian hardware a value of 0x1234 gives 0x34.
                byte[] workBytes = System.BitConverter.GetBytes( dataMan.GetValue( key ) );
                item = codeMan.GetCodeItem( workBytes[0] );
                // Values with no matching CodeItem are skipped, so later items move up and the
                // list can be shorter than the key list.
                if ( item != null )
                {
                    list.Add( item );
                }
            }
            // The list is stored even when empty, replacing the previous one in the view data
            // manager.
            vdataMan.SetHistoryCodeItemList( list );
            if ( list.Count != 0 )
            {
                // Row 0 is not written; items start at row 1, with the code as two uppercase hex
                // digits (10 becomes 0A) in column 1 and the message in column 2, so the grid must
                // already have enough rows and columns.
                int row = 1;
                foreach ( CodeItem codeItem in list )
                {
                    ( ( AxMSFlexGrid )ctrl ).set_TextMatrix( row, 1, codeItem.Code.ToString( "X2" ) );
                    ( ( AxMSFlexGrid )ctrl ).set_TextMatrix( row, 2, codeItem.Message );
                    row++;
                }
            }

            // フォーカスをクリアする
            // 先頭行
            ( ( AxMSFlexGrid )ctrl ).Row = ( ( AxMSFlexGrid )ctrl ).FixedRows;
            ( ( AxMSFlexGrid )ctrl ).RowSel = ( ( AxMSFlexGrid )ctrl ).FixedRows;
            // 先頭列
            ( ( AxMSFlexGrid )ctrl ).Col = ( ( AxMSFlexGrid )ctrl ).FixedCols;
            ( ( AxMSFlexGrid )ctrl ).ColSel = ( ( AxMSFlexGrid )ctrl ).Cols - ( ( AxMSFlexGrid )ctrl ).FixedCols;

            // ctrl must be an AxMSFlexGrid or the casts throw; the selection set above covers the
            // first data row, e.g. with 3 columns and 1 fixed column Col becomes 1 and ColSel 2.
            return true;
        }

        #endregion

        #region ILastError メンバ

        /// <summary>
        /// 最終エラーの取得
        /// </summary>
        public int LastError
        {
            get { return lastError; }
        }

        #endregion

        /// <summary>
        /// コマンドキーの追加
        /// </summary>
        /// <param name="commandky">コマンドキー</param>
        public void AddCmdKey( string commandky )
        {
            // A repeated key is ignored, so its code shows up only once.
            if ( !cmdKeyList.Contains( commandky ) )
            {
                cmdKeyList.Add( commandky );
            }
        }

        private int GetLastError( int errorCode )
        {
            // Example: errorCode 1 gives 0x18000000 + 0x012A0000 + 1 = 0x192A0001.
            return errorCode + 0x18000000 + 0x012A0000;
        }
        private void SetLastError( int errorCode )
        {
            lastError = GetLastError( errorCode );
        }
    }
}
