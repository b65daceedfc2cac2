using System.Windows.Forms;
using MEXE02CommonLib;
using AxMSFlexGridLib;

namespace VT1Lib
{
    /// <summary>
    /// Puts the remedy text of the history item currently selected into a text control.
    /// </summary>
    public class CodeMeasuresViewLogicImpl : IInitializeLogic, ILastError
    {
        #region メンバ変数
        /****************************************************************************************************/
        /// <summary>
        /// 最終エラー
        /// </summary>
        protected int lastError = 0;

        /// <summary>
        /// 履歴用のデータマネージャ
        /// </summary>
        private HistoryDialogDataManager vdataMan;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="vdataMan">履歴用のデータマネージャ</param>
        public CodeMeasuresViewLogicImpl(HistoryDialogDataManager vdataMan)
        {
            this.vdataMan = vdataMan;
        }
        #endregion

        #region IInitializeLogic default
        /// <summary>
        /// 終了処理
        /// </summary>
        /// <inheritdoc cref="MEXE02CommonLib.IInitializeLogic.Finalize">
        /// <version>1.2.0</version>
        /// <date>2006.05.30</date>
        /// <version>1.2.1</version>
        /// <date>2006.06.08</date>
        /// </inheritdoc>        
        /// <history>
        /// Ver    Date         Update         Asset
        /// 1.0.0  2005.12.06                 新規作成
        /// </history>
        public bool Finalize()
        {
            // Returns false every time, without changing LastError.
            return false;
        }


        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <inheritdoc cref="MEXE02CommonLib.IInitializeLogic.Initialize">
        /// <version>1.2.0</version>
        /// <date>2006.05.30</date>
        /// <version>1.2.1</version>
        /// <date>2006.06.08</date>
        /// </inheritdoc>        
        /// <history>
        /// Ver    Date         Update         Asset
        /// 1.0.0  2005.12.06                 新規作成
        /// </history>
        public bool Initialize(Control ctrl)
        {
            // There may be no selection at all, for example when the history list is empty.
            CodeItem handle = vdataMan.GetSelectedHistoryCodeItem();
            if(handle != null)
            {
                // The control's text is only replaced when an item is selected. Otherwise any
                // earlier text stays as it is.
                ctrl.Text = handle.Measures;
             
                return true;
            }
            // With no selection this still reports success, so the caller goes on without showing
            // an error.
            return true;  //失敗しても何もしないで終わる
        }
        #endregion

        #region ILastError メンバ
        /// <summary>
        /// LastError プロパティの公開
        /// </summary>
        /// <inheritdoc cref="MEXE02CommonLib.ILastError.LastError">
        /// </inheritdoc>        
        public int LastError
        {
            get 
            {
                return lastError;
            }
        }
        #endregion ILastError メンバ

        #region メソッド
        /// <summary>
        /// LastErrorプロパティの取得用
        /// </summary>
        /// <param name="errorCode">
        /// エラーコード
        /// </param>        
        private int GetLastError(int errorCode)
        {
            // Example: 800 gives 800 + 402653184 + 1572864 = 404227848.
            return errorCode + 402653184 + 1572864;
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
