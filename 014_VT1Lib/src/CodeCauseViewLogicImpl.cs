/*
 * Shows, in a control being initialized, the cause text of the history code item currently
 * selected in the history dialog's view data manager.
 */
using System.Windows.Forms;
using AxMSFlexGridLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CodeCauseViewLogicImpl : IInitializeLogic,ILastError
    {
        protected int lastError;
        private HistoryDialogDataManager vdataMan;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="vdataMan">ビューデータマネージャ</param>
        public CodeCauseViewLogicImpl(HistoryDialogDataManager vdataMan)
        {
            this.vdataMan = vdataMan;
        }

        #region IViewLogic メンバ

        /// <summary>
        /// リソースに設定された内容を終了する。(現在未使用)
        /// </summary>
        /// <returns>処理結果 true:終了成功　false:終了失敗</returns>
        public bool Finalize()
        {
            // Always returns false; this class does nothing on finalization.
            return false;
        }

        /// <summary>
        /// リソースに設定された内容を初期化する。
        /// </summary>
        /// <param name="ctrl">リソースコントロール</param>
        /// <returns>処理結果 true:初期化成功　false:初期化失敗</returns>
        public bool Initialize(Control ctrl)
        {
            // When no item is selected the control text is left as it is, and Initialize still
            // reports success.
            CodeItem item = vdataMan.GetSelectedHistoryCodeItem();
            if(item != null)
            {
                ctrl.Text = item.Cause;
                return true;
            }
            return true;
        }

        #endregion

        #region ILastError メンバ

        /// <summary>
        /// 最終エラーの取得
        /// </summary>
        public int LastError
        {
            get {return lastError;}
        }

        #endregion

        private int GetLastError(int errorCode)
        {
            // Example: errorCode 2 gives 0x18000000 + 0x00CE0000 + 2 = 0x18CE0002.
            return errorCode + 0x18000000 + 0x00CE0000;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
