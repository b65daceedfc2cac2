/*
 * Runs one command write as a function step, with an optional confirmation prompt and an error
 * display. AddLogic supplies the CmdWriteLogic and CheckSetLogic confirms it is there. DoFunction
 * then asks for confirmation when a code is set, performs the write and, on failure, shows an
 * error message unless the data manager treats the error as a port error. Error codes can be
 * remapped before display through the swap table filled by AddSwapMessageCode.
 */
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>書込機能実装クラス
    /// <para>Update:20090414 エラー時にスワップしてメッセージを表示する処理を追加</para>
    /// </summary>
    public class CmdWriteFunctionImpl : IFunction, IAddLogic, ILastError, IConfirmingMessageCode, IErrorMessageCode, ISwapMessageCode
    {
        protected bool breakOperation;
        protected int lastError;
        protected string dataManName;
        protected CmdDataManagerImpl dataMan;
        protected IDocument doc;
        protected CmdWriteLogic writeLgc;
        protected int errorTitleCode;
        protected int chkMessageCode;
        /// <summary>
        /// Obtained from ErrorMessageManager.GetErrorMessageManager and used both for the Yes/No
        /// confirmation and for error dialogs.
        /// </summary>
        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
        /// <summary>
        /// Keys are the low 16 bits of an error code as int; values are replacement codes before
        /// the 0x18120000 offset is added.
        /// </summary>
        protected Hashtable swapMessageCodeTbl = new Hashtable();   // メッセージスワップ処理用のテーブルオブジェクト

        public CmdWriteFunctionImpl( IDocument doc, string dataManName )
        {
            this.doc = doc;
            this.dataManName = dataManName;
        }

        #region IAddLogic メンバ

        /// <summary>
        /// ロジックオブジェクトを登録する。
        /// 自身の保持しているロジック以外は登録できない。
        /// </summary>
        /// <param name="key">登録キー</param>
        /// <param name="o">ロジックオブジェクト</param>
        /// <returns>処理結果 true:登録成功　false:登録失敗</returns>
        public virtual bool AddLogic( string key, object o )
        {
            // The key is ignored and o must be a CmdWriteLogic or the cast throws; a later call
            // replaces the earlier logic.
            writeLgc = ( CmdWriteLogic )o;
            return true;
        }

        #endregion

        #region IFunction メンバ

        /// <summary>
        /// メッセージによってファンクションの実行を中止するか
        /// </summary>
        public virtual bool BreakOperation
        {
            set
            {
                breakOperation = value;
            }
            get
            {
                return breakOperation;
            }
        }

        /// <summary>
        /// ロジックが正しく設定できているかの確認を行う。
        /// </summary>
        /// <returns>処理結果 true:正常　false:異常</returns>
        public virtual bool CheckSetLogic()
        {
            bool res = true;

            if ( writeLgc == null )
            {
                SetLastError( ( int )ErrorCode.NoLogic );
                res = false;
            }
            return res;
        }

        /// <summary>
        /// ファンクションを実行する
        /// </summary>
        /// <returns>処理結果 true:正常　false:異常</returns>
        public virtual bool DoFunction()
        {
            // 確認メッセージを表示するか
            if ( ( chkMessageCode != 0 ) &&
                    ( errMesManager.SetError( chkMessageCode, MessageBoxButtons.YesNo ) != DialogResult.Yes ) )
            {// 確認メッセージを表示し、「No」ボタンが押下された場合は何もしない。
                return true;
            }

            // Needs the logic given to AddLogic, as confirmed by CheckSetLogic.
            bool res = writeLgc.WriteCmd();
            if ( !res )
            {
                // The logic's code is kept as returned, without this class's offset.
                lastError = writeLgc.LastError;
                if ( dataMan == null )
                    dataMan = ( CmdDataManagerImpl )doc.GetProperty( dataManName );
                // Errors the data manager accepts as port errors are not shown here.
                if ( !dataMan.CheckPortError( lastError ) )
                {
                    int errCd = lastError;
                    // Example: a lastError of 0x00010007 masks to 7; if 7 was swapped to 0x20, the
                    // code shown is 0x20 + 0x18120000 = 0x18120020, otherwise 0x00010007 is shown
                    // as it is.
                    if ( swapMessageCodeTbl.ContainsKey( errCd & 0xFFFF ) )
                        errCd = GetLastError( ( int )swapMessageCodeTbl[errCd & 0xFFFF] );
                    errMesManager.SetError( errorTitleCode, errCd, MessageBoxButtons.OK );
                }
            }
            return res;
        }

        /// <summary>
        /// 最終エラーの取得
        /// </summary>
        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }


        public virtual int ConfirmingMessageCode
        {
            // The value 0 turns off the confirmation prompt in DoFunction.
            set { this.chkMessageCode = value; }
        }

        public virtual int ErrorMessageCode
        {
            // Stored with the offset already added, so 5 becomes 0x18120005, and passed as the
            // title code of the error dialog.
            set { this.errorTitleCode = GetLastError( value ); }
        }
        #endregion

        #region ISwapMessageCode メンバ

        /// <summary>
        /// エラーメッセージスワップ処理を追加
        /// </summary>
        /// <param name="orgCode">スワップ対象メッセージコード</param>
        /// <param name="newCode">スワップ後メッセージコード</param>
        /// <returns>処理結果 true:成功 false:スワップテーブルキー重複</returns>
        public virtual bool AddSwapMessageCode( int orgCode, int newCode )
        {
            // A second swap for the same orgCode is rejected and the first mapping stays in place.
            if ( swapMessageCodeTbl.ContainsKey( orgCode ) )
            {
                SetLastError( ( int )ErrorCode.AlreadyAdded );
                return false;
            }
            swapMessageCodeTbl.Add( orgCode, newCode );

            return true;
        }

        #endregion

        /// <summary>
        /// エラーコードを生成する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>エラーコード(8桁)</returns>
        private int GetLastError( int errorCode )
        {
            return errorCode + 0x18000000 + 0x00120000;
        }

        /// <summary>
        /// エラーコードをセットする
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError( int errorCode )
        {
            lastError = GetLastError( errorCode );
        }
    }
}
