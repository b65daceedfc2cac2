/*
 * Stores resource information for the history dialog: lists of column and row identifiers, and a
 * table of context menu item texts keyed by item name. The Add methods fill these collections, and
 * the Get methods return the collections themselves rather than copies.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib {
    /// <summary>
    /// HistoryDialogResourceManagerクラスのラッパークラス。
    /// </summary>
    public class HistoryDialogResourceManager : ResourceManager {

        // 表示列情報を格納するリスト
        private ArrayList colList = new ArrayList ();
        // 表示行情報を格納するリスト
        private ArrayList rowList = new ArrayList ();
        // コンテキストメニュー情報を格納するテーブル
        private Hashtable contextInfoList = new Hashtable ();

        /// <summary>
        /// コンストラクタ。
        /// 表示データマネージャーのリソース情報を帳票情報等を管理する。
        /// </summary>
        public HistoryDialogResourceManager() { }

        /// <summary>
        /// 表示列情報を登録します。
        /// </summary>
        /// <param name="colName">表示列識別名</param>
        public void AddCol ( string colName ) {
            // Duplicates are allowed, and names are kept in the order they were added.
            this.colList.Add( colName );
        }

        /// <summary>
        /// 表示行情報を登録します。
        /// </summary>
        /// <param name="rowName">表示行識別名</param>
        public void AddRow ( string rowName ) {
            // Duplicates are allowed here as well, in call order.
            this.rowList.Add( rowName );
        }

        /// <summary>
        /// コンテキストメニュー情報を登録します。
        /// </summary>
        /// <param name="itemName">メニュー識別名</param>
        /// <param name="text">メニュー項目文字列</param>
        /// <returns>false: メニュー項目重複</returns>
        public bool AddContextInfo( string itemName, string text ) {

            // A repeated itemName is rejected with error 512 (lastError 0x185B0200) and the first
            // text is kept; without this check, Hashtable.Add would throw on the duplicate key.
            if ( this.contextInfoList.ContainsKey( itemName ) ) {
                SetLastError( 512 );
                return false;
            }
            this.contextInfoList.Add( itemName, text );
            return true;
        }

        /// <summary>
        /// コンテキストメニュー情報を返却します。
        /// </summary>
        /// <returns>コンテキストメニューのテーブル</returns>
        public Hashtable GetContextInfo () {
            // Returns the live table, so any change a caller makes to it changes this manager's
            // data.
            return this.contextInfoList;
        }

        /// <summary>
        /// 表示列情報を返却します。
        /// </summary>
        /// <returns>表示列識別名のリスト</returns>
        public ArrayList GetColResource () {
            // The live list is returned, so callers share it with this manager.
            return colList;
        }

        /// <summary>
        /// 表示行情報を返却します。
        /// </summary>
        /// <returns>表示行識別名のリスト</returns>
        public ArrayList GetRowResource () {
            return rowList;
        }

        // エラーコー生成用
        private const int libFacilitycode = 0x18000000;
        private const int modeFacilitycode = 0x005B0000;
        private int GetLastError ( int errorCode ) {
            // The error value is the sum of the local code and both facility constants.
            return errorCode + libFacilitycode + modeFacilitycode;
        }
        private void SetLastError ( int errorCode ) {
            lastError = GetLastError ( errorCode );
        }
    }
}
